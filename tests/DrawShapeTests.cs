/*
 * Tests for the plate diagram library, where each test builds a diagram and checks what it reports
 * back. A diagram comes from the CreateJtu builders, from FStream bytes written by hand, or from a
 * slash-separated text line, and is then checked through GetCD, GetJT, GetBJJG, GetStr, GetPoints
 * and the types and fields of its shapes. U supplies the three-sided plate that several tests
 * share. LegacyPlate writes the common opening of a binary stream, and two tests append their own
 * vertices to it. The last test draws a diagram onto a bitmap twice and looks at pixels in fixed
 * columns.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using DrawShape;
using Grand;
using Xunit;

namespace Tests
{
    public class DrawShapeTests
    {
        // A U-shaped plate: 300 down, 500 across, 300 up, with an end joint.
        static BarDiagram U()
        {
            // The eight floats are four x,y corners, (0,0), (0,300), (500,300) and (500,0), giving
            // three sides to match the three length strings. The joint array has four entries, one
            // more than the sides, and its last entry, END, is what GetBJJG reports after the
            // final length.
            return CreateJtu.CreateJtu_point(new[] { "300", "500", "300" }, new float[] { 0, 0, 0, 300, 500, 300, 500, 0 }, new[] { "", "", "", "END" }, null);
        }

        static Vertex V(int x, int y, int bulge = 0)
        {
            // Only the first vertex of the polygon in the round-trip test gets a nonzero bulge.
            // Every other call leaves the default of 0.
            return new Vertex(x, y, 0, null) { Bulge = bulge };
        }

        [Fact]
        public void WrittenDiagramReadsBackWithEveryShapeKind()
        {
            BarDiagram d = U();
            d.Formula = "A+B";
            d.Bianhao = "编号1";
            // A LineShape goes in but comes back as a PolygonLine, which is why the expected type
            // list has PolygonLine twice. The line's first point becomes the first vertex of that
            // polygon.
            LineShape line = new LineShape { LineType = DashStyle.Dash, LineWidth = 2 };
            line.points.AddRange(new[] { new Point(1, 2), new Point(30, 4) });
            d.Shapes.Add(line);
            d.Shapes.Add(new PolygonLine { mVertexs = new[] { V(0, 0, 30), V(20, 0), V(20, 10) }, Close = true });
            d.Shapes.Add(new RectShape(new Point(2, 3)) { MaxPt = new Point(40, 20) });
            // The 8 given here reads back as a Width of 16, twice the value.
            d.Shapes.Add(new CircleShape(new PointF(50, 20), 8));
            d.Shapes.Add(new ArcShape(new Point(0, 0), new Point(20, 0), new Point(10, 5)));
            d.Shapes.Add(new TextShape(new TextLable("文字", new PointF(5, 6), 0, 1, new Tuple<int, int>(0, 0))));
            d.Shapes.Add(new DataTextShape(new TextLable("12", new PointF(7, 8), 0, 1, new Tuple<int, int>(3, 1))));
            d.Shapes.Add(new LengthLable { Length = new TextLable("99", new PointF(9, 9), 0, 1, new Tuple<int, int>(3, 2)) });
            d.mRect = RectangleF.Empty;
            byte[] data = BarDiagram.WriteData(d);

            // The read diagram lists U's plate first as a SteelShape, followed by the added shapes
            // in the order they were added.
            BarDiagram r = BarDiagram.ReadData(data);
            Assert.Equal(new[] { typeof(SteelShape), typeof(PolygonLine), typeof(PolygonLine), typeof(RectShape), typeof(CircleShape),
                typeof(ArcShape), typeof(TextShape), typeof(DataTextShape), typeof(LengthLable) }, r.Shapes.Select(s => s.GetType()));
            Assert.Equal("A+B", r.Formula);
            Assert.Equal("编号1", r.Bianhao);
            // GetCD and GetStr are compared with the written diagram, not with fixed texts, so the
            // check holds whatever text the plate yields.
            Assert.Equal(d.GetCD(), r.GetCD());
            Assert.Equal(d.GetStr(), r.GetStr());
            PolygonLine fromLine = (PolygonLine)r.Shapes[1];
            Assert.Equal(DashStyle.Dash, fromLine.LineType);
            Assert.Equal(new Point(1, 2), new Point(fromLine.mVertexs[0].X, fromLine.mVertexs[0].Y));
            Assert.Equal(new Point(40, 20), ((RectShape)r.Shapes[3]).MaxPt);
            Assert.Equal(16, ((CircleShape)r.Shapes[4]).Width);
            Assert.Equal("文字", ((TextShape)r.Shapes[6]).Text.Text);
            Assert.Equal("12", ((DataTextShape)r.Shapes[7]).Text.Text);
            Assert.Equal("99", ((LengthLable)r.Shapes[8]).Length.Text);
            // Writing the read diagram again must give the same bytes. Any field that ReadData
            // drops or alters fails here even where no assert above looks at it.
            Assert.Equal(data, BarDiagram.WriteData(r));
        }

        /// <summary>
        /// A version 2 stream with one plate, up to the plate's vertex count.
        /// </summary>
        static FStream LegacyPlate()
        {
            FStream f = new FStream();
            f.WriteByte(2);
            f.WriteByte(0);
            // These three strings come back as Formula, Bianhao and Shuoming, in that order.
            foreach (string s in new[] { "A", "B1", "说明" })
                f.WriteText(s, Encoding.Unicode);
            f.WriteInt32(45);
            f.WriteInt32(20);
            f.WriteByte(0);
            f.WriteInt32(1);
            f.WriteBool(false);
            f.WriteBool(true);
            return f;
        }

        [Fact]
        public void LegacyPlateStreamIsRead()
        {
            FStream f = LegacyPlate();
            // The four points written are (10,10), (60,10), (110,10) and (110,40). The second lies
            // on the straight run between the first and third, so the plate reads back with three
            // vertices, and the joint written with it ends up in JieTous[1] of the first vertex.
            f.WriteInt32(4);
            f.WriteByte(0);
            f.WriteInt32(10);
            f.WriteInt32(10);
            // A gap joint in the middle of the first side, with its hole diameter.
            f.WriteByte(1);
            // Type "KK" and CD 5 are asserted from this text. Diameter 16 matches the float
            // written next.
            f.WriteText("12KK5", Encoding.Unicode);
            f.WriteFloat(16);
            f.WriteInt32(0);
            f.WriteBool(true);
            f.WriteInt32(60);
            f.WriteInt32(10);
            foreach (int[] p in new[] { new[] { 110, 10 }, new[] { 110, 40 } })
            {
                f.WriteByte(0);
                f.WriteInt32(p[0]);
                f.WriteInt32(p[1]);
            }
            // Three sides follow, and GetCD returns their length texts in the order written.
            f.WriteInt32(3);
            foreach (string t in new[] { "500", "600", "300" })
            {
                f.WriteText(t, Encoding.Unicode);
                for (int i = 0; i < 4; i++)
                    f.WriteInt32(0);
                f.WriteByte(2);
                f.WriteFloat(0);
                f.WriteFloat(9);
                f.WriteBool(true);
                f.WriteBool(false);
            }
            f.WriteInt32(0);
            f.WriteInt32(2);
            f.WriteByte(3);
            f.WriteBool(true);
            f.WriteByte(1);
            f.WriteBool(false);
            // The two text records, each a string and two ints, become the diagram's two
            // TextShapes in this order.
            f.WriteInt32(2);
            foreach (string t in new[] { "注一", "注二" })
            {
                f.WriteText(t, Encoding.Unicode);
                f.WriteInt32(5);
                f.WriteInt32(10);
            }

            BarDiagram d = BarDiagram.ReadData(f.ToArray());
            Assert.Equal(new[] { "A", "B1", "说明" }, new[] { d.Formula, d.Bianhao, d.Shuoming });
            Assert.Equal(new[] { "注一", "注二" }, d.Shapes.OfType<TextShape>().Select(t => t.Text.Text));
            SteelShape s0 = Assert.Single(d.Shapes.GetSteels());
            Assert.Equal(3, s0.mVertexs.Length);
            Joint j = s0.mVertexs[0].JieTous[1];
            Assert.Equal(new object[] { 1, "KK", 16, 5 }, new object[] { j.LX, j.Type, j.Diameter, j.CD });
            // The right-angle turn at (110,10) is the second of the three vertices and carries
            // Angle 90.
            Assert.Equal(90, s0.mVertexs[1].Angle);
            Assert.Equal(new sbyte[] { 3, -1 }, new[] { s0.mStartType, s0.mEndType });
            Assert.Equal(new[] { "500", "600", "300" }, d.GetCD());
        }

        [Fact]
        public void LegacyPlateStraightPointAfterABendIsStraight()
        {
            FStream f = LegacyPlate();
            // Up, then left in a line whose middle point is a hair higher.
            f.WriteInt32(4);
            // The last three points are one unit off a straight line. The assert requires the
            // third vertex, (300,0), to get Angle 0 and not a small bend.
            foreach (int[] p in new[] { new[] { 600, 301 }, new[] { 600, 1 }, new[] { 300, 0 }, new[] { 0, 1 } })
            {
                f.WriteByte(0);
                f.WriteInt32(p[0]);
                f.WriteInt32(p[1]);
            }
            for (int i = 0; i < 4; i++)
                f.WriteInt32(0);

            BarDiagram d = BarDiagram.ReadData(f.ToArray());
            Assert.Equal(0, d.Shapes.GetSteels()[0].mVertexs[2].Angle);
        }

        [Fact]
        public void SixGTextIsRead()
        {
            // The first field holds the four point pairs that GetPoints returns, the field
            // "2100,200,300" gives the lengths 100, 200 and 300, and the field starting with 5
            // holds the joint text and then the angles 90 and -90 of the two inner vertices.
            BarDiagram d = BarDiagram.ReadData("11 10 10 60 10 60 40 100 40/2100,200,300/5火焰切1b,90,-90,1");
            SteelShape s = Assert.Single(d.Shapes.GetSteels());
            Assert.Equal("10,10 60,10 60,40 100,40", BarDiagram.GetPoints(d));
            Assert.Equal(new[] { "100", "200", "300" }, d.GetCD());
            Assert.Equal(new sbyte[] { -3, 1 }, new[] { s.mStartType, s.mEndType });
            Assert.Equal(new[] { 90, -90 }, new[] { s.mVertexs[1].Angle, s.mVertexs[2].Angle });
        }

        [Fact]
        public void SixGTextWithTextsAndShortSectionsIsRead()
        {
            // The field starting with 4 adds a single DataTextShape with the text 注. It leaves the
            // start and end types from the later field as they are without it.
            BarDiagram d = BarDiagram.ReadData("11 10 10 60 10 60 40 100 40/2100,200,300/4注 30 50 0 1/5火焰切1b,90,-90,1");
            Assert.Equal("注", Assert.Single(d.Shapes.OfType<DataTextShape>()).Text.Text);
            Assert.Equal(new sbyte[] { -3, 1 }, new[] { d.Shapes.GetSteels()[0].mStartType, d.Shapes.GetSteels()[0].mEndType });
            // The end field and the last bulge field are left out.
            d = BarDiagram.ReadData("11 10 10 60 10 60 40 100 40/2100,200,300/5火焰切1b,90,-90/70,0");
            // The angles are still read when a field starting with 7 follows the shortened one.
            Assert.Equal(new[] { 90, -90 }, new[] { d.Shapes.GetSteels()[0].mVertexs[1].Angle, d.Shapes.GetSteels()[0].mVertexs[2].Angle });
        }

        [Fact]
        public void CornerBuilderTakesAStraightBarAndDecimalLengths()
        {
            // With every side text empty, the single middle length is all GetCD returns. With
            // "90,200.5" and "90,300", one side length goes before and one after the middle, and
            // 200.5 is kept as written.
            Assert.Equal(new[] { "1000" }, CreateJtu.CrateJtu_ZY_new("", "", "", "", new[] { "1000" }, null).GetCD());
            Assert.Equal(new[] { "200.5", "1000", "300" }, CreateJtu.CrateJtu_ZY_new("90,200.5", "", "90,300", "", new[] { "1000" }, null).GetCD());
        }

        [Fact]
        public void CornerBuilderMakesTheSidesAndEnds()
        {
            // A side text is a list of angle,length pairs, so "90,300,45,150" adds 300 and then
            // 150 after the three middle lengths. That gives six lengths, and GetJT reports seven
            // entries, with KK and END placed between the middle lengths.
            BarDiagram d = CreateJtu.CrateJtu_ZY_new("90,200", "火焰切1b", "90,300,45,150", "END", new[] { "1000", "500", "600" }, new[] { "KK", "END" });
            Assert.Equal(new[] { "200", "1000", "500", "600", "300", "150" }, d.GetCD());
            Assert.Equal(new[] { "", "", "KK", "END", "", "", "END" }, d.GetJT());
            Assert.StartsWith("6G1/11 ", d.GetStr());
            // The joint field of GetStr lists the start text and then each angle or joint in path
            // order along the plate.
            Assert.Contains("/5火焰切1b,90,KK,END,90,45,END", d.GetStr());
        }

        [Fact]
        public void StripBuilderPutsJointsAlongOneSide()
        {
            // Four lengths with three joints. GetBJJG joins items with commas, each item a length
            // and what follows it split by 缷, so the joints fall between consecutive lengths.
            BarDiagram d = CreateJtu.CreateJtu_ZY(new[] { "火焰切1" }, new[] { "" }, new[] { "1000", "2000", "3000", "12345" }, new[] { "END", "KK", "END" });
            Assert.Equal(new[] { "1000", "2000", "3000", "12345" }, d.GetCD());
            Assert.Equal("缷45,1000缷END,2000缷KK,3000缷END,12345缷0", d.GetBJJG());
            // Only two points come back, so the strip is drawn as one straight line with its
            // joints along it.
            Assert.Equal(2, BarDiagram.GetPoints(d).Split(' ').Length);
        }

        [Fact]
        public void PointBuilderBendsAtTheCoordinates()
        {
            // In "150.火焰切1b" the number before the dot becomes a start length. GetBJJG puts it
            // first as 150缷45, and GetArray()[0] lists it ahead of the three side lengths.
            BarDiagram d = CreateJtu.CreateJtu_point(new[] { "300", "500", "300" }, new float[] { 0, 0, 0, 300, 500, 300, 500, 0 }, new[] { "150.火焰切1b", "", "", "END" }, null);
            Assert.Equal("150缷45,300缷90,500缷90,300缷END", d.GetBJJG());
            Assert.Equal(4, BarDiagram.GetPoints(d).Split(' ').Length);
            string[] lengths = (string[])d.GetArray()[0];
            Assert.Equal(new[] { "150", "300", "500", "300" }, lengths);
            Assert.InRange(d.Height, 10, 70);
        }

        [Fact]
        public void SpacedPointBuilderKeepsJointCodes()
        {
            // Five joint entries for four lengths, plus a trailing 0.5f. "16KK3" stays whole in
            // GetBJJG but is cut to KK by GetJT, and "KKR5" is KK in both.
            BarDiagram d = CreateJtu.CreateJtu_point(new[] { "1500", "300", "1500", "200" }, new float[] { 0, 0, 1500, 0, 1500, 300, 3000, 300, 3000, 500 },
                new[] { "150.剪切", "", "16KK3", "", "KKR5" }, null, false, null, 0.5f);
            Assert.Equal(new[] { "1500", "300", "1500", "200" }, d.GetCD());
            Assert.Equal(new[] { "剪切", "", "KK", "", "KK" }, d.GetJT());
            // The start text here gives an item beginning -1缷150剪切. With the 火焰切1b start above,
            // the start length 150 comes first.
            Assert.Equal("-1缷150剪切,1500缷90,300缷16KK3,1500缷90,200缷KK", d.GetBJJG());
        }

        [Fact]
        public void TemplateIsFilledWithNewLengthsAndEnds()
        {
            // The template is U written to bytes. The new lengths replace its three sides, and
            // "200.火焰切1" sets StartCD to "200" with mStartType 3.
            BarDiagram t = CreateJtu.CreateFromJTK(BarDiagram.WriteData(U()), new[] { "310", "520", "330" }, new[] { "200.火焰切1", "", "", "END" }, null);
            Assert.Equal(new[] { "310", "520", "330" }, t.GetCD());
            SteelShape s = t.Shapes.GetSteels()[0];
            Assert.Equal(3, s.mStartType);
            Assert.Equal("200", s.StartCD);
        }

        [Fact]
        public void SettersChangeWhatTheDiagramReports()
        {
            BarDiagram d = U();
            // An empty entry keeps that side's length, so 500 survives while sides one and three
            // change.
            d.SetCD(new[] { "111", "", "333" });
            Assert.Equal(new[] { "111", "500", "333" }, d.GetCD());
            d.SetJT(new[] { "KK", "", "", "END" });
            Assert.Equal(new[] { "KK", "", "", "END" }, d.GetJT());
            // SetSteelAngle returns an empty string on success. It returns a message when the
            // angle count differs from the plate's, or when the diagram has no plate.
            Assert.Equal("", BarDiagram.SetSteelAngle(d, new float[] { 30, 60, 0 }));
            // Each angle follows its side's length, and the last angle, 0, is shown as the END
            // joint instead.
            Assert.Equal("-1缷KK,111缷30,500缷60,333缷END", d.GetBJJG());
            Assert.Equal("变形钢板的角度个数与钢板数据的角度个数不相同，添加失败！", BarDiagram.SetSteelAngle(d, new float[] { 30 }));
            Assert.Equal("变形写入角度的节头有且只有一块板", BarDiagram.SetSteelAngle(new BarDiagram(), new float[] { 30 }));
            // A straight run joins its lengths; a letter length stays apart.
            BarDiagram.SetSteelAngle(d, new float[] { 0, 90, 0 });
            // The 0 after 111 joins it with 500, giving 111 + 500 = 611.
            Assert.Equal("-1缷KK,611缷90,333缷END", d.GetBJJG());
            d.SetCD(new[] { "A", "", "" });
            Assert.Equal("-1缷KK,A缷0,500缷90,333缷END", d.GetBJJG());
            // SetLineDotted toggles. The field after the first slash of GetStr reads 13 after one
            // call and 11 after the next.
            d.SetLineDotted();
            Assert.Contains("/13 ", d.GetStr());
            d.SetLineDotted();
            Assert.Contains("/11 ", d.GetStr());
        }

        [Fact]
        public void AngleLabelsFollowTheBends()
        {
            // The second side runs from (300,0) to (600,200), which is not a right angle.
            // ShowAngle marks that bend with AngState 1 but leaves U's right-angle bend at 0.
            BarDiagram d = CreateJtu.CreateJtu_point(new[] { "300", "500" }, new float[] { 0, 0, 300, 0, 600, 200 }, new[] { "", "", "" }, null);
            BarDiagram u = U();
            CreateJtu.ShowAngle(ref d);
            CreateJtu.ShowAngle(ref u);
            Vertex bend = d.Shapes.GetSteels()[0].mVertexs[1];
            Assert.Equal(1, bend.AngState);
            Assert.Equal(0, u.Shapes.GetSteels()[0].mVertexs[1].AngState);
            // GetStr carries the marked bend as its x,y followed by ",0,".
            Assert.Contains(bend.X + "," + bend.Y + ",0,", d.GetStr());
            // "45°" sets the bend's Angle to 45. GetBJJG then ends with 500缷0 because no END joint
            // was given.
            CreateJtu.ChangeAngle(new[] { "45°" }, ref d);
            Assert.Equal(45, bend.Angle);
            Assert.Equal("300缷45,500缷0", d.GetBJJG());
        }

        [Fact]
        public void NewLengthsRefreshTheWeldText()
        {
            BarDiagram d = CreateJtu.CreateJtu_point(new[] { "300", "500" }, new float[] { 0, 0, 300, 300, 800, 300 }, new[] { "", "", "" }, null);
            DataTextShape weld = new DataTextShape(new TextLable("焊缝文字", new PointF(5, 40), 0, 1, new Tuple<int, int>(3, 2)));
            // The two other data texts are added ahead of the one asserted. Only the text of the
            // (3,2) shape is checked after the lengths change.
            d.Shapes.Add(new DataTextShape(new TextLable("焊縫文字", new PointF(5, 50), 0, 1, new Tuple<int, int>(3, 0))));
            d.Shapes.Add(new DataTextShape(new TextLable("30〒カ", new PointF(5, 60), 0, 1, new Tuple<int, int>(3, 1))));
            d.Shapes.Add(weld);
            d.SetCD(new[] { "400" });
            // After the first length becomes 400, the text of that shape reads 200.
            Assert.Equal("200", weld.Text.Text);
        }

        [Fact]
        public void DiagramIsDrawnWhereThePlateLiesEveryTime()
        {
            // This ReadData overload takes a diagram instead of bytes.
            BarDiagram d = BarDiagram.ReadData(U());
            using (Bitmap bmp = new Bitmap(190, 45))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // The drawing runs twice on the same diagram, so a second DrawJT call has to land
                // in the same place as the first.
                for (int n = 0; n < 2; n++)
                {
                    g.Clear(Color.White);
                    d.DrawJT(g);
                    // A pixel counts as ink when its brightness is below 0.5. Column 95, the
                    // middle of the 190-pixel width, must have some, and column 5 near the left
                    // edge must have none.
                    Func<int, int, bool> ink = (x, y) => bmp.GetPixel(x, y).GetBrightness() < 0.5f;
                    Assert.Contains(Enumerable.Range(0, 45), y => ink(95, y));
                    Assert.DoesNotContain(Enumerable.Range(0, 45), y => ink(5, y));
                }
            }
        }
    }
}
