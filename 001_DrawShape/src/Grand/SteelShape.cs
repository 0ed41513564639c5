using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Grand
{
    /// <summary>
    /// 钢板：带圆弧、节头、端部和长度文字的折线
    /// </summary>
    public class SteelShape : IShape
    {
        public Vertex[] mVertexs = new Vertex[0];
        public DashStyle LineType = DashStyle.Solid;
        public int LineWidth = 1;
        public int FontSize = 9;
        /// <summary>
        /// 起点端部类型
        /// </summary>
        public sbyte mStartType;
        /// <summary>
        /// 终点端部类型
        /// </summary>
        public sbyte mEndType;
        /// <summary>
        /// 7：起点为直线
        /// </summary>
        public int mSLineType;
        /// <summary>
        /// 7：终点为直线
        /// </summary>
        public int mELineType;
        /// <summary>
        /// 起点端部的长度/代码
        /// </summary>
        public string StartCD = "";
        /// <summary>
        /// 终点端部的长度/代码
        /// </summary>
        public string EndCD = "";
        public string GjVersion = "";
        public string GjType = "";

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            throw new NotImplementedException();
        }

        public int GetAngle(int index)
        {
            throw new NotImplementedException();
        }

        public void GetPoint(int index, ref Point a, ref Point b)
        {
            throw new NotImplementedException();
        }

        public void refreshTextPoint()
        {
            throw new NotImplementedException();
        }

        public bool CreateShape(FStream a, int fileVersion)
        {
            throw new NotImplementedException();
        }

        public void WriteShape(FStream fs)
        {
            throw new NotImplementedException();
        }

        public void SetTextMark(TextMark tm)
        {
            throw new NotImplementedException();
        }

        public void SetTextMarks(TextMark tm, string jt)
        {
            throw new NotImplementedException();
        }

        public static sbyte getDuanbuType(string text, ref string code)
        {
            throw new NotImplementedException();
        }

        public static string getDuanbuType(sbyte type, string code)
        {
            throw new NotImplementedException();
        }

        public static int getDuanbuAngle(sbyte type)
        {
            throw new NotImplementedException();
        }
    }
}
