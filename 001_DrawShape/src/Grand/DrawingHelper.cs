/*
 * Static helpers for diagram geometry and text. Arcs are stored as two end points plus a bulge
 * (half the central angle, in degrees). RotatePoint and GetArcCenter turn a bulge into the arc's
 * midpoint and its centre. Other helpers convert between angles and unit vectors with Y pointing
 * down, rewrite plain length formulas into the current unit, place the edit box over a drawn text,
 * and rescale freshly built diagrams into a fixed frame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DrawShape;

namespace Grand
{
    /// <summary>
    /// 画图用的几何、文字和读写方法
    /// </summary>
    public static class DrawingHelper
    {
        /// <summary>
        /// 外部打印
        /// </summary>
        public static bool IsPrint;
        /// <summary>
        /// 内部打印
        /// </summary>
        public static bool IsInnerPrint = true;
        /// <summary>
        /// 文字加粗
        /// </summary>
        public static bool Bold;

        /// <summary>
        /// 读旧版文字：4字节长度（字节数）加 UTF-16 字节
        /// </summary>
        public static string ReadStr(FStream a)
        {
            return a.ReadText(Encoding.Unicode);
        }

        /// <summary>
        /// 两点距离
        /// </summary>
        public static float Distance(PointF a, PointF b)
        {
            return (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        /// <summary>
        /// 两点距离
        /// </summary>
        public static float PointDistance(Point a, Point b)
        {
            return Distance(a, b);
        }

        /// <summary>
        /// 化为单位向量（零向量不变）
        /// </summary>
        public static void Normalize(ref float x, ref float y)
        {
            float l = (float)Math.Sqrt(x * x + y * y);
            // A zero vector is returned unchanged instead of turning into NaN by dividing by zero.
            if (l == 0)
                return;
            x /= l;
            y /= l;
        }

        /// <summary>
        /// 从点1到点2的圆弧的中点，即点1绕圆心转 angle 度（凸度，规则见 GetArcCenter）
        /// </summary>
        public static PointF RotatePoint(float x1, float y1, float x2, float y2, float angle)
        {
            //弦中点向圆心的反方向移一个拱高
            double h = Math.Tan(angle * Math.PI / 360) / 2;
            // h is the ratio of sagitta to chord, tan(angle/2)/2 with the angle in degrees. For
            // (0,0) to (10,0) with angle 90, h is 0.5, giving (5,-5), the top of a half circle.
            return new PointF((float)((x1 + x2) / 2 + (y2 - y1) * h), (float)((y1 + y2) / 2 - (x2 - x1) * h));
        }

        /// <summary>
        /// 从点1到点2的圆弧的圆心。
        /// bulge 为凸度：圆心角的一半（度），0 为直线，90 为半圆；
        /// 正值时沿圆弧方向角增大（Y 向下，屏幕上顺时针，与顶点 Angle 的正负相同），圆心在弦方向转 +90 度的一侧；负值相反。
        /// </summary>
        public static PointF GetArcCenter(float x1, float y1, float x2, float y2, float bulge)
        {
            //弦中点到圆心的距离为 弦长/2/tan(bulge)，大于90度时圆心到另一侧
            double h = 1 / Math.Tan(bulge * Math.PI / 180) / 2;
            // For (0,0) to (10,0) with bulge 45, h is 0.5 and the centre is (5,5), radius about
            // 7.07. A bulge of 0 makes h infinite, which is why AddSegment draws straight segments
            // itself.
            return new PointF((float)((x1 + x2) / 2 - (y2 - y1) * h), (float)((y1 + y2) / 2 + (x2 - x1) * h));
        }

        /// <summary>
        /// 向量的方向（度，-180~180，Y 向下）
        /// </summary>
        public static int GetAngle(Point v)
        {
            // Rounded to whole degrees; a zero vector gives 0.
            return (int)Math.Round(Math.Atan2(v.Y, v.X) * 180 / Math.PI);
        }

        /// <summary>
        /// 方向的单位向量（Y 向下：0 向右，90 向下，180 向左）
        /// </summary>
        public static PointF AngleToVector(int degrees)
        {
            return AngleToVectorF(degrees);
        }

        /// <summary>
        /// 方向的单位向量（Y 向下：0 向右，90 向下，180 向左）
        /// </summary>
        public static PointF AngleToVectorF(float degrees)
        {
            double a = degrees * Math.PI / 180;
            return new PointF((float)Math.Cos(a), (float)Math.Sin(a));
        }

        /// <summary>
        /// 换算：数字或只有数字和 + - * / × ÷ ( ) 的算式里的长度（乘除的因子除外）按 intr 毫米取整，再换成当前单位；其它文字不变
        /// </summary>
        public static string ConvertText(string text)
        {
            // Only texts made wholly of digits, dots, operators and brackets are rewritten; null
            // and anything else come back as they are.
            if (text == null || !Regex.IsMatch(text, @"^[\d.+\-*/×÷()]+$"))
                return text;
            // Millimetres per display unit.
            int unit = BarDiagram.Unit == DrawUnit.m ? 1000 : BarDiagram.Unit == DrawUnit.cm ? 10 : 1;
            // A number that touches a digit, a dot or a multiply or divide sign on either side is
            // left alone, so in "300*2+50" only 50 is converted. With intr 5 and unit cm, "123+40"
            // becomes "12.5+4", because 123/5 rounds to 25. Math.Round rounds halves to even.
            return Regex.Replace(text, @"(?<![\d.*/×÷])\d+(\.\d+)?(?![\d.*/×÷])", m =>
                (Math.Round(double.Parse(m.Value, CultureInfo.InvariantCulture) / BarDiagram.intr) * BarDiagram.intr / unit).ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 文字的大小
        /// </summary>
        public static SizeF MeasureText(string text, Graphics g, Font font)
        {
            return g.MeasureString(text, font);
        }

        /// <summary>
        /// 把编辑框放到文字上：字体随比例放大，框的中心对准文字画出时的中心（按对齐和 tm.Angle 旋转；不旋转的文字 tm.Angle 已为0）
        /// </summary>
        public static void PlaceEditBox(TextBox box, TextMark tm, Matrix toScreen, bool rotate, FontStyle style)
        {
            float[] e = toScreen.Elements;
            // The font scale is the length of the matrix's first column, which is the drawing
            // scale; the size is set in pixels.
            box.Font = new Font("宋体", tm.FontSize * (float)Math.Sqrt(e[0] * e[0] + e[1] * e[1]), style, GraphicsUnit.Pixel);
            SizeF size, boxSize;
            using (Graphics g = box.CreateGraphics())
            {
                size = MeasureText(tm.Text, g, box.Font);
                //框的大小同 BarDiagram.TextChanged：至少三个汉字宽，加6
                boxSize = MeasureText(tm.Text.Length < 3 ? "一一一" : tm.Text, g, box.Font);
            }
            //文字中心相对定位点的位置：低2位 0 左 1 中 2 右，4 文字在上，8 文字在下
            int h = tm.Alignment & 3;
            // Offset from the anchor to the text centre, taken from the alignment bits: left
            // alignment (0) puts the centre half a width to the right, and bit 4 puts it half a
            // height up.
            PointF[] c = { new PointF(h == 0 ? size.Width / 2 : h == 2 ? -size.Width / 2 : 0, (tm.Alignment & 4) != 0 ? -size.Height / 2 : (tm.Alignment & 8) != 0 ? size.Height / 2 : 0) };
            PointF[] p = { tm.Point };
            toScreen.TransformPoints(p);
            using (Matrix m = new Matrix())
            {
                // Only the text angle turns the offset; TransformVectors ignores translation.
                m.Rotate(tm.Angle);
                m.TransformVectors(c);
            }
            box.Size = new Size((int)boxSize.Width + 6, (int)boxSize.Height);
            // Anchor plus offset minus half the box size centres the box on the drawn text.
            box.Location = Point.Round(new PointF(p[0].X + c[0].X - box.Width / 2f, p[0].Y + c[0].Y - box.Height / 2f));
        }

        /// <summary>
        /// 新生成的节头排版（按顶点和圆弧中点）：等比缩小到总宽不超过190、每块钢板高不超过56（按坐标生成时的限高），
        /// 再水平居中、第一块钢板的中线放在 y=22；数据文字跟着平移
        /// </summary>
        public static void ArrangeLayout(BarDiagram diagram)
        {
            List<SteelShape> steels = diagram.Shapes.GetSteels();
            if (steels.Count == 0)
                return;
            RectangleF[] rs = steels.Select(s => vertexBounds(s.mVertexs)).ToArray();
            float minX = rs.Min(r => r.Left);
            float minY = rs.Min(r => r.Top);
            float width = rs.Max(r => r.Right) - minX;
            // k never exceeds 1, so small diagrams are not enlarged; Max(…,1) avoids dividing by
            // zero. A diagram 380 wide whose tallest steel is 40 gets k = 0.5.
            float k = Math.Min(1, Math.Min(190 / Math.Max(width, 1), 56 / Math.Max(rs.Max(r => r.Height), 1)));
            // Centres the scaled width on x=95, half of 190.
            float x0 = 95 - width * k / 2;
            // Puts the first steel's vertical middle at 22: with its top 10 below minY, a height
            // of 40 and k of 0.5, y0 = 22 - 15 = 7.
            float y0 = 22 - (rs[0].Top - minY + rs[0].Height / 2) * k;
            foreach (SteelShape s in steels)
            {
                foreach (Vertex v in s.mVertexs)
                {
                    // Vertices hold integers, so coordinates are rounded after scaling.
                    v.X = (int)Math.Round(x0 + (v.X - minX) * k);
                    v.Y = (int)Math.Round(y0 + (v.Y - minY) * k);
                }
            }
            foreach (IShape shape in diagram.Shapes)
            {
                if (shape is DataTextShape)
                {
                    DataTextShape d = (DataTextShape)shape;
                    TextLable t = d.Text;
                    // Texts move by the same offset as the vertices but are not multiplied by k.
                    t.Point = new PointF(t.Point.X + x0 - minX, t.Point.Y + y0 - minY);
                    // The changed copy is written back through the Text property.
                    d.Text = t;
                }
            }
        }

        /// <summary>
        /// 顶点和圆弧中点的范围
        /// </summary>
        private static RectangleF vertexBounds(Vertex[] vs)
        {
            // Arc midpoints are added so an arc counts by its midpoint, not just its ends; the
            // last vertex starts no segment, so its bulge is not read.
            List<PointF> ps = vs.Select(v => new PointF(v.X, v.Y)).ToList();
            for (int i = 0; i < vs.Length - 1; i++)
            {
                if (vs[i].Bulge != 0)
                    ps.Add(RotatePoint(vs[i].X, vs[i].Y, vs[i + 1].X, vs[i + 1].Y, vs[i].Bulge));
            }
            float x = ps.Min(p => p.X);
            float y = ps.Min(p => p.Y);
            return new RectangleF(x, y, ps.Max(p => p.X) - x, ps.Max(p => p.Y) - y);
        }
    }
}
