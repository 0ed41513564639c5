using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Grand
{
    /// <summary>
    /// 折线（旧版本）
    /// </summary>
    public class LineShape : IShape
    {
        public List<Point> points = new List<Point>();
        public DashStyle LineType = DashStyle.Solid;
        public int LineWidth = 1;

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            throw new NotImplementedException();
        }

        public bool create(FStream a, int fileVersion)
        {
            throw new NotImplementedException();
        }

        public void WriteShape(FStream fs)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// 多段线（带圆弧，可闭合）
    /// </summary>
    public class PolygonLine : IShape
    {
        public Vertex[] mVertexs = new Vertex[0];
        public bool Close;
        public DashStyle LineType = DashStyle.Solid;
        public int LineWidth = 1;

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            throw new NotImplementedException();
        }

        public bool CreateShape1(FStream a, int fileVersion, int mode)
        {
            throw new NotImplementedException();
        }

        public void create1(string entry)
        {
            throw new NotImplementedException();
        }

        public void WriteShape(FStream fs)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// 矩形
    /// </summary>
    public class RectShape : IShape
    {
        public Point MinPt;
        public Point MaxPt;

        public RectShape()
        {
        }

        public RectShape(Point corner)
        {
            MinPt = MaxPt = corner;
        }

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            throw new NotImplementedException();
        }

        public bool create(FStream a, int fileVersion)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// 圆
    /// </summary>
    public class CircleShape : IShape
    {
        public DashStyle LineType = DashStyle.Solid;
        public int LineWidth = 1;

        public CircleShape()
        {
        }

        public CircleShape(PointF center, int radius)
        {
            throw new NotImplementedException();
        }

        public CircleShape(PointF point, int width, int height)
        {
            throw new NotImplementedException();
        }

        public PointF Point
        {
            get { throw new NotImplementedException(); }
        }

        public int Width
        {
            get { throw new NotImplementedException(); }
        }

        public int Height
        {
            get { throw new NotImplementedException(); }
        }

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            throw new NotImplementedException();
        }

        public bool create(FStream a, int fileVersion)
        {
            throw new NotImplementedException();
        }

        public void WriteShape(FStream fs)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// 圆弧
    /// </summary>
    public class ArcShape : IShape
    {
        public DashStyle LineType = DashStyle.Solid;
        public int LineWidth = 1;

        public ArcShape()
        {
        }

        public ArcShape(Point start, Point end, Point through)
        {
            throw new NotImplementedException();
        }

        public ArcShape(string[] fields)
        {
            throw new NotImplementedException();
        }

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            throw new NotImplementedException();
        }

        public bool create(FStream a, int fileVersion)
        {
            throw new NotImplementedException();
        }

        public void WriteShape(FStream fs)
        {
            throw new NotImplementedException();
        }
    }
}
