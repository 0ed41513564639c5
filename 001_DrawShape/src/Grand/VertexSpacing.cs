/*
 * Lengthens polyline segments whose length label would not fit, moving every later point by the
 * same amount so vertex 0 stays put. Apply rewrites the constructor's Vertex array in place; a
 * closed outline is left alone if the change would open it.
 */
using System;
using System.Linq;

namespace Grand
{
    /// <summary>
    /// 调整顶点间距，使每一段都放得下文字
    /// </summary>
    public class VertexSpacing
    {
        private Vertex[] mVertexs;

        public VertexSpacing(Vertex[] vertices)
        {
            mVertexs = vertices;
        }

        /// <summary>
        /// 每一段至少比它的文字宽4（半角字5、全角字9）：不够时沿这一段加长，后面的点跟着移动；
        /// 首尾相接的外形，方向相反的段加长一样多，仍不能闭合时不动
        /// </summary>
        public void Apply()
        {
            // Segment i runs from vertex i to vertex i+1 and carries vertex i's length label.
            int n = mVertexs.Length - 1;
            float[] ux = new float[n];
            float[] uy = new float[n];
            float[] add = new float[n];
            for (int i = 0; i < n; i++)
            {
                ux[i] = mVertexs[i + 1].X - mVertexs[i].X;
                uy[i] = mVertexs[i + 1].Y - mVertexs[i].Y;
                float len = (float)Math.Sqrt(ux[i] * ux[i] + uy[i] * uy[i]);
                DrawingHelper.Normalize(ref ux[i], ref uy[i]);
                // Width needed is 5 per ASCII character, 9 per other character, plus 4; "300"
                // needs 19, so a segment 10 long gets add 9 and one 25 long gets 0. The length is
                // taken before the direction is normalised.
                add[i] = Math.Max(0, (mVertexs[i].length.Text ?? "").Sum(c => c < 128 ? 5 : 9) + 4 - len);
            }
            bool closed = mVertexs[0].X == mVertexs[n].X && mVertexs[0].Y == mVertexs[n].Y;
            if (closed)
            {
                // Segments pointing opposite ways (cosine below -0.999) both get the larger of
                // their two additions, so for example a rectangle's top and bottom grow alike.
                for (int i = 0; i < n; i++)
                    for (int j = i + 1; j < n; j++)
                        if (ux[i] * ux[j] + uy[i] * uy[j] < -0.999f)
                            add[i] = add[j] = Math.Max(add[i], add[j]);
            }
            int[] x = new int[n + 1];
            int[] y = new int[n + 1];
            x[0] = mVertexs[0].X;
            y[0] = mVertexs[0].Y;
            float dx = 0, dy = 0;
            for (int i = 0; i < n; i++)
            {
                // Shifts accumulate, so each point moves by the sum of all additions of the
                // segments before it.
                dx += ux[i] * add[i];
                dy += uy[i] * add[i];
                x[i + 1] = (int)Math.Round(mVertexs[i + 1].X + dx);
                y[i + 1] = (int)Math.Round(mVertexs[i + 1].Y + dy);
            }
            // Checked after rounding, since rounding alone can leave the two ends apart.
            if (closed && (x[n] != x[0] || y[n] != y[0]))
                return;
            for (int i = 1; i <= n; i++)
            {
                mVertexs[i].X = x[i];
                mVertexs[i].Y = y[i];
            }
        }
    }
}
