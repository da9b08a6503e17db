/*
 * Finds edge points along a line drawn over a HALCON image, measuring either the drawn line or one
 * copy of it for each pose linked from another module, and shows the edges in this module's window
 * and result grid. The constructor takes the image link from the job in the selected tab, loads
 * the image through GetImage and draws a starting line into L_regions. GetImage turns each link
 * string into the image, line endpoints and pose list through the job unit. ShowContour (preview)
 * and ExeModule (run) then rebuild the expected-line lists from L_regions[0] and a rigid transform
 * from templatePose[0] to the current pose, and run MeasurePos. templatePose, point1, L_result0
 * and the expected-line lists are shared state, so GetImage has to run before a transform reads
 * point1 or L_result0.
 */
using HalconDotNet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using VisionCore;
using VisionCore.Component;

using ViewWindow.Model;

using DataType = VisionCore.Component.DataType;

namespace ZenviNo
{
    /// <summary>
    /// 一维测量模块类，继承自 ToolBase
    /// 用于检测图像中的边缘和计算一维测量结果
    /// </summary>
    [DisplayName("一维测量")]
    [Category("检测识别")]
    [Serializable]
    public class Onedimension : ToolBase
    {
        // 当前任务的单元
        [NonSerialized]
        private Cthread unitCell;

        // 当前处理的图像
        private HImage Image;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Onedimension()
        {
            // 初始化结果列表
            commonResult = new CommonResult();
            // ExeModule registers this list in the job unit's ResultsDic under the module name and
            // later only clears it, so that entry keeps pointing at the same instance.
            ResultsList = new List<CommonResult>();

            // 初始化链接字符串
            Linkstring = null;
            // Going by GetImage, Linkstring0 to Linkstring3 link the line's start X, start Y, end
            // X and end Y, and Linkstring4 links a pose or pose list; null means unlinked, and
            // GetImage then writes the stored number into the matching control.
            Linkstring0 = null;
            Linkstring1 = null;
            Linkstring2 = null;
            Linkstring3 = null;
            Linkstring4 = null;

            // 初始化变换后的坐标列表
            L_result0 = new List<XYU>();
            // GetImage replaces L_result0 whenever a pose link exists; an empty list makes every
            // method measure the line exactly where it was drawn.
            L_result1 = new XYU();

            // 初始化位姿点
            point1 = new XYU();

            // 初始化临时返回值对象
            sender = new object();
            // Each sender holds the raw object returned by GeOutPutParamByName until it is cast to
            // its expected type.
            sender0 = new object();
            sender1 = new object();
            sender2 = new object();
            sender3 = new object();
            sender4 = new object();

            // These endpoints are what Overpoint passes to genLine, start pair first, when it
            // redraws the line from linked values.
            pointx = 0;
            pointy = 0;
            zpointx = 0;
            zpointy = 0;

            // 默认参数
            AmplitudeThreshold = 12;
            // RoiWidthLen2 becomes the half-width of the measure rectangle across the line; Sigma
            // and AmplitudeThreshold go to MeasurePos as smoothing and minimum edge strength, and
            // "all" for polarity and selection keeps every edge found.
            RoiWidthLen2 = 40;
            Sigma = 1;
            polarity = "all";
            edgeSelect = "all";

            // 初始化轮廓点列表
            newExpectLineStartRow = new List<HTuple>();
            // The four lists run in parallel with one entry per line to measure; ShowContour fills
            // and reads only index 0, while ExeModule adds one entry per linked pose.
            newExpectLineStartCol = new List<HTuple>();
            newExpectLineEndRow = new List<HTuple>();
            newExpectLineEndCol = new List<HTuple>();

            templatePose = new List<XYU>();
            // L_regions[0] is the line ROI; every transform reads its model data [0],[1] as the
            // start row and column and [2],[3] as the end row and column.
            L_regions = new List<ViewWindow.Model.ROI>();
            hXLDCont = new HXLDCont();

            // 默认最近邻插值
            interpolation = "nearest_neighbor";

            // 默认不排序
            sortMode = SortMode.NONE;

            // CheckResult decides whether blue cross markers are drawn at found edges, in both
            // ShowContour and ExeModule.
            CheckResult = true;

            // 获取链接图像
            Linkstring = Cthread.FindJobByName(UI_Job.M_instance.tbc_jobs.SelectedTab.Text).GetoneImage();
            UI_Onedimension.Instance.linkControls1.Text = Linkstring;
            GetImage();

            // 生成初始测量线
            if (Image != null)
            {
                HTuple width, height;
                Image.GetImageSize(out width, out height);
                // For a 640x480 image, genLine gets (32, 24, 32, 240), which places the line near
                // the image's upper-left corner whatever the image size.
                UI_Onedimension.Instance.hWindow_Final1.viewWindow.genLine(width / 20, height / 20, width / 20, height / 2, ref L_regions);
            }
            else
            {
                // With no image, a fixed line from (100,100) to (100,200) is drawn so that later
                // reads of L_regions[0] still find a line.
                UI_Onedimension.Instance.hWindow_Final1.viewWindow.genLine(100, 100, 100, 200, ref L_regions);
            }

            // The UI gets the same list instance, so a line edited in the window is what the
            // measurement methods read.
            UI_Onedimension.Instance.regions = L_regions;

            // 添加初始变换点
            XYU xYU = new XYU();
            // templatePose starts as one pose with X and Y at zero; it is the source pose of every
            // VectorAngleToRigid call until DataUp or LoadFrom sets it to point1.
            templatePose.Clear();
            xYU.Point.X = 0;
            xYU.Point.Y = 0;
            templatePose.Add(xYU);
        }

