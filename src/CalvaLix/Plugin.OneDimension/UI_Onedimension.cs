/*
 * A Windows Forms dialog edits the one Onedimension tool handed to it through the tool field. When
 * the window becomes visible it pulls the image and saved parameters from the tool and reads the
 * line endpoints. Each control handler writes one setting back to the tool and then calls Preview,
 * which keeps only the last drawn line, reads its endpoints again and redraws the edges. Whenever
 * code itself changes the controls, the loading flag is raised, and every handler except MouseUp
 * checks that flag first so it does not write those changes back. Run executes the tool once with
 * Runtool set, and OK calls DataUp and hides the window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using HalconDotNet;
using ViewWindow.Model;

namespace ZenviNo
{
    /// <summary>
    /// 一维测量参数界面
    /// </summary>
    public partial class UI_Onedimension : Form
    {
        /// <summary>
        /// 界面实例，工具构造时使用
        /// </summary>
        public static UI_Onedimension Instance;

        /// <summary>
        /// 测量线区域
        /// </summary>
        public List<ROI> regions;

        /// <summary>
        /// 正在编辑的工具，宿主建好工具后交给界面
        /// </summary>
        public Onedimension tool;

        // 程序写控件时不回写工具
        private bool loading;

        public UI_Onedimension()
        {
            InitializeComponent();
            // Each new window replaces the static instance, so the last one constructed wins.
            Instance = this;
        }

        // 打开界面：取图像，加载参数，显示测量线（位姿修正后线会移动）
        private void UI_Onedimension_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible || tool == null) return;
            loading = true;
            // Endpoints are read once before loading and again after it, because LoadFrom may move
            // the line.
            SetPoints();
            tool.GetImage();
            tool.LoadFrom();
            SetPoints();
            tool.Overpoint();
            loading = false;
        }

        // 起点终点取自测量线
        private void SetPoints()
        {
            // Only the first line region is read: its elements 0 and 1 become the start point, and
            // elements 2 and 3 become the end point.
            HTuple line = tool.L_regions[0].getModelData();
            tool.pointx = line[0];
            tool.pointy = line[1];
            tool.zpointx = line[2];
            tool.zpointy = line[3];
        }

        // 以显示的线为测量线，预览边缘
        private void Preview()
        {
            loading = true;
            // All lines but the last are dropped, so the line drawn last moves to index 0, where
            // SetPoints reads it; the list must hold at least one line.
            tool.L_regions.RemoveRange(0, tool.L_regions.Count - 1);
            SetPoints();
            tool.GetImage();
            tool.ShowContour(true);
            loading = false;
        }

        // 选中链接：图像、起点终点、位置修正
        private void linkControls_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is chosen, and that case is ignored.
            if (loading || !Visible || ((ComboBox)sender).SelectedIndex < 0) return;
            string name = (string)((ComboBox)sender).SelectedItem;
            if (sender == linkControls1) tool.Linkstring = name;
            if (sender == linkControls2) tool.Linkstring0 = name;
            if (sender == linkControls3) tool.Linkstring1 = name;
            if (sender == linkControls4) tool.Linkstring2 = name;
            if (sender == linkControls5) tool.Linkstring3 = name;
            if (sender == linkControls6) tool.Linkstring4 = name;
            loading = true;
            tool.GetImage();
            tool.DataUp();
            Preview();
        }

        // 输入数值：起点终点
        private void linkControls_TextChanged(object sender, EventArgs e)
        {
            double value;
            // Text that is not a number is ignored; a typed value also clears the link of that
            // same endpoint.
            if (loading || !Visible || !double.TryParse(((Control)sender).Text, out value)) return;
            if (sender == linkControls2)
            {
                tool.pointx = value;
                tool.Linkstring0 = null;
            }
            if (sender == linkControls3)
            {
                tool.pointy = value;
                tool.Linkstring1 = null;
            }
            if (sender == linkControls4)
            {
                tool.zpointx = value;
                tool.Linkstring2 = null;
            }
            if (sender == linkControls5)
            {
                tool.zpointy = value;
                tool.Linkstring3 = null;
            }
            tool.Overpoint();
            Preview();
        }

        // 宽度、阈值、Sigma
        private void cNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (loading || !Visible) return;
            if (sender == cNumericUpDown1) tool.RoiWidthLen2 = cNumericUpDown1.Value;
            if (sender == cNumericUpDown2) tool.AmplitudeThreshold = cNumericUpDown2.Value;
            if (sender == cNumericUpDown3) tool.Sigma = cNumericUpDown3.Value;
            Preview();
        }

        // 极性、边缘选择
        private void cComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (loading || !Visible) return;
            if (sender == cComboBox1) tool.polarity = cComboBox1.TextStr;
            if (sender == cComboBox2) tool.edgeSelect = cComboBox2.TextStr;
            Preview();
        }

        // 拖动测量线后预览
        private void hWindow_Final1_MouseUp(object sender, MouseEventArgs e)
        {
            // Unlike the other handlers, this one has no loading or visibility check.
            Preview();
        }

        // 执行：单独运行工具，结果填入表格
        private void btn_Run_Click(object sender, EventArgs e)
        {
            loading = true;
            // Runtool is set only for this one execution, and loading keeps the handlers from
            // writing back while the results update the controls.
            tool.Runtool = true;
            tool.ExeModule();
            tool.Runtool = false;
            loading = false;
        }

        // 确定：更新模板位姿并关闭
        private void btn_OK_Click(object sender, EventArgs e)
        {
            tool.DataUp();
            // The form is hidden, not disposed, so the caller can still read dgv_matchResult
            // afterwards.
            Hide();
        }
    }
}
