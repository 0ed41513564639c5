/*
 * Lets every shape draw through one abstract canvas, so the same Draw code can paint, hit-test or
 * measure extents depending on the ShapeCanvas subclass. Shapes call DrawPath, FillPath and
 * DrawText in joint coordinates. The static helpers turn a TextMark into a pixel font, an
 * unrotated rectangle around its anchor, and the four rotated corners of that rectangle. JTUShapes
 * is the shape list, with a filter for steel plates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Grand
{
    /// <summary>
    /// 节头里的一个图形
    /// </summary>
    public interface IShape
    {
        /// <summary>
        /// 画到画布上（画图、点选或求范围）
        /// </summary>
        /// <param name="canvas">画布</param>
        /// <param name="arg">附加参数（调用处都传 null）</param>
        /// <param name="isPoint">是否需要点</param>
        /// <param name="hy">是否是划油</param>
        void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy);
    }

    /// <summary>
    /// 节头的所有图形
    /// </summary>
    public class JTUShapes : List<IShape>
    {
        /// <summary>
        /// 所有的钢板
        /// </summary>
        public List<SteelShape> GetSteels()
        {
            List<SteelShape> list = new List<SteelShape>();
            // Keeps list order and builds a new list, so adding to the result leaves the shapes
            // unchanged.
            foreach (IShape s in this)
                if (s is SteelShape)
                    list.Add((SteelShape)s);
            return list;
        }
    }

    /// <summary>
    /// 画布：图形在节头坐标里画线和文字，由子类决定是画出来、点选还是求范围
    /// </summary>
    public abstract class ShapeCanvas
    {
        /// <summary>
        /// 画路径
        /// </summary>
        public abstract void DrawPath(GraphicsPath path, Color color, DashStyle style, float width);

        /// <summary>
        /// 填充路径
        /// </summary>
        public abstract void FillPath(GraphicsPath path, Color color);

        /// <summary>
        /// 画文字，tm.Point 为定位点，按 tm.Alignment 对齐、tm.Angle 旋转
        /// </summary>
        public abstract void DrawText(TextMark tm);

        /// <summary>
        /// 量文字大小用的画布
        /// </summary>
        private static readonly Graphics mMeasure = Graphics.FromImage(new Bitmap(1, 1));

        /// <summary>
        /// 文字的字体：大小为 tm.FontSize 像素（节头单位），DrawingHelper.Bold 时加粗
        /// </summary>
        protected internal static Font GetFont(TextMark tm)
        {
            // Creates a new Font on each call; the caller owns and disposes it, as GetTextBox and
            // SteelShape.TextWidth do.
            return new Font("宋体", tm.FontSize, DrawingHelper.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// 文字框（未旋转，定位点为原点）：低2位 0 左 1 中 2 右，4 文字在上，8 文字在下，都不是则垂直居中
        /// </summary>
        protected internal static RectangleF GetTextRect(TextMark tm, Font font)
        {
            // Measures on the shared 1×1 bitmap's Graphics, since only sizes are needed.
            SizeF size = DrawingHelper.MeasureText(tm.Text, mMeasure, font);
            int h = tm.Alignment & 3;
            float x = h == 1 ? -size.Width / 2 : h == 2 ? -size.Width : 0;
            // For a 40×12 text, Alignment 5 (centre, above) gives (-20, -12, 40, 12), and
            // Alignment 0 gives (0, -6, 40, 12). Bit 4 wins when 4 and 8 are both set, and a
            // horizontal value of 3 acts as left.
            float y = (tm.Alignment & 4) != 0 ? -size.Height : (tm.Alignment & 8) != 0 ? 0 : -size.Height / 2;
            return new RectangleF(x, y, size.Width, size.Height);
        }

        /// <summary>
        /// 从文字框坐标到节头坐标：移到定位点，再绕它转 tm.Angle 度
        /// </summary>
        protected static Matrix GetTextMatrix(TextMark tm)
        {
            Matrix m = new Matrix();
            m.Translate(tm.Point.X, tm.Point.Y);
            // Both calls prepend, so points are first rotated about the origin and then moved to
            // the anchor. Swapping the calls would swing the box about the coordinate origin
            // instead.
            m.Rotate(tm.Angle);
            return m;
        }

        /// <summary>
        /// 文字框的四个角（节头坐标）
        /// </summary>
        protected static PointF[] GetTextBox(TextMark tm)
        {
            RectangleF r;
            using (Font font = GetFont(tm))
                r = GetTextRect(tm, font);
            // The corners run top-left, top-right, bottom-right, bottom-left, so after the
            // transform they still trace the box outline in order.
            PointF[] box = { r.Location, new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) };
            using (Matrix m = GetTextMatrix(tm))
                m.TransformPoints(box);
            return box;
        }
    }
}