        #region 结果显示
        // 通用结果
        private CommonResult commonResult;

        // 模块运行后得到的数据数组
        private List<CommonResult> ResultsList;

        #endregion

        #region 链接参数
        
        /// <summary>
        /// 当前图像链接字符串
        /// </summary>
        internal string Linkstring;

        /// <summary>
        /// X坐标链接字符串
        /// </summary>
        internal string Linkstring0;
        /// <summary>
        /// Linkstring1, Linkstring2 and Linkstring3 feed pointy, zpointx and zpointy, and
        /// Linkstring4 feeds L_result0 and point1.
        /// </summary>
        internal string Linkstring1;
        internal string Linkstring2;
        internal string Linkstring3;
        internal string Linkstring4;

        /// <summary>
        /// 变换后的坐标列表
        /// </summary>
        internal List<XYU> L_result0;
        /// <summary>
        /// L_result1 holds the linked value when it is a single XYU instead of a list; point1
        /// copies the first linked pose and is the target pose for the single-line transforms in
        /// LoadFrom and ShowContour.
        /// </summary>
        internal XYU L_result1;
        internal XYU point1;

        // 用于存储函数临时返回值的变量
        private object sender;
        /// <summary>
        /// sender1 is written by both the Linkstring0 and the Linkstring4 lookup, so its value
        /// after GetImage is the pose object when both are linked.
        /// </summary>
        private object sender0;
        private object sender1;
        private object sender2;
        private object sender3;
        private object sender4;

        // 坐标变量
        internal double pointx;
        internal double pointy;
        internal double zpointx;
        internal double zpointy;

        // 振幅阈值
        internal double AmplitudeThreshold;

        // ROI宽度半长
        internal double RoiWidthLen2;

        // 高斯平滑参数
        internal double Sigma;

        /// <summary>
        /// 边缘极性（正、负、全部）
        /// </summary>
        internal string polarity;

        /// <summary>
        /// 边缘选择（第一个、最后一个、全部）
        /// </summary>
        internal string edgeSelect;

        // 新的期望线坐标
        internal List<HTuple> newExpectLineStartRow;
        internal List<HTuple> newExpectLineStartCol;
        internal List<HTuple> newExpectLineEndRow;
        internal List<HTuple> newExpectLineEndCol;

        // 模板位姿
        internal List<XYU> templatePose;

        // 测量区域列表
        internal List<ViewWindow.Model.ROI> L_regions;

        // HALCON 的 XLD 轮廓对象
        [NonSerialized]
        private HXLDCont hXLDCont;

        // 插值方法（最近邻）
        internal string interpolation;

        private SortMode sortMode;
        internal bool CheckResult;
        #endregion

