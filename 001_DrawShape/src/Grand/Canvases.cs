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
        public HitTester(Matrix toScreen, Rectangle hitBox)
        {
            throw new NotImplementedException();
        }

        public object Mark
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsHit()
        {
            throw new NotImplementedException();
        }

        public void SetMark(object mark)
        {
            throw new NotImplementedException();
        }

        public override void DrawPath(GraphicsPath path, Color color, DashStyle style, float width)
        {
            throw new NotImplementedException();
        }

        public override void FillPath(GraphicsPath path, Color color)
        {
            throw new NotImplementedException();
        }

        public override void DrawText(TextMark tm)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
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
            addRect(RectangleF.FromLTRB(box.Min(p => p.X), box.Min(p => p.Y), box.Max(p => p.X), box.Max(p => p.Y)));
        }

        private void addPath(GraphicsPath path)
        {
            if (path.PointCount == 0) return;
            //圆弧按展平后的点算，不含控制点
            using (GraphicsPath p = (GraphicsPath)path.Clone())
            {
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
