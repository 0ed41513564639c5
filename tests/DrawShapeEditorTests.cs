/*
 * Drives the diagram editor window through its protected mouse and key handlers on a Z-shaped
 * plate. A click on a length label opens the single edit box over it, and Enter steps through the
 * labels and closes the box after the last. A changed value is written back and reported once, and
 * a weld data text is reached after the three lengths and edited. FirstLabel finds a label on
 * screen by drawing the diagram with and without its text.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrawShape;
using Grand;
using Xunit;

namespace Tests
{
    public class DrawShapeEditorTests
    {
        // A Z-shaped plate: 300 across, 200 down, 150 across.
        static BarDiagram Z()
        {
            // Four points make three segments, and each length string matches its segment.
            return CreateJtu.CreateJtu_point(new[] { "300", "200", "150" }, new float[] { 0, 0, 300, 0, 300, 200, 450, 200 }, new[] { "", "", "", "" }, null);
        }

        // Where the first length label is drawn in the window: the centre of the pixels that change when its text is blanked.
        static Point FirstLabel(BarDiagram d, Size size)
        {
            Func<Bitmap> draw = () =>
            {
                // A fresh white bitmap the size of the client area, so the pixels found are used
                // directly as client coordinates.
                Bitmap b = new Bitmap(size.Width, size.Height);
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(Color.White);
                    d.DrawJT(g);
                }
                return b;
            };
            Vertex v = d.Shapes.GetSteels()[0].mVertexs[0];
            TextLable l = v.length;
            Bitmap shown = draw();
            TextLable blank = l;
            blank.Text = "";
            v.length = blank;
            Bitmap without = draw();
            v.length = l;
            // Only the blanked label's pixels differ, and the result is the centre of their
            // bounds: ink over x 40..60 and y 10..20 gives (50, 15). Min throws if nothing
            // differs.
            Point[] ink = (from x in Enumerable.Range(0, size.Width)
                           from y in Enumerable.Range(0, size.Height)
                           where shown.GetPixel(x, y) != without.GetPixel(x, y)
                           select new Point(x, y)).ToArray();
            return new Point((ink.Min(p => p.X) + ink.Max(p => p.X)) / 2, (ink.Min(p => p.Y) + ink.Max(p => p.Y)) / 2);
        }

        static void Enter(TextBox box)
        {
            // OnKeyDown is protected, so reflection calls it with an Enter key.
            box.GetType().GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
        }

        [Fact]
        public void ClickOnALabelOpensTheBoxOverIt()
        {
            BarDiagram d = Z();
            using (FormJT form = BarDiagram.OpenWindow(d, (jt, flag) => { }))
            {
                form.Show();
                // Single fails unless the window has exactly one TextBox.
                TextBox box = form.Controls.OfType<TextBox>().Single();
                Point at = FirstLabel(d, form.ClientSize);
                LiaopaiTests.Mouse(form, "OnMouseDown", MouseButtons.Left, at.X, at.Y);
                Assert.True(box.Visible);
                Assert.Equal("300", box.Text);
                // The box is placed over the clicked label.
                Assert.True(box.Bounds.Contains(at));
                // A click away from every label closes it.
                LiaopaiTests.Mouse(form, "OnMouseDown", MouseButtons.Left, 2, 2);
                Assert.False(box.Visible);
            }
        }

        [Fact]
        public void EnterMovesTheBoxToTheNextLabelUntilTheLast()
        {
            BarDiagram d = Z();
            using (FormJT form = BarDiagram.OpenWindow(d, (jt, flag) => { }))
            {
                form.Show();
                TextBox box = form.Controls.OfType<TextBox>().Single();
                Point at = FirstLabel(d, form.ClientSize);
                LiaopaiTests.Mouse(form, "OnMouseDown", MouseButtons.Left, at.X, at.Y);
                // Kept to show that Enter moves the box to the next label.
                Point first = box.Location;
                Enter(box);
                Assert.Equal("200", box.Text);
                Assert.NotEqual(first, box.Location);
                Enter(box);
                Assert.Equal("150", box.Text);
                Enter(box);
                // Enter on the third and last length hides the box.
                Assert.False(box.Visible);
            }
        }

        [Fact]
        public void ChangedTextGoesBackToTheTableOnce()
        {
            BarDiagram d = Z();
            int calls = 0;
            // Checks that the callback receives the same diagram object that was opened.
            DelToTable del = (jt, flag) =>
            {
                Assert.Same(d, jt);
                calls++;
            };
            using (FormJT form = BarDiagram.OpenWindow(d, del))
            {
                form.Show();
                TextBox box = form.Controls.OfType<TextBox>().Single();
                Point at = FirstLabel(d, form.ClientSize);
                LiaopaiTests.Mouse(form, "OnMouseDown", MouseButtons.Left, at.X, at.Y);
                int width = box.Width;
                box.Text = "3200000";
                // The box widens to fit longer text.
                Assert.True(box.Width > width);
                Enter(box);
                Assert.Equal(new[] { "3200000", "200", "150" }, d.GetCD());
                Assert.Equal(1, calls);
                // Validating again without a change returns false and does not call back, so the
                // count stays 1.
                Assert.False(d.editBox_Validated(box, del));
                Assert.Equal(1, calls);
            }
        }

        [Fact]
        public void WeldTextOfADataTextIsEdited()
        {
            BarDiagram d = Z();
            DataTextShape weld = new DataTextShape(new TextLable("焊缝1", new PointF(10, 40), 0, 1, new Tuple<int, int>(3, 0)));
            d.Shapes.Add(weld);
            int calls = 0;
            using (FormJT form = BarDiagram.OpenWindow(d, (jt, flag) => calls++))
            using (Timer close = new Timer { Interval = 300 })
            {
                // A message box from a failed edit is closed so the test goes on.
                close.Tick += (s, e) => Application.OpenForms.OfType<Form>().Where(f => f != form).ToList().ForEach(f => f.Close());
                close.Start();
                form.Show();
                TextBox box = form.Controls.OfType<TextBox>().Single();
                Point at = FirstLabel(d, form.ClientSize);
                LiaopaiTests.Mouse(form, "OnMouseDown", MouseButtons.Left, at.X, at.Y);
                // After the click on 300, three Enters pass 200 and 150 and land on the weld text.
                for (int i = 0; i < 3; i++)
                    Enter(box);
                Assert.Equal("焊缝1", box.Text);
                box.Text = "焊缝2";
                Enter(box);
                // The new text reaches the shape itself, and the callback runs once.
                Assert.Equal("焊缝2", weld.Text.Text);
                Assert.Equal(1, calls);
            }
        }
    }
}