        /// <summary>
        /// 加载UI参数
        /// </summary>
        internal void LoadFrom()
        {
            // 加载链接控件参数
            if (Linkstring0 != null)
            {
                // A saved link shows its link text and switches the control to button mode;
                // unlinked controls keep whatever GetImage wrote into them.
                UI_Onedimension.Instance.linkControls2.Text = Linkstring0;
                UI_Onedimension.Instance.linkControls2.ControlType = EControlType.Button;
            }

            if (Linkstring1 != null)
            {
                UI_Onedimension.Instance.linkControls3.Text = Linkstring1;
                UI_Onedimension.Instance.linkControls3.ControlType = EControlType.Button;
            }

            if (Linkstring2 != null)
            {
                UI_Onedimension.Instance.linkControls4.Text = Linkstring2;
                UI_Onedimension.Instance.linkControls4.ControlType = EControlType.Button;
            }

            if (Linkstring3 != null)
            {
                UI_Onedimension.Instance.linkControls5.Text = Linkstring3;
                UI_Onedimension.Instance.linkControls5.ControlType = EControlType.Button;
            }

            // 如果有变换后的坐标，更新期望线坐标
            if (L_result0.Count != 0)
            {
                // When a pose is linked, the drawn line is moved by the rigid transform from
                // templatePose[0] to point1; with the template at (0,0,0) and point1 at (10,5,0),
                // a start point at (100,100) moves to (110,105), since X is passed as the row.
                newExpectLineStartRow.Clear();
                newExpectLineStartCol.Clear();
                newExpectLineEndRow.Clear();
                newExpectLineEndCol.Clear();

                HHomMat2D hHomMat2D = new HHomMat2D();
                hHomMat2D.VectorAngleToRigid(templatePose[0].Point.X, templatePose[0].Point.Y,
                    templatePose[0].U, point1.Point.X, point1.Point.Y, point1.U);

                // Model data is taken in (row, col) pairs: [0],[1] for the line start and [2],[3]
                // for its end.
                hHomMat2D.AffineTransPixel(L_regions[0].getModelData()[0], L_regions[0].getModelData()[1],
                    out HTuple r1, out HTuple c1);
                hHomMat2D.AffineTransPixel(L_regions[0].getModelData()[2], L_regions[0].getModelData()[3],
                    out HTuple r2, out HTuple c2);

                newExpectLineStartRow.Add(r1);
                newExpectLineStartCol.Add(c1);
                newExpectLineEndRow.Add(r2);
                newExpectLineEndCol.Add(c2);
            }
            else
            {
                newExpectLineStartRow.Clear();
                newExpectLineStartCol.Clear();
                newExpectLineEndRow.Clear();
                newExpectLineEndCol.Clear();

                // Without a pose, the drawn line is used as it is.
                newExpectLineStartRow.Add(L_regions[0].getModelData()[0]);
                newExpectLineStartCol.Add(L_regions[0].getModelData()[1]);
                newExpectLineEndRow.Add(L_regions[0].getModelData()[2]);
                newExpectLineEndCol.Add(L_regions[0].getModelData()[3]);
            }

            if (Image != null)
            {
                // The window is redrawn and the parameter controls restored only when an image is
                // loaded.
                UI_Onedimension.Instance.hWindow_Final1.ClearWindow();
                UI_Onedimension.Instance.hWindow_Final1.HobjectToHimage(Image);

                if (L_regions.Count == 0)
                {
                    UI_Onedimension.Instance.hWindow_Final1.viewWindow.genLine(newExpectLineStartRow[0], newExpectLineStartCol[0],
                        newExpectLineEndRow[0], newExpectLineEndCol[0], ref L_regions);
                    UI_Onedimension.Instance.regions = L_regions;
                }
                else
                {
                    // The old ROI is cleared and one line is regenerated at the transformed
                    // position, so L_regions keeps a single entry that now holds the moved line.
                    L_regions.Clear();
                    UI_Onedimension.Instance.hWindow_Final1.viewWindow.genLine(newExpectLineStartRow[0], newExpectLineStartCol[0],
                        newExpectLineEndRow[0], newExpectLineEndCol[0], ref L_regions);
                    UI_Onedimension.Instance.regions = L_regions;
                }

                // trans is false here, so with a pose link the lists just computed above are used
                // as they stand instead of being transformed a second time.
                ShowContour(false, false);

                if (L_result0.Count != 0)
                {
                    // Because L_regions now holds the line already moved to point1, templatePose
                    // is set to point1 as well; otherwise the next transform would apply the same
                    // move to the moved line again.
                    templatePose.Clear();
                    XYU xYU = new XYU();
                    xYU.Point.X = point1.Point.X;
                    xYU.Point.Y = point1.Point.Y;
                    xYU.U = point1.U;
                    templatePose.Add(xYU);
                }

                // Saved measure parameters are pushed back into the editor's controls.
                UI_Onedimension.Instance.cNumericUpDown1.Value = RoiWidthLen2;
                UI_Onedimension.Instance.cNumericUpDown2.Value = AmplitudeThreshold;
                UI_Onedimension.Instance.cNumericUpDown3.Value = Sigma;
                UI_Onedimension.Instance.cComboBox1.TextStr = polarity;
                UI_Onedimension.Instance.cComboBox2.TextStr = edgeSelect;
            }
        }

