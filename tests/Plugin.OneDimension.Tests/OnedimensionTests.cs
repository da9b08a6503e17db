using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using HalconDotNet;
using VisionCore;
using VisionCore.Component;
using Xunit;
using ZenviNo;

namespace Plugin.OneDimension.Tests
{
    // 宿主、界面和工具照示例那样接起来
    public class OnedimensionTests : IDisposable
    {
        private static readonly UI_Job host = new UI_Job();
        private static readonly UI_Onedimension ui = new UI_Onedimension();

        // 竖直黑带：列 30..49，默认测量线（第 10 行，列 8..80）的两条边缘在 29.5 和 49.5
        private static readonly Rectangle band = new Rectangle(30, -200, 20, 600);

        private Cthread job;

        public void Dispose()
        {
            // The host and dialog are static and shared by all tests. Each test must leave the
            // dialog hidden and the instance set.
            ui.Hide();
            UI_Onedimension.Instance = ui;
        }

        // 宿主的部分：新流程发布图像，建工具交给界面
        private Onedimension Add(HImage image)
        {
            job = host.AddJob(Guid.NewGuid().ToString());
            job.Outputs["图像"] = image;
            Onedimension tool = new Onedimension();
            tool.ModuleParam.ModuleName = "一维测量1";
            ui.tool = tool;
            return tool;
        }

        // 200×160 白图上画黑块（零件可先绕 (50, 100) 转 angle 再移到 (row, column)），经文件读入
        private static HImage Draw(Rectangle dark, double row = 50, double column = 100, double angle = 0)
        {
            // Every call overwrites the same file.
            string file = Path.Combine(Path.GetTempPath(), "onedimension.png");
            using (Bitmap bitmap = new Bitmap(200, 160))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                // These three transforms turn the part about the centre of pixel (50, 100) and put
                // that pixel at (row, column). Angle 0 is a whole-pixel shift. The sign flip makes
                // a positive angle turn the part counterclockwise on screen.
                g.TranslateTransform((float)column + 0.5f, (float)row + 0.5f);
                g.RotateTransform((float)(-angle * 180 / Math.PI));
                g.TranslateTransform(-100.5f, -50.5f);
                g.FillRectangle(Brushes.Black, dark);
                bitmap.Save(file);
            }
            return new HImage(file);
        }

        // 运行工具，读结果表格：行、列、幅度、距离
        private static List<double[]> Run(Onedimension tool)
        {
            Assert.True(tool.ExeModule());
            return ui.dgv_matchResult.Rows.Cast<DataGridViewRow>()
                .Select(r => Enumerable.Range(1, 4).Select(i => Convert.ToDouble(r.Cells[i].Value ?? double.NaN)).ToArray()).ToList();
        }

        private static double[] Columns(Onedimension tool)
        {
            return Run(tool).Select(r => r[1]).ToArray();
        }

        /// <summary>
        /// Captures the console text written while action runs.
        /// </summary>
        private static string Output(Action action)
        {
            StringWriter writer = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(writer);
            action();
            Console.SetOut(console);
            return writer.ToString();
        }

        [Fact]
        public void AddingLinksTheJobsFirstImageAndPlacesTheDefaultLine()
        {
            Onedimension tool = Add(Draw(band));

            HTuple line = tool.L_regions[0].getModelData();
            Assert.Equal("图像", tool.Linkstring);
            Assert.Equal(new double[] { 10, 8, 10, 80 }, new double[] { line[0], line[1], line[2], line[3] });
        }

        [Fact]
        public void OpeningTheDialogLoadsTheToolAndPreviewsTheEdges()
        {
            Onedimension tool = Add(Draw(band));
            job.Outputs["起点X"] = 10.0;
            tool.Linkstring0 = "起点X";
            tool.AmplitudeThreshold = 20;
            tool.edgeSelect = "last";

            ui.Show();

            Assert.Equal(20, ui.cNumericUpDown2.Value);
            Assert.Equal("last", ui.cComboBox2.TextStr);
            Assert.Equal("起点X", ui.linkControls2.Text);
            Assert.Equal(EControlType.Button, ui.linkControls2.ControlType);
            using (Bitmap shown = new Bitmap(ui.hWindow_Final1.Width, ui.hWindow_Final1.Height))
            {
                ui.hWindow_Final1.DrawToBitmap(shown, new Rectangle(Point.Empty, shown.Size));
                Assert.Contains(Color.Blue.ToArgb(), Enumerable.Range(0, shown.Width * shown.Height).Select(i => shown.GetPixel(i % shown.Width, i / shown.Width).ToArgb()));
            }
        }

