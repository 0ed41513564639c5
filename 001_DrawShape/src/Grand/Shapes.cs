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
    }
}