        /// <summary>
        /// 数据上传：更新模板位姿
        /// </summary>
        internal void DataUp()
        {
            // Takes the current linked pose as the new reference, so the line's present position
            // counts as untransformed at that pose; nothing changes when no pose is linked.
            if (L_result0.Count != 0)
            {
                templatePose.Clear();
                XYU xYU = new XYU();
                xYU.Point.X = point1.Point.X;
                xYU.Point.Y = point1.Point.Y;
                xYU.U = point1.U;
                templatePose.Add(xYU);
            }
        }

        /// <summary>
        /// 叠加点并刷新显示
        /// </summary>
        internal void Overpoint()
        {
            // ROI display is turned off, then the line from (pointx, pointy) to (zpointx, zpointy)
            // is generated into L_regions by ref.
            UI_Onedimension.Instance.hWindow_Final1.viewWindow.notDisplayRoi();
            UI_Onedimension.Instance.hWindow_Final1.viewWindow.genLine(pointx, pointy, zpointx, zpointy, ref L_regions);
        }

        /// <summary>
        /// 获取链接的图像
        /// </summary>
        public void GetImage()
        {
            try
            {
                // unitCell is not serialized, so it is null after loading and GetJoeName resolves
                // it on first use.
                if (unitCell == null)
                {
                    unitCell = GetJoeName();
                }

                if (Linkstring != null)
                {
                    // 获取图像对象
                    DataType dataType = UI_Onedimension.Instance.linkControls1.DataType;
                    // The cast needs an HImage; any other type throws, and the outer catch then
                    // sets Image to null and prints an error.
                    sender = unitCell.GeOutPutParamByName(Linkstring, dataType);
                    Image = (HImage)sender;
                }

                if (Linkstring0 != null)
                {
                    // 获取X坐标
                    DataType dataType = UI_Onedimension.Instance.linkControls2.DataType;
                    sender1 = unitCell.GeOutPutParamByName(Linkstring0, dataType);
                    // An unbox cast like this works only when the linked value is a boxed double;
                    // anything else throws into the outer catch.
                    pointx = (double)sender1;
                }
                else
                {
                    // When unlinked, the control shows the stored coordinate instead of a link.
                    UI_Onedimension.Instance.linkControls2.Text = pointx.ToString();
                }

                if (Linkstring1 != null)
                {
                    // 获取Y坐标
                    DataType dataType = UI_Onedimension.Instance.linkControls3.DataType;
                    sender2 = unitCell.GeOutPutParamByName(Linkstring1, dataType);
                    pointy = (double)sender2;
                }
                else
                {
                    UI_Onedimension.Instance.linkControls3.Text = pointy.ToString();
                }

                if (Linkstring2 != null)
                {
                    // 获取终点X坐标
                    DataType dataType = UI_Onedimension.Instance.linkControls4.DataType;
                    sender3 = unitCell.GeOutPutParamByName(Linkstring2, dataType);
                    zpointx = (double)sender3;
                }
                else
                {
                    UI_Onedimension.Instance.linkControls4.Text = zpointx.ToString();
                }

                if (Linkstring3 != null)
                {
                    // 获取终点Y坐标
                    DataType dataType = UI_Onedimension.Instance.linkControls5.DataType;
                    sender4 = unitCell.GeOutPutParamByName(Linkstring3, dataType);
                    zpointy = (double)sender4;
                }
                else
                {
                    UI_Onedimension.Instance.linkControls5.Text = zpointy.ToString();
                }

                if (Linkstring4 != null)
                {
                    // 获取变换后的坐标（XYU）
                    DataType dataType = UI_Onedimension.Instance.linkControls6.DataType;
                    sender1 = unitCell.GeOutPutParamByName(Linkstring4, dataType);

                    // A new list is created first so that, if the list cast below throws, the
                    // catch still has an empty list to add the single pose to.
                    L_result0 = new List<XYU>();

                    try
                    {
                        // The value is tried as a list of poses first; point1 copies only the
                        // first entry, and an empty list leaves point1 unchanged.
                        L_result0 = (List<XYU>)sender1;

                        if (L_result0.Count > 0)
                        {
                            point1.Point.X = L_result0[0].Point.X;
                            point1.Point.Y = L_result0[0].Point.Y;
                            point1.U = L_result0[0].U;
                        }
                    }
                    catch
                    {
                        // Reaching here means the list cast threw before assignment, so L_result0
                        // is still the new empty list and the single XYU becomes its only pose.
                        L_result1 = (XYU)sender1;
                        L_result0.Add(L_result1);

                        point1.Point.X = L_result1.Point.X;
                        point1.Point.Y = L_result1.Point.Y;
                        point1.U = L_result1.U;
                    }
                }

                if (Image != null)
                {
                    if (UI_Onedimension.Instance.Visible)
                    {
                        // The image is shown only when this module's job is the selected tab, so
                        // another job's run doesn't overwrite the display, but the line is redrawn
                        // either way.
                        if (unitCell.jobName == Cthread.FindJobByName(UI_Job.M_instance.tbc_jobs.SelectedTab.Text).jobName)
                        {
                            UI_Onedimension.Instance.hWindow_Final1.HobjectToHimage(Image);
                        }

                        Overpoint();
                    }
                }
            }
            catch
            {
                // Any failure above leaves Image null, which ExeModule treats as a failed run.
                Image = null;
                UI_Out.M_instance.Output("获取对象失败", System.Drawing.Color.Red);
            }
        }