        [Fact]
        public void DialogChangesReachTheToolAndChangeWhatIsFound()
        {
            Onedimension tool = Add(Draw(band));
            ui.Show();

            ui.cNumericUpDown2.Value = 100;
            Assert.Equal(100, tool.AmplitudeThreshold);
            // A threshold of 100 is above this band's edge amplitude, so nothing is found.
            Assert.Empty(Run(tool));

            ui.cNumericUpDown2.Value = 12;
            ui.cComboBox1.TextStr = "positive";
            Assert.Equal("positive", tool.polarity);
            // Positive keeps only the dark-to-light edge.
            Assert.Equal(new[] { 49.5 }, Columns(tool));
        }

        [Fact]
        public void RunFillsTheGridWithTheBandsEdgesAndRegistersTheModule()
        {
            Onedimension tool = Add(Draw(band));

            List<double[]> rows = Run(tool);

            // Distance 20 is 49.5 - 29.5.
            Assert.Equal(new[] { 10, 29.5, 20, 10, 49.5 }, new[] { rows[0][0], rows[0][1], rows[0][3], rows[1][0], rows[1][1] });
            // The light-to-dark edge has negative amplitude, dark-to-light positive. Amplitudes
            // are rounded to three decimals.
            Assert.True(rows[0][2] < 0 && rows[1][2] > 0 && Math.Round(rows[0][2], 3) == rows[0][2]);
            Assert.True(job.ResultsDic.ContainsKey("一维测量1"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LinkedPoseMovesTheLineWithThePart(bool list)
        {
            Onedimension tool = Add(Draw(band));
            Onedimension unlinked = new Onedimension();
            unlinked.ModuleParam.ModuleName = "一维测量2";
            // The reference pose equals the drawing's pivot and angle 0, so linking it leaves the
            // line in place.
            Publish(list, 50, 100, 0);
            ui.Show();
            ui.linkControls6.SelectedIndex = ui.linkControls6.Items.Add("位姿");
            ui.Hide();

            // 一个零件没有位姿：失败；下一个零件转 0.3 弧度并移到 (70, 110)，可运行多次
            job.Outputs.Remove("位姿");
            Output(() => Assert.False(tool.ExeModule()));
            Publish(list, 70, 110, 0.3);
            job.Outputs["图像"] = Draw(band, 70, 110, 0.3);

            Run(tool);
            // Rows from the second run must equal the first, so repeated runs must not move the
            // line twice.
            List<double[]> rows = Run(tool);
            // The edge at part point (10, 29.5) lies (-40, -70.5) from (50, 100); turned 0.3 rad
            // that offset becomes (-17.38, -79.17), so from (70, 110) it lands at (52.62, 30.83).
            // Distance stays 20.
            double[] expected = { 52.62, 30.83, 46.71, 49.93, 20 };
            Assert.All(expected.Zip(new[] { rows[0][0], rows[0][1], rows[1][0], rows[1][1], rows[0][3] }, (e, a) => e - a), d => Assert.InRange(d, -0.5, 0.5));
            Run(unlinked);
            // A tool with no linked pose keeps its default start (10, 8) after the pose moves.
            Assert.Equal(new double[] { 10, 8 }, new double[] { unlinked.newExpectLineStartRow[0], unlinked.newExpectLineStartCol[0] });
        }

        [Fact]
        public void EachPoseOfAListMeasuresItsLine()
        {
            Onedimension tool = Add(Draw(band));
            XYU first = new XYU(), second = new XYU();
            first.Point.X = 50;
            second.Point.X = 80;
            first.Point.Y = second.Point.Y = 100;
            job.Outputs["位姿"] = new List<XYU> { first, second };
            tool.Linkstring4 = "位姿";
            tool.GetImage();
            tool.DataUp();

            List<double[]> rows = Run(tool);

            // The second pose is 30 rows below the first, so its line sits at row 40.
            Assert.Equal(new double[] { 10, 10, 40, 40 }, rows.Select(r => r[0]));
            // 36.056 is the gap from the first line's last edge (10, 49.5) to the second line's
            // first edge (40, 29.5): sqrt(30² + 20²). Distances therefore run across lines, not
            // per line.
            Assert.Equal(new[] { 20, 36.056, 20 }, rows.Take(3).Select(r => r[3]));
        }

        // 定位模块发布位姿：XYU 或 List<XYU>
        private void Publish(bool list, double row, double column, double angle)
        {
            XYU pose = new XYU { U = angle };
            pose.Point.X = row;
            pose.Point.Y = column;
            // The cast gives both branches of the conditional one type.
            job.Outputs["位姿"] = list ? (object)new List<XYU> { pose } : pose;
        }

        [Fact]
        public void LinkedOrTypedEndPointsReachTheTool()
        {
            Onedimension tool = Add(Draw(band));
            job.Outputs["起点X"] = 12.0;
            ui.Show();

            ui.linkControls2.SelectedIndex = ui.linkControls2.Items.Add("起点X");
            ui.linkControls3.Text = "33";

            Assert.Equal("起点X", tool.Linkstring0);
            Assert.Equal(new double[] { 12, 33 }, new[] { tool.pointx, tool.pointy });
        }

        [Fact]
        public void ErrorPaths()
        {
            Onedimension tool = Add(Draw(band));

            tool.ModuleParam.IsUse = false;
            // A disabled module reports success without creating the result table.
            Assert.True(tool.ExeModule());
            Assert.Null(job.ResultsDic);
            tool.ModuleParam.IsUse = true;

            UI_Onedimension.Instance = null;
            Assert.Contains("未实例，需要重新配置参数", Output(() => Assert.False(tool.ExeModule())));
            // Restored at once so the following cases reach the checks after the dialog lookup.
            UI_Onedimension.Instance = ui;

            tool.Linkstring0 = "无此输出";
            Assert.Contains("获取对象失败", Output(() => Assert.False(tool.ExeModule())));
            // Cleared so that only the missing image makes the last run fail.
            tool.Linkstring0 = null;

            job.Outputs.Remove("图像");
            Assert.False(tool.ExeModule());
        }

        [Fact]
        public void SavedAndLoadedToolMeasuresTheSame()
        {
            Onedimension tool = Add(Draw(band));
            tool.polarity = "negative";
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, tool);
            stream.Position = 0;

            // The round trip must keep polarity, so only the negative edge is found.
            Onedimension loaded = (Onedimension)formatter.Deserialize(stream);

            Assert.Equal(new[] { 29.5 }, Columns(loaded));
        }

        [Fact]
        public void EdgesAreSortedTopToBottomThenLeftToRight()
        {
            // The block covers rows 30 to 109 and columns 100 to 179.
            Onedimension tool = Add(Draw(new Rectangle(100, 30, 80, 80)));

            // 自下而上、自右向左走过黑块
            tool.L_regions.Clear();
            ui.hWindow_Final1.viewWindow.genLine(150, 140, 10, 140, ref tool.L_regions);
            // The line runs bottom to top, but the edges still come out by ascending row.
            Assert.Equal(new[] { 29.5, 109.5 }, Run(tool).Select(r => r[0]));
            tool.L_regions.Clear();
            ui.hWindow_Final1.viewWindow.genLine(70, 190, 70, 90, ref tool.L_regions);
            // The line runs right to left, but the edges still come out by ascending column.
            Assert.Equal(new[] { 99.5, 179.5 }, Columns(tool));
        }

        [Fact]
        public void PolarityAndEdgeSelectionKeepTheirEdges()
        {
            Onedimension tool = Add(Draw(band));

            tool.polarity = "negative";
            Assert.Equal(new[] { 29.5 }, Columns(tool));
            tool.polarity = "all";
            tool.edgeSelect = "first";
            Assert.Equal(new[] { 29.5 }, Columns(tool));
            tool.edgeSelect = "last";
            Assert.Equal(new[] { 49.5 }, Columns(tool));
        }
    }
}
