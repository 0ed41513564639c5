using System;
using System.Drawing;
using System.Drawing.Drawing2D;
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

        public static string ReadStr(FStream a)
        {
            throw new NotImplementedException();
        }

        public static float Distance(PointF a, PointF b)
        {
            throw new NotImplementedException();
        }

        public static float PointDistance(Point a, Point b)
        {
            throw new NotImplementedException();
        }

        public static void Normalize(ref float x, ref float y)
        {
            throw new NotImplementedException();
        }

        public static PointF RotatePoint(float x1, float y1, float x2, float y2, float angle)
        {
            throw new NotImplementedException();
        }

        public static PointF GetArcCenter(float x1, float y1, float x2, float y2, float bulge)
        {
            throw new NotImplementedException();
        }

        public static int GetAngle(Point v)
        {
            throw new NotImplementedException();
        }

        public static PointF AngleToVector(int degrees)
        {
            throw new NotImplementedException();
        }

        public static PointF AngleToVectorF(float degrees)
        {
            throw new NotImplementedException();
        }

        public static string ConvertText(string text)
        {
            throw new NotImplementedException();
        }

        public static SizeF MeasureText(string text, Graphics g, Font font)
        {
            throw new NotImplementedException();
        }

        public static void PlaceEditBox(TextBox box, TextMark tm, Matrix toScreen, bool rotate, FontStyle style)
        {
            throw new NotImplementedException();
        }

        public static void ArrangeLayout(BarDiagram diagram)
        {
            throw new NotImplementedException();
        }
    }
}
