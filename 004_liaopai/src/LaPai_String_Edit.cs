/*
 * Provides the shared measure-and-draw helpers for text labels and an in-place TextBox editor for
 * one LaPai_String1. The static StringFormat is configured once and used by both Measure and
 * DrawText. The editor marks the label as being edited, then sizes and places itself over it at
 * the panel's zoom. It grows with each keystroke, and on EndEdit it writes the text back and
 * removes itself from the LaPaiPanel.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace liaopai
{
    internal class LaPai_String_Edit : TextBox
    {
        internal static StringFormat sFormat;
        LaPai_String1 mString;
        static LaPai_String_Edit()
        {
            sFormat = (StringFormat)StringFormat.GenericDefault.Clone();
            // Near alignment here because DrawText shifts x itself; MeasureTrailingSpaces makes
            // trailing spaces count in the measured width.
            sFormat.Alignment = StringAlignment.Near;
            sFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
        }
        internal static SizeF Measure(Graphics g, string text, Font font)
        {
            if (text == "")
                return new SizeF();
            // One range over the whole string, so regionArray holds a single region whose bounds
            // are the full text.
            CharacterRange[] characterRanges = new CharacterRange[] { new CharacterRange(0, text.Length) };
            LaPai_String_Edit.sFormat.SetMeasurableCharacterRanges(characterRanges);
            // The unbounded layout rectangle prevents wrapping, so the width is that of the text
            // as DrawText draws it.
            Region[] regionArray = g.MeasureCharacterRanges(text, font, new RectangleF(0.0f, 0.0f, float.MaxValue, float.MaxValue), LaPai_String_Edit.sFormat);
            using (Region region = regionArray[0])
                return region.GetBounds(g).Size;
        }
        internal static void DrawText(Graphics g, string text, Font font, Brush brush, PointF pt, SizeF size, StringAlignment alignment)
        {
            float x = pt.X;
            float y = pt.Y;
            // Same offset as LaPai_String1.Rect, so the drawn text and its hit box line up.
            if (alignment == StringAlignment.Center)
                x -= size.Width / 2f;
            else if (alignment == StringAlignment.Far)
                x -= size.Width;
            g.DrawString(text, font, brush, x, y, LaPai_String_Edit.sFormat);
        }
        public LaPai_String_Edit(LaPai_String1 txt, LaPaiPanel laPai)
        {
            this.mString = txt;
            // Set first so the label's Draw skips it while this box covers it.
            this.mString.IsEdit = true;
            this.Multiline = true;
            this.Font = new Font(this.mString.Font.Name, this.mString.Font.Size * laPai.ZoomNum);
            Graphics graphics = this.CreateGraphics();
            // Measured with the unzoomed font, then scaled by ZoomNum to match the zoomed font
            // given to the box.
            SizeF sizeF = graphics.MeasureString(this.mString.Text, this.mString.Font);
            sizeF.Width *= laPai.ZoomNum;
            sizeF.Height *= laPai.ZoomNum;
            graphics.Dispose();
            if (this.mString.StringAlignment == StringAlignment.Center)
                this.TextAlign = HorizontalAlignment.Center;
            else if (this.mString.StringAlignment == StringAlignment.Far)
                this.TextAlign = HorizontalAlignment.Right;
            Point point = laPai.PointToForm(this.mString.Spoint);
            // Placement mirrors the label's alignment: the box is centred on or ends at the anchor
            // point.
            if (this.TextAlign == HorizontalAlignment.Center)
            {
                this.Location = new Point((int)((double)point.X - (double)sizeF.Width / 2.0), point.Y);
            }
            else if (this.TextAlign == HorizontalAlignment.Right)
            {
                this.Location = new Point((int)((double)point.X - (double)sizeF.Width), point.Y);
            }
            else
            {
                this.Location = point;
            }
            this.Size = new Size((int)sizeF.Width, (int)sizeF.Height);
            // Assigning Text raises OnTextChanged, which resizes the box to the text after it has
            // been positioned.
            this.Text = this.mString.Text;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.SelectAll();
            laPai.Invalidate();
        }
        public void EndEdit()
        {
            this.mString.IsEdit = false;
            // Goes through the Text setter, which trims, resolves tokens and clears the cached
            // size.
            this.mString.Text = this.Text;

            // Parent is read before Remove, since removal clears it.
            LaPaiPanel parent = this.Parent as LaPaiPanel;
            parent.mEdit = (LaPai_String_Edit)null;
            parent.Controls.Remove(this);
            this.Dispose();
            parent.Invalidate();
        }
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Graphics graphics = this.CreateGraphics();
            // The extra space leaves room for the caret, and an empty box keeps the placeholder's
            // width.
            string str = this.Text == "" ? "01234567" : this.Text + " ";
            SizeF sizeF = graphics.MeasureString(str, this.Font);
            graphics.Dispose();
            // The width is kept at least equal to the height, so a short entry still gives a
            // usable box.
            if ((double)sizeF.Width < (double)sizeF.Height)
                sizeF.Width = sizeF.Height;
            this.Height = (int)sizeF.Height;
            if (this.TextAlign == HorizontalAlignment.Center)
            {
                int width = this.Width;
                this.Width = (int)sizeF.Width;
                // Growth is split between both sides to keep the centre: width 100 to 120 moves X
                // left by 10.
                this.Location = new Point(this.Location.X - (this.Width - width) / 2, this.Location.Y);
            }
            else if (this.TextAlign == HorizontalAlignment.Right)
            {
                int width = this.Width;
                this.Width = (int)sizeF.Width;
                // The full growth moves X left, keeping the right edge fixed.
                this.Location = new Point(this.Location.X - (this.Width - width), this.Location.Y);
            }
            else
            {
                this.Width = (int)sizeF.Width;
            }
        }
    }
}
