using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Grand
{
    /// <summary>
    /// 用 GDI+ 画出图形
    /// </summary>
    public class ShapeDrawer : ShapeCanvas
    {
        public ShapeDrawer(Graphics g)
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
        public BoundsCollector(bool mode1)
        {
            throw new NotImplementedException();
        }

        public RectangleF GetRect()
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
    }
}
