// 替身（stand-in）：代替 ViewWindow 库的 HWindow_Final 图像窗口与直线 ROI，只含本插件调用的成员。
// 小型可用实现：用 System.Drawing 显示图像、十字和直线，左键可拖动直线端点；不是该库的代码。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using HalconDotNet;
using ViewWindow.Model;

namespace ViewWindow
{
    // 图像窗口：图像按比例居中显示，坐标为图像的行列
    public class HWindow_Final : UserControl
    {
        public readonly ViewController viewWindow;

        private Bitmap bitmap;

        // 已绘制的十字：线段与颜色
        private readonly List<KeyValuePair<double[][], Color>> drawings = new List<KeyValuePair<double[][], Color>>();

        // 正在拖动的直线与端点（0 起点，2 终点）
        private ROI dragged;
        private int draggedEnd;

        public HWindow_Final()
        {
            viewWindow = new ViewController(this);
            BackColor = Color.Black;
            DoubleBuffered = true;
        }

        // 清除图像和绘制内容
        public void ClearWindow()
        {
            bitmap = null;
            drawings.Clear();
            Invalidate();
        }

        // 显示图像，并清除之前绘制的内容
        public void HobjectToHimage(HImage image)
        {
            int[] argb = new int[image.Gray.Length];
            for (int i = 0; i < argb.Length; i++)
            {
                argb[i] = unchecked((int)0xFF000000) | image.Gray[i] * 0x010101;
            }
            bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(argb, 0, data.Scan0, argb.Length);
            bitmap.UnlockBits(data);
            drawings.Clear();
            Invalidate();
        }

        // 用指定颜色绘制轮廓（十字）
        public void DispObj(HObject obj, string color)
        {
            drawings.Add(new KeyValuePair<double[][], Color>(((HXLDCont)obj).Segments, Color.FromName(color)));
            Invalidate();
        }

        // 图像到控件的比例
        private float Zoom => bitmap == null ? 1 : Math.Min((float)Width / bitmap.Width, (float)Height / bitmap.Height);

        // 图像在控件中的左上角
        private PointF Origin => bitmap == null ? PointF.Empty : new PointF((Width - bitmap.Width * Zoom) / 2, (Height - bitmap.Height * Zoom) / 2);

        private PointF ToScreen(double row, double column)
        {
            return new PointF(Origin.X + (float)(column + 0.5) * Zoom, Origin.Y + (float)(row + 0.5) * Zoom);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (bitmap != null)
            {
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                e.Graphics.DrawImage(bitmap, Origin.X, Origin.Y, bitmap.Width * Zoom, bitmap.Height * Zoom);
            }
            foreach (ROI roi in viewWindow.shown)
            {
                double[] d = roi.Data;
                PointF start = ToScreen(d[0], d[1]), end = ToScreen(d[2], d[3]);
                e.Graphics.DrawLine(Pens.Lime, start, end);
                e.Graphics.DrawRectangle(Pens.Lime, start.X - 4, start.Y - 4, 8, 8);
                e.Graphics.DrawRectangle(Pens.Lime, end.X - 4, end.Y - 4, 8, 8);
            }
            foreach (KeyValuePair<double[][], Color> drawing in drawings)
            {
                using (Pen pen = new Pen(drawing.Value, 2))
                {
                    foreach (double[] s in drawing.Key)
                    {
                        e.Graphics.DrawLine(pen, ToScreen(s[0], s[1]), ToScreen(s[2], s[3]));
                    }
                }
            }
        }

        // 左键按在显示的直线端点上开始拖动
        protected override void OnMouseDown(MouseEventArgs e)
        {
            foreach (ROI roi in viewWindow.shown)
            {
                for (int end = 0; end <= 2; end += 2)
                {
                    PointF p = ToScreen(roi.Data[end], roi.Data[end + 1]);
                    if (e.Button == MouseButtons.Left && Math.Abs(p.X - e.X) <= 6 && Math.Abs(p.Y - e.Y) <= 6)
                    {
                        dragged = roi;
                        draggedEnd = end;
                    }
                }
            }
            base.OnMouseDown(e);
        }

        // 拖动时端点随鼠标移动，直接改 ROI 本身
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragged != null)
            {
                dragged.Data[draggedEnd] = (e.Y - Origin.Y) / Zoom - 0.5;
                dragged.Data[draggedEnd + 1] = (e.X - Origin.X) / Zoom - 0.5;
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            dragged = null;
            base.OnMouseUp(e);
        }
    }

    // 窗口的 ROI 管理：生成并显示直线
    public class ViewController
    {
        private readonly HWindow_Final window;

        // 正在显示的 ROI
        internal readonly List<ROI> shown = new List<ROI>();

        internal ViewController(HWindow_Final window)
        {
            this.window = window;
        }

        // 生成直线 ROI，加入 rois 并显示
        public void genLine(double beginRow, double beginCol, double endRow, double endCol, ref List<ROI> rois)
        {
            ROI roi = new ROI(beginRow, beginCol, endRow, endCol);
            if (rois == null) rois = new List<ROI>();
            rois.Add(roi);
            shown.Add(roi);
            window.Invalidate();
        }

        // 不再显示已有的 ROI（保存它们的列表不变）
        public void notDisplayRoi()
        {
            shown.Clear();
            window.Invalidate();
        }
    }
}

namespace ViewWindow.Model
{
    // 直线 ROI
    [Serializable]
    public class ROI
    {
        // 起点行、列，终点行、列
        internal readonly double[] Data;

        internal ROI(params double[] data)
        {
            Data = data;
        }

        // [起点行, 起点列, 终点行, 终点列]
        public HTuple getModelData()
        {
            return new HTuple((double[])Data.Clone());
        }
    }
}
