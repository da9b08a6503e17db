// 示例：代替宿主做它的那一部分：建流程，发布零件的图像（和位姿），建界面和工具，打开界面或运行工具。
// 用法：OneDimensionDemo 图像文件 [行 列 角度] [图像文件 [行 列 角度] ...] [--show]
// 带 --show 时在第一个零件上打开界面，关闭后在其余零件上运行；否则在每个零件上运行一次。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using HalconDotNet;
using VisionCore;
using ZenviNo;

namespace OneDimensionDemo
{
    internal static class Program
    {
        /// <summary>
        /// ShowDialog needs the main thread in a single-threaded apartment, which this attribute
        /// sets.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // 零件：图像文件，后面可跟位姿
            List<List<string>> parts = new List<List<string>>();
            foreach (string arg in args.Where(a => a != "--show"))
            {
                double number;
                // A number joins the previous part and anything else starts a new one: "a.png 10
                // 20 0.5 b.png" gives [a.png 10 20 0.5] and [b.png].
                if (parts.Count > 0 && double.TryParse(arg, out number)) parts.Last().Add(arg);
                else parts.Add(new List<string> { arg });
            }
            // Each part must be a file alone or a file with three numbers; "a.png 10 20" has three
            // entries and exits with code 2.
            if (parts.Count == 0 || parts.Any(p => p.Count != 1 && p.Count != 4))
            {
                Console.Error.WriteLine("用法：OneDimensionDemo 图像文件 [行 列 角度] ... [--show]");
                return 2;
            }

            // 宿主的流程，先发布第一个零件
            new UI_Job();
            Cthread job = UI_Job.M_instance.AddJob("流程1");
            // The first part is published before the window exists, so with --show the dialog
            // finds its image when it becomes visible.
            Publish(job, parts[0]);

            // 先建界面，再建工具并交给界面
            UI_Onedimension ui = new UI_Onedimension();
            Onedimension tool = new Onedimension();
            tool.ModuleParam.ModuleName = "一维测量1";
            ui.tool = tool;

            bool show = args.Contains("--show");
            if (show) ui.ShowDialog();
            // With --show the dialog covered the first part, so the loop starts at the second.
            for (int i = show ? 1 : 0; i < parts.Count; i++)
            {
                Publish(job, parts[i]);
                bool done = tool.ExeModule();
                Console.WriteLine(parts[i][0] + " ExeModule: " + done);
                if (!done) continue;
                Console.WriteLine("序号\t行\t列\t幅度\t距离");
                // Results are read back from the dialog's grid, which exists even when the dialog
                // was never shown.
                foreach (DataGridViewRow row in ui.dgv_matchResult.Rows)
                {
                    Console.WriteLine(string.Join("\t", row.Cells.Cast<DataGridViewCell>().Select(c => c.Value)));
                }
            }
            return 0;
        }

        // 相机和定位模块发布的输出：图像，位姿（行、列、角度）
        private static void Publish(Cthread job, List<string> part)
        {
            job.Outputs["图像"] = new HImage(part[0]);
            if (part.Count == 4)
            {
                // Arguments follow the usage order: "10 20 0.5" gives X = 10 (row), Y = 20
                // (column) and U = 0.5 (angle).
                XYU pose = new XYU { U = double.Parse(part[3]) };
                pose.Point.X = double.Parse(part[1]);
                pose.Point.Y = double.Parse(part[2]);
                job.Outputs["位姿"] = pose;
            }
            else
            {
                // 没有位姿的零件不沿用上一个零件的位姿
                job.Outputs.Remove("位姿");
            }
        }
    }
}
