/*
 * Adds a Matrix extension that transforms one point by wrapping it in the array TransformPoints
 * requires.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace liaopai
{
    public static class Support
    {
        internal static PointF Transform(this Matrix m, PointF pt)
        {
            PointF[] pts = new PointF[] { pt };
            m.TransformPoints(pts);
            return pts[0];
        }
    }
}
