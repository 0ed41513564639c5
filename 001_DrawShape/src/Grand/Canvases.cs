/*
 * Three ShapeCanvas back ends that shapes draw into through DrawPath, FillPath and DrawText, so
 * one Draw routine serves painting, picking and measuring. ShapeDrawer renders onto a Graphics.
 * HitTester flattens each path into control coordinates and tests it against a small pick
 * rectangle. BoundsCollector unions the extents of everything drawn. A HitTester caller calls
 * SetMark before drawing each item, then reads IsHit and Mark; hits accumulate until the next
 * SetMark.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Grand
{
    /// <summary>
    /// 用 GDI+ 画出图形
    /// </summary>
    public class ShapeDrawer : ShapeCanvas
    {
        /// <summary>
        /// 目标画布（已设好节头坐标的变换）
        /// </summary>
        private readonly Graphics mG;

        public ShapeDrawer(Graphics g)
        {
            mG = g;
        }

        public override void DrawPath(GraphicsPath path, Color color, DashStyle style, float width)
        {
            // A pen is made and disposed for each call, so width and dash style come straight from
            // the arguments.
            using (Pen pen = new Pen(color, width))
            {
                pen.DashStyle = style;
                mG.DrawPath(pen, path);
            }
        }

        public override void FillPath(GraphicsPath path, Color color)
        {
            using (SolidBrush brush = new SolidBrush(color))
                mG.FillPath(brush, path);
        }

        public override void DrawText(TextMark tm)
        {
            using (Font font = GetFont(tm))
            using (Matrix m = GetTextMatrix(tm))
            using (SolidBrush brush = new SolidBrush(tm.Color))
            {
                RectangleF r = GetTextRect(tm, font);
                // The text matrix applies only between Save and Restore, so its rotation does not
                // carry over to later shapes.
                GraphicsState s = mG.Save();
                mG.MultiplyTransform(m);
                mG.DrawString(tm.Text, font, brush, r.Location);
                mG.Restore(s);
            }
        }
    }

    /// <summary>
    /// 点选：记下画到点选框里的东西
    /// </summary>
    public class HitTester : ShapeCanvas, IDisposable
    {
        /// <summary>
        /// 节头坐标到控件坐标
        /// </summary>
        private readonly Matrix mToScreen;
        /// <summary>
        /// 点选框（控件坐标）
        /// </summary>
        private readonly Rectangle mHitBox;
        /// <summary>
        /// 变换到控件坐标并展平后的路径（重复使用）
        /// </summary>
        private readonly GraphicsPath mPath = new GraphicsPath();
        /// <summary>
        /// Or-ed with each path's result, so it stays true once anything drawn since SetMark has
        /// touched the box.
        /// </summary>
        private bool mHit;
        /// <summary>
        /// Holds the object given to SetMark until a picked text replaces it with its TextMark.
        /// </summary>
        private object mMark;

        public HitTester(Matrix toScreen, Rectangle hitBox)
        {
            mToScreen = toScreen;
            mHitBox = hitBox;
        }

        /// <summary>
        /// 点中的文字（TextMark），没点中文字时为 null
        /// </summary>
        public object Mark
        {
            get { return mMark; }
        }

        /// <summary>
        /// 上次 SetMark 后画的东西是否碰到点选框
        /// </summary>
        public bool IsHit()
        {
            return mHit;
        }

        /// <summary>
        /// 重新开始：记下 mark，清掉点中状态
        /// </summary>
        public void SetMark(object mark)
        {
            mMark = mark;
            mHit = false;
        }

        public override void DrawPath(GraphicsPath path, Color color, DashStyle style, float width)
        {
            hitPath(path, false);
        }

        public override void FillPath(GraphicsPath path, Color color)
        {
            hitPath(path, true);
        }

        public override void DrawText(TextMark tm)
        {
            // Empty texts have no box and can never be picked.
            if (string.IsNullOrEmpty(tm.Text)) return;
            using (GraphicsPath p = new GraphicsPath())
            {
                p.AddPolygon(GetTextBox(tm));
                if (hitPath(p, true))
                    mMark = tm;
            }
        }

        /// <summary>
        /// 路径的线碰到点选框，或 fill 时点选框的中心在路径里面，记为点中
        /// </summary>
        private bool hitPath(GraphicsPath path, bool fill)
        {
            if (path.PointCount == 0) return false;
            // The shared path is cleared and then given a copy of the shape, so the caller's path
            // is not flattened. Flatten with the matrix moves the copy to control coordinates and
            // turns curves into straight segments, so only line segments need testing.
            mPath.Reset();
            mPath.AddPath(path, false);
            mPath.Flatten(mToScreen);
            PointF[] pts = mPath.PathPoints;
            byte[] types = mPath.PathTypes;
            // For a filled shape, the pick counts when the box centre lies inside it, even if no
            // edge is near.
            bool hit = fill && mPath.IsVisible(mHitBox.X + mHitBox.Width / 2f, mHitBox.Y + mHitBox.Height / 2f);
            for (int i = 0, start = 0; i < pts.Length && !hit; i++)
            {
                // A Start point begins a new figure and records its index; every other point ends
                // a segment from the previous point.
                if ((types[i] & (byte)PathPointType.PathTypeMask) == (byte)PathPointType.Start)
                    start = i;
                else
                    hit = hitLine(pts[i - 1], pts[i]);
                //闭合的图形还有回到起点的一段
                if (!hit && (types[i] & (byte)PathPointType.CloseSubpath) != 0)
                    hit = hitLine(pts[i], pts[start]);
            }
            mHit |= hit;
            return hit;
        }

        /// <summary>
        /// 线段碰到点选框：范围相交，且点选框的四个角不全在线的同一侧
        /// </summary>
        private bool hitLine(PointF a, PointF b)
        {
            Rectangle r = mHitBox;
            // Quick rejection when the segment's extent does not overlap the box.
            if (Math.Max(a.X, b.X) < r.Left || Math.Min(a.X, b.X) > r.Right || Math.Max(a.Y, b.Y) < r.Top || Math.Min(a.Y, b.Y) > r.Bottom)
                return false;
            // Cross-product sign of each box corner against the line through a and b; corners on
            // both sides of it, or on it, mean the line crosses the box. For a=(0,0), b=(10,0) and
            // a box from (4,-1) to (6,1), the corners give -10 and 10, which is a hit.
            float[] side = new[] { new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) }
                .Select(c => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)).ToArray();
            return side.Min() <= 0 && side.Max() >= 0;
        }

        public void Dispose()
        {
            // Only the reused path is owned here; the matrix passed in is left to the caller.
            mPath.Dispose();
        }
    }

    /// <summary>
    /// 求所有图形的范围
    /// </summary>
    public class BoundsCollector : ShapeCanvas
    {
        /// <summary>
        /// 是否包括文字框（画图、点选和算高度时包括；编辑窗口和加说明时只要图形本身）
        /// </summary>
        private readonly bool mMode1;
        private RectangleF mRect = RectangleF.Empty;
        /// <summary>
        /// Needed because a union with the initial empty rectangle would pull the origin into the
        /// bounds.
        /// </summary>
        private bool mHasRect;

        public BoundsCollector(bool mode1)
        {
            mMode1 = mode1;
        }

        /// <summary>
        /// 所有图形的范围，没有图形时为 RectangleF.Empty
        /// </summary>
        public RectangleF GetRect()
        {
            return mRect;
        }

        public override void DrawPath(GraphicsPath path, Color color, DashStyle style, float width)
        {
            addPath(path);
        }

        public override void FillPath(GraphicsPath path, Color color)
        {
            addPath(path);
        }

        public override void DrawText(TextMark tm)
        {
            if (!mMode1 || string.IsNullOrEmpty(tm.Text)) return;
            PointF[] box = GetTextBox(tm);
            // A rotated text box is covered by the axis-aligned rectangle around its four corners.
            addRect(RectangleF.FromLTRB(box.Min(p => p.X), box.Min(p => p.Y), box.Max(p => p.X), box.Max(p => p.Y)));
        }

        private void addPath(GraphicsPath path)
        {
            if (path.PointCount == 0) return;
            //圆弧按展平后的点算，不含控制点
            using (GraphicsPath p = (GraphicsPath)path.Clone())
            {
                // A clone is flattened, so the caller's path keeps its curves.
                p.Flatten();
                addRect(p.GetBounds());
            }
        }

        private void addRect(RectangleF r)
        {
            mRect = mHasRect ? RectangleF.Union(mRect, r) : r;
            mHasRect = true;
        }
    }
}
