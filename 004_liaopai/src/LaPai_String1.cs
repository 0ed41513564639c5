/*
 * Draws a single-line text label on the zoomable panel, saves it to and loads it from a binary
 * stream, and exposes its content, font and alignment to a property grid. Setting Text trims it,
 * resolves $name$ tokens from CoverForm.HasExampleData into textShow, and clears the cached size.
 * Draw then measures once through LaPai_String_Edit.Measure and draws with the same alignment
 * offset that Rect uses for hit testing. While IsEdit is set, a LaPai_String_Edit box is shown in
 * the label's place and Draw paints nothing. Write and the FileStream constructor must keep the
 * same field order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;

namespace liaopai
{
    public class LaPai_String1 : LaPaiMember
    {
        string text;
        /// <summary>
        /// Text after token replacement; while it is empty, Draw falls back to Text.
        /// </summary>
        string textShow;
        Font font;
        /// <summary>
        /// Measured size in unzoomed units, where SizeF.Empty marks it stale. Every setter that
        /// changes layout resets it, so the next Draw remeasures. Until the first Draw it is empty,
        /// so Rect has zero size and Select finds nothing.
        /// </summary>
        public SizeF sizef;
        StringAlignment stringAlignment;
        /// <summary>
        /// Set by the edit box while it covers the label, so that Draw skips the label.
        /// </summary>
        public bool IsEdit;
        public override void Draw(Graphics g, float z)
        {
            if (IsEdit) return;
            // textShow stays empty until Text is first assigned, as after the parameterless
            // constructor, so the raw default text is drawn then.
            string str = (textShow == "" ? Text : textShow);
            //多语言性
            if (CoverForm.YuYanID != 1 && System.Text.RegularExpressions.Regex.IsMatch(str, @"[\u4e00-\u9fa5]"))
                str = YuYanZhuangHuan(str, CoverForm.YuYanID);
            // Measuring here, on the Graphics before ScaleTransform, gives the size in unzoomed
            // units that Rect and DrawText expect.
            if (sizef.IsEmpty)
            {
                sizef = LaPai_String_Edit.Measure(g, str, font);
            }

            Brush brush = Brushes.Black;
            // The label turns crimson when the text contains any keyS entry wrapped in 【】; the
            // first hit ends the search.
            foreach (string s in keyS)
            {
                if (str.Contains($"【{s}】"))
                {
                    brush = Brushes.Crimson;
                    break;
                }
            }
            // The zoom applies only between Save and Restore, so the frame and the text scale with
            // z while the marker below does not.
            GraphicsState gs = g.Save();
            g.ScaleTransform(z, z);
            if (Sele)
            {
                g.DrawRectangles(Pens.LightGray, new RectangleF[] { Rect });
            }
            LaPai_String_Edit.DrawText(g, str, font, brush, Spoint, sizef, stringAlignment);
            g.Restore(gs);
            // Drawn in screen units at the zoomed start point, so the 6-by-6 marker keeps its size
            // at any zoom; e.g. Spoint (20,10) at z 2 puts its corner at (37,14).
            if (Sele) g.FillRectangle(Brushes.Red, new RectangleF(Spoint.X * z - 3, Spoint.Y * z - 6, 6, 6));
        }
        public LaPai_String1()
        {
            text = "双击编辑文本";
            textShow = "";
            font = new Font("微软雅黑", 10.5f, FontStyle.Regular);
            sizef = SizeF.Empty;
            IsEdit = false;
        }
        /// <summary>
        /// Chains to the parameterless constructor for defaults, then assigns Text through the
        /// property so trimming and token resolution run.
        /// </summary>
        public LaPai_String1(PointF sp, string txt) : this()
        {
            Spoint = sp;
            Text = txt;
        }
        /// <summary>
        /// Reads the fields in the order Write emits them, starting after the leading 5, which this
        /// constructor does not read. Any alignment code other than 1 or 2 leaves the default Near.
        /// </summary>
        public LaPai_String1(FileStream f)
        {
            text = "双击编辑文本";
            textShow = "";
            font = new Font("微软雅黑", 10.5f, FontStyle.Regular);
            sizef = SizeF.Empty;
            IsEdit = false;

            Spoint = inFile.ReadPointF(f);
            Text = inFile.ReadString(f);
            // C# evaluates arguments left to right, so name, size and style code are read in the
            // order Write stores them.
            Font = new Font(inFile.ReadString(f), inFile.ReadFloat(f), fontS(inFile.ReadInt32(f)));
            int num = inFile.ReadInt32(f);
            if (num == 1)
                stringAlignment = StringAlignment.Center;
            else if (num == 2)
                stringAlignment = StringAlignment.Far;
        }
        [Browsable(false)]
        public override RectangleF Rect
        {
            get
            {
                // Shifts the box left to match DrawText: e.g. Spoint.X 100 and width 40 give X 80
                // for Center and 60 for Far.
                RectangleF rectangleF = new RectangleF(Spoint, sizef);
                if (stringAlignment == StringAlignment.Center)
                    rectangleF.X -= rectangleF.Width / 2f;
                else if (stringAlignment == StringAlignment.Far)
                    rectangleF.X -= rectangleF.Width;
                return rectangleF;
            }
        }
        //极简的字体属性转换方法
        private FontStyle fontS(int fs)
        {
            FontStyle fontStyle = FontStyle.Regular;
            // Codes 1 to 4 map to a single style and any other value to Regular, mirroring the
            // codes Write produces.
            switch (fs)
            {
                case 1:
                    fontStyle = FontStyle.Bold;
                    break;
                case 2:
                    fontStyle = FontStyle.Italic;
                    break;
                case 3:
                    fontStyle = FontStyle.Underline;
                    break;
                case 4:
                    fontStyle = FontStyle.Strikeout;
                    break;
            }
            return fontStyle;
        }
        //写入数记录器mdt里
        public override void Write(FileStream f)
        {
            // The leading 5 precedes the fields; the FileStream constructor starts reading after
            // it.
            inFile.WriteInt32(f, 5);
            inFile.WritePointF(f, Spoint);
            inFile.WriteString(f, text);
            inFile.WriteString(f, font.Name);
            inFile.WriteFloat(f, font.Size);
            // Only one style is stored, picked in the order Bold, Italic, Underline, Strikeout;
            // e.g. a bold italic font writes 1 and reloads as Bold.
            int num1 = 0;
            if (font.Bold)
                num1 = 1;
            else if (font.Italic)
                num1 = 2;
            else if (font.Underline)
                num1 = 3;
            else if (font.Strikeout)
                num1 = 4;
            inFile.WriteInt32(f, num1);
            int num2 = 0;
            if (this.stringAlignment == StringAlignment.Center)
                num2 = 1;
            else if (this.stringAlignment == StringAlignment.Far)
                num2 = 2;
            inFile.WriteInt32(f, num2);
        }
        /// <summary>
        /// 自动增加的数据解析方法
        /// </summary>
        /// <param name="str">带有特定格式的数据,如$name$,是否为$开头</param>
        private string ZiFuJieXi(string str)
        {
            // Without example data the text is returned unchanged, so tokens show literally.
            if (CoverForm.HasExampleData == null) return str;
            try
            {
                // Matches tokens such as $name$ whose inner part uses letters, digits, underscore,
                // hyphen or square brackets.
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("" + @"\$[A-Za-z0-9_\-\[\]]+\$");
                // The match chain walks the original string, so replacing into str does not
                // disturb the iteration.
                for (System.Text.RegularExpressions.Match m = r.Match(str); m.Success; m = m.NextMatch())
                {
                    string s1 = m.Value;
                    // A length above 3 means at least two inner characters: $ab$ gives ab, while
                    // $a$ is skipped.
                    if (m.Value.Length > 3)
                    {
                        string s2 = s1.Substring(1, s1.Length - 2);
                        if (CoverForm.YuYanID == 0 && System.Text.RegularExpressions.Regex.IsMatch(s2, @"[\u4e00-\u9fa5]"))
                            s2 = YuYanZhuangHuan(s2, CoverForm.YuYanID);
                        if (CoverForm.HasExampleData[s2] != null)
                            str = str.Replace(s1, CoverForm.HasExampleData[s2] + "");
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the message is shown and the text as replaced so far is returned.
                MessageBox.Show(str + ex.Message + "\r\n" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "-->" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return str;
        }
        [Category("属性")]
        [Editor(typeof(PropertyEditor), typeof(UITypeEditor))]
        [DisplayName("3、内容")]
        [Description("显示红色的,自动获取数值")]
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
               this.text = value.Trim();
                // Blank input becomes the placeholder 01234567, so the label never measures to
                // zero size.
                if (string.IsNullOrEmpty(this.text))
                    this.text = "01234567";
                this.sizef = SizeF.Empty;
                // Tokens are resolved here rather than in Draw, so data changes only show after
                // Text is set again.
                this.textShow = this.ZiFuJieXi(this.text);
            }
        }
        [Category("属性")]
        [DisplayName("2、字体设置")]
        public Font Font
        {
            get
            {
                return this.font;
            }
            set
            {
                this.font = value;
                this.sizef = SizeF.Empty;
            }
        }
        [Description("Near=左,Center=中,Far=右")]
        [Category("属性")]
        [DisplayName("1、水平对齐")]
        public StringAlignment StringAlignment
        {
            get
            {
                return this.stringAlignment;
            }
            set
            {
                this.stringAlignment = value;
                this.sizef = SizeF.Empty;
            }
        }
        [Browsable(false)]
        [DisplayName("宽度(mm)")]
        [Category("属性")]
        public int mmWidth
        {
            get
            {
                // Width divided by 3.93701 and rounded, e.g. 39.37 gives 10.
                return (int)Math.Round((double)(this.Width / 3.93701f));
            }
            set
            {
                // Uses the absolute value, so negative input extends the end point the same way as
                // positive input.
                this.Epoint.X = this.Spoint.X + (float)Math.Abs(value) * 3.93701f;
                this.sizef = SizeF.Empty;
            }
        }
        [DisplayName("高度(mm)")]
        [Category("属性")]
        [Browsable(false)]
        public int mmHeigth
        {
            get
            {
                return (int)Math.Round((double)(this.Heigth / 3.93701f));
            }
            set
            {
                this.Epoint.Y = this.Spoint.Y + (float)Math.Abs(value) * 3.93701f;
                this.sizef = SizeF.Empty;
            }
        }
        public override bool Select(PointF pt, float w, float z)
        {
            // The hit test uses only the cached size; w and z are not used.
            return Rect.Contains(pt);
        }

        public override void Move(float x, float y)
        {
            // Only the start point moves, since the text is anchored at Spoint and its size is
            // kept.
            Spoint = new PointF(Spoint.X + x, Spoint.Y + y);
        }

        public override void Transform(Matrix matrix)
        {
            Spoint = Support.Transform(matrix, Spoint);
        }
    }
}
