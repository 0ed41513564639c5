/*
 * Models a steel plate as a polyline of vertices whose segments may be arcs, with hooks at the
 * ends, joint marks, length texts and bend-angle texts. Draw first calls refreshTextPoint, which
 * spaces joints and labels evenly along each segment and renumbers the label signs as (1, n). It
 * then builds one path for the plate and hooks and a second for joint marks and angle helper
 * lines, and draws the texts last. CreateShape and WriteShape use the same field order, with
 * WriteShape adding a leading 0 that the reader expects to have been consumed. SetTextMarks finds
 * an edited text by its sign.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Grand
{
    /// <summary>
    /// 钢板：带圆弧、节头、端部和长度文字的折线
    /// </summary>
    public class SteelShape : IShape
    {
        /// <summary>
        /// Starts empty. Draw needs at least two vertices, and GetAngle, GetPoint and PointAt
        /// expect the neighbouring indices to exist.
        /// </summary>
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

        /// <summary>
        /// 只有类型的端部代码（同 CreateJtu 的端部表），负值为 b 向；写出时取同一类型的第一个名字，
        /// 表外的类型写成数字
        /// </summary>
        private static readonly string[] mDuanbuNames = { "火焰切2", "剪切1", "火焰切1", "火焰切1b", "火焰切2b", "火焰切2bS", "火焰切1bS" };
        /// <summary>
        /// This array runs parallel to mDuanbuNames by index, and two of its types appear twice.
        /// Reading 火焰切2bS gives -3, and writing -3 gives 火焰切1b, the first name with that type.
        /// </summary>
        private static readonly sbyte[] mDuanbuTypes = { 1, -1, 3, -3, -2, -3, -2 };
        /// <summary>
        /// 端部弯钩的长度
        /// </summary>
        private const int HookLength = 8;
        /// <summary>
        /// 文字离线的间隙
        /// </summary>
        private const float Gap = 2;
        public void Draw(ShapeCanvas canvas, object arg, bool isPoint, bool hy)
        {
            // Runs before the length check, so labels are repositioned and renumbered from the
            // current vertices and joints on every draw.
            refreshTextPoint();
            if (mVertexs.Length < 2) return;
            int last = mVertexs.Length - 1;
            PointF dir;
            using (GraphicsPath path = new GraphicsPath())
            {
                //起点弯钩：转过端部角度后是第一段的方向
                if (mStartType != 0)
                {
                    // The hook direction is the first segment's start tangent turned back by the
                    // end angle, and the line runs from 8 units behind vertex 0 along that
                    // direction up to vertex 0. With the segment heading 0°, type 1 gives -90° and
                    // type -1 gives +90°.
                    PointAt(0, 0, out dir);
                    PointF h = DrawingHelper.AngleToVectorF(GetDirection(dir) - getDuanbuAngle(mStartType));
                    path.AddLine(mVertexs[0].X - h.X * HookLength, mVertexs[0].Y - h.Y * HookLength, mVertexs[0].X, mVertexs[0].Y);
                }
                // Each segment i joins vertex i to vertex i + 1 in the same path that already
                // holds the start hook.
                for (int i = 0; i < last; i++)
                    PolygonLine.AddSegment(path, mVertexs[i], mVertexs[i + 1]);
                if (mEndType != 0)
                {
                    // Uses the tangent at the end of the last segment, which for an arc differs
                    // from the chord. The end angle is added where the start hook subtracts it,
                    // and the hook runs outward from the last vertex.
                    PointAt(last - 1, 1, out dir);
                    PointF h = DrawingHelper.AngleToVectorF(GetDirection(dir) + getDuanbuAngle(mEndType));
                    path.AddLine(mVertexs[last].X, mVertexs[last].Y, mVertexs[last].X + h.X * HookLength, mVertexs[last].Y + h.Y * HookLength);
                }
                // The plate uses its own LineType and LineWidth; the joint marks and angle lines
                // below are always solid with width 1.
                canvas.DrawPath(path, Color.Black, LineType, LineWidth);
            }
            //节头符号和角度的辅助线画完再画文字
            List<TextMark> texts = new List<TextMark>();
            using (GraphicsPath path = new GraphicsPath())
            {
                for (int i = 0; i <= last; i++)
                {
                    List<Joint> jts = mVertexs[i].JieTous;
                    if (jts.Count > 0)
                    {
                        // The last vertex has no segment of its own, so its mark uses the end
                        // point and end tangent of the previous segment.
                        PointF p = i < last ? PointAt(i, 0, out dir) : PointAt(last - 1, 1, out dir);
                        AddJoint(path, jts[0], p, dir);
                    }
                    if (i == last) break;
                    List<Joint> parts = GetParts(i);
                    for (int k = 0; k < parts.Count; k++)
                        AddJoint(path, parts[k], PointAt(i, (k + 1f) / (parts.Count + 1), out dir), dir);
                    // The segment's own length text comes first, then its joint texts; AddLable
                    // drops empty ones.
                    AddLable(texts, mVertexs[i].length);
                    foreach (Joint jt in parts)
                        AddLable(texts, jt.length);
                }
                // Only interior vertices get a bend angle, since one needs a segment on each side.
                for (int i = 1; i < last; i++)
                    AddAngle(texts, path, i);
                canvas.DrawPath(path, Color.Black, DashStyle.Solid, 1);
            }
            // Texts are drawn after both paths so that no line covers them.
            foreach (TextMark tm in texts)
                canvas.DrawText(tm);
        }

        /// <summary>
        /// 中间点的折弯角度（度）：前一段到后一段转过的角度，屏幕上顺时针为正
        /// </summary>
        public int GetAngle(int index)
        {
            // index must lie between 1 and Length - 2, and the angle comes from the straight
            // chords, ignoring Bulge. With a (0, 0), v (10, 0) and b (10, 10) the vectors are (10,
            // 0) and (0, 10), giving 90. Here b lies below v on screen, so the turn is clockwise.
            Vertex a = mVertexs[index - 1];
            Vertex v = mVertexs[index];
            Vertex b = mVertexs[index + 1];
            return (int)Math.Round(new Vector2d(v.X - a.X, v.Y - a.Y).SAngle(new Vector2d(b.X - v.X, b.Y - v.Y)) * 180 / Math.PI);
        }

        /// <summary>
        /// 端部的线段：0 为起点段，1 为终点段，a 到 b 为钢板方向
        /// </summary>
        public void GetPoint(int index, ref Point a, ref Point b)
        {
            // Any index other than 0 picks the last segment.
            int i = index == 0 ? 0 : mVertexs.Length - 2;
            a = new Point(mVertexs[i].X, mVertexs[i].Y);
            b = new Point(mVertexs[i + 1].X, mVertexs[i + 1].Y);
        }

        /// <summary>
        /// 重算文字位置：每段按其上的节头等分，节头在分点上，文字在各份的中点；
        /// 标识按钢板上的顺序编为 (1, n)：顶点文字，再是它的节头文字
        /// </summary>
        public void refreshTextPoint()
        {
            // n runs across the whole plate, so signs differ between vertices. Vertex 0 with
            // JieTous [self, j1, j2] numbers its length (1, 0), j1 (1, 1) and j2 (1, 2), and
            // vertex 1's length becomes (1, 3).
            int n = 0;
            PointF dir;
            for (int i = 0; i < mVertexs.Length; i++)
            {
                Vertex v = mVertexs[i];
                v.length.Sign = new Tuple<int, int>(1, n++);
                // Numbering covers every entry after [0], including those whose LX is not 1,
                // although only LX 1 entries are placed below.
                for (int k = 1; k < v.JieTous.Count; k++)
                    v.JieTous[k].length.Sign = new Tuple<int, int>(1, n++);
                // Entry [0] stands for the vertex itself, so it takes the vertex position.
                if (v.JieTous.Count > 0)
                    v.JieTous[0].Point = new PointF(v.X, v.Y);
                // The last vertex gets a sign but keeps its label position, having no segment to
                // place it on.
                if (i == mVertexs.Length - 1) break;
                List<Joint> parts = GetParts(i);
                float c = parts.Count + 1;
                // PlaceLable returns a moved copy of the struct, which must be assigned back. With
                // one joint c is 2, so the vertex label sits at 0.25 of the segment, the joint at
                // 0.5 and the joint's label at 0.75.
                v.length = PlaceLable(v.length, PointAt(i, 0.5f / c, out dir), dir);
                for (int k = 0; k < parts.Count; k++)
                {
                    parts[k].Point = PointAt(i, (k + 1) / c, out dir);
                    parts[k].length = PlaceLable(parts[k].length, PointAt(i, (k + 1.5f) / c, out dir), dir);
                }
            }
        }

        /// <summary>
        /// 读钢板。第3到7版的格式已不可知，和第8版按同一格式读
        /// </summary>
        public bool CreateShape(FStream a, int fileVersion)
        {
            // Fields follow WriteShape's order after its leading 0, which the caller has already
            // read.
            LineType = (DashStyle)a.ReadInt32();
            LineWidth = a.ReadInt32();
            FontSize = a.ReadInt32();
            mStartType = (sbyte)a.ReadByte();
            mEndType = (sbyte)a.ReadByte();
            mSLineType = a.ReadInt32();
            mELineType = a.ReadInt32();
            StartCD = a.ReadText(Encoding.UTF8);
            EndCD = a.ReadText(Encoding.UTF8);
            GjVersion = a.ReadText(Encoding.UTF8);
            GjType = a.ReadText(Encoding.UTF8);
            mVertexs = new Vertex[a.ReadInt32()];
            for (int i = 0; i < mVertexs.Length; i++)
            {
                // C# evaluates arguments left to right, so X, Y and Angle are read in file order.
                // Passing null gives the vertex an empty joint list to fill.
                Vertex v = new Vertex(a.ReadInt32(), a.ReadInt32(), a.ReadInt32(), null);
                v.AngState = a.ReadInt32();
                v.Bulge = a.ReadInt32();
                v.length = LableData.Read(a);
                // The stored count includes entry [0], matching the JieTous.Count that WriteShape
                // writes.
                int c = a.ReadInt32();
                for (int j = 0; j < c; j++)
                {
                    Joint jt = new Joint(a.ReadInt32(), a.ReadText(Encoding.UTF8), a.ReadBool());
                    jt.Diameter = a.ReadInt32();
                    jt.CD = a.ReadInt32();
                    jt.Angle = a.ReadInt32();
                    jt.Point = new PointF(a.ReadFloat(), a.ReadFloat());
                    jt.length = LableData.Read(a);
                    v.JieTous.Add(jt);
                }
                mVertexs[i] = v;
            }
            // With fewer than two vertices this returns false, but mVertexs has already been
            // replaced.
            return mVertexs.Length > 1;
        }

        /// <summary>
        /// 写钢板：标记 0，再是 CreateShape 读的内容
        /// </summary>
        public void WriteShape(FStream fs)
        {
            // Marker 0 comes first; CreateShape starts reading after it.
            fs.WriteInt32(0);
            fs.WriteInt32((int)LineType);
            fs.WriteInt32(LineWidth);
            fs.WriteInt32(FontSize);
            fs.WriteByte((byte)mStartType);
            fs.WriteByte((byte)mEndType);
            fs.WriteInt32(mSLineType);
            fs.WriteInt32(mELineType);
            fs.WriteText(StartCD, Encoding.UTF8);
            fs.WriteText(EndCD, Encoding.UTF8);
            fs.WriteText(GjVersion, Encoding.UTF8);
            fs.WriteText(GjType, Encoding.UTF8);
            fs.WriteInt32(mVertexs.Length);
            foreach (Vertex v in mVertexs)
            {
                fs.WriteInt32(v.X);
                fs.WriteInt32(v.Y);
                fs.WriteInt32(v.Angle);
                fs.WriteInt32(v.AngState);
                fs.WriteInt32(v.Bulge);
                LableData.Write(fs, v.length);
                fs.WriteInt32(v.JieTous.Count);
                foreach (Joint jt in v.JieTous)
                {
                    fs.WriteInt32(jt.LX);
                    fs.WriteText(jt.Type, Encoding.UTF8);
                    fs.WriteBool(jt.IsDraw);
                    fs.WriteInt32(jt.Diameter);
                    fs.WriteInt32(jt.CD);
                    fs.WriteInt32(jt.Angle);
                    fs.WriteFloat(jt.Point.X);
                    fs.WriteFloat(jt.Point.Y);
                    LableData.Write(fs, jt.length);
                }
            }
        }

        /// <summary>
        /// 把编辑后的文字给标识为 tm.Mark 的长度文字
        /// </summary>
        public void SetTextMark(TextMark tm)
        {
            SetTextMarks(tm, "");
        }

        /// <summary>
        /// 同 SetTextMark（焊缝文字不替换符号）；jt 不为空时也设为这段节头的类型
        /// </summary>
        public void SetTextMarks(TextMark tm, string jt)
        {
            // Tuple equality compares the items, so a newly built (1, 3) matches a stored one. The
            // first label with that sign takes the text and the search stops. A sign that matches
            // nothing, such as an angle text's (2, index), changes nothing.
            Tuple<int, int> mark = (Tuple<int, int>)tm.Mark;
            foreach (Vertex v in mVertexs)
            {
                if (mark.Equals(v.length.Sign))
                {
                    v.length.Text = tm.Text;
                    return;
                }
                foreach (Joint j in v.JieTous)
                {
                    if (mark.Equals(j.length.Sign))
                    {
                        j.length.Text = tm.Text;
                        // Only a joint's label can change a type; a matching vertex label returns
                        // above without using jt.
                        if (jt != "")
                            j.Type = jt;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 端部代码的类型：可带“长度.”前缀（给 code），数字即类型，未知为 0
        /// </summary>
        public static sbyte getDuanbuType(string text, ref string code)
        {
            // Everything before the last dot becomes the code and the rest the type. "300.火焰切2b"
            // gives code 300 and type -2, and "1.5.2" gives code 1.5 and type 2. Without a dot,
            // the incoming code only loses its trailing dots.
            int i = text.LastIndexOf('.');
            if (i >= 0)
            {
                code = text.Substring(0, i);
                text = text.Substring(i + 1);
            }
            else
                code = code.TrimEnd('.');
            sbyte type;
            // Numbers outside -128 to 127, such as "200", fail TryParse, then miss the name table
            // and return 0.
            if (sbyte.TryParse(text, out type))
                return type;
            i = Array.IndexOf(mDuanbuNames, text);
            return i < 0 ? (sbyte)0 : mDuanbuTypes[i];
        }

        /// <summary>
        /// 端部类型和长度写成代码（上一方法的反向）
        /// </summary>
        public static string getDuanbuType(sbyte type, string code)
        {
            // The first matching index wins, so -2 is written as 火焰切2b. A type outside the table,
            // such as 5, is written as "5". With code 300 the result is "300.火焰切2b", which the
            // parsing overload splits back.
            int i = Array.IndexOf(mDuanbuTypes, type);
            string text = i < 0 ? type.ToString() : mDuanbuNames[i];
            return code == "" ? text : code + "." + text;
        }

        /// <summary>
        /// 端部弯钩的角度：类型的绝对值 1、2、3 为 90、135、45 度，正负同类型
        /// </summary>
        public static int getDuanbuAngle(sbyte type)
        {
            // Type 0 gives 0 through Math.Sign, so there is no turn. -2 gives -135, 3 gives 45,
            // and any other magnitude, such as 4, gives ±90.
            int a = Math.Abs(type) == 2 ? 135 : Math.Abs(type) == 3 ? 45 : 90;
            return Math.Sign(type) * a;
        }

        /// <summary>
        /// 把第 index 段分开的节头
        /// </summary>
        private List<Joint> GetParts(int index)
        {
            // Skips entry [0], which is the vertex itself, and leaves out entries whose LX is not
            // 1; order is kept.
            List<Joint> parts = new List<Joint>();
            for (int k = 1; k < mVertexs[index].JieTous.Count; k++)
                if (mVertexs[index].JieTous[k].LX == 1)
                    parts.Add(mVertexs[index].JieTous[k]);
            return parts;
        }

        /// <summary>
        /// 第 index 段上比例 t 处的点，dir 为那里的单位切向
        /// </summary>
        private PointF PointAt(int index, float t, out PointF dir)
        {
            Vertex v = mVertexs[index];
            Vertex v1 = mVertexs[index + 1];
            float x = v1.X - v.X, y = v1.Y - v.Y;
            // On a straight segment the point is a linear interpolation, and the tangent is the
            // normalised chord.
            if (v.Bulge == 0)
            {
                DrawingHelper.Normalize(ref x, ref y);
                dir = new PointF(x, y);
                return new PointF(v.X + (v1.X - v.X) * t, v.Y + (v1.Y - v.Y) * t);
            }
            // On an arc, the radius is the distance from the centre to the start vertex. The angle
            // at t is the start angle plus 2 × Bulge × t degrees, so with Bulge 45 and t of 0.5
            // the point lies 45° around from the start.
            PointF c = DrawingHelper.GetArcCenter(v.X, v.Y, v1.X, v1.Y, v.Bulge);
            float r = DrawingHelper.Distance(c, new PointF(v.X, v.Y));
            PointF u = DrawingHelper.AngleToVectorF(GetDirection(new PointF(v.X - c.X, v.Y - c.Y)) + 2 * v.Bulge * t);
            // The tangent is the radial vector turned a quarter turn in the sense of the sweep. It
            // is (-u.Y, u.X) when Bulge is positive and the angle grows with t, and the reverse
            // when Bulge is negative.
            dir = new PointF(-u.Y * Math.Sign(v.Bulge), u.X * Math.Sign(v.Bulge));
            return new PointF(c.X + u.X * r, c.Y + u.Y * r);
        }

        /// <summary>
        /// 方向（度）
        /// </summary>
        private static float GetDirection(PointF v)
        {
            // Degrees from -180 to 180; for example, (0, 1) gives 90.
            return (float)(Math.Atan2(v.Y, v.X) * 180 / Math.PI);
        }

        /// <summary>
        /// 文字放在线上 p 点旁：旋转的文字沿线（-90~90 度，竖线上从下往上读），按对齐离线一个间隙；
        /// 垂直居中的放到线上方，不旋转而线较竖时水平居中的放到线左边
        /// </summary>
        private static TextLable PlaceLable(TextLable tl, PointF p, PointF dir)
        {
            if (tl.Rotate)
            {
                int a = (int)Math.Round(GetDirection(dir));
                // Folds the angle into -90 up to just under 90, so the text never reads upside
                // down. A line heading 180 gives 0, and one heading 90 gives -90.
                tl.Angle = a >= 90 ? a - 180 : a < -90 ? a + 180 : a;
            }
            bool steep = !tl.Rotate && Math.Abs(dir.Y) > Math.Abs(dir.X);
            PointF ex = DrawingHelper.AngleToVector(tl.Rotate ? tl.Angle : 0);
            int h = tl.Alignment & 3;
            // ox is measured along ex and oy across it. Left or right alignment moves the text one
            // Gap along the line. A centred, unrotated label on a steep line moves left by half
            // its measured width plus Gap, so its right edge clears the line.
            float ox = h == 0 ? Gap : h == 2 ? -Gap : steep && tl.Text != null ? -(TextWidth(LableData.GetTextMark(tl, 9)) / 2 + Gap) : 0;
            // Above or below alignment moves one Gap across the line. Otherwise, on a non-steep
            // line, vertically centred text is lifted by half the fixed 9-unit height plus Gap.
            // For Alignment 1 on a horizontal line this gives ox 0 and oy -6.5, so with ex of (1,
            // 0) the label centre sits 6.5 above p.
            float oy = (tl.Alignment & 4) != 0 ? -Gap : (tl.Alignment & 8) != 0 ? Gap : steep ? 0 : -(9 / 2f + Gap);
            // Adds ox × ex to oy × (-ex.Y, ex.X), which is ex turned a quarter turn.
            tl.Point = new PointF(p.X + ex.X * ox - ex.Y * oy, p.Y + ex.Y * ox + ex.X * oy);
            return tl;
        }

        /// <summary>
        /// 文字宽度，字体同画布
        /// </summary>
        private static float TextWidth(TextMark tm)
        {
            using (Font font = ShapeCanvas.GetFont(tm))
                return ShapeCanvas.GetTextRect(tm, font).Width;
        }

        private static void AddLable(List<TextMark> texts, TextLable tl)
        {
            // Null or empty texts are skipped, and the text always uses font size 9 here.
            if (tl.Text != null && tl.Text != "")
                texts.Add(LableData.GetTextMark(tl, 9));
        }

        /// <summary>
        /// 节头符号：垂直钢板的短线，开孔再加一个圆
        /// </summary>
        private static void AddJoint(GraphicsPath path, Joint jt, PointF p, PointF dir)
        {
            // Only entries with LX 1 and IsDraw are marked. The mark is a 6-unit stroke across the
            // plate centred on p, since (-dir.Y, dir.X) is perpendicular to dir, and StartFigure
            // keeps it from joining the previous mark. KK and Kk, compared case-sensitively, also
            // get a circle of radius 2.
            if (jt.LX != 1 || !jt.IsDraw) return;
            path.StartFigure();
            path.AddLine(p.X - dir.Y * 3, p.Y + dir.X * 3, p.X + dir.Y * 3, p.Y - dir.X * 3);
            if (jt.Type == "KK" || jt.Type == "Kk")
                path.AddEllipse(p.X - 2, p.Y - 2, 4, 4);
        }

        /// <summary>
        /// 角度文字：1 下（前段延长线和后段之间）2 上（对顶）3 交叉下（两段之间，补角）4 交叉上（对顶），
        /// 1、4 画前段延长线，2、4 画后段反向延长线；5、6 为嵌小、大角钢的记号
        /// </summary>
        private void AddAngle(List<TextMark> texts, GraphicsPath path, int index)
        {
            Vertex v = mVertexs[index];
            // States 0 and anything above 6 draw nothing.
            if (v.AngState == 0 || v.AngState > 6) return;
            // Sign (2, index) keeps angle texts apart from the (1, n) signs of the length labels.
            Tuple<int, int> sign = new Tuple<int, int>(2, index);
            if (v.AngState > 4)
            {
                // States 5 and 6 place a single symbol centred just above the vertex (alignment 5)
                // and draw no helper lines.
                texts.Add(new TextMark(v.AngState == 5 ? "˷" : "˹", new PointF(v.X, v.Y - Gap), 0, 5, 9, Color.Black, sign));
                return;
            }
            PointF d1, d2;
            PointAt(index - 1, 1, out d1);
            PointAt(index, 0, out d2);
            int s1 = v.AngState == 1 || v.AngState == 4 ? 1 : -1;
            int s2 = v.AngState == 1 || v.AngState == 3 ? 1 : -1;
            // s1 and s2 pick the incoming tangent or its reverse and the outgoing tangent or its
            // reverse; their sum bisects the chosen pair, and the text sits 12 units along it. In
            // state 1, with d1 (1, 0) and d2 (0, 1), the text lands about (8.5, 8.5) from the
            // vertex.
            float x = s1 * d1.X + s2 * d2.X, y = s1 * d1.Y + s2 * d2.Y;
            DrawingHelper.Normalize(ref x, ref y);
            // Uses the stored Angle, not GetAngle. States 3 and 4 show the supplement, so Angle
            // -30 in state 3 shows 150°.
            int angle = v.AngState > 2 ? 180 - Math.Abs(v.Angle) : Math.Abs(v.Angle);
            texts.Add(new TextMark(angle + "°", new PointF(v.X + x * 12, v.Y + y * 12), 0, 1, 9, Color.Black, sign));
            if (s1 == 1)
            {
                path.StartFigure();
                path.AddLine(v.X, v.Y, v.X + d1.X * HookLength, v.Y + d1.Y * HookLength);
            }
            if (s2 == -1)
            {
                path.StartFigure();
                path.AddLine(v.X, v.Y, v.X - d2.X * HookLength, v.Y - d2.Y * HookLength);
            }
        }
    }
}
