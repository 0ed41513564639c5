/*
 * Tests for the label layout editor through a CoverForm and its single LaPaiPanel. Members are
 * saved and reopened, placed, copied, deleted, undone, redone and resized from keys. Mouse and Key
 * call the controls' non-public input handlers by reflection, so input runs through the editor's
 * own handlers without a message loop; Place and Click are built on Mouse. Positions given in
 * member units pass through PointToForm to become control pixels. The assembly attribute turns off
 * parallel runs for every test class, so these forms, the Language.ini tests and the
 * current-directory changes never overlap.
 */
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
            // Single throws when the form holds no LaPaiPanel or more than one.
            return form.Controls.OfType<LaPaiPanel>().Single();
        }

        internal static void Mouse(Control c, string handler, MouseButtons button, int x, int y)
        {
            // The handler is looked up by name among instance non-public methods. A misspelled
            // name makes GetMethod return null and the Invoke call fail.
            c.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(c, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        internal static void Key(Control c, Keys keys)
        {
            // Keys that include Control go to OnKeyDown as KeyEventArgs. Delete, Add and Subtract
            // go to ProcessDialogKey with the bare Keys value.
            if ((keys & Keys.Control) != 0)
                c.GetType().GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(c, new object[] { new KeyEventArgs(keys) });
            else
                c.GetType().GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(c, new object[] { keys });
        }

        static void Place(LaPaiPanel p, LaPaiMember m, float x, float y)
        {
            // The move before the press puts the waiting member under the cursor. The press and
            // release then add it to MemberS at that point and clear ShowMember.
            p.ShowMember = m;
            Point at = p.PointToForm(new PointF(x, y));
            Mouse(p, "OnMouseMove", MouseButtons.None, at.X, at.Y);
            Mouse(p, "OnMouseDown", MouseButtons.Left, at.X, at.Y);
            Mouse(p, "OnMouseUp", MouseButtons.Left, at.X, at.Y);
        }

        static void Click(LaPaiPanel p, float x, float y)
        {
            // With no move and no waiting member, the press and release select what lies at the
            // point, which the Delete key then removes.
            Point at = p.PointToForm(new PointF(x, y));
            Mouse(p, "OnMouseDown", MouseButtons.Left, at.X, at.Y);
            Mouse(p, "OnMouseUp", MouseButtons.Left, at.X, at.Y);
        }

        [Fact]
        public void SavedPlateOpensWithEveryMemberKind()
        {
            string path = Path.GetTempFileName();
            using (CoverForm form = new CoverForm("", 11.81f, 1))
            {
                LaPaiPanel p = Panel(form);
                // The region width is saved along with the members and must read back as 80.
                p.CRegBox.mmWidth = 80;
                p.MemberS.Add(new LaPai_Line(new PointF(1, 2), new PointF(30, 2)));
                p.MemberS.Add(new LaPai_Rectangle(new PointF(5, 5), new PointF(50, 25)));
                p.MemberS.Add(new LaPai_String(new PointF(10, 30), new PointF(90, 50), "战略征召"));
                p.MemberS.Add(new LaPai_Image(new PointF(0, 60), new PointF(20, 80)) { Image = new Bitmap(4, 3) });
                p.MemberS.Add(new LaPai_String1(new PointF(40, 90), "批号 $Lot$") { StringAlignment = StringAlignment.Far, Font = new Font("宋体", 12f, FontStyle.Italic) });
                // Save writes every member kind, including the image and the font and alignment of
                // the single-line text.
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
                // Drawing fills HasExampleData, and $Lot$ is drawn as A0001. So the filled label
                // measures the same as the plain one, and the unknown $Nothing$ does not.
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
                // PointToForm returns whole pixels, so the position read back may be off by up to
                // one unit. The 100-unit width is kept exactly.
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
                // The grid items are flattened one level, categories into their properties, to
                // find the item for the Text property.
                GridItem item = grid.SelectedGridItem.Parent.GridItems.Cast<GridItem>()
                    .SelectMany(c => c.GridItems.Count > 0 ? c.GridItems.Cast<GridItem>() : new[] { c })
                    .Single(c => c.PropertyDescriptor?.Name == "Text");
                UITypeEditor editor = (UITypeEditor)item.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
                // EditValue waits until the editor form closes, so the timer finds the open
                // MTextForm and checks it shows the old text. It then types the new text and
                // closes the form, and EditValue returns that new text.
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
    
        [Fact]
        public void CopiedTextBecomesTheMemberToPlace()
        {
            using (CoverForm form = new CoverForm("", 11.81f, 1))
            {
                form.Show();
                LaPaiPanel p = Panel(form);
                Place(p, new LaPai_String1(new PointF(0, 0), "甲乙"), 50, 40);
                // The member just placed is still selected, so Ctrl+C makes a copy that waits in
                // ShowMember 10 units below the original.
                Key(p, Keys.Control | Keys.C);
                LaPai_String1 copy = Assert.IsType<LaPai_String1>(p.ShowMember);
                Assert.Equal("甲乙", copy.Text);
                Assert.Equal(p.MemberS[0].Spoint.Y + 10, copy.Spoint.Y);
            }
        }

        [Fact]
        public void AddAndDeleteAreUndoneAndRedoneInOrder()
        {
            using (CoverForm form = new CoverForm("", 11.81f, 1))
            {
                form.Show();
                LaPaiPanel p = Panel(form);
                // Undo with an empty history leaves MemberS empty instead of failing.
                Key(p, Keys.Control | Keys.Z);
                Assert.Empty(p.MemberS);
                LaPaiMember a = new LaPai_Rectangle(new PointF(0, 0), new PointF(100, 60));
                LaPaiMember b = new LaPai_Line(new PointF(0, 0), new PointF(100, 0));
                Place(p, a, 20, 30);
                Place(p, b, 60, 200);
                Assert.Equal(new[] { a, b }, p.MemberS);
                // This point lies on the top edge of the 100-wide rectangle, 50 units in, so the
                // click selects a and not b.
                Click(p, a.Spoint.X + 50, a.Spoint.Y);
                Key(p, Keys.Delete);
                Assert.Equal(new[] { b }, p.MemberS);
                // Undo of the delete puts a back ahead of b, in its old place in the list. The
                // next undo removes b, the later add.
                Key(p, Keys.Control | Keys.Z);
                Assert.Equal(new[] { a, b }, p.MemberS);
                Key(p, Keys.Control | Keys.Z);
                Assert.Equal(new[] { a }, p.MemberS);
                // Redo replays in the original order: first b is added, then a is deleted again.
                Key(p, Keys.Control | Keys.Y);
                Assert.Equal(new[] { a, b }, p.MemberS);
                Key(p, Keys.Control | Keys.Y);
                Assert.Equal(new[] { b }, p.MemberS);
            }
        }

        [Fact]
        public void GroupDeleteIsUndoneMemberByMember()
        {
            using (CoverForm form = new CoverForm("", 11.81f, 1))
            {
                form.Show();
                LaPaiPanel p = Panel(form);
                LaPaiMember a = new LaPai_Rectangle(new PointF(0, 0), new PointF(50, 30));
                LaPaiMember b = new LaPai_Rectangle(new PointF(0, 0), new PointF(50, 30));
                Place(p, a, 100, 100);
                Place(p, b, 200, 100);
                // The drag from (90,90) to (300,150) encloses both rectangles, so Delete removes
                // both in one call.
                Point from = p.PointToForm(new PointF(90, 90));
                Point to = p.PointToForm(new PointF(300, 150));
                Mouse(p, "OnMouseDown", MouseButtons.Left, from.X, from.Y);
                Mouse(p, "OnMouseMove", MouseButtons.Left, to.X, to.Y);
                Mouse(p, "OnMouseUp", MouseButtons.Left, to.X, to.Y);
                p.Delete();
                Assert.Empty(p.MemberS);
                // The group delete is undone one member at a time. b returns first, then a goes
                // back ahead of it.
                Key(p, Keys.Control | Keys.Z);
                Assert.Equal(new[] { b }, p.MemberS);
                Key(p, Keys.Control | Keys.Z);
                Assert.Equal(new[] { a, b }, p.MemberS);
            }
        }

        [Fact]
        public void DataBoxKeepsItsTextWhenDrawnInTheOtherLanguageAndWithNoHeight()
        {
            using (new CoverForm("", 11.81f, 0))
            using (Bitmap bmp = new Bitmap(200, 100))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // The leading space of the text must survive Draw. The second Draw, with a height
                // of 0, passes as long as it does not throw.
                LaPai_String s = new LaPai_String(new PointF(0, 0), new PointF(160, 40), " 123456");
                s.Draw(g, 1);
                Assert.Equal(" 123456", s.Text);
                s.mmHeigth = 0;
                s.Draw(g, 1);
            }
        }

        [Fact]
        public void MinusKeepsTheTextSizeAboveZero()
        {
            using (CoverForm form = new CoverForm("", 11.81f, 1))
            {
                form.Show();
                LaPaiPanel p = Panel(form);
                LaPai_String1 l = new LaPai_String1(new PointF(0, 0), "甲乙") { Font = new Font("宋体", 2.5f, FontStyle.Italic) };
                Place(p, l, 50, 40);
                // Four Subtract presses from a size of 2.5 must stop at 0.5 and not reach zero.
                // The Add press then checks that the italic style is kept across the size changes.
                for (int i = 0; i < 4; i++)
                    Key(p, Keys.Subtract);
                Assert.Equal(0.5f, l.Font.Size);
                Key(p, Keys.Add);
                Assert.True(l.Font.Italic);
            }
        }

        [Fact]
        public void DeletedMemberIsNoLongerSelected()
        {
            using (CoverForm form = new CoverForm("", 11.81f, 1))
            {
                form.Show();
                LaPaiPanel p = Panel(form);
                Place(p, new LaPai_String1(new PointF(0, 0), "甲乙"), 50, 40);
                // Delete removes the selected member. Ctrl+C then has nothing to copy, so
                // ShowMember stays null and the property grid falls back to CRegBox.
                Key(p, Keys.Delete);
                Key(p, Keys.Control | Keys.C);
                Assert.Null(p.ShowMember);
                Assert.Same(p.CRegBox, form.Controls.OfType<PropertyGrid>().Single().SelectedObject);
            }
        }

        [Fact]
        public void MiddleButtonPanDoesNotPlaceTheWaitingMember()
        {
            using (CoverForm form = new CoverForm("", 11.81f, 1))
            {
                form.Show();
                LaPaiPanel p = Panel(form);
                LaPaiMember a = new LaPai_Rectangle(new PointF(0, 0), new PointF(100, 60));
                p.ShowMember = a;
                // These coordinates are raw control pixels. The middle-button drag pans without
                // placing the waiting member, and the left click afterwards still places it.
                Mouse(p, "OnMouseDown", MouseButtons.Middle, 100, 100);
                Mouse(p, "OnMouseMove", MouseButtons.Middle, 150, 120);
                Mouse(p, "OnMouseUp", MouseButtons.Middle, 150, 120);
                Assert.Empty(p.MemberS);
                Assert.Same(a, p.ShowMember);
                Click(p, 20, 30);
                Assert.Equal(new[] { a }, p.MemberS);
            }
        }
    }
}
