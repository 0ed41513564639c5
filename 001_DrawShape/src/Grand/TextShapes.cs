using System;
using System.Drawing;

namespace Grand
{
    /// <summary>
    /// 文字
    /// </summary>
    public class TextShape : IShape
    {
        public int FontSize = 9;

        public TextShape()
        {
            throw new NotImplementedException();
        }

        public TextShape(TextLable label)
        {
            throw new NotImplementedException();
        }

        public TextLable Text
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
    /// 数据文字
    /// </summary>
    public class DataTextShape : IShape
    {
        public DataTextShape()
        {
            throw new NotImplementedException();
        }

        public DataTextShape(TextLable label)
        {
            throw new NotImplementedException();
        }

        public TextLable Text
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// 公式里的字母序号（'A' + Tag）
        /// </summary>
        public int Tag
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

        public void ReadStrData(string[] fields)
        {
            throw new NotImplementedException();
        }

        public void SetTextMark(TextMark tm)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// 长度标注
    /// </summary>
    public class LengthLable : IShape
    {
        public LengthLable()
        {
            throw new NotImplementedException();
        }

        public TextLable Length
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public int Tag
        {
            get { throw new NotImplementedException(); }
        }

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            throw new NotImplementedException();
        }

        public void ReadData(FStream a, int fileVersion)
        {
            throw new NotImplementedException();
        }

        public void WriteData(FStream fs)
        {
            throw new NotImplementedException();
        }

        public void ReadStrData(string[] fields)
        {
            throw new NotImplementedException();
        }

        public string[] WriteStrData()
        {
            throw new NotImplementedException();
        }

        public void SetTextMark(TextMark tm)
        {
            throw new NotImplementedException();
        }
    }
}
