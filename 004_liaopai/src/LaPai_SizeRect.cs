/*
 * Frames a group of selected drawing members with a dashed bounding box, and lets that box move
 * and resize them together. Draw rebuilds the box from the union of the members' Rect on every
 * paint and copies its corners into Spoint and Epoint. The hit tests, cursor choice and resize
 * code read those corners, so they work on the bounds as of the last paint. GetFunc picks one of
 * eight handles under the pointer and returns a delegate that passes drag offsets to fang. fang
 * moves the matching edges and scales every member about the opposite edge or corner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace liaopai
{
    public class LaPai_SizeRect:LaPaiMember
    {
        /// <summary>
        /// Union of all members' Rect values, rebuilt at the start of each Draw; it is Empty only
        /// when the constructor finds no members.
        /// </summary>
        public RectangleF mRect;
        /// <summary>
        /// The selection being framed, kept by reference, so members added to it or removed from it
        /// later show up in the next Draw, resize or move.
        /// </summary>
        SelectMemberS mList;
        internal List<LaPaiMember> Members;
        internal LaPai_SizeRect(SelectMemberS es)
        {
            Members = new List<LaPaiMember>();
            mList = es;
            if (mList.Count == 0) 
            {
                mRect = RectangleF.Empty;
            }
        }
        /// <summary>
        /// Bounds come from folding RectangleF.Union over the members, and the fold starts at
        /// mList[0], so at least one member is expected. For example, (0,0,10,10) and (20,5,10,10)
        /// give (0,0,30,15), so Spoint becomes (0,0) and Epoint (30,15).
        /// </summary>
        public override void Draw(Graphics g, float z)
        {
            mRect = mList[0].Rect;
            for (int i = 1; i < mList.Count; i++)
            {
                mRect=RectangleF.Union(mRect, mList[i].Rect);
            }
            Spoint = new PointF(mRect.X, mRect.Y);
            Epoint = new PointF(mRect.Right, mRect.Bottom);
            float x1 = mRect.X * z;
            float y1 = mRect.Y * z;
            float x2 = mRect.Right * z;
            float y2 = mRect.Bottom * z;
            // The pen width is the reciprocal of the zoom, while the corners below are multiplied
            // by it.
            float r = 1.0f / z;
            using (Pen lpen = new Pen(Brushes.DeepSkyBlue, r))
            {
                lpen.DashStyle = DashStyle.Dash;
                lpen.DashPattern = new[] { 3.0F, 5.0F };
                // Corners are rounded to whole pixels; the dash pattern is 3 pen widths on and 5
                // off.
                g.DrawRectangle(lpen, Rectangle.Round(new RectangleF(x1, y1, x2 - x1, y2 - y1)));
            }
            if(Sele)
                drawPoint(g,z);
        }
        /// <summary>
        /// Draws handles in already scaled coordinates at fixed sizes: 6 by 6 squares centered on
        /// the corners and 4 by 4 squares on the edge midpoints. These are the same points that
        /// GetCursor and GetFunc test.
        /// </summary>
        protected void drawPoint(Graphics g,float z)
        {
            float x1 = (float)Spoint.X * z;
            float y1 = (float)Spoint.Y * z;
            float x2 = (float)Epoint.X * z;
            float y2 = (float)Epoint.Y * z;
            float x3 = x1+(x2-x1)*0.5f;
            float y3 = y1 + (y2 - y1) * 0.5f;
            g.DrawRectangle(Pens.Black, x1-3, y1-3, 6, 6);
            g.DrawRectangle(Pens.Black, x1-3, y2-3, 6, 6);
            g.DrawRectangle(Pens.Black, x2-3, y1-3, 6, 6);
            g.DrawRectangle(Pens.Black, x2-3, y2-3, 6, 6);

            g.DrawRectangle(Pens.Black, x1-2, y3-2, 4, 4);
            g.DrawRectangle(Pens.Black, x3-2, y2-2, 4, 4);
            g.DrawRectangle(Pens.Black, x2-2, y3-2, 4, 4);
            g.DrawRectangle(Pens.Black, x3-2, y1-2, 4, 4);
        }
        /// <summary>
        /// Counts as a hit only near one of the four edges, as judged by find with tolerance w; the
        /// interior is not tested and z is unused.
        /// </summary>
        public override bool Select(PointF pt, float w, float z)
        {
            if (find(Spoint, new PointF(Spoint.X, Epoint.Y), pt, w))
                return true;
            else if (find(new PointF(Spoint.X, Epoint.Y), Epoint, pt, w))
                return true;
            else if (find(Epoint, new PointF(Epoint.X, Spoint.Y), pt, w))
                return true;
            else if (find(Spoint, new PointF(Epoint.X, Spoint.Y), pt, w))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Top-left and bottom-right corners get the NWSE cursor and the other two corners NESW.
        /// Left and right midpoints get WE and top and bottom midpoints NS. Corners are checked
        /// first, and anything else falls back to the base cursor.
        /// </summary>
        public override Cursor GetCursor(PointF pt, float w)
        {
            if (extpoint(Spoint, pt, w) || extpoint(Epoint, pt, w))
                return Cursors.SizeNWSE;
            else if (extpoint(new PointF(Spoint.X, Epoint.Y), pt, w) || extpoint(new PointF(Epoint.X, Spoint.Y), pt, w))
                return Cursors.SizeNESW;
            else
            {
                float x3 = Spoint.X+(Epoint.X - Spoint.X) * 0.5f;
                float y3 = Spoint.Y + (Epoint.Y - Spoint.Y) * 0.5f;
                if (extpoint(new PointF(Spoint.X, y3), pt, w) || extpoint(new PointF(Epoint.X, y3), pt, w))
                    return Cursors.SizeWE;
                else if (extpoint(new PointF(x3, Epoint.Y), pt, w) || extpoint(new PointF(x3, Spoint.Y), pt, w))
                    return Cursors.SizeNS;
                else
                    return base.GetCursor(pt, w);
            }
        }
        /// <summary>
        /// Applies one drag offset m to handle i (0 top-left, 1 bottom-left, 2 bottom-right, 3
        /// top-right, 4 left, 5 bottom, 6 right, 7 top). Width and height are read before any edge
        /// moves, because the scale factors below are new size over this old size.
        /// </summary>
        void fang(MPoint m, int i)
        {
            float w = Epoint.X - Spoint.X;
            float h = Epoint.Y - Spoint.Y;
            // An edge moves only if the box stays wider or taller than 10 units; otherwise that
            // offset component is zeroed, which also makes its scale factor exactly 1. With w =
            // 100 and m.X = 95 on the left edge, 5 is left, so the edge stays put.
            if (i==0 || i==1 || i == 4)
            {
                if (w - m.X > 10)
                    Spoint.X += m.X;
                else
                    m.X = 0;
            }
            if (i == 0 || i == 3 || i == 7)
            {
                if (h - m.Y > 10)
                    Spoint.Y += m.Y;
                else
                    m.Y = 0;
            }
            if (i == 2 || i == 3 ||i == 6)
            {
                if (w + m.X > 10)
                    Epoint.X += m.X;
                else
                    m.X = 0;
            }
            if (i == 1 || i == 2 || i == 5)
            {
                if (h + m.Y > 10)
                    Epoint.Y += m.Y;
                else
                    m.Y = 0;
            }
            // Each case scales about the edge or corner opposite the handle, using factor s = new
            // size / old size and offset anchor - s * anchor, so the anchor stays fixed. Take the
            // right handle with Spoint.X = 100, w = 100 and m.X = 50: Epoint.X becomes 250, s =
            // 1.5 and the offset is -50. Then x = 100 stays 100 and x = 200 maps to 250.
            float w1, h1;
            Matrix ma = null;
            switch (i)
            {
                case 0:
                    w1 = (w - m.X) / w;
                    h1 = (h - m.Y) / h;
                    ma = new Matrix(w1, 0, 0, h1, Epoint.X - w1 * Epoint.X, Epoint.Y - h1 * Epoint.Y);
                    for (int j = 0; j < mList.Count; j++)
                    {
                        mList[j].Transform(ma);
                    }
                    break;
                case 1:
                    w1 = (w - m.X) / w;
                    h1 = (h + m.Y) / h;
                    ma = new Matrix(w1, 0, 0, h1, Epoint.X - w1 * Epoint.X, Spoint.Y - h1 * Spoint.Y);
                    for (int j = 0; j < mList.Count; j++)
                    {
                        mList[j].Transform(ma);
                    }
                    break;
                case 2:
                    w1 = (w + m.X) / w;
                    h1 = (h + m.Y) / h;
                    ma = new Matrix(w1, 0, 0, h1, Spoint.X - w1 * Spoint.X, Spoint.Y - h1 * Spoint.Y);
                    for (int j = 0; j < mList.Count; j++)
                    {
                        mList[j].Transform(ma);
                    }
                    break;
                case 3:
                    w1 = (w + m.X) / w;
                    h1 = (h - m.Y) / h;
                    ma = new Matrix(w1, 0, 0, h1, Spoint.X - w1 * Spoint.X, Epoint.Y - h1 * Epoint.Y);
                    for (int j = 0; j < mList.Count; j++)
                    {
                        mList[j].Transform(ma);
                    }
                    break;
                case 4:
                    w1 = (w - m.X) / w;
                    ma = new Matrix(w1, 0, 0,1, Epoint.X - w1 * Epoint.X, 0);
                    for (int j = 0; j < mList.Count; j++)
                    {
                        mList[j].Transform(ma);
                    }
                    break;
                case 5:
                    h1 = (h + m.Y) / h;
                    ma = new Matrix(1, 0, 0, h1, 0, Spoint.Y - h1 * Spoint.Y);
                    for (int j = 0; j < mList.Count; j++)
                    {
                        mList[j].Transform(ma);
                    }
                    break;
                case 6:
                    w1 = (w + m.X) / w;
                    ma = new Matrix(w1, 0, 0,1, Spoint.X - w1 * Spoint.X, 0);
                    for (int j = 0; j < mList.Count; j++)
                    {
                        mList[j].Transform(ma);
                    }
                    break;
                case 7:
                    h1 = (h - m.Y) / h;
                    ma = new Matrix(1, 0, 0, h1, 0, Epoint.Y - h1 * Epoint.Y);
                    for (int j = 0; j < mList.Count; j++)
                    {
                        mList[j].Transform(ma);
                    }
                    break;
            }
            // ma is still null only when i is outside 0 to 7, and then no member is transformed.
            if (ma != null)
                ma.Dispose();
        }
        /// <summary>
        /// Tests the four corners before the four edge midpoints, so a corner wins when both lie
        /// within w. fang treats the MPoint passed to the returned action as an offset in the same
        /// units as Spoint.
        /// </summary>
        public override Action<MPoint> GetFunc(PointF pt, float w)
        {
            if (extpoint(Spoint, pt, w))
                return new Action<MPoint>(SizeTopLeft);
            else if (extpoint(new PointF(Spoint.X, Epoint.Y), pt, w))
                return new Action<MPoint>(SizeBottomLeft);
            else if (extpoint(Epoint, pt, w))
                return new Action<MPoint>(SizeBottomRight);
            else if (extpoint(new PointF(Epoint.X, Spoint.Y), pt, w))
                return new Action<MPoint>(SizeTopRight);
            else
            {
                float x3 = Spoint.X+(Epoint.X - Spoint.X) * 0.5f;
                float y3 = Spoint.Y + (Epoint.Y - Spoint.Y) * 0.5f;
                if (extpoint(new PointF(Spoint.X, y3), pt, w))
                    return new Action<MPoint>(SizeLeft);
                else if (extpoint(new PointF(x3, Epoint.Y), pt, w))
                    return new Action<MPoint>(SizeBottom);
                else if (extpoint(new PointF(Epoint.X, y3), pt, w))
                    return new Action<MPoint>(SizeRight);
                else if (extpoint(new PointF(x3, Spoint.Y), pt, w))
                    return new Action<MPoint>(SizeTop);
                else
                    return base.GetFunc(pt, w);
            }
        }
        /// <summary>
        /// Shifts the frame and each member by the same offset, so the frame stays around them
        /// without waiting for Draw to rebuild it.
        /// </summary>
        public override void Move(float x, float y)
        {
            Spoint = new PointF(Spoint.X + x, Spoint.Y + y);
            Epoint = new PointF(Epoint.X + x, Epoint.Y + y);
            for (int i = 0; i < mList.Count; i++)
            {
                mList[i].Move(x, y);
            }
        }
        /// <summary>
        /// Each wrapper binds one handle code for fang, so GetFunc can return a plain
        /// Action&lt;MPoint&gt;.
        /// </summary>
        void SizeTopLeft(MPoint m) => fang(m, 0);
        void SizeBottomLeft(MPoint m) => fang(m, 1);
        void SizeBottomRight(MPoint m) => fang(m, 2);
        void SizeTopRight(MPoint m) => fang(m, 3);
        void SizeLeft(MPoint m) => fang(m, 4);
        void SizeBottom(MPoint m) => fang(m, 5);
        void SizeRight(MPoint m) => fang(m, 6);
        void SizeTop(MPoint m) => fang(m, 7);
    }
}
