/*
 * Turns a polyline into one entry per segment. Each entry holds the direction in degrees from
 * Atan2 (Y down), a display length scaled against the line's total horizontal width, and the label
 * from cd. cd needs an entry for each segment, and the entries are appended to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Grand
{
    /// <summary>
    /// 由折线求每一段的方向、画出的长度和文字
    /// </summary>
    public class GetBianJiao
    {
        private List<PointF> mPoints;
        private string[] mCD;

        public GetBianJiao(List<PointF> points, string[] cd)
        {
            mPoints = points;
            mCD = cd;
        }

        /// <summary>
        /// 每一段加一项 {方向（度）, 画出的长度, 文字}：长度按占总宽度的比例折算，
        /// 不到15%的短段为 13~24，其余至少13；全是横竖段时竖段至少20
        /// </summary>
        public void GetBJJG(List<object[]> result)
        {
            // An empty point list makes Min throw.
            float minX = mPoints.Min(p => p.X);
            float width = mPoints.Max(p => p.X) - minX;
            // A purely vertical line would divide by zero, so its width is taken as 1.
            if (width == 0f)
                width = 1f;
            int full = mCD.Length == 1 ? 105 : 135;
            List<object[]> list = new List<object[]>();
            for (int k = 1; k < mPoints.Count; k++)
            {
                float a = (float)Math.Atan2(mPoints[k].Y - mPoints[k - 1].Y, mPoints[k].X - mPoints[k - 1].X);
                float r = DrawingHelper.PointDistance(Point.Round(mPoints[k]), Point.Round(mPoints[k - 1])) / width;
                // With full at 135 (several labels), r of 0.5 gives 67.5, r of 0.1 gives 35.1
                // capped to 24, and r of 0.05 gives 17.55.
                float len = r < 0.15 ? Math.Min(Math.Max(full / 5f * r * 13f, 13f), 24f) : Math.Max((float)((double)r * full), 13f);
                list.Add(new object[] { (float)(a / Math.PI * 180.0), len, mCD[k - 1] });
            }
            // The line counts as square when every direction is within 2 degrees of horizontal or
            // vertical.
            bool square = list.All(t => Math.Abs((float)t[0]) < 2f || (Math.Abs((float)t[0]) > 88f && Math.Abs((float)t[0]) < 92f) || (Math.Abs((float)t[0]) > 178f && Math.Abs((float)t[0]) < 182f) || (Math.Abs((float)t[0]) > 268f && Math.Abs((float)t[0]) < 272f));
            foreach (object[] t in list)
            {
                float a = Math.Abs((float)t[0]);
                // Once the whole line is square, segments within 5 degrees of vertical get a
                // length of at least 20.
                if (square && ((a > 85f && a < 95f) || (a > 265f && a < 275f)) && (float)t[1] < 20f)
                    t[1] = 20f;
            }
            result.AddRange(list);
        }
    }
}
