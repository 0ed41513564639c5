/*
 * Serialises and displays text labels and three text-based shapes. LableData writes a TextLable
 * field by field, with each optional sign tuple behind a presence flag, and Read takes the fields
 * back in the same order. GetTextMark turns a label into the TextMark a canvas draws. TextShape,
 * DataTextShape and LengthLable each write a leading marker (6, 5, and 8 then 0) before their own
 * fields, and their readers start just after it. LengthLable draws a dimension line with a filled
 * arrow at each end, and it and DataTextShape can also be built from string field arrays.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Grand
{
    /// <summary>
    /// 文字标签的读写和显示
    /// </summary>
    internal static class LableData
    {
        /// <summary>
        /// 显示的文字属性：换算后的文字，位置为 Point + dPoint，标识为 Sign
        /// </summary>
        internal static TextMark GetTextMark(TextLable tl, int fontSize)
        {
            // With huansuan set, the text passes through DrawingHelper.ConvertText. The anchor is
            // Point + dPoint, so (10, 20) and (0, -5) give (10, 15). The angle is 0 unless Rotate
            // is set, and the font size comes from the argument rather than tl.FontSize. Sign
            // becomes the mark used to find the label after an edit.
            string text = tl.huansuan ? DrawingHelper.ConvertText(tl.Text) : tl.Text;
            return new TextMark(text, new PointF(tl.Point.X + tl.dPoint.X, tl.Point.Y + tl.dPoint.Y), tl.Rotate ? tl.Angle : 0, tl.Alignment, fontSize, tl.Color, tl.Sign);
        }

        internal static void Write(FStream fs, TextLable tl)
        {
            // This order must match Read field for field.
            fs.WriteText(tl.Text, Encoding.UTF8);
            fs.WriteFloat(tl.Point.X);
            fs.WriteFloat(tl.Point.Y);
            fs.WriteFloat(tl.dPoint.X);
            fs.WriteFloat(tl.dPoint.Y);
            fs.WriteInt32(tl.Angle);
            fs.WriteInt32(tl.Alignment);
            // The colour is stored as one ARGB int, so Color.Black comes back as an unnamed
            // colour. It draws the same but is not Equal to Color.Black.
            fs.WriteInt32(tl.Color.ToArgb());
            fs.WriteInt32(tl.FontSize);
            fs.WriteBool(tl.Rotate);
            fs.WriteBool(tl.huansuan);
            writeSign(fs, tl.Sign);
            writeSign(fs, tl.Mark);
        }

        internal static TextLable Read(FStream a)
        {
            // Starts from the default struct and fills every field in Write's order. Arguments are
            // evaluated left to right, so X is read before Y.
            TextLable tl = new TextLable();
            tl.Text = a.ReadText(Encoding.UTF8);
            tl.Point = new PointF(a.ReadFloat(), a.ReadFloat());
            tl.dPoint = new PointF(a.ReadFloat(), a.ReadFloat());
            tl.Angle = a.ReadInt32();
            tl.Alignment = a.ReadInt32();
            tl.Color = Color.FromArgb(a.ReadInt32());
            tl.FontSize = a.ReadInt32();
            tl.Rotate = a.ReadBool();
            tl.huansuan = a.ReadBool();
            tl.Sign = readSign(a);
            tl.Mark = readSign(a);
            return tl;
        }

        private static void writeSign(FStream fs, Tuple<int, int> sign)
        {
            // A presence flag comes first; null writes only false, and readSign returns null for
            // it.
            fs.WriteBool(sign != null);
            if (sign == null) return;
            fs.WriteInt32(sign.Item1);
            fs.WriteInt32(sign.Item2);
        }

        private static Tuple<int, int> readSign(FStream a)
        {
            // Item1 is read before Item2, in the order they were written.
            return a.ReadBool() ? new Tuple<int, int>(a.ReadInt32(), a.ReadInt32()) : null;
        }
    }

    /// <summary>
    /// 文字
    /// </summary>
    public class TextShape : IShape
    {
        public int FontSize = 9;

        /// <summary>
        /// Empty text at the origin, with angle 0, alignment 0 and no sign.
        /// </summary>
        public TextShape() : this(new TextLable("", PointF.Empty, 0, 0, null))
        {
        }

        public TextShape(TextLable label)
        {
            Text = label;
        }

        public TextLable Text { get; private set; }

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            // Uses this shape's FontSize rather than the label's own FontSize.
            canvas.DrawText(LableData.GetTextMark(Text, FontSize));
        }

        /// <summary>
        /// 读标记6之后的记录
        /// </summary>
        public bool create(FStream a, int fileVersion)
        {
            // Reads what WriteShape writes after marker 6.
            FontSize = a.ReadInt32();
            Text = LableData.Read(a);
            return true;
        }

        public void WriteShape(FStream fs)
        {
            fs.WriteInt32(6);
            fs.WriteInt32(FontSize);
            LableData.Write(fs, Text);
        }
    }

    /// <summary>
    /// 数据文字
    /// </summary>
    public class DataTextShape : IShape
    {
        public DataTextShape()
        {
        }

        /// <summary>
        /// 由标签生成，标签标识的序号作为字母序号
        /// </summary>
        public DataTextShape(TextLable label)
        {
            Text = label;
            // Sign (3, 2) gives Tag 2, the letter C; a null sign gives 0, the letter A.
            Tag = label.Sign == null ? 0 : label.Sign.Item2;
        }

        public TextLable Text { get; set; }

        /// <summary>
        /// 公式里的字母序号（'A' + Tag）
        /// </summary>
        public int Tag { get; private set; }

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            canvas.DrawText(LableData.GetTextMark(Text, 9));
        }

        /// <summary>
        /// 读标记5之后的记录
        /// </summary>
        public bool create(FStream a, int fileVersion)
        {
            // Reads what WriteShape writes after marker 5.
            Tag = a.ReadInt32();
            Text = LableData.Read(a);
            return true;
        }

        public void WriteShape(FStream fs)
        {
            fs.WriteInt32(5);
            fs.WriteInt32(Tag);
            LableData.Write(fs, Text);
        }

        /// <summary>
        /// 读文字：“文字 x y 对齐”
        /// </summary>
        public void ReadStrData(string[] fields)
        {
            // The fields are text, x, y and alignment, with numbers parsed in the current culture.
            // The label gets angle 0 and no sign, and Tag keeps its previous value.
            Text = new TextLable(fields[0], new PointF(float.Parse(fields[1]), float.Parse(fields[2])), 0, int.Parse(fields[3]), null);
        }

        public void SetTextMark(TextMark tm)
        {
            // Text is a struct property, so a copy is changed and assigned back; setting Text.Text
            // directly would not compile.
            TextLable tl = Text;
            tl.Text = tm.Text;
            Text = tl;
        }
    }

    /// <summary>
    /// 长度标注：两端带箭头的尺寸线和文字
    /// </summary>
    public class LengthLable : IShape
    {
        /// <summary>
        /// 尺寸线的起点
        /// </summary>
        private PointF mStartPt;
        /// <summary>
        /// 尺寸线的终点
        /// </summary>
        private PointF mEndPt;

        public LengthLable()
        {
            // Sign (3, 0) marks a length label; ReadStrData replaces it with (3, Tag).
            Length = new TextLable("", PointF.Empty, 0, 0, new Tuple<int, int>(3, 0));
        }

        public TextLable Length { get; set; }

        /// <summary>
        /// 公式里的字母序号（'A' + Tag）
        /// </summary>
        public int Tag { get; private set; }

        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddLine(mStartPt, mEndPt);
                canvas.DrawPath(path, Color.Black, DashStyle.Solid, 1);
            }
            // Unit direction from start to end; (-dy, dx) is its perpendicular.
            float dx = mEndPt.X - mStartPt.X, dy = mEndPt.Y - mStartPt.Y;
            DrawingHelper.Normalize(ref dx, ref dy);
            using (GraphicsPath arrows = new GraphicsPath())
            {
                //箭头长3宽2
                arrows.AddPolygon(new PointF[] { mStartPt, new PointF(mStartPt.X + 3 * dx - dy, mStartPt.Y + 3 * dy + dx), new PointF(mStartPt.X + 3 * dx + dy, mStartPt.Y + 3 * dy - dx) });
                // The end arrow mirrors the start one, with its tip on mEndPt and its base 3 units
                // back toward the start. Both arrows share one path, so a single FillPath fills
                // them.
                arrows.AddPolygon(new PointF[] { mEndPt, new PointF(mEndPt.X - 3 * dx - dy, mEndPt.Y - 3 * dy + dx), new PointF(mEndPt.X - 3 * dx + dy, mEndPt.Y - 3 * dy - dx) });
                canvas.FillPath(arrows, Color.Black);
            }
            canvas.DrawText(LableData.GetTextMark(Length, 9));
        }

        /// <summary>
        /// 读标记8和0之后的记录
        /// </summary>
        public void ReadData(FStream a, int fileVersion)
        {
            // Reads what WriteData writes after markers 8 and 0, in the same order.
            Tag = a.ReadInt32();
            mStartPt = new PointF(a.ReadFloat(), a.ReadFloat());
            mEndPt = new PointF(a.ReadFloat(), a.ReadFloat());
            Length = LableData.Read(a);
        }

        public void WriteData(FStream fs)
        {
            fs.WriteInt32(8);
            fs.WriteInt32(0);
            fs.WriteInt32(Tag);
            fs.WriteFloat(mStartPt.X);
            fs.WriteFloat(mStartPt.Y);
            fs.WriteFloat(mEndPt.X);
            fs.WriteFloat(mEndPt.Y);
            LableData.Write(fs, Length);
        }

        /// <summary>
        /// 读文字：“文字 x y 角度 对齐 起点x 起点y 终点x 终点y 字母序号”
        /// </summary>
        public void ReadStrData(string[] fields)
        {
            // Needs at least ten fields. "120 50 30 90 1 0 0 0 100 2" gives text 120 at (50, 30),
            // rotated 90 and centred, on a line from (0, 0) to (0, 100), with Tag 2 and sign (3,
            // 2). Any non-zero angle turns Rotate on, and huansuan is off.
            int angle = int.Parse(fields[3]);
            Tag = int.Parse(fields[9]);
            Length = new TextLable(fields[0], new PointF(float.Parse(fields[1]), float.Parse(fields[2])), angle, int.Parse(fields[4]), new Tuple<int, int>(3, Tag), PointF.Empty, false, angle != 0, null);
            mStartPt = new PointF(float.Parse(fields[5]), float.Parse(fields[6]));
            mEndPt = new PointF(float.Parse(fields[7]), float.Parse(fields[8]));
        }

        public string[] WriteStrData()
        {
            // Positions are Point + dPoint truncated toward zero, so 12.7 becomes 12 and -3.5
            // becomes -3; when read back, the whole offset lands in Point. An unrotated label
            // writes angle 0, which ReadStrData reads back as unrotated.
            return new string[]
            {
                Length.Text,
                ((int)(Length.Point.X + Length.dPoint.X)).ToString(),
                ((int)(Length.Point.Y + Length.dPoint.Y)).ToString(),
                (Length.Rotate ? Length.Angle : 0).ToString(),
                Length.Alignment.ToString(),
                ((int)mStartPt.X).ToString(),
                ((int)mStartPt.Y).ToString(),
                ((int)mEndPt.X).ToString(),
                ((int)mEndPt.Y).ToString(),
                Tag.ToString()
            };
        }

        public void SetTextMark(TextMark tm)
        {
            // Length is also a struct property, so the same copy-and-assign is needed as in
            // DataTextShape.SetTextMark.
            TextLable tl = Length;
            tl.Text = tm.Text;
            Length = tl;
        }
    }
}
