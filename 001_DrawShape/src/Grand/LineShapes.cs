/*
 * Line-type shapes: an old polyline, a polyline with arcs, a rectangle, a circle and a three-point
 * arc. Each Draw builds a GraphicsPath and hands it to the given ShapeCanvas, so the same code
 * draws, picks and measures. Readers start after the record tag, while writers emit the tag first:
 * 1 or 7 for polylines, 3 for circles, 4 for arcs. The field order of each reader and writer pair
 * must match. LineShape keeps plain points and goes through a temporary PolygonLine for drawing,
 * reading and writing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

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
            // A PolygonLine with straight, open segments is built on each call.
            toPolygonLine().Draw(canvas, arg, isPoint, hy);
        }

        /// <summary>
        /// 读一条记录（与写出的多段线记录相同）。
        /// 第3~7版各图形记录的格式不明，本文件和 TextShapes.cs 的图形都按第8版的记录读
        /// </summary>
        public bool create(FStream a, int fileVersion)
        {
            // Coordinates, line type and width are kept from the record; the bulges and the closed
            // flag are not.
            PolygonLine p = new PolygonLine();
            p.CreateShape1(a, fileVersion, 0);
            points = p.mVertexs.Select(v => new Point(v.X, v.Y)).ToList();
            LineType = p.LineType;
            LineWidth = p.LineWidth;
            return true;
        }

        /// <summary>
        /// 写成多段线（标记1），第7版起读回来是 PolygonLine
        /// </summary>
        public void WriteShape(FStream fs)
        {
            // The temporary PolygonLine has mode 0, so the record goes out with tag 1.
            toPolygonLine().WriteShape(fs);
        }

        private PolygonLine toPolygonLine()
        {
            PolygonLine p = new PolygonLine();
            p.mVertexs = points.Select(pt => new Vertex(pt.X, pt.Y, 0, null)).ToArray();
            p.LineType = LineType;
            p.LineWidth = LineWidth;
            return p;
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
        /// <summary>
        /// 0：曲线（标记1） 1：折线（标记7）
        /// </summary>
        private int mMode;

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                // An open line has one segment fewer than it has vertices; a closed one also runs
                // from the last vertex back to the first through the modulo.
                int n = Close ? mVertexs.Length : mVertexs.Length - 1;
                for (int i = 0; i < n; i++)
                    AddSegment(path, mVertexs[i], mVertexs[(i + 1) % mVertexs.Length]);
                if (Close)
                    path.CloseFigure();
                // Always black, whatever the canvas.
                canvas.DrawPath(path, Color.Black, LineType, LineWidth);
            }
        }

        /// <summary>
        /// 把点 a 到点 b 的一段（直线或 a.Bulge 的圆弧）接到路径上
        /// </summary>
        internal static void AddSegment(GraphicsPath path, Vertex a, Vertex b)
        {
            if (a.Bulge == 0)
            {
                path.AddLine(a.X, a.Y, b.X, b.Y);
                return;
            }
            // The sweep is twice the bulge and starts at a's angle about the centre; positive
            // sweeps run clockwise on screen. From (0,0) to (10,0) with bulge 90, the centre is
            // (5,0), the radius 5, the start 180 and the sweep 180, passing (5,-5).
            PointF c = DrawingHelper.GetArcCenter(a.X, a.Y, b.X, b.Y, a.Bulge);
            float r = DrawingHelper.Distance(c, new PointF(a.X, a.Y));
            float start = (float)(Math.Atan2(a.Y - c.Y, a.X - c.X) * 180 / Math.PI);
            path.AddArc(c.X - r, c.Y - r, 2 * r, 2 * r, start, 2 * a.Bulge);
        }

        /// <summary>
        /// 读一条记录（标记1为 mode 0，标记7为 mode 1）
        /// </summary>
        public bool CreateShape1(FStream a, int fileVersion, int mode)
        {
            mMode = mode;
            // Field order after the tag is line type, width, closed flag and vertex count, then x,
            // y and bulge for each vertex, the same as WriteShape.
            LineType = (DashStyle)a.ReadInt32();
            LineWidth = a.ReadInt32();
            Close = a.ReadBool();
            // A negative count makes the array creation throw; a truncated stream throws
            // EndOfStreamException.
            mVertexs = new Vertex[a.ReadInt32()];
            for (int i = 0; i < mVertexs.Length; i++)
            {
                mVertexs[i] = new Vertex(a.ReadInt32(), a.ReadInt32(), 0, null);
                mVertexs[i].Bulge = a.ReadInt32();
            }
            return true;
        }

        /// <summary>
        /// 读文字：“线型 闭合 x y 凸度 x y 凸度 ...”
        /// </summary>
        public void create1(string entry)
        {
            // Fields are split on single spaces; an empty or non-numeric field makes int.Parse
            // throw.
            int[] q = entry.Split(' ').Select(int.Parse).ToArray();
            // The first number sets the style: 1 is solid and thin, 2 solid with width 2, 3 dashed
            // and thin, 4 dashed with width 2.
            LineWidth = q[0] % 2 == 1 ? 1 : 2;
            LineType = q[0] > 2 ? DashStyle.Dash : DashStyle.Solid;
            Close = q[1] != 0;
            // Vertices come in triples after the first two numbers, and a trailing incomplete
            // triple is dropped: 8 numbers give 2 vertices.
            mVertexs = new Vertex[(q.Length - 2) / 3];
            for (int i = 0; i < mVertexs.Length; i++)
            {
                mVertexs[i] = new Vertex(q[2 + i * 3], q[3 + i * 3], 0, null);
                mVertexs[i].Bulge = q[4 + i * 3];
            }
        }

        public void WriteShape(FStream fs)
        {
            fs.WriteInt32(mMode == 0 ? 1 : 7);
            fs.WriteInt32((int)LineType);
            fs.WriteInt32(LineWidth);
            fs.WriteBool(Close);
            fs.WriteInt32(mVertexs.Length);
            foreach (Vertex v in mVertexs)
            {
                fs.WriteInt32(v.X);
                fs.WriteInt32(v.Y);
                fs.WriteInt32(v.Bulge);
            }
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

        /// <summary>
        /// Both corners start at the same point, so the rectangle is empty.
        /// </summary>
        public RectShape(Point corner)
        {
            MinPt = MaxPt = corner;
        }

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                // The corners are ordered first, so MinPt and MaxPt may lie in any direction from
                // each other.
                path.AddRectangle(RectangleF.FromLTRB(Math.Min(MinPt.X, MaxPt.X), Math.Min(MinPt.Y, MaxPt.Y), Math.Max(MinPt.X, MaxPt.X), Math.Max(MinPt.Y, MaxPt.Y)));
                canvas.DrawPath(path, Color.Black, DashStyle.Solid, 1);
            }
        }

        /// <summary>
        /// 读标记2之后的记录：0，最小点，最大点
        /// </summary>
        public bool create(FStream a, int fileVersion)
        {
            // A leading int is read and discarded.
            a.ReadInt32();
            MinPt = new Point(a.ReadInt32(), a.ReadInt32());
            MaxPt = new Point(a.ReadInt32(), a.ReadInt32());
            return true;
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

        /// <summary>
        /// Converts centre and radius to the top-left of the bounding square and the diameter:
        /// centre (10,10) with radius 5 gives (5,5) and 10×10.
        /// </summary>
        public CircleShape(PointF center, int radius)
            : this(new PointF(center.X - radius, center.Y - radius), 2 * radius, 2 * radius)
        {
        }

        public CircleShape(PointF point, int width, int height)
        {
            Point = point;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// 外接矩形的左上角
        /// </summary>
        public PointF Point { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddEllipse(Point.X, Point.Y, Width, Height);
                canvas.DrawPath(path, Color.Black, LineType, LineWidth);
            }
        }

        /// <summary>
        /// 读标记3之后的记录
        /// </summary>
        public bool create(FStream a, int fileVersion)
        {
            // Order after tag 3: corner x and y as floats, then width, height, line type and line
            // width, as WriteShape writes them.
            Point = new PointF(a.ReadFloat(), a.ReadFloat());
            Width = a.ReadInt32();
            Height = a.ReadInt32();
            LineType = (DashStyle)a.ReadInt32();
            LineWidth = a.ReadInt32();
            return true;
        }

        public void WriteShape(FStream fs)
        {
            fs.WriteInt32(3);
            fs.WriteFloat(Point.X);
            fs.WriteFloat(Point.Y);
            fs.WriteInt32(Width);
            fs.WriteInt32(Height);
            fs.WriteInt32((int)LineType);
            fs.WriteInt32(LineWidth);
        }
    }

    /// <summary>
    /// 圆弧（起点、终点和弧上一点）
    /// </summary>
    public class ArcShape : IShape
    {
        public DashStyle LineType = DashStyle.Solid;
        public int LineWidth = 1;
        private Point mStart;
        private Point mEnd;
        private Point mThrough;

        public ArcShape()
        {
        }

        public ArcShape(Point start, Point end, Point through)
        {
            mStart = start;
            mEnd = end;
            mThrough = through;
        }

        /// <summary>
        /// 读文字：“起点x 起点y 弧上x 弧上y 终点x 终点y”（与第2版记录的点顺序相同）
        /// </summary>
        public ArcShape(string[] fields)
        {
            // Text order is start, through, end, unlike the binary record, which stores the
            // through point last.
            int[] q = fields.Select(int.Parse).ToArray();
            mStart = new Point(q[0], q[1]);
            mThrough = new Point(q[2], q[3]);
            mEnd = new Point(q[4], q[5]);
        }

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                //三点共线时画成折线
                float ax = mThrough.X - mStart.X, ay = mThrough.Y - mStart.Y;
                float bx = mEnd.X - mStart.X, by = mEnd.Y - mStart.Y;
                // d is zero when the three points are collinear or any two of them coincide.
                float d = 2 * (ax * by - ay * bx);
                if (d == 0)
                {
                    path.AddLines(new PointF[] { mStart, mThrough, mEnd });
                }
                else
                {
                    //外接圆圆心
                    float a2 = ax * ax + ay * ay, b2 = bx * bx + by * by;
                    // Circumcentre relative to the start point. For start (0,0), through (5,-5)
                    // and end (10,0), d is 100, the centre (5,0) and the radius 5.
                    PointF c = new PointF(mStart.X + (by * a2 - ay * b2) / d, mStart.Y + (ax * b2 - bx * a2) / d);
                    float r = DrawingHelper.Distance(c, mStart);
                    float s = angleOf(c, mStart);
                    // Angles of the through and end points, measured clockwise from the start
                    // within 0 to 360. In the example they are 90 and 180, so the arc sweeps 180
                    // degrees clockwise through (5,-5).
                    float t = (angleOf(c, mThrough) - s + 360) % 360;
                    float e = (angleOf(c, mEnd) - s + 360) % 360;
                    //弧上一点在顺时针方向的起点和终点之间时顺时针画，否则逆时针画
                    path.AddArc(c.X - r, c.Y - r, 2 * r, 2 * r, s, t < e ? e : e - 360);
                }
                canvas.DrawPath(path, Color.Black, LineType, LineWidth);
            }
        }

        private static float angleOf(PointF c, PointF p)
        {
            return (float)(Math.Atan2(p.Y - c.Y, p.X - c.X) * 180 / Math.PI);
        }

        /// <summary>
        /// 读标记4之后的记录
        /// </summary>
        public bool create(FStream a, int fileVersion)
        {
            mStart = new Point(a.ReadInt32(), a.ReadInt32());
            mEnd = new Point(a.ReadInt32(), a.ReadInt32());
            mThrough = new Point(a.ReadInt32(), a.ReadInt32());
            LineType = (DashStyle)a.ReadInt32();
            LineWidth = a.ReadInt32();
            return true;
        }

        public void WriteShape(FStream fs)
        {
            fs.WriteInt32(4);
            // Written as start, end, through, the order create reads them.
            foreach (Point p in new Point[] { mStart, mEnd, mThrough })
            {
                fs.WriteInt32(p.X);
                fs.WriteInt32(p.Y);
            }
            fs.WriteInt32((int)LineType);
            fs.WriteInt32(LineWidth);
        }
    }
}
