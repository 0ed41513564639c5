using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using liaopai;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class LiaopaiTests
    {
        static LaPaiPanel Panel(CoverForm form)
        {
            return form.Controls.OfType<LaPaiPanel>().Single();
        }

        internal static void Mouse(Control c, string handler, MouseButtons button, int x, int y)
        {
            c.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(c, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        [Fact]
        public void SavedPlateOpensWithEveryMemberKind()
        {
            string path = Path.GetTempFileName();
            using (CoverForm form = new CoverForm("", 11.81f, 1))
            {
                LaPaiPanel p = Panel(form);
                p.CRegBox.mmWidth = 80;
                p.MemberS.Add(new LaPai_Line(new PointF(1, 2), new PointF(30, 2)));
                p.MemberS.Add(new LaPai_Rectangle(new PointF(5, 5), new PointF(50, 25)));
                p.MemberS.Add(new LaPai_String(new PointF(10, 30), new PointF(90, 50), "战略征召"));
                p.MemberS.Add(new LaPai_Image(new PointF(0, 60), new PointF(20, 80)) { Image = new Bitmap(4, 3) });
                p.MemberS.Add(new LaPai_String1(new PointF(40, 90), "批号 $Lot$") { StringAlignment = StringAlignment.Far, Font = new Font("宋体", 12f, FontStyle.Italic) });
                p.Save(path);
            }
            using (CoverForm form = new CoverForm(path, 11.81f, 1))
            {
                form.Show();
                LaPaiPanel p = Panel(form);
                Assert.Equal(80, p.CRegBox.mmWidth);
                Assert.Equal(new[] { typeof(LaPai_Line), typeof(LaPai_Rectangle), typeof(LaPai_String), typeof(LaPai_Image), typeof(LaPai_String1) },
                    p.MemberS.Select(m => m.GetType()));
                Assert.Equal(new PointF(30, 2), p.MemberS[0].Epoint);
                Assert.Equal(new PointF(50, 25), p.MemberS[1].Epoint);
                Assert.Equal("战略征召", ((LaPai_String)p.MemberS[2]).Text);
                Assert.Equal(new Size(4, 3), ((LaPai_Image)p.MemberS[3]).Image.Size);
                LaPai_String1 s = (LaPai_String1)p.MemberS[4];
                Assert.Equal("批号 $Lot$", s.Text);
                Assert.Equal(StringAlignment.Far, s.StringAlignment);
                Assert.True(s.Font.Italic);
                Assert.Equal(12f, s.Font.Size);
            }
            File.Delete(path);
        }

        [Fact]
        public void PlaceholderIsFilledFromTheSampleData()
        {
            using (new CoverForm("", 11.81f, 1))
            using (Bitmap bmp = new Bitmap(400, 100))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                LaPai_String1 filled = new LaPai_String1(new PointF(0, 0), "批号 $Lot$");
                LaPai_String1 plain = new LaPai_String1(new PointF(0, 0), "批号 A0001");
                LaPai_String1 missing = new LaPai_String1(new PointF(0, 0), "批号 $Nothing$");
                filled.Draw(g, 1);
                plain.Draw(g, 1);
                missing.Draw(g, 1);
                Assert.Equal("A0001", CoverForm.HasExampleData["Lot"]);
                Assert.Equal(plain.sizef, filled.sizef);
                Assert.NotEqual(plain.sizef, missing.sizef);
            }
        }

        [Fact]
        public void MemberIsPlacedThroughShowMemberAndTheMouse()
        {
            using (CoverForm form = new CoverForm("", 11.81f, 1))
            {
                form.Show();
                LaPaiPanel p = Panel(form);
                p.ShowMember = new LaPai_Rectangle(new PointF(0, 0), new PointF(100, 60));
                Point at = p.PointToForm(new PointF(20, 30));
                Mouse(p, "OnMouseMove", MouseButtons.None, at.X, at.Y);
                Mouse(p, "OnMouseDown", MouseButtons.Left, at.X, at.Y);
                Mouse(p, "OnMouseUp", MouseButtons.Left, at.X, at.Y);
                LaPaiMember m = Assert.Single(p.MemberS);
                Assert.Null(p.ShowMember);
                Assert.Equal(20, m.Spoint.X, 1.0);
                Assert.Equal(30, m.Spoint.Y, 1.0);
                Assert.Equal(100, m.Width, 0.01);
            }
        }

        [Fact]
        public void TextEditorReturnsTheEditedText()
        {
            using (CoverForm form = new CoverForm("", 11.81f, 1))
            using (Timer t = new Timer { Interval = 50 })
            {
                LaPai_String1 l = new LaPai_String1(new PointF(0, 0), "旧文字");
                PropertyGrid grid = form.Controls.OfType<PropertyGrid>().Single();
                grid.SelectedObject = l;
                GridItem item = grid.SelectedGridItem.Parent.GridItems.Cast<GridItem>()
                    .SelectMany(c => c.GridItems.Count > 0 ? c.GridItems.Cast<GridItem>() : new[] { c })
                    .Single(c => c.PropertyDescriptor?.Name == "Text");
                UITypeEditor editor = (UITypeEditor)item.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
                t.Tick += (s, e) =>
                {
                    MTextForm f = Application.OpenForms.OfType<MTextForm>().FirstOrDefault();
                    if (f == null)
                        return;
                    Assert.Equal("旧文字", f.Controls[0].Text);
                    f.Controls[0].Text = "新文字";
                    f.Close();
                };
                t.Start();
                Assert.Equal("新文字", editor.EditValue((ITypeDescriptorContext)item, null, l.Text));
            }
        }
    }
}