        /// <summary>
        /// 边缘测量并显示
        /// </summary>
        /// <param name="showROI"></param>
        /// <param name="trans"></param>
        internal void ShowContour(bool showROI, bool trans = true)
        {
            // 行列坐标值
            HTuple row = new HTuple();
            HTuple column = new HTuple();

            // 振幅及距离值
            HTuple amplitude = new HTuple();
            HTuple distance = new HTuple();

            // With a pose link the image and pose are reloaded first; passing trans as false keeps
            // the lists the caller already filled.
            if (Linkstring4 != null)
            {
                GetImage();

                // 根据新的期望线生成直线测量对象
                if (trans)
                {
                    newExpectLineStartRow.Clear();
                    newExpectLineStartCol.Clear();
                    newExpectLineEndRow.Clear();
                    newExpectLineEndCol.Clear();

                    HHomMat2D hHomMat2D = new HHomMat2D();
                    // Only point1, the first linked pose, is used here, so the preview shows a
                    // single line even when ExeModule measures one line per pose.
                    hHomMat2D.VectorAngleToRigid(templatePose[0].Point.X, templatePose[0].Point.Y,
                        templatePose[0].U, point1.Point.X, point1.Point.Y, point1.U);

                    hHomMat2D.AffineTransPixel(L_regions[0].getModelData()[0], L_regions[0].getModelData()[1],
                        out HTuple r1, out HTuple c1);
                    hHomMat2D.AffineTransPixel(L_regions[0].getModelData()[2], L_regions[0].getModelData()[3],
                        out HTuple r2, out HTuple c2);

                    newExpectLineStartRow.Add(r1);
                    newExpectLineStartCol.Add(c1);
                    newExpectLineEndRow.Add(r2);
                    newExpectLineEndCol.Add(c2);
                }
            }
            else
            {
                // Without a pose link, the preview measures the drawn line directly.
                newExpectLineStartRow.Clear();
                newExpectLineStartCol.Clear();
                newExpectLineEndRow.Clear();
                newExpectLineEndCol.Clear();

                newExpectLineStartRow.Add(L_regions[0].getModelData()[0]);
                newExpectLineStartCol.Add(L_regions[0].getModelData()[1]);
                newExpectLineEndRow.Add(L_regions[0].getModelData()[2]);
                newExpectLineEndCol.Add(L_regions[0].getModelData()[3]);
            }

            // 边界测量参数（显示中心/角度/长度等）
            double meaCentery = 0.5 * (newExpectLineStartRow[0] + newExpectLineEndRow[0]);
            double meaCenterx = 0.5 * (newExpectLineStartCol[0] + newExpectLineEndCol[0]);

            double dy = newExpectLineStartRow[0] - newExpectLineEndRow[0];
            double dx = newExpectLineEndCol[0] - newExpectLineStartCol[0];

            double angle = Math.Atan2(dy, dx);
            double length1 = 0.5 * Math.Sqrt(dy * dy + dx * dx);
            double length2 = RoiWidthLen2;

            // 获取图像大小
            HTuple hv_ImageWidth, hv_ImageHeight;
            // The image size is passed to GenMeasureRectangle2, which ties the measure object to
            // images of that size.
            HOperatorSet.GetImageSize(Image, out hv_ImageWidth, out hv_ImageHeight);

            // 创建测量矩形
            HMeasure hMeasure = new HMeasure();
            hMeasure.GenMeasureRectangle2(meaCentery, meaCenterx, angle, length1, length2,
                hv_ImageWidth, hv_ImageHeight, interpolation);

            // 执行边缘检测
            Image.MeasurePos(hMeasure, Sigma, AmplitudeThreshold, polarity, edgeSelect, out row, out column, out amplitude, out distance);
            // The measure handle is freed right after MeasurePos because a new one is built on
            // every call.
            hMeasure.ClearHandle();

            if (Image != null)
            {
                if (UI_Onedimension.Instance.Visible)
                {
                    UI_Onedimension.Instance.hWindow_Final1.HobjectToHimage(Image);
                    Overpoint();
                }
            }

            // hXLDCont is not serialized, so it is rebuilt here when missing after loading.
            if (hXLDCont == null) hXLDCont = new HXLDCont();

            if (CheckResult)
            {
                // 绘制检测到的点
                for (int i = 0; i < row.Length; i++)
                {
                    // Each GenCrossContourXld call replaces the contour's content, so every cross
                    // (size 8, angle 0) is shown before the next one is generated.
                    hXLDCont.GenCrossContourXld(row[i], column[i], 8, 0);
                    UI_Onedimension.Instance.hWindow_Final1.DispObj(hXLDCont, "blue");
                }
            }
        }

