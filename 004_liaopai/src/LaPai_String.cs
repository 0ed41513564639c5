/*
 * Draws a rectangular text item whose text can also name a data table. When
 * CoverForm.HasExampleData holds that table, the box shows the table's grid instead of the text.
 * Otherwise the text is centered and shrunk to fit, optionally passed through YuYanZhuangHuan, and
 * colored crimson when it contains any entry of keyS. Write and the FileStream constructor store
 * and restore the corners and text in the same order. Transform maps both corners, so a resize
 * frame can scale the box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text.RegularExpressions;

namespace liaopai
{
    public class LaPai_String : LaPai_Rectangle
    {
        StringFormat sf;

        string text;
        /// <summary>
        /// Stores txt directly, so unlike the Text setter it is neither trimmed nor replaced when
        /// empty.
        /// </summary>
        public LaPai_String(PointF sp, PointF ep,string txt) : base(sp, ep)
        {
            sf = new StringFormat();
            text = "";
            text = txt;
        }
        /// <summary>
        /// Reads fields in Write's order but not the leading 3, so the stream must already be past
        /// that tag.
        /// </summary>
        public LaPai_String(FileStream f)
        {
            sf = new StringFormat();
            text = "";
            Spoint = inFile.ReadPointF(f);
            Epoint = inFile.ReadPointF(f);
            text = inFile.ReadString(f);
        }
        public override void Write(FileStream f)
        {
            inFile.WriteInt32(f, 3);
            inFile.WritePointF(f, Spoint);
            inFile.WritePointF(f, Epoint);
            inFile.WriteString(f, text);
        }
        [System.ComponentModel.Description("显示红色的,自动获取数值")]
        [System.ComponentModel.Category("属性")]
        [System.ComponentModel.DisplayName("3、内容")]
        public string Text
        {
            get { return text; }
            set
            {
                // Trims the input, and a blank result becomes a fixed placeholder, so a set
                // through this property never leaves the text empty.
                text = value.Trim();
                if (string.IsNullOrEmpty(text))
                    text ="文字";
            }
        }
        /// <summary>
        /// Row 0 of the stored data holds integer column widths, and each later row holds one line
        /// of cell strings; with fewer than two rows nothing is drawn.
        /// </summary>
        void DrawTable(Graphics g, float z)
        {
            var dd = (List<string[]>)CoverForm.HasExampleData[text];
            if (dd == null || dd.Count<2)
                return;
            var wst = 0;
            var text1 = dd[0];
            var wshis = new int[text1.Length];
            for (int i = 0; i < text1.Length; i++)
            {
                wshis[i] = int.Parse(text1[i]);
                wst += wshis[i];
            }
            var rowcount = dd.Count - 1;
            // Two table names get special row handling: one is fixed at 2 rows, and the other
            // loses one row, matching the row skipped in the drawing loop below.
            if (text == "征召表") rowcount = 2;
            else if (text == "氏族力量表" && rowcount > 2) rowcount -= 1;
            float dw__ = Math.Abs(Epoint.Y - Spoint.Y) / rowcount * z;
            // dlek is width units per world unit, so a column is wshis[i] / dlek world units wide.
            // With widths 1 and 3 in a box 200 wide, dlek = 0.02 and the columns are 50 and 150.
            float dlek = wst / Math.Abs(Epoint.X - Spoint.X);
            float x1 = Spoint.X * z;
            float y1 = Spoint.Y * z;
            // Only inner separators are drawn: rowcount - 1 horizontal lines and one fewer
            // vertical line than there are columns.
            for (int i = 1; i < rowcount; i++)
            {
                y1 += dw__;
                g.DrawLine(Pens.Gray, x1, y1, Epoint.X * z, y1);
            }
            for (int i = 0; i < wshis.Length - 1; i++)
            {
                x1 += wshis[i] / dlek * z;
                g.DrawLine(Pens.Gray, x1, Spoint.Y * z, x1, Epoint.Y * z);
            }
            Font fo = null;
            var caozuo = wshis.Length > 10 ? 10.5f * z : 12 * z;
            y1 = Spoint.Y * z;
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;
            for (int i = 1; i < dd.Count; i++)
            {
                if (text == "征召表" && i > 2)
                    return;
                else if (text == "氏族力量表" && i == 2)
                    continue;
                x1 = Spoint.X * z;
                if (i == 1)
                    fo = new Font("宋体", caozuo, FontStyle.Regular);
                else
                    fo = new Font("宋体", caozuo, FontStyle.Regular);
                var rw = dd[i];
                for (int j = 0; j < wshis.Length; j++)
                {
                    float linew= wshis[j] / dlek * z;
                    RectangleF dw = new RectangleF(x1, y1+2, linew, dw__);
                    g.DrawString(rw[j], fo, Brushes.Black, dw, sf);
                    x1 += linew;
                }
                fo.Dispose();
                y1 += dw__;
            }
        }

        public override void Draw(Graphics g, float z)
        {
            float x1 = Spoint.X * z;
            float y1 = Spoint.Y * z;
            float w1 = Math.Abs(Epoint.X - Spoint.X) * z;
            float h1 = Math.Abs(Epoint.Y - Spoint.Y) * z;
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;
            if ((Text == "战略征召" || Text == "战役计划" || Text == "联盟卡") && CoverForm.HasExampleData[Text] != null)
            {
                DrawTable(g, z);
            }
            else if (Text == "旗帜背景" && CoverForm.HasExampleData["筹码背景"] != null)
            {
                // Every row gets the same height, and every cell is the box width divided by the
                // first row's length; empty cells are skipped.
                var tm = (List<string[]>)CoverForm.HasExampleData["筹码背景"];
                Font ss = new Font("宋体", 12 * z, FontStyle.Regular);
                float hg__ = Math.Abs(Epoint.Y - Spoint.Y) / tm.Count * z;
                var v = w1 / tm[0].Length;
                y1 = Spoint.Y * z;
                for (int i = 0; i < tm.Count; i++)
                {
                    x1 = Spoint.X * z;
                    string[] sw = tm[i];
                    for (int j = 0; j < sw.Length; j++)
                    {
                        if (sw[j] != "")
                            g.DrawString(sw[j], ss, Brushes.Black, new RectangleF(x1, y1, v, hg__), sf);
                        x1 += v;
                    }
                    y1 += hg__;
                }
                ss.Dispose();
            }
            else if (w1 > 0 && h1 > 0)
            {
                SizeF sizef;
                using (Font mfont = new Font("宋体", h1))
                    sizef = g.MeasureString(Text, mfont);
                // The text is measured at a font size equal to the box height, then shrunk by the
                // tighter of the two ratios and capped at 30 * z. With h1 = 40, w1 = 100 and a
                // measured width of 200, ws = 0.5, so the font is 20 at z = 1.
                float ws = sizef.Width > w1 ? w1 / (sizef.Width) : 1;
                float hs = sizef.Height > h1 ? h1 / (sizef.Height) : 1;
                // Only the drawn string is converted; the stored text stays as entered.
                string str = Text;
                // Converts only for a language id other than 1, and only when the text has a
                // standalone run of five or more digits or six digits in square brackets.
                if (CoverForm.YuYanID!=1 && Regex.IsMatch(Text, @"(?<!\d)\d{5,}(?!\d)|\[\d{6}\]"))
                    str = YuYanZhuangHuan(Text, CoverForm.YuYanID);
                var gg = Color.Black;
                foreach (var item in keyS)
                {
                    if (str.Contains(item))
                    {
                        gg = Color.Crimson;
                        break;
                    }
                }
                using (var drawfont = new Font("宋体", Math.Min(h1 * Math.Min(hs, ws), 30 * z)))
                using (var brush = new SolidBrush(gg))
                    g.DrawString(str, drawfont, brush, new RectangleF(x1, y1, w1, h1), sf);
            }
            // An unselected item whose text is in kStr gets box style 2; a selected one gets style
            // 1 plus the resize handles.
            if(!Sele && kStr.Contains(Text))
            {
                drawBox(g,z,2);
            }
            if (Sele)
            {
                drawBox(g, z,1);
                drawPoint(g, z);
            }
        }

        public override bool Select(PointF pt, float w, float z)
        {
            // Any point inside the box is a hit, which assumes Spoint is the top-left corner;
            // outside it, the base test decides.
            if (pt.X >= Spoint.X && pt.X <= Epoint.X && pt.Y >= Spoint.Y && pt.Y <= Epoint.Y)
                return true;
            return base.Select(pt, w, z);
        }

        /// <summary>
        /// Only the two corners are mapped through the full matrix; the font size follows the new
        /// box on the next Draw.
        /// </summary>
        public override void Transform(Matrix matrix)
        {
            float[] f = matrix.Elements;
            Matrix m = new Matrix(f[0], f[1], f[2], f[3], 0, 0);
            Spoint = Support.Transform(matrix, Spoint);
            Epoint = Support.Transform(matrix, Epoint);
        }
    }
}
