// 替身（stand-in）：代替 MVTec HALCON 的 .NET 接口 HalconDotNet，只含本插件调用的成员。
// 小型可用实现：真正读图、做一维边缘测量和刚体变换；不是 MVTec 的代码，也不需要其运行库与许可。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace HalconDotNet
{
    // 数值元组（只存 double），可与 double 互相隐式转换
    [Serializable]
    public class HTuple
    {
        /// <summary>
        /// Only doubles are held here, while HALCON's HTuple also holds integers and strings.
        /// </summary>
        private readonly double[] values;

        public HTuple(params double[] values)
        {
            this.values = values;
        }

        public int Length => values.Length;

        public HTuple this[int index] => new HTuple(values[index]);

        public HTuple TupleConcat(HTuple tuple) => new HTuple(values.Concat(tuple.values).ToArray());

        public static implicit operator double(HTuple tuple) => tuple.values[0];

        public static implicit operator HTuple(double value) => new HTuple(value);
    }

    // 图形对象基类
    [Serializable]
    public class HObject
    {
    }

    // 8 位灰度图像
    [Serializable]
    public class HImage : HObject
    {
        internal readonly int Width, Height;

        // 灰度像素，按行存放
        internal readonly byte[] Gray;

        // 读取图像文件（PNG、BMP、JPEG），彩色图转为灰度
        public HImage(string fileName)
        {
            using (Bitmap bitmap = new Bitmap(fileName))
            {
                Width = bitmap.Width;
                Height = bitmap.Height;
                Gray = new byte[Width * Height];
                for (int r = 0; r < Height; r++)
                {
                    for (int c = 0; c < Width; c++)
                    {
                        Color p = bitmap.GetPixel(c, r);
                        // Color files are reduced to one gray channel here, whereas HALCON's
                        // HImage keeps every channel of the file.
                        Gray[r * Width + c] = (byte)Math.Round(0.299 * p.R + 0.587 * p.G + 0.114 * p.B);
                    }
                }
            }
        }

        public void GetImageSize(out HTuple width, out HTuple height)
        {
            width = Width;
            height = Height;
        }

        /// <summary>
        /// 边缘测量：沿测量矩形主轴取灰度剖面（次轴方向取均值），高斯平滑后求导，
        /// 导数幅度达到阈值的极值点为边缘（亚像素）
        /// </summary>
        public void MeasurePos(HMeasure measure, double sigma, double threshold, string transition, string select,
            out HTuple rowEdge, out HTuple columnEdge, out HTuple amplitude, out HTuple distance)
        {
            // 主轴方向：phi 自列轴逆时针，行向下；从 中心 - length1 走到 中心 + length1
            double dr = -Math.Sin(measure.Phi), dc = Math.Cos(measure.Phi);
            double r0 = measure.Row - measure.Length1 * dr, c0 = measure.Column - measure.Length1 * dc;

            // 灰度剖面，图像外的采样点不计
            List<double> pos = new List<double>(), profile = new List<double>();
            for (double t = 0; t <= 2 * measure.Length1; t++)
            {
                double sum = 0;
                int n = 0;
                for (double s = -measure.Length2; s <= measure.Length2; s++)
                {
                    double value;
                    if (Sample(r0 + t * dr + s * dc, c0 + t * dc - s * dr, measure.Interpolation, out value))
                    {
                        sum += value;
                        n++;
                    }
                }
                if (n > 0)
                {
                    pos.Add(t);
                    profile.Add(sum / n);
                }
            }

            // 高斯平滑
            int count = profile.Count, k = (int)Math.Ceiling(3 * sigma);
            double[] smooth = new double[count], derivative = new double[count];
            for (int i = 0; i < count; i++)
            {
                double sum = 0, weights = 0;
                for (int j = -k; j <= k; j++)
                {
                    double w = j == 0 ? 1 : Math.Exp(-j * j / (2 * sigma * sigma));
                    sum += w * profile[Math.Min(Math.Max(i + j, 0), count - 1)];
                    weights += w;
                }
                smooth[i] = sum / weights;
            }

            // 一阶导数
            for (int i = 1; i < count - 1; i++)
            {
                derivative[i] = (smooth[i + 1] - smooth[i - 1]) / 2;
            }

            // 极值点：幅度达到阈值，按极性筛选，抛物线拟合到亚像素
            List<double> rows = new List<double>(), columns = new List<double>(), amplitudes = new List<double>();
            for (int i = 1; i < count - 1; i++)
            {
                double a = derivative[i], before = derivative[i - 1], after = derivative[i + 1];
                if (Math.Abs(a) < threshold || Math.Abs(a) < Math.Abs(before) || Math.Abs(a) <= Math.Abs(after)) continue;
                if (transition == "positive" && a < 0 || transition == "negative" && a > 0) continue;

                double curve = before - 2 * a + after;
                double t = pos[i] + (curve != 0 ? 0.5 * (before - after) / curve : 0);
                rows.Add(r0 + t * dr);
                columns.Add(c0 + t * dc);
                amplitudes.Add(a);
            }

            // 边缘选择：第一个、最后一个或全部
            int first = 0, kept = rows.Count;
            if (select == "first" && kept > 0)
            {
                kept = 1;
            }
            else if (select == "last" && kept > 0)
            {
                first = kept - 1;
                kept = 1;
            }

            // 相邻边缘间距
            double[] distances = new double[Math.Max(kept - 1, 0)];
            for (int i = 0; i < distances.Length; i++)
            {
                double sr = rows[first + i + 1] - rows[first + i], sc = columns[first + i + 1] - columns[first + i];
                distances[i] = Math.Sqrt(sr * sr + sc * sc);
            }

            rowEdge = new HTuple(rows.GetRange(first, kept).ToArray());
            columnEdge = new HTuple(columns.GetRange(first, kept).ToArray());
            amplitude = new HTuple(amplitudes.GetRange(first, kept).ToArray());
            distance = new HTuple(distances);
        }

        // 按插值方式取灰度，点在图像外时返回 false
        private bool Sample(double row, double column, string interpolation, out double value)
        {
            value = 0;
            if (interpolation == "bilinear")
            {
                if (row < 0 || column < 0 || row > Height - 1 || column > Width - 1) return false;
                int r = (int)row, c = (int)column, r1 = Math.Min(r + 1, Height - 1), c1 = Math.Min(c + 1, Width - 1);
                double fr = row - r, fc = column - c;
                value = (1 - fr) * ((1 - fc) * Gray[r * Width + c] + fc * Gray[r * Width + c1])
                    + fr * ((1 - fc) * Gray[r1 * Width + c] + fc * Gray[r1 * Width + c1]);
                return true;
            }

            int nr = (int)Math.Round(row), nc = (int)Math.Round(column);
            if (nr < 0 || nc < 0 || nr >= Height || nc >= Width) return false;
            value = Gray[nr * Width + nc];
            return true;
        }
    }

    // 算子集合
    public static class HOperatorSet
    {
        /// <summary>
        /// Only an HImage is accepted here, and any other HObject fails the cast with
        /// InvalidCastException, whereas HALCON reads the size from any image object.
        /// </summary>
        public static void GetImageSize(HObject image, out HTuple width, out HTuple height)
        {
            ((HImage)image).GetImageSize(out width, out height);
        }
    }

    // 测量对象：矩形（中心、角度、两个半长）与插值方式
    public class HMeasure
    {
        internal double Row, Column, Phi, Length1, Length2;
        internal string Interpolation;

        // 图像尺寸由测量时的图像决定，这里不需要 width、height
        public void GenMeasureRectangle2(double row, double column, double phi, double length1, double length2,
            double width, double height, string interpolation)
        {
            Row = row;
            Column = column;
            Phi = phi;
            Length1 = length1;
            Length2 = length2;
            Interpolation = interpolation;
        }

        // 没有本地句柄需要释放
        public void ClearHandle()
        {
        }
    }

    // 二维齐次变换矩阵（行、列坐标）
    public class HHomMat2D
    {
        private double rr = 1, rc, rt, cr, cc = 1, ct;

        // 绕 (row1, column1) 旋转 angle2 - angle1，再把该点移到 (row2, column2)
        public void VectorAngleToRigid(double row1, double column1, double angle1, double row2, double column2, double angle2)
        {
            double cos = Math.Cos(angle2 - angle1), sin = Math.Sin(angle2 - angle1);
            rr = cos;
            rc = -sin;
            rt = row2 - cos * row1 + sin * column1;
            cr = sin;
            cc = cos;
            ct = column2 - sin * row1 - cos * column1;
        }

        public void AffineTransPixel(HTuple row, HTuple column, out HTuple rowTrans, out HTuple columnTrans)
        {
            rowTrans = rr * row + rc * column + rt;
            columnTrans = cr * row + cc * column + ct;
        }
    }

    // XLD 轮廓：由线段组成，供图像窗口绘制
    public class HXLDCont : HObject
    {
        // 每条线段：起点行、列，终点行、列
        internal double[][] Segments = new double[0][];

        // 在点上生成给定大小和角度的十字（替换原有内容）
        public void GenCrossContourXld(double row, double column, double size, double angle)
        {
            double sin = Math.Sin(angle) * size / 2, cos = Math.Cos(angle) * size / 2;
            Segments = new[]
            {
                new[] { row + sin, column - cos, row - sin, column + cos },
                new[] { row - cos, column - sin, row + cos, column + sin },
            };
        }
    }
}