        // 执行模块：这是模块的核心功能实现
        public override bool ExeModule()
        {
            try
            {
                // When the module is disabled, nothing runs and the method still returns true.
                if (ModuleParam.IsUse)
                {
                    if (UI_Onedimension.Instance == null)
                    {
                        UI_Out.M_instance.OutputMsg("未实例，需要重新配置参数", System.Drawing.Color.Red);
                        return false;
                    }

                    GetImage();
                    // A missing image, or a failed lookup in GetImage, ends the run as a failure.
                    if (Image == null) { return false; }
                    // 初始化结果列
                    if (commonResult == null) commonResult = new CommonResult();
                    if (ResultsList == null) ResultsList = new List<CommonResult>();
                    if (ResultsList.Count > 0) ResultsList.Clear();

                    // 将当前模块结果存储至单元格
                    if (unitCell.ResultsDic == null) unitCell.ResultsDic = new Dictionary<string, List<CommonResult>>();
                    // The result list is registered once per module name; later runs clear the
                    // same instance, so the entry stays valid.
                    if (!unitCell.ResultsDic.ContainsKey(ModuleParam.ModuleName))
                    {
                        // 添加到流程单元结果
                        unitCell.ResultsDic.Add(ModuleParam.ModuleName, ResultsList);
                    }

                    // 边缘点数组
                    List<OneDimension> edgesPoints = new List<OneDimension>();

                    // 显示图像
                    if (Runtool)
                    {
                        UI_Onedimension.Instance.hWindow_Final1.HobjectToHimage(Image);
                    }

                    // 用于存储输出参数
                    HTuple rows = new HTuple();
                    HTuple columns = new HTuple();
                    HTuple amplitudes = new HTuple();
                    HTuple distances = new HTuple();

                    // 清除新的期望线
                    newExpectLineStartRow.Clear();
                    newExpectLineStartCol.Clear();
                    newExpectLineEndRow.Clear();
                    newExpectLineEndCol.Clear();

                    // One line is measured per linked pose, each moved by the rigid transform from
                    // templatePose[0] to that pose; with N poses the lists get N entries.
                    if (L_result0.Count != 0)
                    {
                        for (int i = 0; i < L_result0.Count; i++)
                        {
                            // 坐标转换
                            HHomMat2D hHomMat2D = new HHomMat2D();
                            hHomMat2D.VectorAngleToRigid(templatePose[0].Point.X, templatePose[0].Point.Y,
                                templatePose[0].U, L_result0[i].Point.X, L_result0[i].Point.Y, L_result0[i].U);

                            hHomMat2D.AffineTransPixel(L_regions[0].getModelData()[0], L_regions[0].getModelData()[1],
                                out HTuple r1, out HTuple c1);
                            hHomMat2D.AffineTransPixel(L_regions[0].getModelData()[2], L_regions[0].getModelData()[3],
                                out HTuple r2, out HTuple c2);

                            newExpectLineStartRow.Add(r1);
                            newExpectLineStartCol.Add(c1);
                            newExpectLineEndRow.Add(r2);
                            newExpectLineEndCol.Add(c2);
                        }
                    }
                    else
                    {
                        // 直接添加原始期望线
                        newExpectLineStartRow.Clear();
                        newExpectLineStartCol.Clear();
                        newExpectLineEndRow.Clear();
                        newExpectLineEndCol.Clear();
                        newExpectLineStartRow.Add(L_regions[0].getModelData()[0]);
                        newExpectLineStartCol.Add(L_regions[0].getModelData()[1]);
                        newExpectLineEndRow.Add(L_regions[0].getModelData()[2]);
                        newExpectLineEndCol.Add(L_regions[0].getModelData()[3]);
                    }

                    // 执行边缘测量
                    for (int i = 0; i < newExpectLineEndRow.Count; i++)
                    {
                        // Same rectangle geometry as ShowContour, computed for line i.
                        double meaCentery = 0.5 * (newExpectLineStartRow[i] + newExpectLineEndRow[i]);
                        double meaCenterx = 0.5 * (newExpectLineStartCol[i] + newExpectLineEndCol[i]);
                        double dy = newExpectLineStartRow[i] - newExpectLineEndRow[i];
                        double dx = newExpectLineEndCol[i] - newExpectLineStartCol[i];

                        double angle = Math.Atan2(dy, dx);
                        double length1 = 0.5 * Math.Sqrt(dy * dy + dx * dx);
                        double length2 = RoiWidthLen2;

                        // 获取图像尺寸
                        HTuple hv_ImageWidth, hv_ImageHeight;
                        HOperatorSet.GetImageSize(Image, out hv_ImageWidth, out hv_ImageHeight);

                        // 创建测量矩形
                        HMeasure hMeasure = new HMeasure();
                        hMeasure.GenMeasureRectangle2(meaCentery, meaCenterx, angle, length1, length2,
                            hv_ImageWidth, hv_ImageHeight, interpolation);

                        // 执行边缘检测，各条线的结果依次接上（距离为到下一边缘的）
                        Image.MeasurePos(hMeasure, Sigma, AmplitudeThreshold, polarity, edgeSelect,
                            out HTuple row, out HTuple column, out HTuple amplitude, out HTuple distance);
                        hMeasure.ClearHandle();
                        // MeasurePos returns n−1 distances for n edges, so the gap from the
                        // previous line's last edge to this line's first edge is added first; with
                        // edges at rows 10 and 20, then 50 on the same column, distances becomes
                        // [10, 30] and distances[i] stays the gap from edge i to edge i+1.
                        if (rows.Length > 0 && row.Length > 0) distances = distances.TupleConcat(Math.Sqrt(Math.Pow(row[0] - rows[rows.Length - 1], 2) + Math.Pow(column[0] - columns[columns.Length - 1], 2)));
                        rows = rows.TupleConcat(row);
                        columns = columns.TupleConcat(column);
                        amplitudes = amplitudes.TupleConcat(amplitude);
                        distances = distances.TupleConcat(distance);
                    }

                    // 处理检测结果
                    if (rows.Length > 0)
                    {
                        // Values are rounded to 3 decimals; an edge with no distance entry, such
                        // as the last one, keeps the default Distance.
                        OneDimension edgePoints;
                        for (int i = 0; i < rows.Length; i++)
                        {
                            edgePoints = default(OneDimension);
                            edgePoints.Row = Math.Round((double)rows[i], 3);
                            edgePoints.Col = Math.Round((double)columns[i], 3);
                            edgePoints.Amplitude = Math.Round((double)amplitudes[i], 3);
                            if (distances.Length > i)
                                edgePoints.Distance = Math.Round((double)distances[i], 3);

                            edgesPoints.Add(edgePoints);
                        }

                        // 按照从上到下的顺序排序
                        for (int i = 0; i < edgesPoints.Count; i++)
                        {
                            for (int j = i + 1; j < edgesPoints.Count; j++)
                            {
                                if (edgesPoints[i].Row - edgesPoints[j].Row > 50)
                                {
                                    edgePoints = edgesPoints[i];
                                    edgesPoints[i] = edgesPoints[j];
                                    edgesPoints[j] = edgePoints;
                                }
                            }
                        }

                        // 按照从左到右的顺序排序
                        for (int i = 0; i < edgesPoints.Count; i++)
                        {
                            for (int j = i + 1; j < edgesPoints.Count; j++)
                            {
                                if (edgesPoints[i].Col - edgesPoints[j].Col > 50)
                                {
                                    if (Math.Abs(edgesPoints[i].Row - edgesPoints[j].Row) < 50)
                                    {
                                        edgePoints = edgesPoints[i];
                                        edgesPoints[i] = edgesPoints[j];
                                        edgesPoints[j] = edgePoints;
                                    }
                                }
                            }
                        }
                    }

                    // 清空之前数据
                    UI_Onedimension.Instance.dgv_matchResult.Rows.Clear();

                    // Grid rows are numbered from 1 in sorted order; the cross markers are drawn
                    // from the unsorted rows and columns tuples.
                    for (int i = 0; i < edgesPoints.Count; i++)
                    {
                        if (hXLDCont == null) hXLDCont = new HXLDCont();
                        if (CheckResult)
                        {
                            // 绘制检测到的点
                            for (int z = 0; z < rows.Length; z++)
                            {
                                hXLDCont.GenCrossContourXld(rows[z], columns[z], 8, 0);
                                if (UI_Onedimension.Instance.Visible)
                                {
                                    UI_Onedimension.Instance.hWindow_Final1.DispObj(hXLDCont, "blue");
                                }
                                else
                                {
                                    // When the editor is hidden, the crosses go to the main image
                                    // window returned by GetImageWindowControl instead.
                                    GetImageWindowControl().hwc_imageWindow.DispObj(hXLDCont, "blue");
                                }
                            }
                        }

                        // 将结果写入表格控件
                        int index = UI_Onedimension.Instance.dgv_matchResult.Rows.Add();
                        UI_Onedimension.Instance.dgv_matchResult.Rows[index].Cells[0].Value = i + 1;
                        UI_Onedimension.Instance.dgv_matchResult.Rows[index].Cells[1].Value = Math.Round(edgesPoints[i].Row, 3);
                        UI_Onedimension.Instance.dgv_matchResult.Rows[index].Cells[2].Value = Math.Round(edgesPoints[i].Col, 3);
                        UI_Onedimension.Instance.dgv_matchResult.Rows[index].Cells[3].Value = Math.Round(edgesPoints[i].Amplitude, 3);
                        // A Distance cell is filled only when the distances tuple has an entry at
                        // this index, so the last rows can stay empty.
                        if (distances.Length > i) UI_Onedimension.Instance.dgv_matchResult.Rows[index].Cells[4].Value = Math.Round(edgesPoints[i].Distance, 3);

                        // 避免界面假死
                        System.Windows.Forms.Application.DoEvents();
                    }
                }

                // Reached both after a full run and when the module is disabled.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception during the run is logged and reported as failure instead of being
                // thrown to the caller.
                Log.SaveError(ex);
                return false;
            }
        }
    }
}
