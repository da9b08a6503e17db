// 替身（stand-in）：代替宿主平台 VisionCore，只含本插件、其界面和示例调用的成员，够它们运行即可。
// 平台本身（流程调度、保存、主界面）不在这里重建；不是 VisionCore 的代码。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using HalconDotNet;
using ViewWindow;
using VisionCore.Component;

namespace VisionCore
{
    // 工具基类
    [Serializable]
    public abstract class ToolBase
    {
        public ModuleParam ModuleParam = new ModuleParam();

        // 单独运行本工具
        public bool Runtool;

        // 创建工具时选中的流程名，保存后载入仍能找到流程
        private readonly string jobName = UI_Job.M_instance.tbc_jobs.SelectedTab.Text;

        public abstract bool ExeModule();

        public Cthread GetJoeName()
        {
            return Cthread.FindJobByName(jobName);
        }

        // 宿主主界面，其中有图像窗口 hwc_imageWindow
        public UI_Job GetImageWindowControl()
        {
            return UI_Job.M_instance;
        }
    }

    [Serializable]
    public class ModuleParam
    {
        public bool IsUse = true;
        public string ModuleName;
    }

    // 流程：名称、各模块结果和模块发布的输出
    public class Cthread
    {
        private static readonly Dictionary<string, Cthread> jobs = new Dictionary<string, Cthread>();

        public string jobName;
        public Dictionary<string, List<CommonResult>> ResultsDic;

        // 模块发布的输出：名称 → 对象（由宿主填写）
        public readonly Dictionary<string, object> Outputs = new Dictionary<string, object>();

        public Cthread(string name)
        {
            jobName = name;
            jobs[name] = this;
        }

        public static Cthread FindJobByName(string name)
        {
            Cthread job;
            return jobs.TryGetValue(name, out job) ? job : null;
        }

        // 第一个图像输出的名字，没有时为 null
        public string GetoneImage()
        {
            foreach (KeyValuePair<string, object> output in Outputs)
            {
                if (output.Value is HImage) return output.Key;
            }
            return null;
        }

        // 按名字和类型取输出，没有时为 null
        public object GeOutPutParamByName(string name, DataType dataType)
        {
            object value;
            return Outputs.TryGetValue(name, out value) && KindOf(value) == dataType ? value : null;
        }

        // 输出对象的数据类型
        internal static DataType? KindOf(object value)
        {
            if (value is HImage) return DataType.Image;
            if (value is double) return DataType.Number;
            if (value is XYU || value is List<XYU>) return DataType.Pose;
            return null;
        }
    }

    // 主界面：每个流程一页，另有图像窗口
    public class UI_Job : Form
    {
        public static UI_Job M_instance;

        public readonly TabControl tbc_jobs = new TabControl();
        public readonly HWindow_Final hwc_imageWindow = new HWindow_Final();

        public UI_Job()
        {
            M_instance = this;
            Controls.Add(tbc_jobs);
        }

        // 新建流程并选中它的页
        public Cthread AddJob(string name)
        {
            tbc_jobs.TabPages.Add(name, name);
            tbc_jobs.SelectedTab = tbc_jobs.TabPages[name];
            return new Cthread(name);
        }
    }

    // 输出窗口：文字写到控制台
    public class UI_Out
    {
        public static readonly UI_Out M_instance = new UI_Out();

        public void Output(string text, Color color)
        {
            Console.WriteLine(text);
        }

        public void OutputMsg(string text, Color color)
        {
            Console.WriteLine(text);
        }
    }

    public static class Log
    {
        public static void SaveError(Exception ex)
        {
            Console.Error.WriteLine(ex);
        }
    }

    [Serializable]
    public class CommonResult
    {
    }

    // 位姿：点（X 为行，Y 为列）与角度 U（弧度）
    [Serializable]
    public class XYU
    {
        public PointXY Point;
        public double U;
    }

    [Serializable]
    public struct PointXY
    {
        public double X, Y;
    }

    public enum SortMode
    {
        NONE,
    }

    // 一维测量的边缘点
    public struct OneDimension
    {
        public double Row, Col, Amplitude, Distance;
    }
}

namespace VisionCore.Component
{
    public enum DataType
    {
        Image,
        Number,
        Pose,
    }

    public enum EControlType
    {
        TextBox,
        Button,
    }

    // 链接控件：可编辑的下拉框，列出当前流程中该类型的输出；选中即链接，输入数字为普通值
    public class LinkControls : ComboBox
    {
        public EControlType ControlType;
        public DataType DataType;

        protected override void OnEnter(EventArgs e)
        {
            Items.Clear();
            foreach (KeyValuePair<string, object> output in Cthread.FindJobByName(UI_Job.M_instance.tbc_jobs.SelectedTab.Text).Outputs)
            {
                if (Cthread.KindOf(output.Value) == DataType) Items.Add(output.Key);
            }
            base.OnEnter(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndex >= 0) ControlType = EControlType.Button;
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnTextUpdate(EventArgs e)
        {
            ControlType = EControlType.TextBox;
            base.OnTextUpdate(e);
        }
    }

    // 数值控件，Value 为 double
    public class CNumericUpDown : NumericUpDown
    {
        public CNumericUpDown()
        {
            DecimalPlaces = 2;
            Maximum = 10000;
        }

        public new double Value
        {
            get { return (double)base.Value; }
            set { base.Value = (decimal)value; }
        }
    }

    // 下拉选择框，TextStr 为显示的选项
    public class CComboBox : ComboBox
    {
        public CComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public string TextStr
        {
            get { return Text; }
            set { SelectedItem = value; }
        }
    }
}
