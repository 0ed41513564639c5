/*
 * Holds one bar diagram: three text fields plus a Shapes list of plates, lines, arcs, circles and
 * text, which it can read, write, draw and edit in place. ReadData picks the loader from the
 * input: binary data goes through readData, which dispatches on the first byte to readDataV1,
 * readDataV2 or readData8V3, and text starting with '1' or '3' goes to read6G_V1 or readTHV1.
 * writeData always produces the version-8 binary form and writeStrData a slash-separated text
 * form. DrawJT, MouseDown and KeyDown place the drawing with the same centring transform, built
 * from mRect and the display values set by ReadData or SetData, so those values must be set first.
 * Editing state lives in mBjxShape and in EditBox.Tag between MouseDown, KeyDown and
 * editBox_Validated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Grand;

namespace DrawShape
{
    /// <summary>
    /// 处理节头图形
    /// </summary>
    public class BarDiagram
    {
        #region 工件节头数据
        /// <summary>
        /// 版本
        /// </summary>
        public int version;
        /// <summary>
        /// 关键字段
        /// </summary>
        public string Formula = "";
        /// <summary>
        /// 编号
        /// </summary>
        public string Bianhao = "";
        /// <summary>
        /// 说明
        /// </summary>
        public string Shuoming = "";
        /// <summary>
        /// 节头所有图形包括文字
        /// </summary>
        public JTUShapes Shapes = new JTUShapes();
        /// <summary>
        /// 编辑框
        /// </summary>
        public TextBox EditBox = null;
        /// <summary>
        /// 节头的总高度
        /// </summary>
        public int Height;
        /// <summary>
        /// 节头文字的总高度
        /// </summary>
        public int TextHeight;
        #endregion
        #region 显示节头
        /// <summary>
        /// (绘制时)节头图形的起始坐标
        /// </summary>
        private int mX1;
        /// <summary>
        /// (绘制时)节头图形的起始坐标
        /// </summary>
        private int mY1;
        /// <summary>
        /// (绘制时)节头图形的大小
        /// </summary>
        private int mWidth1;
        /// <summary>
        /// (绘制时)节头图形的大小
        /// </summary>
        private int mHeight1;
        /// <summary>
        /// (绘制时)节头图形的比例
        /// </summary>
        private float mZoom1;
        /// <summary>
        /// (编辑时)当前被选中的图形
        /// </summary>
        private IShape mBjxShape = null;
        /// <summary>
        /// (编辑时)编辑框的内容
        /// </summary>
        private object mTextMarkAttribute = null;
        /// <summary>
        /// 当前单位
        /// </summary>
        public static DrawUnit Unit = DrawUnit.mm;
        /// <summary>
        /// Static, so one value is shared by every diagram; SetDW sets it from its qz argument
        /// together with Unit.
        /// </summary>
        public static int intr = 1;
        /// <summary>
        /// Defaults to 96 dots per inch, the usual Windows screen resolution.
        /// </summary>
        public float DpiX = 96f;
        /// <summary>
        /// Cached bounds of all shapes in drawing units. Empty means not measured yet: DrawJT,
        /// GetJTHeight, MouseDown, KeyDown and OpenWindow fill it from GetBounds the first time and
        /// reuse it after that. Geometry changes made later are not picked up until it is set back
        /// to RectangleF.Empty.
        /// </summary>
        public RectangleF mRect = RectangleF.Empty;
        /// <summary>
        /// 是否水平居中
        /// </summary>
        internal bool CenterX = true;
        public string FrontJX
        {
            get
            {
                List<string> jts = new List<string>();
                List<string> cds = new List<string>();
                if (jts.Contains(""))
                {
                    string fJX = "1.1";//默认值
                    for (int i = 0; i < cds.Count; i++)
                    {
                        if (jts[i] == "T")
                        {
                            fJX = cds[i];
                            break;
                        }
                    }
                    return fJX;
                }
                return "";
            }
        }
        #endregion
        #region 节头操作方法
        /// <summary>
        /// 读数据
        /// </summary>
        /// <param name="a"></param>
        private void readData(FStream a)
        {
            // The first byte picks the format. Values above 8 show a message and read nothing
            // more. Values 3 to 8 go to readData8V3. Values 0 to 2 use the older header below.
            this.version = a.ReadByte();
            if (this.version > 8)
            {
                // Versions newer than 8 are not parsed, so Shapes stays empty and the stream is
                // left just past the version byte.
                Etable.Dgv.ShowOK("", "", "", "");
            }
            else if (this.version > 2)
            {
                //读第8版V3的数据
                this.readData8V3(a);
            }
            else
            {
                // Older header: a layout byte, three strings read with DrawingHelper.ReadStr, then
                // the stored total and text heights. A layout byte of 0 selects the plate format
                // in readDataV1; any other value selects the generic shape list in readDataV2.
                int type = a.ReadByte();
                this.Formula = DrawingHelper.ReadStr(a);
                this.Bianhao = DrawingHelper.ReadStr(a);
                this.Shuoming = DrawingHelper.ReadStr(a);
                this.Height = a.ReadInt32();
                this.TextHeight = a.ReadInt32();


                if (type == 0)
                    this.readDataV1(a);
                else
                    this.readDataV2(a);
            }
        }
        /// <summary>
        /// Reads the plate-based layout. Each plate has points (optionally carrying joints), length
        /// labels, angle records, end records, free text and, from sub-version 1 on, bulges. Joint
        /// points are then merged into their previous vertex, and the angles are finalised in a
        /// second pass over all plates.
        /// </summary>
        private void readDataV1(FStream a)
        {
            // Sub-version byte of this layout; it shadows the field of the same name. Only a value
            // above 0 makes each plate carry a bulge list at the end.
            int version = a.ReadByte(); ;
            // Number of plates that follow.
            int steelCount = a.ReadInt32();
            // Collects the (state, angle text) pairs of every plate in reading order. They are
            // only applied after all plates are read, to interior vertices whose angle is still 0.
            List<Tuple<byte, string>> jdjds = new List<Tuple<byte, string>>();
            for (int i = 0; i < steelCount; i++)
            {
                #region 解析钢板
                SteelShape b = new SteelShape();
                List<Vertex> ds = new List<Vertex>();
                // Both flags are read to keep the stream aligned, but only the first one decides
                // between dashed and solid.
                bool dotted = a.ReadBool();
                bool IsNotDoted = a.ReadBool();
                if (dotted) b.LineType = DashStyle.Dash;
                else b.LineType = DashStyle.Solid;
                int dotCount = a.ReadInt32();
                // A plate with no points ends the whole plate loop. Later plates and their data
                // are not read, and the angle pass below runs on what was read.
                if (dotCount == 0)
                {
                    break;
                }
                for (int j = 0; j < dotCount; j++)
                {

                    // Type byte 0 is a plain plate point. Type 1 is a point with a joint, whose
                    // text, diameter, length, draw flag and coordinates follow. Every point ends
                    // with its X and Y.
                    int btype = a.ReadByte();
                    Vertex d = new Vertex();
                    if (btype == 0)//钢板点
                    {
                    }
                    else if (btype == 1)//节头
                    {
                        #region 解析节头
                        Joint jt = new Joint();
                        // Joint text such as "12+3KK40", parsed below into diameter, length and
                        // type.
                        string jjd = DrawingHelper.ReadStr(a);
                        //设置节点值
                        if (jjd != "")
                        {
                            // The joint text is split into runs: leading digits become the
                            // diameter, then a run of digits and '+', then the digits after the
                            // type become CD; a missing number is 0. Type is the text with every
                            // digit and '+' run removed.
                            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(@"[0-9\+]+");
                            System.Text.RegularExpressions.Match match = re.Match(jjd);
                            if (match.Success)
                            {
                                // The string being enumerated by each foreach is fixed when the
                                // loop starts, so reassigning str only trims one leading character
                                // per match. The next loop then starts where this one stopped.
                                string str = jjd;
                                string strdia = @"";
                                string strother = "";
                                string strqx = @"";
                                // Worked example with "12+3KK40": this loop takes "12" and leaves
                                // "+3KK40".
                                foreach (char ch in str)
                                {
                                    if (System.Text.RegularExpressions.Regex.Match(ch.ToString(), @"[0-9]+").Success)
                                    {
                                        strdia += ch.ToString();
                                        str = str.Substring(1);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                // The next loop takes "+3" into strother, which is not used
                                // further, and leaves "KK40".
                                foreach (char ch in str)
                                {
                                    if (System.Text.RegularExpressions.Regex.Match(ch.ToString(), @"[\+0-9]+").Success)
                                    {
                                        strother += ch.ToString();
                                        str = str.Substring(1);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                // Non-digits are skipped while no digit has been collected yet, so
                                // "KK40" gives strqx "40". The first non-digit after digits stops
                                // the loop.
                                foreach (char ch in str)
                                {
                                    if (System.Text.RegularExpressions.Regex.Match(ch.ToString(), @"[0-9]+").Success)
                                    {
                                        strqx += ch.ToString();
                                        str = str.Substring(1);
                                    }
                                    else if (strqx == "")
                                    {
                                        str = str.Substring(1);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                // The example gives Diameter 12 and CD 40. A missing run gives 0
                                // instead of a parse failure.
                                jt.Diameter = strdia == "" ? 0 : int.Parse(strdia);
                                jt.CD = strqx == "" ? 0 : int.Parse(strqx);
                            }
                            // Type is taken from the full original text with every digit and '+'
                            // run removed: "12+3KK40" gives "KK".
                            jt.Type = System.Text.RegularExpressions.Regex.Replace(jjd, @"[0-9\+]+", "");
                            jt.LX = 1;
                        }
                        else
                        {
                            // Empty joint text becomes a single-space type, still marked as a real
                            // joint with LX 1.
                            jt.Type = " ";
                            jt.LX = 1;
                        }

                        // Both values are read on every joint to stay aligned. The stored float
                        // diameter replaces the parsed one only for hole types "KK" and "Kk", and
                        // cd is not used.
                        float dia = a.ReadFloat();
                        int cd = a.ReadInt32();
                        //开孔的时候开的孔径大小
                        if (jt.Type == "KK" || jt.Type == "Kk")
                            jt.Diameter = (int)dia;
                        // Draw flag of the joint. The joint becomes the only entry of a new joint
                        // list on this point.
                        jt.IsDraw = a.ReadBool();
                        d.JieTous = new List<Joint>();
                        d.JieTous.Add(jt);
                        #endregion
                    }
                    // Coordinates come last for both point types.
                    d.X = a.ReadInt32();
                    d.Y = a.ReadInt32();
                    ds.Add(d);
                }
                // Label count for this plate. Label j becomes the length label of point j, and
                // labels beyond the number of points are read and dropped.
                int tc1 = a.ReadInt32();
                for (int j = 0; j < tc1; j++)
                {
                    TextLable tl = new TextLable();
                    string t = DrawingHelper.ReadStr(a);
                    tl.Text = t;
                    tl.Point.X = a.ReadInt32();
                    tl.Point.Y = a.ReadInt32();
                    int tx = a.ReadInt32();
                    int ty = a.ReadInt32();
                    tl.dPoint.X = tx;
                    tl.dPoint.Y = ty;
                    int Alignment = a.ReadByte();
                    float fangle = a.ReadFloat();
                    // The stored float angle is truncated to whole degrees.
                    int angle = (int)fangle;
                    tl.Angle = angle;
                    // The stored alignment is one higher than the value kept in TextLable, so 1 is
                    // subtracted.
                    tl.Alignment = Alignment - 1;
                    tl.Color = Color.Black;

                    // Font size is truncated to an int and also copied to the plate, so the plate
                    // ends up with the size of the last label.
                    int textsize = (int)a.ReadFloat();
                    tl.FontSize = textsize;
                    b.FontSize = textsize;

                    bool isrotate = a.ReadBool();
                    tl.Rotate = isrotate;
                    bool ischenge = a.ReadBool();
                    tl.huansuan = ischenge;
                    // Guards against more labels than points.
                    if (j < ds.Count)
                        ds[j].length = tl;
                }

                // Angle records for this plate: a state byte and an angle text each. They are
                // appended to the list shared across plates.
                int jdc = a.ReadInt32();
                for (int j = 0; j < jdc; j++)
                {
                    int pos = a.ReadByte();
                    string type = DrawingHelper.ReadStr(a);
                    Tuple<byte, string> jd = new Tuple<byte, string>((byte)pos, type);
                    jdjds.Add(jd);
                }
                // End records. The first sets the start type and the second the end type. A false
                // flag after a record negates the stored type, so start type 3 becomes -3. Records
                // beyond the second only use up a flag.
                int sc = a.ReadInt32();
                for (int j = 0; j < sc; j++)
                {
                    if (j == 0)
                    {
                        b.mStartType = (sbyte)a.ReadByte();
                    }
                    if (j == 1)
                    {
                        b.mEndType = (sbyte)a.ReadByte();
                    }
                    bool f = a.ReadBool();
                    if (!f)
                    {
                        if (j == 0)
                            b.mStartType = (sbyte)(-(b.mStartType));
                        if (j == 1)
                            b.mEndType = (sbyte)(-(b.mEndType));
                    }
                }

                // Free text of this plate. It is added to Shapes as separate TextShape objects
                // with font size 9, before the plate itself, which is added at the end of the
                // loop.
                int qc = a.ReadInt32();
                for (int j = 0; j < qc; j++)
                {
                    TextLable tl = new TextLable();
                    tl.Text = DrawingHelper.ReadStr(a);
                    tl.Point.X = a.ReadInt32();
                    tl.Point.Y = a.ReadInt32();
                    tl.Color = Color.Black;
                    TextShape q = new TextShape(tl);
                    q.FontSize = 9;
                    Shapes.Add(q);
                }


                // Bulges are stored in radians per point and converted to whole degrees: 1.5708
                // gives 90.
                if (version > 0)
                {
                    int rb = a.ReadInt32();
                    for (int j = 0; j < rb; j++)
                    {
                        float db = a.ReadFloat();
                        int angle = (int)(((double)db) / Math.PI * 180);
                        if (j < ds.Count)
                            ds[j].Bulge = angle;
                    }
                }
                #region 处理无节头的顶点
                // Vertices with an empty joint list get a plain LX 0 joint carrying the vertex
                // angle, so later code can read JieTous[0] on every vertex.
                for (int h = 0; h < ds.Count; h++)
                {
                    if (ds[h].JieTous == null || ds[h].JieTous.Count == 0)
                    {
                        Joint jt = new Joint();
                        jt.LX = 0;
                        jt.Angle = ds[h].Angle;
                        ds[h].JieTous.Add(jt);
                    }
                }
                #endregion
                #region 处理间隙节头点
                // Interior points that carry a real joint (LX 1) are not bends. Their first joint,
                // with the point's length label, moves to the previous vertex, and the point is
                // removed. Points A, B(joint), C become A with joints [A's own, B's] followed by
                // C.
                for (int h = 1; h < ds.Count - 1; h++)
                {
                    if (ds[h].JieTous.Where(x => x.LX == 1).ToList().Count > 0)
                    {
                        ds[h - 1].JieTous.Add(ds[h].JieTous[0]);
                        ds[h - 1].JieTous[ds[h - 1].JieTous.Count - 1].length = ds[h].length;
                        // Stepping h back re-examines the vertex that shifted into the removed
                        // slot.
                        ds.RemoveAt(h);
                        h--;
                    }
                }
                #endregion

                // The merged list becomes the plate's vertex array.
                b.mVertexs = ds.ToArray();


                // Interior angles are recomputed from geometry after merging, because removing
                // joint points changes each vertex's neighbours.
                for (int h = 1; h < b.mVertexs.Length - 1; h++)
                    b.mVertexs[h].Angle = b.GetAngle(h);

                Shapes.Add(b);
                #endregion
            }
            // c counts interior vertices with angle 0 across all plates in order, and indexes the
            // shared angle records. A record with nonzero state supplies AngState, and the angle
            // when its text holds digits or signs. Otherwise the angle is measured from the
            // neighbouring points.
            int c = 0;
            for (int i = 0; i < Shapes.Count; i++)
            {
                if (Shapes[i] is SteelShape)
                {
                    SteelShape s = (SteelShape)Shapes[i];
                    // Previous point for the direction of the incoming segment. It is updated
                    // after every interior vertex.
                    Point pre = new Point(s.mVertexs[0].X, s.mVertexs[0].Y);
                    for (int j = 1; j < s.mVertexs.Length - 1; j++)
                    {
                        if (s.mVertexs[j].Angle == 0)
                        {
                            // Counts are checked so that vertices beyond the stored records fall
                            // back to the measured angle.
                            if (jdjds.Count >= c + 1 && jdjds[c].Item1 != 0)
                            {
                                s.mVertexs[j].AngState = jdjds[c].Item1;
                                Regex reg = new Regex("[\\+\\-0-9]+");
                                if (reg.IsMatch(jdjds[c].Item2))
                                    s.mVertexs[j].Angle = int.Parse(jdjds[c].Item2);
                            }
                            else
                            {
                                // Turn angle from the incoming to the outgoing direction. With pre
                                // (0,0), p (10,0) and next (10,10), a1 is 0 and a2 is 90 degrees,
                                // so the angle is 90.
                                Point p = new Point(s.mVertexs[j].X, s.mVertexs[j].Y);
                                Point next = new Point(s.mVertexs[j + 1].X, s.mVertexs[j + 1].Y);
                                Point p1 = new Point(p.X - pre.X, p.Y - pre.Y);
                                Point p2 = new Point(next.X - p.X, next.Y - p.Y);
                                float a1 = (float)Math.Atan2(p1.Y, p1.X);
                                float a2 = (float)Math.Atan2(p2.Y, p2.X);
                                int aa1 = (int)((double)a1 / Math.PI * 180);
                                int aa2 = (int)((double)a2 / Math.PI * 180);
                                int angle = aa2 - aa1;
                                if (aa2 == 180 && aa1 < 0)
                                {
                                    angle = -aa2 - aa1;
                                }
                                // Brings the difference into -180..180: 270 becomes -90.
                                if (angle > 180)
                                    angle = angle - 360;
                                else if (angle < -180)
                                    angle = 360 + angle;
                                // Rounds to a multiple of 5. A remainder of 3 or 4 rounds up: 88
                                // gives 90 and 87 gives 85. For negatives the C# remainder is
                                // negative, so -88 truncates to -85.
                                if (angle % 5 > 2)
                                    angle = angle / 5 * 5 + 5;
                                else
                                    angle = angle / 5 * 5;
                                // A measured angle clears AngState.
                                s.mVertexs[j].AngState = 0;
                                s.mVertexs[j].Angle = angle;
                            }
                            c++;
                        }
                        // The vertex just processed becomes the start of the next incoming
                        // segment.
                        pre = new Point(s.mVertexs[j].X, s.mVertexs[j].Y);
                    }
                }
            }
        }
        /// <summary>
        /// Reads a flat shape list. Each shape has an int count, that many ints, a type code,
        /// type-specific extras, then a dash flag and a thick flag.
        /// </summary>
        private void readDataV2(FStream a)
        {
            // Layout byte read and not used further.
            int type = a.ReadByte(); ;
            int shapeCount = a.ReadInt32();
            IShape shape = null;
            DataTextShape baozhushape = new DataTextShape();

            //序号文字
            TextShape xuhaoshape = new TextShape();
            // Shapes are appended to Shapes in file order.
            for (int i = 0; i < shapeCount; i++)
            {
                int dataCount = a.ReadInt32();
                // A count of 0 or less ends reading and keeps the shapes already added.
                if (dataCount <= 0) return;
                // Each int needs 4 bytes, so a count of 10 with 20 bytes left (room for 5) also
                // ends reading.
                if (dataCount > (a.Length - a.Position) / 4) return;
                int[] xy = new int[dataCount];
                for (int j = 0; j < dataCount; j++)
                {
                    xy[j] = a.ReadInt32();
                }

                // Type 0 is a polyline from X,Y pairs, 1 a rectangle, 2 a circle, 3 an arc, 4
                // plain text and 5 data text with extra fields.
                int t = a.ReadInt32();
                if (t == 0)
                {
                    shape = new LineShape();
                    List<Point> points = new List<Point>();
                    // Ints are taken two at a time as X then Y, so [0,0,50,0] gives two points.
                    for (int j = 0; j < xy.Length; j++)
                    {
                        Point p = new Point();
                        p.X = xy[j];
                        j++;
                        p.Y = xy[j];
                        points.Add(p);
                    }
                    (shape as LineShape).points = points.ToList();
                }
                else if (t == 1)
                {
                    // Rectangle corners are read as min then max.
                    Point min = new Point(xy[0], xy[1]);
                    Point max = new Point(xy[2], xy[3]);
                    shape = new RectShape(min);
                    (shape as RectShape).MinPt = min;
                    (shape as RectShape).MaxPt = max;
                }
                else if (t == 2)
                {
                    Point center = new Point(xy[0], xy[1]);
                    // With four or more ints the radius is the rounded distance from the centre to
                    // the second point. With three it is xy[2] minus the centre X: centre (50,20)
                    // and 60 give 10.
                    int R = 10;
                    if (xy.Length >= 4)
                    {
                        Point p = new Point(xy[2], xy[3]);
                        R = (int)Math.Round(DrawingHelper.Distance(center, p));
                    }
                    else
                    {
                        R = xy[2] - center.X;
                    }
                    shape = new CircleShape(center, R);
                }
                else if (t == 3)
                {
                    Point end = new Point(xy[2], xy[3]);
                    // The arc takes the first pair, the last pair and the second pair, in that
                    // argument order.
                    shape = new ArcShape(new Point(xy[0], xy[1]), new Point(xy[xy.Length - 2], xy[xy.Length - 1]), end);
                }
                else if (t == 4)
                {
                    TextLable tl = new TextLable();
                    tl.Text = DrawingHelper.ReadStr(a);
                    tl.Color = Color.Black;
                    tl.Point = new PointF(xy[0], xy[1]);
                    tl.Angle = 0;
                    // Plain text gets angle 0 and alignment 9.
                    tl.Alignment = 9;
                    shape = new TextShape(tl);
                }
                else if (t == 5)
                {
                    TextLable tl = new TextLable();
                    // Data text reads its own int for the sign, then the text, the alignment and
                    // the conversion flag.
                    tl.Sign = new Tuple<int, int>(1, a.ReadInt32());
                    tl.Text = DrawingHelper.ReadStr(a);
                    int re = a.ReadInt32();
                    bool change = a.ReadBool();
                    tl.Point = new PointF(xy[0], xy[1]);
                    tl.Color = Color.Black;
                    tl.Angle = 0;
                    // Subtraction binds tighter than '|', so a stored 2 gives 1 | 8 = 9.
                    tl.Alignment = re - 1 | 8;
                    tl.huansuan = change;
                    shape = new DataTextShape(tl);
                }
                // Both flags are read for every shape to keep the stream aligned. They are applied
                // only to lines, arcs and circles: dash flag to dash style, thick flag to width 2.
                bool p2 = a.ReadBool();
                bool f2 = a.ReadBool();
                if (shape is LineShape)
                {
                    (shape as LineShape).LineType = p2 ? DashStyle.Dash : DashStyle.Solid;
                    (shape as LineShape).LineWidth = f2 ? 2 : 1;
                }
                else if (shape is ArcShape)
                {
                    (shape as ArcShape).LineType = p2 ? DashStyle.Dash : DashStyle.Solid;
                    (shape as ArcShape).LineWidth = f2 ? 2 : 1;
                }
                else if (shape is CircleShape)
                {
                    (shape as CircleShape).LineType = p2 ? DashStyle.Dash : DashStyle.Solid;
                    (shape as CircleShape).LineWidth = f2 ? 2 : 1;
                }
                // The local is cleared after adding, so the next iteration starts without the
                // previous shape.
                Shapes.Add(shape);
                shape = null;
            }
        }
        /// <summary>
        /// 读取第三版及以后的数据
        /// </summary>
        /// <param name="a"></param>
        private void readData8V3(FStream a)
        {

            // Any exception stops reading and shows its stack trace. Shapes added before the
            // failure stay in Shapes.
            try
            {
                // From format 8 on, the three strings are UTF-8 text, the form writeData produces.
                // Older formats use DrawingHelper.ReadStr.
                if (this.version > 7)
                {
                    Formula = a.ReadText(Encoding.UTF8);
                    Bianhao = a.ReadText(Encoding.UTF8);
                    Shuoming = a.ReadText(Encoding.UTF8);
                }
                else
                {
                    Formula = DrawingHelper.ReadStr(a);
                    Bianhao = DrawingHelper.ReadStr(a);
                    Shuoming = DrawingHelper.ReadStr(a);
                }
                // Stored heights are loaded as they are. writeData recomputes them when saving.
                Height = a.ReadInt32();
                TextHeight = a.ReadInt32();
                // Shape count. Zero returns at once, so CenterX keeps its current value.
                int c = a.ReadInt32();
                if (c == 0) return;

                for (int i = 0; i < c; i++)
                {
                    // Per-shape type code. It shadows the field, so this.version is used for the
                    // format checks below.
                    int version = a.ReadInt32();
                    switch (version)
                    {
                        case 0://钢板
                            SteelShape steel = new SteelShape();
                            // Each shape reads its own data and returns false when it should not
                            // be added.
                            if (steel.CreateShape(a, this.version))
                                Shapes.Add(steel);
                            break;
                        case 1://曲线
                            // Type 1 is a LineShape before format 7 and a PolygonLine read in mode
                            // 0 from format 7 on. Type 7 also uses PolygonLine, in mode 1.
                            if (this.version < 7)
                            {
                                LineShape lineShape = new LineShape();
                                if (lineShape.create(a, this.version))
                                    Shapes.Add(lineShape);
                            }
                            else
                            {
                                PolygonLine polyLine = new PolygonLine();
                                if (polyLine.CreateShape1(a, this.version, 0))
                                    Shapes.Add(polyLine);
                            }
                            break;
                        case 2://矩形
                            RectShape rectShape = new RectShape();
                            if (rectShape.create(a, this.version))
                                Shapes.Add(rectShape);
                            break;
                        case 3://圆
                            CircleShape circle = new CircleShape();
                            if (circle.create(a, this.version))
                                Shapes.Add(circle);
                            break;
                        case 4://圆弧
                            ArcShape arc = new ArcShape();
                            if (arc.create(a, this.version))
                                Shapes.Add(arc);
                            break;
                        case 5://文字块
                            DataTextShape textShape = new DataTextShape();
                            if (textShape.create(a, this.version))
                                Shapes.Add(textShape);
                            break;
                        case 6://文本
                            TextShape tsp2 = new TextShape();
                            if (tsp2.create(a, this.version))
                                Shapes.Add(tsp2);
                            break;
                        case 7://折线
                            PolygonLine polyLine2 = new PolygonLine();
                            if (polyLine2.CreateShape1(a, this.version, 1))
                                Shapes.Add(polyLine2);
                            break;
                        case 8://长度标注
                            // Only the value 0 reads a length label. Other values add nothing.
                            int mucl = a.ReadInt32();
                            if (mucl == 0)
                            {
                                LengthLable tex = new LengthLable();
                                tex.ReadData(a, this.version);
                                Shapes.Add(tex);
                            }
                            break;
                    }
                }

                // CenterX is an optional trailer. Data without it keeps the default of true.
                if (a.Position < a.Length)
                    CenterX = a.ReadBool();
            }
            catch (Exception ex)
            {
                string b = ex.StackTrace;
                MessageBox.Show(b);
            }
        }
        /// <summary>
        /// Parses the text form. Character 0 is the version, character 1 the type, and '/'
        /// separates sections whose first character is the section code. Type "1" builds steel
        /// plates with lengths, end and angle data and bulges. Any other type builds free lines,
        /// text, circles and arcs.
        /// </summary>
        private void read6G_V1(string textinformation)
        {
            // Empty text leaves the diagram empty.
            if (textinformation.Length == 0) return;
            string version = textinformation.Substring(0, 1);
            string type = textinformation.Substring(1, 1);
            //=============分解======//
            string[] shapes = textinformation.Split(new char[] { '/' });

            #region  钢板
            // Type "1" sections treat the first GetSteels().Count entries of Shapes as the plates,
            // so plate sections must come before any others.
            if (type == "1")
            {
                // Sections are handled in text order, so the plate section must come before the
                // sections that index plates.
                for (int i2 = 0; i2 < shapes.Length; i2++)
                {
                    #region 钢板
                    if (shapes[i2].StartsWith("1"))//钢板
                    {
                        // Comma-separated plates. Each starts with a style digit followed by
                        // space-separated X Y pairs from index 2, for example "2 0 0 100 0 100
                        // 50".
                        string[] p1 = shapes[i2].Substring(1).Split(new char[] { ',' });
                        for (int j2 = 0; j2 < p1.Length; j2++)//钢板
                        {
                            SteelShape sp = new SteelShape();
                            sp.GjVersion = version;
                            sp.GjType = type;
                            // Style digit 1 is width 1 solid, 2 width 2 solid, 3 width 1 dashed
                            // and 4 width 2 dashed. Other digits keep the shape defaults.
                            int linetype = int.Parse(p1[j2].Substring(0, 1));
                            switch (linetype)
                            {
                                case 1:
                                    sp.LineWidth = 1;
                                    sp.LineType = DashStyle.Solid;
                                    break;
                                case 2:
                                    sp.LineWidth = 2;
                                    sp.LineType = DashStyle.Solid;
                                    break;
                                case 3:
                                    sp.LineWidth = 1;
                                    sp.LineType = DashStyle.Dash;
                                    break;
                                case 4:
                                    sp.LineWidth = 2;
                                    sp.LineType = DashStyle.Dash;
                                    break;
                            }
                            List<Vertex> vs = new List<Vertex>();
                            // TrimEnd with an empty array trims trailing white space.
                            string points = p1[j2].Substring(2).TrimEnd(new char[] { });
                            // Coordinates are taken in pairs, X then Y, so "0 0 100 0 100 50"
                            // gives three vertices.
                            string[] xys = points.Split(new char[] { ' ' });
                            for (int k2 = 0; k2 < xys.Length; k2++)
                            {
                                Vertex ve = new Vertex(0, 0, 0, null);
                                ve.X = int.Parse(xys[k2]);
                                k2++;
                                ve.Y = int.Parse(xys[k2]);
                                ve.JieTous = new List<Joint>();
                                vs.Add(ve);
                            }
                            sp.mVertexs = vs.ToArray();
                            // Interior angles are measured from geometry here. Section "5" can
                            // override them.
                            for (int k2 = 1; k2 < sp.mVertexs.Length - 1; k2++)
                            {
                                sp.mVertexs[k2].Angle = sp.GetAngle(k2);
                            }
                            Shapes.Add(sp);
                        }
                    }
                    #endregion
                    #region 长度文字
                    else if (shapes[i2].StartsWith("2"))
                    {
                        // Section "2": length labels, one per vertex of each plate including the
                        // last. They are consumed in order across plates, with total as the
                        // running offset.
                        string c = shapes[i2].Substring(1);
                        string[] cs = c.Split(new char[] { ',' });
                        int total = 0;
                        // With plates of 3 and 4 vertices, entries 0-2 go to the first plate and
                        // entries 3-6 to the second. Missing entries leave vertices unlabelled.
                        for (int j2 = 0; j2 < Shapes.GetSteels().Count; j2++)
                        {
                            for (int i = 0; i < (Shapes[j2] as SteelShape).mVertexs.Length; i++)
                            {
                                if (cs.Length > i + total)
                                {
                                    TextLable tl = new TextLable(cs[i + total], false);
                                    tl.dPoint = default(PointF);
                                    tl.Sign = new Tuple<int, int>(1, i);
                                    (Shapes[j2] as SteelShape).mVertexs[i].length = tl;
                                }
                            }
                            // Moves past this plate's vertices.
                            total += (Shapes[j2] as SteelShape).mVertexs.Length;
                        }
                    }
                    #endregion
                    #region 端部与角度
                    else if (shapes[i2].StartsWith("5"))
                    {
                        // Section "5": end and angle data. The first entry is the start type of
                        // the first plate and the last entry the end type of the last plate.
                        // SteelShape.getDuanbuType also fills StartCD or EndCD through ref.
                        string c = shapes[i2].Substring(1);
                        string[] cs = c.Split(new char[] { ',' });
                        (Shapes[0] as SteelShape).mStartType = SteelShape.getDuanbuType(cs[0], ref (Shapes[0] as SteelShape).StartCD);
                        (Shapes[Shapes.GetSteels().Count - 1] as SteelShape).mEndType = SteelShape.getDuanbuType(cs[cs.Length - 1], ref (Shapes[Shapes.GetSteels().Count - 1] as SteelShape).EndCD);
                        // Entries are consumed per vertex across plates in the same way as the
                        // length labels.
                        int total = 0;
                        for (int j2 = 0; j2 < Shapes.GetSteels().Count; j2++)
                        {
                            for (int i = 0; i < (Shapes[j2] as SteelShape).mVertexs.Length; i++)
                            {
                                if (i == 0)
                                {
                                    // An entry that names a JtType member becomes a real joint on
                                    // the first vertex. Anything else gets a plain LX 0 joint.
                                    if (Enum.IsDefined(typeof(JtType), cs[i + total]))
                                    {
                                        Joint jt = new Joint(1, cs[i + total], true);
                                        (Shapes[j2] as SteelShape).mVertexs[i].JieTous.Add(jt);
                                    }
                                    else
                                    {
                                        Joint jt = new Joint();
                                        jt.LX = 0;
                                        (Shapes[j2] as SteelShape).mVertexs[i].JieTous.Add(jt);
                                    }
                                }
                                else
                                {
                                    // On later vertices a joint name adds a real joint. Any other
                                    // entry adds a plain joint and is parsed as the vertex angle,
                                    // replacing the measured one.
                                    if (cs.Length > (i + total))
                                    {
                                        if (Enum.IsDefined(typeof(JtType), cs[i + total]))
                                        {
                                            Joint jt = new Joint(1, cs[i + total], true);
                                            (Shapes[j2] as SteelShape).mVertexs[i].JieTous.Add(jt);
                                        }
                                        else
                                        {
                                            Joint jt = new Joint();
                                            jt.LX = 0;
                                            (Shapes[j2] as SteelShape).mVertexs[i].JieTous.Add(jt);
                                            (Shapes[j2] as SteelShape).mVertexs[i].Angle = int.Parse(cs[i + total]);
                                        }
                                    }
                                }
                            }
                            total += (Shapes[j2] as SteelShape).mVertexs.Length;
                        }
                    }
                    #endregion
                    #region 圆弧
                    else if (shapes[i2].StartsWith("7"))
                    {
                        // Section "7": bulges per segment, stored in radians and kept as whole
                        // degrees. "0.5" gives 28. Empty entries leave the bulge alone.
                        string c = shapes[i2].Substring(1);
                        string[] cs = c.Split(new char[] { ',' });
                        int total = 0;
                        for (int j2 = 0; j2 < Shapes.GetSteels().Count; j2++)
                        {
                            for (int i = 0; i < (Shapes[j2] as SteelShape).mVertexs.Length - 1; i++)
                            {
                                if (cs.Length > (i + total))
                                {
                                    if (cs[i + total] != "")
                                    {
                                        (Shapes[j2] as SteelShape).mVertexs[i].Bulge = (int)(float.Parse(cs[i + total]) / Math.PI * 180);
                                    }
                                }
                            }
                            // The offset advances by segments, one fewer than vertices per plate.
                            total += (Shapes[j2] as SteelShape).mVertexs.Length - 1;
                        }
                    }
                    #endregion
                    #region 文字
                    else if (shapes[i2].StartsWith("4"))//钢板文字
                    {
                        // Section "4": comma-separated text items. Each item is space-separated as
                        // text, X, Y and two ints passed to TextLable.
                        string str = shapes[i2].Substring(1);
                        string[] strs = str.Split(new char[] { ',' });
                        for (int j2 = 0; j2 < strs.Length; j2++)
                        {
                            DataTextShape shape = new DataTextShape();
                            string[] a = strs[j2].Split(new char[] { ' ' });
                            // An item with spaces inside its text would shift the fields, because
                            // it is split on every space.
                            TextLable tl = new TextLable(a[0], new PointF(float.Parse(a[1]), float.Parse(a[2])), int.Parse(a[3]), int.Parse(a[4]), new Tuple<int, int>(0, 0));
                            shape.Text = tl;
                            Shapes.Add(shape);
                        }
                    }
                    #endregion
                    #region 说明
                    else if (shapes[i2].StartsWith("9"))//说明
                    {
                        // Section "9": the rest of the section becomes the description.
                        Shuoming = shapes[i2].Substring(1);
                    }
                    #endregion
                }

                //第一张板的尽头加一条直线
                if (Shapes.GetSteels().Count > 1)
                {
                    // With more than one plate, the first vertex of plate 2 is copied onto the end
                    // of plate 1 with an END joint, so plate 1 ends where plate 2 starts.
                    Vertex v = new Vertex(0, 0, 0, null);
                    v.X = (Shapes[1] as SteelShape).mVertexs[0].X;
                    v.Y = (Shapes[1] as SteelShape).mVertexs[0].Y;
                    List<Vertex> td = (Shapes[0] as SteelShape).mVertexs.ToList();
                    td.Add(v);
                    (Shapes[0] as SteelShape).mVertexs = td.ToArray();
                    Joint jt = new Joint(1, "END", true);
                    (Shapes[0] as SteelShape).mVertexs[(Shapes[0] as SteelShape).mVertexs.Length - 1].JieTous.Add(jt);
                    // Each later plate is shifted so its first X becomes 10 and is moved down by
                    // 45 per plate index. A plate whose first X is 250 has 240 subtracted from
                    // every X; the second plate gets Y + 45.
                    for (int i2 = 1; i2 < Shapes.GetSteels().Count; i2++)
                    {
                        int h = (Shapes[i2] as SteelShape).mVertexs[0].X;
                        for (int i1 = 0; i1 < (Shapes[i2] as SteelShape).mVertexs.Length; i1++)
                        {
                            (Shapes[i2] as SteelShape).mVertexs[i1].X = (Shapes[i2] as SteelShape).mVertexs[i1].X - h + 10;
                            (Shapes[i2] as SteelShape).mVertexs[i1].Y = (Shapes[i2] as SteelShape).mVertexs[i1].Y + 45 * i2;
                        }
                    }
                }
                #region 处理间隙节头点
                // Joint merge on every plate. An interior vertex with exactly one joint that is
                // real (LX 1) gives its length label to that joint, the joint moves to the
                // previous vertex, and the vertex is removed.
                for (int i2 = 0; i2 < Shapes.GetSteels().Count; i2++)
                {
                    int i1 = 0;
                    while (i1 < (Shapes[i2] as SteelShape).mVertexs.Length)
                    {
                        // End vertices are left alone.
                        if (i1 == 0 || i1 == (Shapes[i2] as SteelShape).mVertexs.Length - 1) { }
                        else
                        {
                            if ((Shapes[i2] as SteelShape).mVertexs[i1].JieTous.Count == 1)
                            {
                                if ((Shapes[i2] as SteelShape).mVertexs[i1].JieTous[0].LX == 1)
                                {
                                    (Shapes[i2] as SteelShape).mVertexs[i1].JieTous[0].length = (Shapes[i2] as SteelShape).mVertexs[i1].length;
                                    (Shapes[i2] as SteelShape).mVertexs[i1 - 1].JieTous.Add((Shapes[i2] as SteelShape).mVertexs[i1].JieTous[0]);
                                    List<Vertex> td = (Shapes[i2] as SteelShape).mVertexs.ToList();
                                    td.RemoveAt(i1);
                                    (Shapes[i2] as SteelShape).mVertexs = td.ToArray();
                                    // Stepping back and then forward re-examines the vertex that
                                    // moved into this slot.
                                    i1--;
                                }
                            }
                        }
                        i1++;
                    }
                }
                #endregion
            }
            #endregion
            #region 线条图形
            else
            {
                // Non-plate type: sections build free shapes.
                for (int i2 = 0; i2 < shapes.Length; i2++)
                {
                    // Sections of one character or less carry no data and are skipped.
                    if (shapes[i2].Length <= 1)
                        continue;
                    #region 线条
                    if (shapes[i2].StartsWith("1"))
                    {
                        // Lines use the same style digit and X Y pair format as plates, but become
                        // LineShape objects without joints.
                        string[] p1 = shapes[i2].Substring(1).Split(new char[] { ',' });
                        for (int j2 = 0; j2 < p1.Length; j2++)
                        {
                            LineShape line = new LineShape();
                            int linetype = int.Parse(p1[j2].Substring(0, 1));
                            switch (linetype)
                            {
                                case 1:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 2:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 3:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Dash;
                                    break;
                                case 4:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Dash;
                                    break;
                            }
                            // Trailing white space is trimmed before splitting into coordinates.
                            string points = p1[j2].Substring(2).TrimEnd(new char[] { });
                            string[] xys = points.Split(new char[] { ' ' });
                            for (int k2 = 0; k2 < xys.Length; k2++)
                            {
                                Point pt = new Point();
                                pt.X = int.Parse(xys[k2]);
                                k2++;
                                pt.Y = int.Parse(xys[k2]);
                                line.points.Add(pt);
                            }
                            Shapes.Add(line);
                        }
                    }
                    #endregion
                    #region 文字
                    else if (shapes[i2].StartsWith("4"))
                    {
                        // Text items as in the plate branch: text, X, Y and two ints.
                        string str = shapes[i2].Substring(1);
                        string[] strs = str.Split(new char[] { ',' });
                        for (int j2 = 0; j2 < strs.Length; j2++)
                        {
                            DataTextShape shape = new DataTextShape();
                            string[] a = strs[j2].Split(new char[] { ' ' });
                            TextLable tl = new TextLable(a[0], new PointF(float.Parse(a[1]), float.Parse(a[2])), int.Parse(a[3]), int.Parse(a[4]), new Tuple<int, int>(0, 0));
                            shape.Text = tl;
                            Shapes.Add(shape);
                        }
                    }
                    #endregion
                    #region 公式
                    else if (shapes[i2].StartsWith("9"))//公式
                    {
                        // Section "9" in this branch sets the formula.
                        Formula = shapes[i2].Substring(1);
                    }
                    #endregion
                    #region 圆
                    else if (shapes[i2].StartsWith("8"))//圆
                    {
                        // Section "8": circles given as "x y r", with float centre and int radius.
                        string c = shapes[i2].Substring(1);
                        string[] cs = c.Split(new char[] { ',' });
                        for (int j2 = 0; j2 < cs.Length; j2++)
                        {
                            string[] q = cs[j2].Split(new char[] { ' ' });
                            // Each comma-separated item becomes one circle.
                            CircleShape circle = new CircleShape(new PointF(float.Parse(q[0]), float.Parse(q[1])), int.Parse(q[2]));
                            Shapes.Add(circle);
                        }
                    }
                    #endregion
                    #region 圆弧
                    else if (shapes[i2].StartsWith("6"))//圆弧
                    {
                        // Section "6": arcs. Each item's space-separated fields go to ArcShape as
                        // they are.
                        string c = shapes[i2].Substring(1);
                        string[] cs = c.Split(new char[] { ',' });
                        for (int j2 = 0; j2 < cs.Length; j2++)
                        {
                            string[] q = cs[j2].Split(new char[] { ' ' });
                            ArcShape circle = new ArcShape(q);
                            Shapes.Add(circle);
                        }
                    }
                    #endregion
                    #region 序号文字
                    else if (shapes[i2].StartsWith("3"))//序号文字
                    {
                        // Section "3": numbered text items given as text, X and Y. They get the
                        // ints 0 and 9 and sign (0, 0).
                        string[] cs = shapes[i2].Substring(1).Split(new char[] { ',' });
                        for (int j2 = 0; j2 < cs.Length; j2++)
                        {
                            DataTextShape shape = new DataTextShape();
                            string[] sc = cs[j2].Split(new char[] { ' ' });
                            TextLable tl = new TextLable(sc[0], new PointF(float.Parse(sc[1]), float.Parse(sc[2])), 0, 9, new Tuple<int, int>(0, 0));
                            shape.Text = tl;
                            Shapes.Add(shape);
                        }
                    }
                    #endregion
                    #region 说明
                    else if (shapes[i2].StartsWith("9"))//说明
                    {
                        Shuoming = shapes[i2].Substring(1);
                    }
                    #endregion
                }
            }
            #endregion
        }
        /// <summary>
        /// Parses the second text form. It has the same header and '/' sections as read6G_V1, but
        /// later plates are shifted as they are read, and it adds length labels per segment, marks,
        /// polylines, circles with two sizes, data text and length labels.
        /// </summary>
        private void readTHV1(string textinformation)
        {
            // Empty text leaves the diagram empty.
            if (textinformation.Length == 0) return;
            string version = textinformation.Substring(0, 1);
            string type = textinformation.Substring(1, 1);
            // Header characters are taken from the text before any splitting.
            string[] shapes = textinformation.Split(new char[] { '/' });
            // An 'F' splits the text. The part before the first 'F' is split into non-empty
            // sections, and the part between the first and second 'F' is appended as a section
            // starting with '9'.
            if (textinformation.Contains("F"))
            {
                // With "31/1 0 0 9 9F abc", the sections become "31", "1 0 0 9 9" and "9 abc".
                string[] parts = textinformation.Split(new char[] { 'F' });
                List<string> list = parts[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                list.Add("9" + parts[1]);
                shapes = list.ToArray();
            }
            if (type == "" || type == "" || type == "")
            {
                // Mark entries from section "8". They are applied after the joint merge, when the
                // segments are final.
                string[] marks = null;
                for (int i2 = 0; i2 < shapes.Length; i2++)
                {
                    #region 钢板
                    if (shapes[i2].StartsWith("1"))//钢板
                    {
                        string[] p1 = shapes[i2].Substring(1).Split(new char[] { ',' });
                        // Offsets for the plate being read. tw is subtracted from X and th added
                        // to Y.
                        int tw = 0, th = 0;
                        for (int j2 = 0; j2 < p1.Length; j2++)//钢板
                        {
                            SteelShape sp = new SteelShape();
                            sp.GjVersion = version;
                            sp.GjType = type;
                            int linetype = int.Parse(p1[j2].Substring(0, 1));
                            switch (linetype)
                            {
                                case 1:
                                    sp.LineWidth = 1;
                                    sp.LineType = DashStyle.Solid;
                                    break;
                                case 2:
                                    sp.LineWidth = 2;
                                    sp.LineType = DashStyle.Solid;
                                    break;
                                case 3:
                                    sp.LineWidth = 1;
                                    sp.LineType = DashStyle.Dash;
                                    break;
                                case 4:
                                    sp.LineWidth = 2;
                                    sp.LineType = DashStyle.Dash;
                                    break;
                            }
                            List<Vertex> vs = new List<Vertex>();
                            string points = p1[j2].Substring(2).TrimEnd(new char[] { });
                            string[] xys = points.Split(new char[] { ' ' });

                            // When a plate already exists, a copy of this plate's first point is
                            // appended to the last existing plate, using the previous offsets.
                            // Then tw becomes this first X minus 10 and th becomes 45.
                            if (Shapes.GetSteels().Count > 0)
                            {
                                //第一块板前移10
                                if (Shapes.GetSteels().Count == 2)
                                    th = 0;
                                // For the second plate, with first point (300, 20): plate 1 gets
                                // (300, 20), tw becomes 290 and th 45, so the second plate starts
                                // at (10, 65).
                                Vertex v = new Vertex(0, 0, 0, null);
                                v.X = int.Parse(xys[0]) - tw;
                                v.Y = int.Parse(xys[1]) + th;
                                SteelShape stp = Shapes.GetSteels()[Shapes.GetSteels().Count - 1];
                                List<Vertex> td = stp.mVertexs.ToList();
                                td.Add(v);
                                stp.mVertexs = td.ToArray();
                                tw = int.Parse(xys[0]) - 10;
                                th = 45;
                            }

                            // Pairs are read as X then Y with the current offsets applied.
                            for (int k2 = 0; k2 < xys.Length; k2++)
                            {
                                Vertex ve = new Vertex(0, 0, 0, null);
                                ve.X = int.Parse(xys[k2]) - tw;
                                k2++;
                                ve.Y = int.Parse(xys[k2]) + th;
                                ve.JieTous = new List<Joint>();
                                vs.Add(ve);
                            }
                            sp.mVertexs = vs.ToArray();
                            // Interior angles come from geometry until section "5" overrides them.
                            for (int k2 = 1; k2 < sp.mVertexs.Length - 1; k2++)
                                sp.mVertexs[k2].Angle = sp.GetAngle(k2);

                            Shapes.Add(sp);
                        }
                    }
                    #endregion
                    #region 节头
                    else if (shapes[i2].StartsWith("2"))//节头
                    {
                        // Section "2": length labels, one per segment, consumed in order across
                        // every entry of Shapes.
                        string c = shapes[i2].Substring(1);
                        string[] cs = c.Split(new char[] { ',' });
                        int total = 0;
                        //计算点的数目
                        for (int j2 = 0; j2 < Shapes.Count; j2++)
                        {
                            // Entries past the end get a placeholder label made of a fixed word
                            // and the segment index.
                            for (int i = 0; i < (Shapes[j2] as SteelShape).mVertexs.Length - 1; i++)
                            {
                                if (cs.Length > i + total)
                                {
                                    // Labels on plates after the first are built with the
                                    // extra-line flag set.
                                    bool addLine = false;
                                    if (j2 > 0)
                                        addLine = true;
                                    TextLable tl = new TextLable(cs[i + total], addLine, type);
                                    tl.Sign = new Tuple<int, int>(1, i);
                                    (Shapes[j2] as SteelShape).mVertexs[i].length = tl;
                                }
                                else
                                {
                                    TextLable tl = new TextLable("节" + i.ToString(), default(PointF), 0, 1, new Tuple<int, int>(1, i));
                                    (Shapes[j2] as SteelShape).mVertexs[i].length = tl;
                                }
                            }
                            // The offset advances by the segment count of the plate.
                            total += (Shapes[j2] as SteelShape).mVertexs.Length - 1;
                        }
                    }
                    #endregion
                    #region 端部与角度
                    else if (shapes[i2].StartsWith("5"))
                    {
                        // Section "5": the end types are negated on the way in. The first entry
                        // belongs to the first plate's start and the last entry to the last
                        // plate's end.
                        string c = shapes[i2].Substring(1);
                        string[] cs = c.Split(new char[] { ',' });
                        (Shapes[0] as SteelShape).mStartType = (sbyte)(-1 * SteelShape.getDuanbuType(cs[0], ref (Shapes[0] as SteelShape).StartCD));
                        (Shapes[Shapes.Count - 1] as SteelShape).mEndType = (sbyte)(-1 * SteelShape.getDuanbuType(cs[cs.Length - 1], ref (Shapes[Shapes.Count - 1] as SteelShape).EndCD));
                        // Because the offset advances by segments while vertices are indexed by
                        // position, the last vertex of one plate and the first vertex of the next
                        // read the same entry.
                        int total = 0;
                        for (int j2 = 0; j2 < Shapes.Count; j2++)
                        {
                            for (int i = 0; i < (Shapes[j2] as SteelShape).mVertexs.Length; i++)
                            {
                                if (i == 0)
                                {
                                    // At the start of each later plate, the first joint on the
                                    // previous plate's last vertex is renamed END.
                                    if (j2 > 0)
                                    {
                                        SteelShape s1 = (Shapes[j2 - 1] as SteelShape);
                                        s1.mVertexs[s1.mVertexs.Length - 1].JieTous[0].Type = "END";
                                    }

                                    // getType adds a real joint when the entry names one.
                                    // Otherwise a plain LX 0 joint keeps JieTous[0] filled.
                                    if (!getType((Shapes[j2] as SteelShape).mVertexs[i].JieTous, cs[i + total]))
                                    {
                                        Joint jt = new Joint();
                                        jt.LX = 0;
                                        (Shapes[j2] as SteelShape).mVertexs[i].JieTous.Add(jt);
                                    }
                                }
                                else
                                {
                                    if (cs.Length > (i + total))
                                    {
                                        if (!getType((Shapes[j2] as SteelShape).mVertexs[i].JieTous, cs[i + total]))
                                        {
                                            // If the entry is not a joint, the marker characters ˷
                                            // and ˹ set AngState 5 and 6 and are stripped before
                                            // the number is read.
                                            if (cs[i + total].Contains("˷"))
                                            {
                                                (Shapes[j2] as SteelShape).mVertexs[i].AngState = 5;
                                                cs[i + total] = cs[i + total].Replace("˷", "");
                                            }
                                            else if (cs[i + total].Contains("˹"))
                                            {
                                                (Shapes[j2] as SteelShape).mVertexs[i].AngState = 6;
                                                cs[i + total] = cs[i + total].Replace("˹", "");
                                            }
                                            // A plain signed integer becomes the angle. An integer
                                            // followed by 'x' also becomes the angle; anything
                                            // else sets the angle to 0.
                                            if (System.Text.RegularExpressions.Regex.IsMatch(cs[i + total], @"^[\-0-9]+$"))
                                                (Shapes[j2] as SteelShape).mVertexs[i].Angle = int.Parse(cs[i + total]);
                                            else if (System.Text.RegularExpressions.Regex.IsMatch(cs[i + total], @"^[\-0-9]+x$"))
                                            {
                                                (Shapes[j2] as SteelShape).mVertexs[i].Angle = int.Parse(cs[i + total].Substring(0, cs[i + total].Length - 1));
                                                // The 'x' form sets line type 7 on the start segment
                                                // when it is entry 1, or on the last plate's end
                                                // segment when it is the second-last entry. "-45x"
                                                // at entry 1 gives Angle -45 and mSLineType 7.
                                                if (i + total == 1)
                                                    (Shapes[j2] as SteelShape).mSLineType = 7;
                                                else if (i + total == cs.Length - 2)
                                                    (Shapes[Shapes.Count - 1] as SteelShape).mELineType = 7;
                                            }
                                            else
                                                (Shapes[j2] as SteelShape).mVertexs[i].Angle = 0;
                                        }
                                    }
                                }
                            }
                            // Advances by segments, so entries are shared at plate junctions as
                            // described above.
                            total += (Shapes[j2] as SteelShape).mVertexs.Length - 1;
                        }
                    }
                    #endregion
                    #region 圆弧
                    else if (shapes[i2].StartsWith("7"))
                    {
                        // Section "7": bulges in radians per segment, stored as whole degrees.
                        // Empty entries are skipped.
                        string c = shapes[i2].Substring(1);
                        string[] cs = c.Split(new char[] { ',' });
                        int total = 0;
                        for (int j2 = 0; j2 < Shapes.Count; j2++)
                        {
                            for (int i = 0; i < (Shapes[j2] as SteelShape).mVertexs.Length - 1; i++)
                            {
                                if (cs.Length > (i + total))
                                {
                                    if (cs[i + total] != "")
                                    {
                                        (Shapes[j2] as SteelShape).mVertexs[i].Bulge = (int)(float.Parse(cs[i + total]) * 180f / Math.PI);
                                    }
                                }
                            }
                            total += (Shapes[j2] as SteelShape).mVertexs.Length - 1;
                        }

                    }
                    #endregion
                    #region 长度标识
                    else if (shapes[i2].StartsWith("8"))//标识
                    {
                        // Section "8" is only stored here and applied at the end.
                        string c = shapes[i2].Substring(1);
                        marks = c.Split(new char[] { ',' });
                    }
                    #endregion
                    #region 曲线
                    else if (shapes[i2].StartsWith("3"))//曲线
                    {
                        // Section "3": each item is a polyline that PolygonLine.create1 parses
                        // from its own text.
                        string[] cs = shapes[i2].Substring(1).Split(new char[] { ',' });
                        for (int j2 = 0; j2 < cs.Length; j2++)
                        {
                            PolygonLine p = new PolygonLine();
                            p.create1(cs[j2]);
                            Shapes.Add(p);

                        }
                    }
                    #endregion
                    #region 圆
                    else if (shapes[i2].StartsWith("9"))//圆
                    {
                        // Circle items with a centre and two int sizes.
                        string c = shapes[i2].Substring(1);
                        string[] cs = c.Split(new char[] { ',' });
                        for (int j2 = 0; j2 < cs.Length; j2++)
                        {
                            string[] q = cs[j2].Split(new char[] { ' ' });
                            CircleShape circle = new CircleShape(new PointF(float.Parse(q[0]), float.Parse(q[1])), int.Parse(q[2]), int.Parse(q[3]));
                            Shapes.Add(circle);
                        }

                    }
                    #endregion
                    #region 文字块
                    else if (shapes[i2].StartsWith("6"))
                    {
                        // Section "6": data text items that DataTextShape.ReadStrData parses from
                        // their space-separated fields.
                        string[] cs = shapes[i2].Substring(1).Split(new char[] { ',' });
                        for (int j2 = 0; j2 < cs.Length; j2++)
                        {
                            DataTextShape shape = new DataTextShape();
                            shape.ReadStrData(cs[j2].Split(new char[] { ' ' }));
                            Shapes.Add(shape);
                        }

                    }
                    #endregion
                    #region 长度标注
                    else if (shapes[i2].StartsWith("2"))
                    {
                        string[] cs = shapes[i2].Substring(1).Split(new char[] { ',' });
                        for (int j2 = 0; j2 < cs.Length; j2++)
                        {
                            LengthLable l = new LengthLable();
                            l.ReadStrData(cs[j2].Split(new char[] { ' ' }));
                            Shapes.Add(l);
                        }

                    }
                    #endregion
                    #region 说明
                    else if (shapes[i2].StartsWith("4"))//说明
                    {
                        // Section "4" holds the description text.
                        Shuoming = shapes[i2].Substring(1);
                    }
                    #endregion

                    #region 公式
                    else if (shapes[i2].StartsWith("9"))//公式
                    {
                        Formula = shapes[i2].Substring(1);
                    }
                    #endregion
                }

                #region 处理间隙节头点
                // Joint merge as in read6G_V1. If the previous vertex has no joints, a plain LX 0
                // joint is added first, so the moved joint does not land at index 0, the slot
                // other methods treat as the vertex's own joint.
                for (int i2 = 0; i2 < Shapes.GetSteels().Count; i2++)
                {
                    int i1 = 0;
                    while (i1 < Shapes.GetSteels()[i2].mVertexs.Length)
                    {
                        if (i1 == 0 || i1 == (Shapes[i2] as SteelShape).mVertexs.Length - 1) { }
                        else
                        {
                            if ((Shapes[i2] as SteelShape).mVertexs[i1].JieTous.Count == 1)
                            {
                                if ((Shapes[i2] as SteelShape).mVertexs[i1].JieTous[0].LX == 1)
                                {
                                    (Shapes[i2] as SteelShape).mVertexs[i1].JieTous[0].length = (Shapes[i2] as SteelShape).mVertexs[i1].length;
                                    // When the previous vertex already has joints, the moved joint
                                    // is simply appended.
                                    if ((Shapes[i2] as SteelShape).mVertexs[i1 - 1].JieTous.Count > 0)
                                        (Shapes[i2] as SteelShape).mVertexs[i1 - 1].JieTous.Add((Shapes[i2] as SteelShape).mVertexs[i1].JieTous[0]);
                                    else
                                    {
                                        (Shapes[i2] as SteelShape).mVertexs[i1 - 1].JieTous.Add(new Joint() { LX = 0 });
                                        (Shapes[i2] as SteelShape).mVertexs[i1 - 1].JieTous.Add((Shapes[i2] as SteelShape).mVertexs[i1].JieTous[0]);
                                        // When the placeholder joint is added, a nonzero bulge of
                                        // the removed vertex is moved to the previous vertex, so
                                        // the arc stays on the merged segment.
                                        if ((Shapes[i2] as SteelShape).mVertexs[i1].Bulge != 0)
                                            (Shapes[i2] as SteelShape).mVertexs[i1 - 1].Bulge = (Shapes[i2] as SteelShape).mVertexs[i1].Bulge;
                                    }
                                    List<Vertex> td = (Shapes[i2] as SteelShape).mVertexs.ToList();
                                    td.RemoveAt(i1);
                                    (Shapes[i2] as SteelShape).mVertexs = td.ToArray();
                                    // Re-examines the vertex that shifted into the removed slot.
                                    i1--;
                                }
                            }
                        }
                        i1++;
                    }
                }
                #endregion
                #region 设置数标
                // Marks are applied per segment across plates. A nonzero entry n sets the length
                // label's Mark to (1, n-1), so "3" gives (1, 2). writeStrData writes Item2 + 1
                // back.
                if (marks != null)
                {
                    int total = 0;
                    //计算点的数目
                    for (int j2 = 0; j2 < Shapes.GetSteels().Count; j2++)
                    {
                        for (int i = 0; i < Shapes.GetSteels()[j2].mVertexs.Length - 1; i++)
                        {
                            if (marks.Length > i + total)
                            {
                                // "0" means no mark, and the label is left unchanged.
                                if (marks[i + total] != "0")
                                {
                                    TextLable tl = (Shapes[j2] as SteelShape).mVertexs[i].length;
                                    tl.Mark = new Tuple<int, int>(1, int.Parse(marks[i + total]) - 1);
                                    (Shapes[j2] as SteelShape).mVertexs[i].length = tl;
                                }
                            }
                        }
                        total += (Shapes[j2] as SteelShape).mVertexs.Length - 1;
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// 设置节头
        /// </summary>
        /// <param name="JieTous"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        private bool getType(List<Joint> JieTous, string a)
        {
            // Takes the first run of characters that are not digits, '^' or '-'. A pure number
            // such as "-45" gives an empty run, which is not an enum name, so the method returns
            // false and the caller treats the entry as an angle.
            if (Enum.IsDefined(typeof(JtType), System.Text.RegularExpressions.Regex.Match(a, @"[^0-9^-]+").Value))
            {
                Joint jt = new Joint(1, System.Text.RegularExpressions.Regex.Match(a, @"[^0-9^-]+").Value, true);
                // Digits just before "ension" become the joint diameter.
                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^.*[0-9]ension.*$"))
                    jt.Diameter = int.Parse(System.Text.RegularExpressions.Regex.Match(a, @"^.*?([0-9]+)ension.*$").Groups[1].Value);
                // Digits just before "q" become the joint length.
                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^.*[0-9]q.*$"))
                    jt.CD = int.Parse(System.Text.RegularExpressions.Regex.Match(a, @"^.*?([0-9]+)q.*$").Groups[1].Value);
                // The joint is real (LX 1) and drawn, and it is appended after any joints already
                // on the vertex.
                JieTous.Add(jt);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 返回保存数据
        /// </summary>
        /// <returns></returns>
        private FStream writeData()
        {
            // Builds the version-8 binary form that readData8V3 reads back.
            FStream fs = new FStream();
            // Version byte 8 makes the reader take the UTF-8 branch for the three strings.
            fs.WriteByte(8);
            fs.WriteText(Formula, Encoding.UTF8);
            fs.WriteText(Bianhao, Encoding.UTF8);
            fs.WriteText(Shuoming, Encoding.UTF8);
            // Heights are recomputed when saving instead of copying the stored fields. GetJTHeight
            // may also fill mRect.
            fs.WriteInt32(GetJTHeight());
            fs.WriteInt32(GetTextHeight());
            // The count covers every entry of Shapes, and each recognised shape writes its own
            // type code and data.
            fs.WriteInt32(Shapes.Count);
            foreach (IShape isq in Shapes)
            {
                if (isq is SteelShape)
                {
                    ((SteelShape)isq).WriteShape(fs);
                }
                else if (isq is TextShape)
                {
                    ((TextShape)isq).WriteShape(fs);
                }
                else if (isq is DataTextShape)
                {
                    ((DataTextShape)isq).WriteShape(fs);
                }
                else if (isq is ArcShape)
                {
                    ((ArcShape)isq).WriteShape(fs);
                }
                else if (isq is RectShape)
                {
                    // Rectangles are written here: type code 2, an int 0, then the min and max
                    // corners.
                    fs.WriteInt32(2);
                    fs.WriteInt32(0);
                    RectShape re = (RectShape)isq;
                    fs.WriteInt32(re.MinPt.X);
                    fs.WriteInt32(re.MinPt.Y);
                    fs.WriteInt32(re.MaxPt.X);
                    fs.WriteInt32(re.MaxPt.Y);
                }
                else if (isq is LineShape)
                {
                    ((LineShape)isq).WriteShape(fs);
                }
                else if (isq is CircleShape)
                {
                    ((CircleShape)isq).WriteShape(fs);
                }
                else if (isq is PolygonLine)
                {
                    ((PolygonLine)isq).WriteShape(fs);
                }
                else if (isq is LengthLable)
                {
                    ((LengthLable)isq).WriteData(fs);
                }
            }
            // CenterX is written last as the optional trailer that readData8V3 checks for.
            fs.WriteBool(CenterX);
            return fs;
        }
        /// <summary>
        /// 返回字符串(除末尾段,其他段以"/"结束)
        /// </summary>
        /// <returns></returns>
        private string writeStrData()
        {
            // Builds the text form. The header is "6G1" when the first shape is a plate and "6G2"
            // otherwise. Each kind of data collects into its own list, and the lists become
            // '/'-separated sections at the end.
            string binaryformatterstring = "";
            if (Shapes != null && Shapes.Count > 0 && Shapes[0] is SteelShape)
                binaryformatterstring += "6G1";
            else
                binaryformatterstring += "6G2";

            // pointliststr holds plate coordinates and pointliststr1 holds polylines and lines.
            // Both are written as space-joined ints.
            List<List<int>> pointliststr = new List<List<int>>();
            List<List<int>> pointliststr1 = new List<List<int>>();
            List<string[]> textliststring = new List<string[]>();
            List<string> duanbuliststring = new List<string>();
            List<string> jiaoxianstring = new List<string>();
            List<string> markliststring = new List<string>();

            List<string[]> circleliststring = new List<string[]>();
            List<string[]> textstrliststring1 = new List<string[]>();
            List<string[]> lengthLableargs = new List<string[]>();
            List<string> fjx = new List<string>();
            short oldversion = 0;
            // Shapes are visited in list order, so several plates are written as one chain.
            foreach (IShape ishape in Shapes)
            {
                if (ishape is SteelShape)
                {
                    int xc = 0;
                    int yc = 0;
                    // For each plate after the first, the previous plate's last pair is removed,
                    // because it duplicates this plate's start. Its X minus 10 becomes xc, and yc
                    // is 45. This undoes the reader's shift: a previous last X of 300 gives xc
                    // 290, so a stored X of 10 is written as 300.
                    if (pointliststr.Count != 0)
                    {
                        xc = pointliststr[pointliststr.Count - 1][pointliststr[pointliststr.Count - 1].Count - 2] - 10;
                        yc = 45;
                        pointliststr[pointliststr.Count - 1].RemoveAt(pointliststr[pointliststr.Count - 1].Count - 1);
                        pointliststr[pointliststr.Count - 1].RemoveAt(pointliststr[pointliststr.Count - 1].Count - 1);
                    }
                    // The junction also drops the previous plate's end record, so only one record
                    // remains where the plates meet.
                    if (duanbuliststring.Count > 0)
                    {
                        duanbuliststring.RemoveAt(duanbuliststring.Count - 1);
                    }
                    List<int> pointlist = new List<int>();
                    SteelShape shape = ishape as SteelShape;
                    // resetFX appends bend-direction entries for this plate to fjx.
                    // refreshTextPoint updates label positions before they are written.
                    resetFX(shape, ref fjx);
                    shape.refreshTextPoint();
                    // Style code as read back by the parsers: width 1 gives 1, thicker gives 2,
                    // and dashed adds 2, so a thick dashed plate gives 4.
                    int linewidth = 0;
                    if (shape.LineWidth == 1)
                    {
                        linewidth |= 1;
                    }
                    else
                    {
                        linewidth |= 2;
                    }
                    if (shape.LineType == DashStyle.Dash)
                    {
                        linewidth += 2;
                    }
                    pointlist.Add(linewidth);
                    // Each vertex writes its X and Y with the junction offsets applied.
                    for (int i = 0; i < shape.mVertexs.Length; i++)
                    {
                        pointlist.Add(shape.mVertexs[i].X + xc);
                        pointlist.Add(shape.mVertexs[i].Y - yc);
                        if (i != shape.mVertexs.Length - 1)
                        {
                            // Segment labels are written as text, X and Y (position plus offset,
                            // truncated), angle (or "1" when not rotated) and alignment.
                            if (shape.mVertexs[i].length.Text != null && shape.mVertexs[i].length.Text != "")
                            {
                                string[] textstr = new string[5];
                                textstr[0] = shape.mVertexs[i].length.Text;
                                textstr[1] = ((int)(shape.mVertexs[i].length.Point.X + shape.mVertexs[i].length.dPoint.X)).ToString();
                                textstr[2] = ((int)(shape.mVertexs[i].length.Point.Y + shape.mVertexs[i].length.dPoint.Y)).ToString();
                                // Only rotated labels carry their angle.
                                if (shape.mVertexs[i].length.Rotate)
                                {
                                    textstr[3] = shape.mVertexs[i].length.Angle.ToString();
                                }
                                else
                                    textstr[3] = "1";
                                textstr[4] = shape.mVertexs[i].length.Alignment.ToString();
                                textliststring.Add(textstr);
                            }
                        }
                        // The first and last vertices write an end record: the joint text from
                        // getDuanBuArray when the first joint is real, otherwise the plate's end
                        // type and length from SteelShape.getDuanbuType.
                        if (i == 0)
                        {
                            if (shape.mVertexs[i].JieTous.Count > 0)
                            {
                                if (shape.mVertexs[i].JieTous[0].LX == 1)
                                {
                                    duanbuliststring.Add(getDuanBuArray(shape.mVertexs[i].JieTous[0]));
                                }
                                else
                                {
                                    duanbuliststring.Add(SteelShape.getDuanbuType(shape.mStartType, shape.StartCD));
                                }
                            }
                            else
                            {
                                duanbuliststring.Add(SteelShape.getDuanbuType(shape.mStartType, shape.StartCD));
                            }
                        }
                        else if (i == shape.mVertexs.Length - 1)
                        {
                            if (shape.mVertexs[i].JieTous.Count > 0)
                            {
                                if (shape.mVertexs[i].JieTous[0].LX == 1)
                                {
                                    duanbuliststring.Add(getDuanBuArray(shape.mVertexs[i].JieTous[0]));
                                }
                                else
                                {
                                    duanbuliststring.Add(SteelShape.getDuanbuType(shape.mEndType, shape.EndCD));
                                }
                            }
                            else
                            {
                                duanbuliststring.Add(SteelShape.getDuanbuType(shape.mEndType, shape.EndCD));
                            }
                        }
                        else if (i != 0)
                        {
                            // Interior vertices write their angle. With line type 7, the start
                            // segment gets ˷ or ˹ and the end segment gets x or z, chosen by the
                            // sign of the cross product of the two unit directions. Directions
                            // (1,0) then (0,1) give +1, the second suffix.
                            if (i == 1)
                            {
                                if (shape.mSLineType == 7)//两头直线
                                {
                                    Vector2d v1 = new Vector2d(shape.mVertexs[i].X - shape.mVertexs[i - 1].X, shape.mVertexs[i].Y - shape.mVertexs[i - 1].Y).Normal();
                                    Vector2d v2 = new Vector2d(shape.mVertexs[i + 1].X - shape.mVertexs[i].X, shape.mVertexs[i + 1].Y - shape.mVertexs[i].Y).Normal();
                                    if ((v1.X * v2.Y - v2.X * v1.Y) < 0)
                                    {
                                        duanbuliststring.Add(shape.mVertexs[i].Angle.ToString() + "˷");
                                    }
                                    else
                                    {
                                        duanbuliststring.Add(shape.mVertexs[i].Angle.ToString() + "˹");
                                    }
                                }
                                else
                                    duanbuliststring.Add(shape.mVertexs[i].Angle.ToString());
                            }
                            else if (i == shape.mVertexs.Length - 2)
                            {
                                if (shape.mELineType == 7)
                                {
                                    Vector2d v1 = new Vector2d(shape.mVertexs[i].X - shape.mVertexs[i - 1].X, shape.mVertexs[i].Y - shape.mVertexs[i - 1].Y).Normal();
                                    Vector2d v2 = new Vector2d(shape.mVertexs[i + 1].X - shape.mVertexs[i].X, shape.mVertexs[i + 1].Y - shape.mVertexs[i].Y).Normal();
                                    if ((v1.X * v2.Y - v2.X * v1.Y) < 0)
                                    {
                                        duanbuliststring.Add(shape.mVertexs[i].Angle.ToString() + "x");
                                    }
                                    else
                                    {
                                        duanbuliststring.Add(shape.mVertexs[i].Angle.ToString() + "z");
                                    }
                                }
                                else
                                    duanbuliststring.Add(shape.mVertexs[i].Angle.ToString());
                            }
                            else
                            {
                                duanbuliststring.Add(shape.mVertexs[i].Angle.ToString());
                            }
                            // AngState 5 and 6 append the same markers that readTHV1 strips when
                            // reading.
                            if (shape.mVertexs[i].AngState == 5)
                            {
                                duanbuliststring[duanbuliststring.Count - 1] += "˷";
                            }
                            else if (shape.mVertexs[i].AngState == 6)
                            {
                                duanbuliststring[duanbuliststring.Count - 1] += "˹";
                            }
                        }
                        // Bulges are written in radians rounded to two places: 90 degrees gives
                        // 1.57. Straight vertices write "0".
                        if (shape.mVertexs[i].Bulge != 0)
                        {
                            jiaoxianstring.Add(Math.Round(shape.mVertexs[i].Bulge * Math.PI / 180, 2).ToString());
                        }
                        else
                        {
                            jiaoxianstring.Add("0");
                        }
                        // Extra real joints on a vertex other than the last add their point, their
                        // length label, their end record and a "0" bulge. This keeps the
                        // coordinate, end and bulge lists in step with the extra points.
                        if (shape.mVertexs[i].JieTousCount > 0 && i < shape.mVertexs.Length - 1)
                        {
                            for (int j = 0; j < shape.mVertexs[i].JieTous.Count; j++)
                            {
                                if (shape.mVertexs[i].JieTous[j].LX == 1)
                                {
                                    if (i != 0 || j != 0)
                                    {
                                        pointlist.Add((int)shape.mVertexs[i].JieTous[j].Point.X + xc);
                                        pointlist.Add((int)shape.mVertexs[i].JieTous[j].Point.Y - yc);
                                    }
                                    if (shape.mVertexs[i].JieTous[j].length.Text != null && shape.mVertexs[i].JieTous[j].length.Text != "")
                                    {
                                        string[] textstr = new string[5];
                                        textstr[0] = shape.mVertexs[i].JieTous[j].length.Text;
                                        textstr[1] = ((int)(shape.mVertexs[i].JieTous[j].length.dPoint.X + shape.mVertexs[i].JieTous[j].length.Point.X + xc)).ToString();
                                        textstr[2] = ((int)(shape.mVertexs[i].JieTous[j].length.dPoint.Y + shape.mVertexs[i].JieTous[j].length.Point.Y - yc)).ToString();
                                        if (shape.mVertexs[i].length.Rotate)
                                        {
                                            textstr[3] = shape.mVertexs[i].JieTous[j].length.Angle.ToString();
                                        }
                                        else
                                            textstr[3] = "1";
                                        textstr[4] = shape.mVertexs[i].JieTous[j].length.Alignment.ToString();
                                        if (i != 0 || j != 0)
                                            textliststring.Add(textstr);
                                    }
                                    // The first joint of the first vertex and the first joint of
                                    // the last vertex already wrote their record above.
                                    if (!(i == 0 && j == 0) && !(i == shape.mVertexs.Length - 1 && j == 0))
                                        duanbuliststring.Add(getDuanBuArray(shape.mVertexs[i].JieTous[j]));
                                    // A zero bulge is added for the joint point, since it splits a
                                    // straight segment.
                                    jiaoxianstring.Add("0");
                                }
                            }
                        }
                        // One mark per segment: "0" when there is no Mark, otherwise Item2 + 1.
                        if (i < shape.mVertexs.Length - 1)
                        {
                            if (shape.mVertexs[i].length.Mark == null)
                                markliststring.Add("0");
                            else
                            {
                                markliststring.Add((shape.mVertexs[i].length.Mark.Item2 + 1).ToString());
                            }
                        }
                    }

                    pointliststr.Add(pointlist);
                }
                else if (ishape is CircleShape)
                {
                    // Circles are written as centre X, centre Y, width and height.
                    CircleShape circle = ishape as CircleShape;
                    string[] ss = new string[4];
                    ss[0] = circle.Point.X.ToString();
                    ss[1] = circle.Point.Y.ToString();
                    ss[2] = circle.Width.ToString();
                    ss[3] = circle.Height.ToString();
                    circleliststring.Add(ss);
                }
                else if (ishape is DataTextShape)
                {
                    // Data text is written as text, X, Y and alignment.
                    DataTextShape d = ishape as DataTextShape;
                    string[] strs = new string[4];
                    strs[0] = d.Text.Text;
                    strs[1] = ((int)d.Text.Point.X).ToString();
                    strs[2] = ((int)d.Text.Point.Y).ToString();
                    strs[3] = d.Text.Alignment.ToString();
                    textstrliststring1.Add(strs);
                }
                else if (ishape is TextShape)
                {
                    TextShape d = ishape as TextShape;
                    // Plain text with empty content is not written.
                    if (d.Text.Text == "")
                    {
                        continue;
                    }
                    string[] strs = new string[3];
                    strs[0] = d.Text.Text;
                    strs[1] = ((int)d.Text.Point.X).ToString();
                    strs[2] = ((int)d.Text.Point.Y).ToString();
                    textstrliststring1.Add(strs);
                }
                else if (ishape is PolygonLine)
                {
                    // Polylines are written as style code, closed flag (1 or 0), then X, Y and
                    // bulge for each vertex.
                    List<int> pointlist = new List<int>();
                    PolygonLine poly = ishape as PolygonLine;
                    int linewidth = 0;
                    if (poly.LineWidth == 1)
                    {
                        linewidth |= 1;
                    }
                    else
                    {
                        linewidth |= 2;
                    }
                    if (poly.LineType == DashStyle.Dash)
                    {
                        linewidth += 2;
                    }
                    pointlist.Add(linewidth);
                    // The closed flag goes through oldversion before being added.
                    oldversion = Convert.ToInt16(poly.Close);
                    pointlist.Add(oldversion);
                    for (int i = 0; i < poly.mVertexs.Length; i++)
                    {
                        pointlist.Add((int)poly.mVertexs[i].X);
                        pointlist.Add((int)poly.mVertexs[i].Y);
                        pointlist.Add((int)poly.mVertexs[i].Bulge);
                    }
                    pointliststr1.Add(pointlist);
                }
                else if (ishape is LineShape)
                {
                    // Lines use the polyline layout, with closed 0 and bulge 0 for every point, so
                    // they land in the same section.
                    List<int> pointlist = new List<int>();
                    LineShape line = ishape as LineShape;
                    int linewidth = 0;
                    if (line.LineWidth == 1)
                    {
                        linewidth |= 1;
                    }
                    else
                    {
                        linewidth |= 2;
                    }
                    if (line.LineType == DashStyle.Dash)
                    {
                        linewidth += 2;
                    }
                    pointlist.Add(linewidth);
                    // Lines are written as open.
                    oldversion = Convert.ToInt16(false);
                    pointlist.Add(oldversion);
                    for (int i = 0; i < line.points.Count; i++)
                    {
                        pointlist.Add(line.points[i].X);
                        pointlist.Add(line.points[i].Y);
                        pointlist.Add(0);
                    }
                    pointliststr1.Add(pointlist);
                }
                else if (ishape is LengthLable)
                {
                    // Length labels supply their own field array.
                    lengthLableargs.Add((ishape as LengthLable).WriteStrData());
                }
            }
            #region 转化字符串
            // Sections are appended in this order: plates, labels, end records, bend directions,
            // bulges, marks, polylines, circles, text, length labels, formula and description.
            if (pointliststr.Count > 0)
            {
                binaryformatterstring += "/1";
                for (int i = 0; i < pointliststr.Count; i++)
                {
                    string v1 = string.Join(" ", pointliststr[i].ToArray());
                    binaryformatterstring += v1 + ",";
                }
                // Each item ended with a comma, and the last one is removed.
                binaryformatterstring = binaryformatterstring.Substring(0, binaryformatterstring.Length - 1);
            }
            if (textliststring.Count > 0)
            {
                binaryformatterstring += "/4";
                for (int i = 0; i < textliststring.Count; i++)
                {
                    string v1 = string.Join(" ", textliststring[i].ToArray());
                    binaryformatterstring += v1 + ",";
                }
                binaryformatterstring = binaryformatterstring.Substring(0, binaryformatterstring.Length - 1);
            }
            if (duanbuliststring.Count > 0)
            {
                binaryformatterstring += "/5";
                for (int i = 0; i < duanbuliststring.Count; i++)
                {
                    binaryformatterstring += duanbuliststring[i] + ",";
                }
                binaryformatterstring = binaryformatterstring.Substring(0, binaryformatterstring.Length - 1);
            }
            if (fjx.Count > 0)
            {
                binaryformatterstring += "/7";
                for (int i = 0; i < fjx.Count; i++)
                {
                    binaryformatterstring += fjx[i] + ",";
                }
                binaryformatterstring = binaryformatterstring.Substring(0, binaryformatterstring.Length - 1);
            }
            // Bulges are written only when at least one is not "0".
            if (jiaoxianstring.Count > 0 && jiaoxianstring.Any(q => q != ""))
            {
                if (!jiaoxianstring.All(q => q == "0"))
                {
                    binaryformatterstring += "/3";
                    for (int i = 0; i < jiaoxianstring.Count; i++)
                    {
                        binaryformatterstring += jiaoxianstring[i] + ",";
                    }
                    binaryformatterstring = binaryformatterstring.Substring(0, binaryformatterstring.Length - 1);
                }
            }
            // Marks are written only when at least one segment has one.
            if (markliststring.Count > 0 && markliststring.Any(q => q != ""))
            {
                if (!markliststring.All(q => q == "0"))
                {
                    binaryformatterstring += "/8";
                    for (int i = 0; i < markliststring.Count; i++)
                    {
                        binaryformatterstring += markliststring[i] + ",";
                    }
                    binaryformatterstring = binaryformatterstring.Substring(0, binaryformatterstring.Length - 1);
                }
            }
            if (pointliststr1.Count > 0)
            {
                binaryformatterstring += "/3";
                for (int i = 0; i < pointliststr1.Count; i++)
                {
                    string v1 = string.Join(" ", pointliststr1[i].ToArray());
                    binaryformatterstring += v1 + ",";
                }
                binaryformatterstring = binaryformatterstring.Substring(0, binaryformatterstring.Length - 1);
            }
            if (circleliststring.Count > 0)
            {
                binaryformatterstring += "/9";
                for (int i = 0; i < circleliststring.Count; i++)
                {
                    string v1 = string.Join(" ", circleliststring[i].ToArray());
                    binaryformatterstring += v1 + ",";
                }
                binaryformatterstring = binaryformatterstring.Substring(0, binaryformatterstring.Length - 1);
            }
            if (textstrliststring1.Count > 0)
            {
                binaryformatterstring += "/2";
                for (int i = 0; i < textstrliststring1.Count; i++)
                {
                    string v1 = string.Join(" ", textstrliststring1[i].ToArray());
                    binaryformatterstring += v1 + ",";
                }
                binaryformatterstring = binaryformatterstring.Substring(0, binaryformatterstring.Length - 1);
            }
            if (lengthLableargs.Count > 0)
            {
                binaryformatterstring += "/8";
                for (int i = 0; i < lengthLableargs.Count; i++)
                {
                    string v1 = string.Join(" ", lengthLableargs[i].ToArray());
                    binaryformatterstring += v1 + ",";
                }
                binaryformatterstring = binaryformatterstring.Substring(0, binaryformatterstring.Length - 1);
            }
            // The formula and description follow as raw text, so a '/' inside them would start a
            // new section when read back.
            if (Formula != "")
            {
                binaryformatterstring += "/9" + Formula;
            }
            if (Shuoming != "")
            {
                binaryformatterstring += "/4" + Shuoming;
            }
            #endregion
            return binaryformatterstring;
        }
        /// <summary>
        /// 重新设置forward
        /// </summary>
        /// <param name="s">钢板</param>
        /// <param name="forwards">forwards</param>
        private void resetFX(SteelShape s, ref List<string> forwards)
        {
            // Adds a bend-direction entry for interior vertices that are on straight segments (no
            // bulge here or on the previous vertex) and have AngState 1 to 4. Other states are
            // skipped.
            for (int i = 1; i < s.mVertexs.Length - 1; i++)
            {
                // A bulge on either side of the vertex means an arc, which gets no entry.
                if (s.mVertexs[i].Bulge != 0 || s.mVertexs[i - 1].Bulge != 0)
                    continue;
                // State 0 means the angle was measured, and states 5 and 6 use markers instead.
                if (s.mVertexs[i].AngState == 0 || s.mVertexs[i].AngState > 4)
                    continue;
                // The entry starts with the absolute angle, or 180 minus it for states 3 and 4,
                // followed by fixed marker text. An angle of -60 in state 3 gives 120.
                string fx = Math.Abs(s.mVertexs[i].Angle) + "변";
                if (s.mVertexs[i].AngState > 2) fx = (180 - Math.Abs(s.mVertexs[i].Angle)) + "변";
                Vertex v = s.mVertexs[i];
                Vertex v1 = s.mVertexs[i - 1];
                Vertex v2 = s.mVertexs[i + 1];
                // Incoming and outgoing segment vectors, with their angles from Atan2.
                Point p1 = new Point(v.X - v1.X, v.Y - v1.Y);
                Point p2 = new Point(v2.X - v.X, v2.Y - v.Y);
                float a1 = (float)Math.Atan2(p1.Y, p1.X);
                float a2 = (float)Math.Atan2(p2.Y, p2.X);
                //换为角度
                int aa1 = (int)((double)a1 / Math.PI * 180);
                int aa2 = (int)((double)a2 / Math.PI * 180);
                float xx1 = p1.X, yy1 = p1.Y, xx2 = p2.X, yy2 = p2.Y;
                DrawingHelper.Normalize(ref xx1, ref yy1);
                DrawingHelper.Normalize(ref xx2, ref yy2);
                // dir is the turn size given the sign of the cross product of the unit directions.
                // Directions (1,0) then (0,1) give a positive cross product.
                int an = Math.Abs(aa2 - aa1);
                if (an > 180)
                    an = 360 - an;
                int dir = an;
                if ((xx1 * yy2 - yy1 * xx2) < 0)
                    dir = -dir;
                an = v.Angle;
                if (Math.Abs(an % 5) > 2)
                    an = an / 5 * 5 + 5 * (an / Math.Abs(an));
                else
                    an = an / 5 * 5;
                int direc = aa1;
                float xx = p1.X, yy = p1.Y;
                DrawingHelper.Normalize(ref xx, ref yy);
                float xx3 = p2.X, yy3 = p2.Y;
                DrawingHelper.Normalize(ref xx3, ref yy3);
                // Each state builds a helper point from points 5 units along the incoming and
                // outgoing directions (signs differ by state). DrawingHelper.RotatePoint turns it
                // by the turn angle, and it is then pushed 8 units away from the vertex.
                if (s.mVertexs[i].AngState == 1)//下
                {
                    // In state 1, both helper points lie forward along their directions from the
                    // vertex.
                    PointF pp = new PointF(v.X + xx * 5, v.Y + yy * 5);
                    PointF pp1 = new PointF(v.X + xx3 * 5, v.Y + yy3 * 5);
                    // The rotation uses the turn angle a2 - a1 in radians.
                    PointF p3 = DrawingHelper.RotatePoint(pp.X, pp.Y, pp1.X, pp1.Y, a2 - a1);
                    PointF p4 = new PointF(p3.X - v.X, p3.Y - v.Y);
                    float xx0 = p4.X, yy0 = p4.Y;
                    // Unit direction from the vertex to the rotated point, used for the 8-unit
                    // push.
                    DrawingHelper.Normalize(ref xx0, ref yy0);
                    int po = 0;
                    // Small angles get an extra vertical shift on the text point: under 10 degrees
                    // -5 or 4, under 36 -4 or 2, under 50 -2 or 1. The sign of dir picks which
                    // value.
                    if (Math.Abs(s.mVertexs[i].Angle) < 10)
                        po = dir > 0 ? -5 : 4;
                    else if (Math.Abs(s.mVertexs[i].Angle) < 36)
                        po = dir > 0 ? -4 : 2;
                    else if (Math.Abs(s.mVertexs[i].Angle) < 50)
                        po = dir > 0 ? -2 : 1;
                    // Final text point, truncated to ints when written.
                    p3 = new PointF(p3.X + 8 * xx0, p3.Y + yy0 * 8 + po);
                    fx = fx + ((int)p3.X).ToString() + "," + ((int)p3.Y).ToString() + "縲・";
                    fx = fx + v.X + "," + v.Y + ",0," + (int)(v.X + xx * 8) + "," + (int)(v.Y + yy * 8);
                }
                else if (s.mVertexs[i].AngState == 2)//上
                {
                    // State 2 mirrors state 1 with both helper points backwards along their
                    // directions.
                    PointF pp = new PointF(v.X - xx * 5, v.Y - yy * 5);
                    PointF pp1 = new PointF(v.X - xx3 * 5, v.Y - yy3 * 5);
                    PointF p3 = DrawingHelper.RotatePoint(pp.X, pp.Y, pp1.X, pp1.Y, a2 - a1);
                    PointF p4 = new PointF(p3.X - v.X, p3.Y - v.Y);
                    float xx0 = p4.X, yy0 = p4.Y;
                    DrawingHelper.Normalize(ref xx0, ref yy0);
                    int po = 0;
                    if (Math.Abs(s.mVertexs[i].Angle) < 10)
                        po = dir > 0 ? -5 : 4;
                    else if (Math.Abs(s.mVertexs[i].Angle) < 36)
                        po = dir > 0 ? -4 : 2;
                    else if (Math.Abs(s.mVertexs[i].Angle) < 50)
                        po = dir > 0 ? -2 : 1;
                    p3 = new PointF(p3.X + 8 * xx0, p3.Y + yy0 * 8 + po);
                    fx = fx + ((int)p3.X).ToString() + "縲・" + ((int)p3.Y).ToString() + ",0,";
                    fx = fx + v.X + "," + v.Y + ",0," + (int)(v.X - xx3 * 8) + "," + (int)(v.Y - yy3 * 8);
                }
                else if (s.mVertexs[i].AngState == 3)//交叉下
                {
                    // States 3 and 4 mix the directions: one helper point goes forward and the
                    // other backward.
                    PointF pp = new PointF(v.X - xx * 5, v.Y - yy * 5);
                    PointF pp1 = new PointF(v.X + xx3 * 5, v.Y + yy3 * 5);
                    PointF p3 = DrawingHelper.RotatePoint(pp.X, pp.Y, pp1.X, pp1.Y, a2 - a1);
                    PointF p4 = new PointF(p3.X - v.X, p3.Y - v.Y);
                    float xx0 = p4.X, yy0 = p4.Y;
                    DrawingHelper.Normalize(ref xx0, ref yy0);
                    // The crossing states get no small-angle shift and write fewer coordinates.
                    p3 = new PointF(p3.X + 8 * xx0, p3.Y + yy0 * 8);
                    fx = fx + ((int)p3.X).ToString() + "縲・" + ((int)p3.Y).ToString();
                }
                else if (s.mVertexs[i].AngState == 4)//交叉上
                {
                    // State 4 uses the opposite mix to state 3 and writes extra points on both
                    // sides of the vertex.
                    PointF pp = new PointF(v.X + xx * 5, v.Y + yy * 5);
                    PointF pp1 = new PointF(v.X - xx3 * 5, v.Y - yy3 * 5);
                    PointF p3 = DrawingHelper.RotatePoint(pp.X, pp.Y, pp1.X, pp1.Y, a2 - a1);
                    PointF p4 = new PointF(p3.X - v.X, p3.Y - v.Y);
                    float xx0 = p4.X, yy0 = p4.Y;
                    DrawingHelper.Normalize(ref xx0, ref yy0);
                    p3 = new PointF(p3.X + 8 * xx0, p3.Y + yy0 * 8);
                    fx = fx + ((int)p3.X).ToString() + ",0," + ((int)p3.Y).ToString() + ",";
                    fx = fx + (int)(v.X + xx * 8) + "," + (int)(v.Y + yy * 8) + ",0," + v.X + "," + v.Y + "," + (int)(v.X - xx3 * 8) + "," + (int)(v.Y - yy3 * 8);
                }
                // One entry per qualifying vertex, appended across plates in order.
                forwards.Add(fx);
            }
        }
        private string getDuanBuArray(Joint arr)
        {
            // Builds joint text as diameter, type and length, each number only when positive.
            // Diameter 12, type "KK" and length 40 give "12KK40", which readDataV1 parses back
            // into the same three parts.
            string suffix = arr.Type;
            if (arr.Diameter > 0)
                suffix = arr.Diameter + suffix;
            if (arr.CD > 0)
                suffix = suffix + arr.CD;
            return suffix;
        }
        #endregion
        #region 绘制节头

        /// <summary>
        /// 绘制节头
        /// </summary>
        /// <param name="g"></param>
        public void DrawJT(Graphics g)
        {

            //节头高度小于10 不绘制
            if (this.Height < 10) return;
            // The graphics state is saved and the transform replaced, so the drawing is placed
            // from mX1 and mY1 whatever transform the caller had. The state is restored at the
            // end.
            GraphicsState s = g.Save();
            g.Transform = new Matrix();
            g.TranslateTransform(mX1, mY1);
            // Centre of the display area given by the width and height from ReadData or SetData.
            Point center = new Point(mWidth1 / 2, mHeight1 / 2);
            int minx = 1000;
            int maxx = -1000;
            int miny = 1000;
            int maxy = -1000;
            // Bounds are measured once and cached in mRect.
            if (this.mRect.IsEmpty)//得到最大 最小x，y的值
            {
                GetBounds(ref minx, ref maxx, ref miny, ref maxy, 1);
                this.mRect.X = minx;
                this.mRect.Y = miny;
                this.mRect.Height = maxy - miny;
                this.mRect.Width = maxx - minx;
            }
            else
                minx = (int)Math.Round(mRect.X);
            // miny, maxx and maxy are read back from mRect on both paths. After a fresh
            // measurement it holds the same ints, so both paths give the same numbers.
            miny = (int)Math.Round(mRect.Y);
            maxx = (int)Math.Round(mRect.Right);
            maxy = (int)Math.Round(mRect.Bottom);
            // Bounds are scaled to screen units before centring.
            maxx = (int)((maxx) * mZoom1);
            minx = (int)((minx) * mZoom1);
            maxy = (int)((maxy) * mZoom1);
            miny = (int)((miny) * mZoom1);
            // Half width, and half of the height plus 4. Bounds X 0..100 and Y 0..20 give 50 and
            // 12.
            int x1 = (int)((maxx - minx) / 2);
            int y1 = (int)((maxy - miny + 4) / 2);

            // Without horizontal centring only Y is centred, and the drawing starts at the left
            // edge.
            if (CenterX == false)
            {

                g.TranslateTransform(0, center.Y - (miny + y1));
            }
            else
            {
                // With width 190, height 45, zoom 1 and the bounds above, the centre is (95, 22)
                // and the shift is (45, 10).
                g.TranslateTransform(center.X - (minx + x1), center.Y - (miny + y1));
            }
            // Scaling after the shift zooms shape coordinates about the shifted origin.
            g.ScaleTransform(mZoom1, mZoom1);
            ShapeDrawer gh = new ShapeDrawer(g);
            try
            {
                // Shapes draw in list order, so later shapes paint over earlier ones. An exception
                // is shown, and the state is still restored.
                for (int i = 0; i < Shapes.Count; i++)
                {
                    Shapes[i].Draw(gh, null, false, true);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message + "出错空间:" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "出错方法:" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            g.Restore(s);
        }
        #endregion
        #region Public方法
        #region 通用方法
        /// <summary>
        /// 得到一个节头与构件界面
        /// </summary>
        /// <param name="jt">节头</param>
        /// <param name="Del1">返回的委托</param>
        public static FormJT OpenWindow(BarDiagram jt, DelToTable Del1)
        {
            // Bounds start inverted so that GetBounds can only widen them.
            int minx = 1000;
            int maxx = -1000;
            int miny = 1000;
            int maxy = -1000;
            // A null diagram becomes a new empty one whose bounds collapse to the point (90, 22).
            if (jt == null)
            {
                jt = new BarDiagram();
                minx = maxx = 90;
                miny = maxy = 22;
            }
            else
            {
                // Bounds are measured with mode 2 here, while the drawing methods use mode 1.
                // Because the result is cached in mRect, later calls reuse these bounds.
                if (jt.mRect.IsEmpty)//得到最大 最小x，y的值
                {
                    jt.GetBounds(ref minx, ref maxx, ref miny, ref maxy, 2);
                    jt.mRect.X = minx;
                    jt.mRect.Y = miny;
                    jt.mRect.Height = maxy - miny;
                    jt.mRect.Width = maxx - minx;
                }
                else
                {
                    minx = (int)Math.Round(jt.mRect.X);
                    miny = (int)Math.Round(jt.mRect.Y);
                    maxx = (int)Math.Round(jt.mRect.Right);
                    maxy = (int)Math.Round(jt.mRect.Bottom);
                }
            }
            // The form gets the diagram, the callback and the max and min corners.
            return new FormJT(jt, Del1, new Point(maxx, maxy), new Point(minx, miny));
        }
        /// <summary>
        /// 根据数据得到节头对象
        /// </summary>
        /// <param name="data">数据可以是节头对象、byte[]、图形字符串或FStream类型的数据</param>
        /// <param name="x1">图纸上的x坐标</param>
        /// <param name="y1">图纸上的y坐标</param>
        /// <param name="width1">展现出来的宽度</param>
        /// <param name="height1">展现出来的高度</param>
        /// <param name="z1">缩放比例</param>
        /// <returns></returns>
        public static BarDiagram ReadData(object data, int x1 = 0, int y1 = 0, int width1 = 190, int height1 = 45, float z1 = 1)
        {
            // The input type decides how the diagram is built. Display values are then set on the
            // result, whichever way it came.
            BarDiagram jt = null;
            // A BarDiagram is used as it is, not copied, so its display values are overwritten
            // below.
            if (data is BarDiagram)
            {
                jt = (BarDiagram)data;
            }
            else if (data is string)
            {
                jt = new BarDiagram();
                // Text starting with '1' uses read6G_V1 and text starting with '3' uses readTHV1.
                // Any other text gives an empty diagram.
                if ((data as string)[0].Equals('1'))
                    jt.read6G_V1(data as string);
                else if ((data as string)[0].Equals('3'))
                    jt.readTHV1(data as string);
            }
            else
            {
                // A byte array is wrapped in an FStream and read like a stream.
                if (data is byte[])
                {
                    byte[] b1 = data as byte[];
                    FStream fs = new FStream(b1);
                    jt = new BarDiagram();
                    jt.readData(fs);
                }
                else if (data is FStream)
                {
                    FStream fs = data as FStream;
                    jt = new BarDiagram();
                    jt.readData(fs);
                }
            }
            // Display position, zoom and size, used by DrawJT, MouseDown and KeyDown.
            jt.mX1 = x1;
            jt.mY1 = y1;
            jt.mZoom1 = z1;
            jt.mWidth1 = width1;
            jt.mHeight1 = height1;
            return jt;
        }
        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="x1">图纸上的x坐标</param>
        /// <param name="y1">图纸上的y坐标</param>
        /// <param name="width1">展现出来的宽度</param>
        /// <param name="height1">展现出来的高度</param>
        /// <param name="z1">缩放比例</param>
        public void SetData(int x1 = 0, int y1 = 0, int width1 = 190, int height1 = 45, float z1 = 1)
        {
            // Changes only where and how large the diagram is shown. mRect stays as it was.
            this.mX1 = x1;
            this.mY1 = y1;
            this.mZoom1 = z1;
            this.mWidth1 = width1;
            this.mHeight1 = height1;
        }
        /// <summary>
        /// 写数据 (byte[]) 静态方法
        /// </summary>
        /// <param name="data">数据可以是FStream或节头类型</param>
        /// <returns></returns>
        public static byte[] WriteData(object data)
        {
            // Anything other than a BarDiagram is loaded through ReadData with the default display
            // values.
            BarDiagram jt = data is BarDiagram ? data as BarDiagram : ReadData(data);//转化为节头
            // A diagram without shapes gives an empty array rather than a header-only stream.
            if (jt.Shapes == null || jt.Shapes.Count == 0) return new byte[0];
            return jt.writeData().ToArray();
        }


        #endregion
        #region 绘制节头方法
        /// <summary>
        /// 内部打印/外部打印
        /// </summary>
        /// <param name="print">外部打印为true，内部打印为false</param>
        public static void SetPrint(bool print)
        {
            // The two print flags are set to opposite values.
            DrawingHelper.IsPrint = print;
            DrawingHelper.IsInnerPrint = !print;
        }
        /// <summary>
        /// 节头文字是否加粗
        /// </summary>
        /// <param name="IsBold"></param>
        public static void SetTextBold(bool IsBold)
        {
            // Global flag in DrawingHelper, so it affects every diagram drawn afterwards.
            if (IsBold)
            {
                DrawingHelper.Bold = true;
            }
            else
            {
                DrawingHelper.Bold = false;
            }
        }
        /// <summary>
        /// 写入钢板角度
        /// </summary>
        /// <param name="jiantu"></param>
        /// <param name="angles"></param>
        /// <returns></returns>
        public static string SetSteelAngle(BarDiagram jiantu, float[] angles)
        {
            // Only a diagram with exactly one plate is changed. Any other count returns a message.
            if (jiantu.Shapes.GetSteels().Count == 1)
            {
                try
                {
                    SteelShape st = jiantu.Shapes.GetSteels()[0];
                    // One angle per segment is required; angle i goes to the segment's end
                    // vertex i + 1, truncated to int.
                    if (angles.Length == st.mVertexs.Length - 1)
                    {
                        for (int i = 0; i < st.mVertexs.Length - 1; i++)
                        {
                            st.mVertexs[i + 1].Angle = (int)angles[i];
                        }
                        // An empty string means success. A count mismatch or an exception returns
                        // its message instead.
                        return "";
                    }
                    return "变形钢板的角度个数与钢板数据的角度个数不相同，添加失败！";
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
            }
            else
            {
                return "变形写入角度的节头有且只有一块板";
            }
        }
        #endregion
        #region 节头方法
        /// <summary>
        /// 得到节头文字的高度
        /// </summary>
        /// <returns></returns>
        public int GetTextHeight()
        {
            // Text rows per plate are 1 plus its real joints. The largest count over all plates is
            // multiplied by 20.
            int height;
            int count = 1;
            for (int i = 0; i < Shapes.Count; i++)
            {
                if (Shapes[i] is SteelShape)
                {
                    SteelShape s = (SteelShape)Shapes[i];
                    int c1 = 1;
                    // A plate with two real joints gives 3 rows, 60 units. With no plates the
                    // result is 20.
                    for (int j = 0; j < s.mVertexs.Length; j++)
                    {
                        if (s.mVertexs[j].JieTous != null && s.mVertexs[j].JieTous.Count > 0)
                        {
                            for (int k = 0; k < s.mVertexs[j].JieTous.Count; k++)
                            {
                                if (s.mVertexs[j].JieTous[k].LX == 1)
                                    c1++;
                            }
                        }
                    }
                    if (count < c1) count = c1;
                }
            }

            height = count * 20;
            return height;
        }

        /// <summary>
        /// 计算节头的高度
        /// </summary>
        public int GetJTHeight()
        {
            // The 45 is replaced by the measured height.
            int height = 45;

            int minx = 1000;
            int maxx = -1000;
            int miny = 1000;
            int maxy = -1000;
            // Measures and caches bounds as DrawJT does.
            if (this.mRect.IsEmpty)//得到最大 最小x，y的值
            {
                GetBounds(ref minx, ref maxx, ref miny, ref maxy, 1);
                this.mRect.X = minx;
                this.mRect.Y = miny;
                this.mRect.Height = maxy - miny;
                this.mRect.Width = maxx - minx;
            }
            else
            {
                minx = (int)Math.Round(mRect.X);
                miny = (int)Math.Round(mRect.Y);
                maxx = (int)Math.Round(mRect.Right);
                maxy = (int)Math.Round(mRect.Bottom);
            }
            // Bounds Y from 5 to 35 give 30, and 38 is returned.
            height = maxy - miny;

            return height + 8;
        }
        /// <summary>
        /// 得到节头公式
        /// </summary>
        /// <returns></returns>
        public string GetBJJG()
        {
            // Builds the formula text. With plates it pairs each length with its angle. Without
            // plates it fills the stored Formula's letter placeholders from text shapes.
            string str = "";
            List<string> jdList = new List<string>();
            List<string> cdList = new List<string>();
            List<PointF> pointList = new List<System.Drawing.PointF>();
            // true when there is at least one plate, which selects the branch below.
            bool b = GetcdjtjdList(ref jdList, ref cdList, ref pointList);
            //折弯角度为0的合并尺寸
            if (jdList.Contains("0"))
            {
                // A zero bend joins two lengths: cd[i+1] += cd[i]. Example: lengths 100,200,300
                // with angles 90,0,45 become 100,500 with angles 90,45.
                // The last angle closes the bar and has no next length to join. Lengths that are
                // not whole numbers are not joined.
                for (int i = 0; i < cdList.Count - 1; i++)
                {
                    int cd0, cd1;
                    if (jdList[i] == "0" && int.TryParse(cdList[i], out cd0) && int.TryParse(cdList[i + 1], out cd1))
                    {
                        jdList.RemoveAt(i);
                        cdList[i + 1] = (cd1 + cd0).ToString();
                        cdList.RemoveAt(i);
                        i--;
                    }
                }
            }
            // Both lists must be non-empty to build the plate text.
            if (cdList.Count > 0 && jdList.Count > 0)
            {
                //第一个角度为负时全部取反
                if (jdList[0].StartsWith("-"))
                {
                    // When the first angle is negative, every signed angle flips except "0" and
                    // entries starting with a non-digit. ["-90", "45", "KK"] becomes ["90", "-45",
                    // "KK"].
                    for (int i = 0; i < jdList.Count; i++)
                    {
                        if (jdList[i] == "0")
                            continue;
                        if (jdList[i].StartsWith("-"))
                            jdList[i] = jdList[i].Substring(1);
                        else if (!Regex.IsMatch(jdList[i], @"^[^0-9].*$"))
                            jdList[i] = "-" + jdList[i];
                    }
                }
                // Each length is followed by a fixed separator and its angle, and the pairs are
                // joined with commas.
                for (int i = 0; i < cdList.Count; i++)
                {
                    str = str + cdList[i] + "缷";
                    str = str + jdList[i] + ",";
                }
                // Drops the final comma.
                str = str.Substring(0, str.Length - 1);
                // A marker is appended when any plate is dashed.
                if (b)
                {
                    bool ds = false;
                    for (int i = 0; i < Shapes.GetSteels().Count; i++)
                    {
                        if (Shapes.GetSteels()[i].LineType == DashStyle.Dash)
                        {
                            ds = true;
                            break;
                        }
                    }
                    if (ds)
                        str += "縲・";
                }
                // The description follows after '|', unless the text already contains "F[", in
                // which case it is appended directly.
                if (Shuoming != "")
                {
                    if (str.IndexOf("F[") == -1)
                    {
                        str = str + "|" + Shuoming;
                    }
                    else
                    {
                        str += Shuoming;
                    }
                }
            }
            // Without plates the stored Formula is the template.
            if (!b)
            {
                str = Formula;
                for (int i = 0; i < Shapes.Count; i++)
                {
                    if (Shapes[i] is DataTextShape)
                    {
                        DataTextShape d = (DataTextShape)Shapes[i];
                        // Tag 0 gives 'A' and tag 2 gives 'C' (ASCII 65 is 'A'). Every such letter
                        // in the formula is replaced by the shape's text.
                        int t3 = d.Tag + 65;
                        ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                        byte[] b2 = { (byte)t3 };
                        string str22 = asciiEncoding.GetString(b2);
                        str = str.Replace(str22, d.Text.Text);
                    }
                    else if (Shapes[i] is LengthLable)
                    {
                        LengthLable d = (LengthLable)Shapes[i];
                        int t3 = d.Tag + 65;
                        ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                        byte[] b2 = { (byte)t3 };
                        string str22 = asciiEncoding.GetString(b2);
                        str = str.Replace(str22, d.Length.Text);
                    }

                }
                str += "*";
                if (Shuoming != "")
                    str += Shuoming;
            }
            return str;
        }
        /// <summary>
        /// 得到尺寸 节头  位置
        /// </summary>
        /// <returns></returns>
        public ArrayList GetArray()
        {
            // Returns three entries in order: the length array, the angle array and a flat float
            // array of point coordinates.
            ArrayList al = new ArrayList();
            List<string> jdList = new List<string>();
            List<string> cdList = new List<string>();
            List<PointF> pointList = new List<System.Drawing.PointF>();
            GetcdjtjdList(ref jdList, ref cdList, ref pointList);

            al.Add(cdList.ToArray());
            al.Add(jdList.ToArray());
            // Points are flattened as x0, y0, x1, y1 and so on.
            float[] points = new float[pointList.Count * 2];
            for (int i = 0; i < pointList.Count; i++)
            {
                points[i * 2] = pointList[i].X;
                points[i * 2 + 1] = pointList[i].Y;
            }
            al.Add(points);
            return al;
        }
        /// <summary>
        /// 得到字符串
        /// </summary>
        /// <returns></returns>
        public string GetStr()
        {
            // Same text as writeStrData, which also updates label positions on plates.
            return writeStrData();
        }
        /// <summary>
        /// 设置线性
        /// </summary>
        public void SetLineDotted()
        {
            // Toggles the dash style of all line-bearing shapes, based on the first one found.
            if (Shapes == null || Shapes.Count == 0) return;
            // With no line-bearing shape the reference stays solid, and nothing below changes.
            DashStyle ds = DashStyle.Solid;
            for (int i = 0; i < Shapes.Count; i++)
            {
                if (Shapes[i] is SteelShape)
                {
                    ds = ((SteelShape)Shapes[i]).LineType;
                    break;
                }
                else if (Shapes[i] is CircleShape)
                {
                    ds = ((CircleShape)Shapes[i]).LineType;
                    break;
                }
                else if (Shapes[i] is PolygonLine)
                {
                    ds = ((PolygonLine)Shapes[i]).LineType;
                    break;
                }
                else if (Shapes[i] is LineShape)
                {
                    ds = ((LineShape)Shapes[i]).LineType;
                    break;
                }
                else if (Shapes[i] is ArcShape)
                {
                    ds = ((ArcShape)Shapes[i]).LineType;
                    break;
                }
            }


            // If the first such shape was solid, all become dashed; otherwise all become solid,
            // including shapes that were already solid.
            for (int i = 0; i < Shapes.Count; i++)
            {
                if (Shapes[i] is SteelShape)
                {
                    ((SteelShape)Shapes[i]).LineType = ds == DashStyle.Solid ? DashStyle.Dash : DashStyle.Solid;
                }
                else if (Shapes[i] is CircleShape)
                {
                    ((CircleShape)Shapes[i]).LineType = ds == DashStyle.Solid ? DashStyle.Dash : DashStyle.Solid;
                }
                else if (Shapes[i] is PolygonLine)
                {
                    ((PolygonLine)Shapes[i]).LineType = ds == DashStyle.Solid ? DashStyle.Dash : DashStyle.Solid;
                }
                else if (Shapes[i] is LineShape)
                {
                    ((LineShape)Shapes[i]).LineType = ds == DashStyle.Solid ? DashStyle.Dash : DashStyle.Solid;
                }
                else if (Shapes[i] is ArcShape)
                {
                    ((ArcShape)Shapes[i]).LineType = ds == DashStyle.Solid ? DashStyle.Dash : DashStyle.Solid;
                }
            }
        }

        /// <summary>
        /// 得到尺寸
        /// </summary>
        /// <returns></returns>
        public string[] GetCD()
        {
            // Lists editable length texts in the order SetCD consumes them.
            List<string> str = new List<string>();
            if (Shapes == null || Shapes.Count == 0) return str.ToArray();

            for (int i = 0; i < Shapes.Count; i++)
            {
                if (Shapes[i] is SteelShape)
                {
                    SteelShape s = (SteelShape)Shapes[i];
                    // Each segment adds its label text, even when empty. Extra real joints with
                    // non-empty labels follow it. On the first vertex the joint at index 0 is
                    // skipped.
                    for (int j = 0; j < s.mVertexs.Length - 1; j++)
                    {
                        str.Add(s.mVertexs[j].length.Text);
                        // JieTous[0] on the first vertex is the start joint, which has no segment
                        // label of its own.
                        if (j == 0)
                        {
                            if (s.mVertexs[j].JieTous.Count > 1)
                            {
                                for (int k = 1; k < s.mVertexs[j].JieTous.Count; k++)
                                {
                                    if (s.mVertexs[j].JieTous[k].LX == 1)
                                    {
                                        if (s.mVertexs[j].JieTous[k].length.Text != null && s.mVertexs[j].JieTous[k].length.Text != "")
                                            str.Add(s.mVertexs[j].JieTous[k].length.Text);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (s.mVertexs[j].JieTous.Count > 0)
                            {
                                for (int k = 0; k < s.mVertexs[j].JieTous.Count; k++)
                                {
                                    if (s.mVertexs[j].JieTous[k].LX == 1)
                                    {
                                        if (s.mVertexs[j].JieTous[k].length.Text != null && s.mVertexs[j].JieTous[k].length.Text != "")
                                            str.Add(s.mVertexs[j].JieTous[k].length.Text);
                                    }
                                }
                            }
                        }
                    }

                }
                // Only a diagram with no plates at all lists data text.
                if (Shapes.GetSteels().Count == 0)
                {
                    if (Shapes[i] is DataTextShape)
                    {
                        DataTextShape d = (DataTextShape)Shapes[i];
                        str.Add(d.Text.Text);
                    }
                }
            }
            return str.ToArray();
        }
        /// <summary>
        /// 设置尺寸
        /// </summary>
        /// <param name="arr"></param>
        /// <returns></returns>
        public void SetCD(string[] arr)
        {
            // Walks the same order as GetCD. position moves on for every slot, so array entries
            // line up with GetCD output.
            int position = 0;
            if (Shapes == null || Shapes.Count == 0) return;

            foreach (IShape isx in Shapes)
            {
                int k;
                if (isx is SteelShape)
                {
                    SteelShape s = (SteelShape)isx;
                    for (int j = 0; j < s.mVertexs.Length - 1; j++)
                    {
                        // Empty entries and unchanged texts leave the label as it is. The label is
                        // read, changed and stored back.
                        if (position < arr.Length && arr[position] != "" && !arr[position].Equals(s.mVertexs[j].length.Text))
                        {
                            TextLable l = s.mVertexs[j].length;
                            l.Text = arr[position];
                            s.mVertexs[j].length = l;
                        }
                        // Segment slots advance even when their label is empty, matching GetCD.
                        position++;
                        if (j == 0)
                        {
                            if (s.mVertexs[j].JieTous.Count > 1)
                            {
                                for (k = 1; k < s.mVertexs[j].JieTous.Count; k++)
                                {
                                    if (s.mVertexs[j].JieTous[k].LX == 1)
                                    {
                                        if (s.mVertexs[j].JieTous[k].length.Text != null && s.mVertexs[j].JieTous[k].length.Text != "")
                                        {
                                            if (position < arr.Length && arr[position] != "" && !arr[position].Equals(s.mVertexs[j].JieTous[k].length.Text))
                                            {
                                                TextLable l = s.mVertexs[j].JieTous[k].length;
                                                l.Text = arr[position];
                                                s.mVertexs[j].JieTous[k].length = l;
                                            }
                                            position++;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (s.mVertexs[j].JieTous.Count > 0)
                            {
                                for (k = 0; k < s.mVertexs[j].JieTous.Count; k++)
                                {
                                    if (s.mVertexs[j].JieTous[k].LX == 1)
                                    {
                                        if (s.mVertexs[j].JieTous[k].length.Text != null && s.mVertexs[j].JieTous[k].length.Text != "")
                                        {
                                            if (position < arr.Length && arr[position] != "" && !arr[position].Equals(s.mVertexs[j].JieTous[k].length.Text))
                                            {
                                                TextLable l = s.mVertexs[j].JieTous[k].length;
                                                l.Text = arr[position];
                                                s.mVertexs[j].JieTous[k].length = l;
                                            }
                                            position++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Data text is only set when there are no plates, as in GetCD.
                if (Shapes.GetSteels().Count == 0)
                {
                    if (isx is DataTextShape)
                    {
                        DataTextShape d = (DataTextShape)isx;
                        if (position < arr.Length && arr[position] != "" && !arr[position].Equals(d.Text.Text))
                        {
                            TextLable l = d.Text;
                            l.Text = arr[position];
                            d.Text = l;
                        }
                        position++;
                    }
                }
            }

            //修改焊缝号
            string Int64d = "";
            // After the lengths change, the weld text is recomputed and written into the first
            // data text that holds the placeholder, unless getWeldNumber returned the value that
            // the comparison excludes.
            Int64d = getWeldNumber();
            foreach (IShape isx in Shapes)
            {
                if (isx is DataTextShape)
                {
                    DataTextShape d = (DataTextShape)isx;
                    // Only the first matching shape is updated.
                    if (d.Text.Text == "焊缝文字" && Int64d != "焊缝")
                    {
                        TextLable tl = d.Text;
                        tl.Text = Int64d;
                        d.Text = tl;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 得到焊缝号
        /// </summary>
        /// <returns></returns>
        private string getWeldNumber()
        {
            // Default result when nothing is computed.
            string Int64 = "焊縫";
            // Collects data texts that match a fixed placeholder or contain a marker character.
            // More than one is needed to compute a value.
            List<string> c = new List<string>();
            foreach (IShape isx in Shapes)
            {
                if (isx is DataTextShape)
                {
                    DataTextShape d = (DataTextShape)isx;
                    if (d.Text.Text == "焊縫文字" || d.Text.Text.Contains("カ"))
                    {
                        c.Add(d.Text.Text);
                    }
                }
            }
            string[] strs = c.ToArray();
            // With one or no such texts the default is returned.
            if (strs.Length > 1)
            {
                foreach (IShape isx in Shapes)
                {
                    if (isx is SteelShape)
                    {
                        SteelShape sh = (SteelShape)isx;
                        for (int i = 0; i < sh.mVertexs.Length - 1; i++)
                        {
                            // A marker character in any segment or joint label returns a fixed
                            // message instead of a number.
                            if (sh.mVertexs[i].length.Text.Contains("ˇ"))
                            {
                                return "防弹：只支持定尺，不支持切型";
                            }
                            if (sh.mVertexs[i].JieTous.Count > 0)
                            {
                                for (int j = 0; j < sh.mVertexs[i].JieTous.Count; j++)
                                {
                                    if (sh.mVertexs[i].JieTous[j].length.Text != null && sh.mVertexs[i].JieTous[j].length.Text.Contains("ˇ"))
                                    {
                                        return "防弹：只支持定尺，不支持切型";
                                    }
                                }
                            }
                        }
                        // Walks from the first vertex and compares each vertex with the previous
                        // one.
                        Vertex v0 = sh.mVertexs[0];
                        Vertex v1 = sh.mVertexs[1];
                        Point p1 = new Point(v1.X - v0.X, v1.Y - v0.Y);
                        int aPoint2P1 = DrawingHelper.GetAngle(p1);
                        for (int i = 1; i < sh.mVertexs.Length - 1; i++)
                        {
                            v1 = sh.mVertexs[i];
                            p1 = new Point(v1.X - v0.X, v1.Y - v0.Y);
                            aPoint2P1 = DrawingHelper.GetAngle(p1);
                            // Finds the first step whose direction angle is between 40 and 65
                            // degrees.
                            if (Math.Abs(aPoint2P1) >= 40 && Math.Abs(aPoint2P1) <= 65)
                            {
                                // If the second collected text holds digits before a marker, those
                                // digits replace the measured angle.
                                if (strs[1].Contains("〒カ")) aPoint2P1 = int.Parse(System.Text.RegularExpressions.Regex.Match(strs[1], "[0-9]+(?=〒カ)").ToString());
                                // The previous vertex's label must parse as an int.
                                int l = int.Parse(v0.length.Text);
                                PointF p = DrawingHelper.AngleToVector(aPoint2P1);
                                p = new PointF(p.X * l, p.Y * l);
                                // The result is the label length times the Y part of the unit
                                // vector for that angle, made positive and truncated.
                                Int64 = Math.Abs((int)p.Y).ToString();
                                return Int64;
                            }
                            v0 = v1;
                        }
                    }
                }
            }
            return Int64;
        }
        /// <summary>
        /// 返回节头型号
        /// </summary>
        /// <returns></returns>
        public string[] GetJT()
        {
            // Lists joint types per vertex of each plate, in the order SetJT reads them.
            List<string> str = new List<string>();
            if (Shapes == null || Shapes.Count == 0) return str.ToArray();

            for (int i = 0; i < Shapes.Count; i++)
            {
                if (Shapes[i] is SteelShape)
                {
                    SteelShape s = (SteelShape)Shapes[i];
                    for (int j = 0; j < s.mVertexs.Length; j++)
                    {
                        // End vertices add "" when they have no joints. Otherwise they add the
                        // type of each real joint.
                        if (j == 0)
                        {
                            if (s.mVertexs[j].JieTous == null || s.mVertexs[j].JieTous.Count == 0)
                            { str.Add(""); continue; }
                            if (s.mVertexs[j].JieTousCount == 0 && s.mVertexs[j].JieTous[0].LX != 1)
                            { str.Add(""); continue; }
                            for (int k = 0; k < s.mVertexs[j].JieTous.Count; k++)
                            {
                                if (s.mVertexs[j].JieTous[k].LX == 1)
                                {
                                    str.Add(s.mVertexs[j].JieTous[k].Type);
                                }
                            }
                        }
                        else if (j == s.mVertexs.Length - 1)
                        {
                            if (s.mVertexs[j].JieTous == null || s.mVertexs[j].JieTous.Count == 0)
                            { str.Add(""); continue; }
                            if (s.mVertexs[j].JieTousCount == 0 && s.mVertexs[j].JieTous[0].LX != 1)
                            { str.Add(""); continue; }
                            for (int k = 0; k < s.mVertexs[j].JieTous.Count; k++)
                            {
                                if (s.mVertexs[j].JieTous[k].LX == 1)
                                {
                                    str.Add(s.mVertexs[j].JieTous[k].Type);
                                }
                            }
                        }
                        else
                        {
                            // An interior vertex with joints adds "" first, then the types of its
                            // real joints.
                            if (s.mVertexs[j].JieTous == null || s.mVertexs[j].JieTous.Count == 0)
                            { str.Add(""); continue; }
                            if (s.mVertexs[j].JieTousCount == 0)
                            { str.Add(""); continue; }
                            // This leading empty slot stands for the vertex itself.
                            str.Add("");
                            for (int k = 0; k < s.mVertexs[j].JieTous.Count; k++)
                            {
                                if (s.mVertexs[j].JieTous[k].LX == 1)
                                {
                                    str.Add(s.mVertexs[j].JieTous[k].Type);
                                }
                            }
                        }
                    }

                }
            }
            return str.ToArray();
        }
        /// <summary>
        /// 设置节头型号
        /// </summary>
        /// <param name="arr"></param>
        public void SetJT(string[] arr)
        {
            // Sets joint types in vertex order. position advances once per end vertex, once per
            // interior vertex without joints, and once per joint on other interior vertices.
            int position = 0;
            if (Shapes == null || Shapes.Count == 0) return;

            foreach (IShape isx in Shapes)
            {
                if (isx is SteelShape)
                {
                    SteelShape s = (SteelShape)isx;
                    for (int j = 0; j < s.mVertexs.Length; j++)
                    {
                        // On an end vertex a non-empty entry creates a real drawn joint, or
                        // converts the first existing joint into one with that type.
                        if (j == 0)
                        {
                            if (position < arr.Length && arr[position] != "")
                            {
                                if (s.mVertexs[j].JieTous == null || s.mVertexs[j].JieTous.Count == 0)
                                {
                                    Joint jt = new Joint(1, arr[position], true);
                                    s.mVertexs[j].JieTous.Add(jt);
                                }
                                else
                                {
                                    // Joint is copied out, changed and written back into the list.
                                    Joint a1 = s.mVertexs[j].JieTous[0];
                                    a1.LX = 1;
                                    a1.IsDraw = true;
                                    a1.Type = arr[position];
                                    s.mVertexs[j].JieTous[0] = a1;
                                }

                            }
                            position++;
                        }
                        else if (j == s.mVertexs.Length - 1)
                        {
                            if (position < arr.Length && arr[position] != "")
                            {
                                if (s.mVertexs[j].JieTous == null || s.mVertexs[j].JieTous.Count == 0)
                                {
                                    Joint jt = new Joint(1, arr[position], true);
                                    s.mVertexs[j].JieTous.Add(jt);
                                }
                                else
                                {
                                    Joint a1 = s.mVertexs[j].JieTous[0];
                                    a1.LX = 1;
                                    a1.IsDraw = true;
                                    a1.Type = arr[position];
                                    s.mVertexs[j].JieTous[0] = a1;
                                }
                            }
                            position++;
                        }
                        else
                        {
                            //中间节点
                            if (s.mVertexs[j].JieTous == null || s.mVertexs[j].JieTous.Count == 0)
                            {
                                // Interior entries containing 'F' are ignored. A non-empty entry
                                // on a vertex without joints adds a new joint.
                                if (position < arr.Length && arr[position] != "" && arr[position].IndexOf("F") == -1)
                                {
                                    Joint jt = new Joint(1, arr[position], true);
                                    s.mVertexs[j].JieTous.Add(jt);
                                }
                                position++;
                                continue;
                            }
                            // Each joint takes one entry. Only real joints take the new type.
                            for (int k = 0; k < s.mVertexs[j].JieTous.Count; k++)
                            {
                                if (s.mVertexs[j].JieTous[k].LX == 1)
                                {
                                    if (position < arr.Length && arr[position] != "" && arr[position].IndexOf("F") == -1)
                                    {
                                        Joint a1 = s.mVertexs[j].JieTous[k];
                                        a1.Type = arr[position];
                                        s.mVertexs[j].JieTous[k] = a1;
                                    }
                                }
                                position++;
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// 设置单位 静态方法
        /// </summary>
        /// <param name="dw">单位</param>
        public static void SetDW(string dw, int qz)
        {
            // Enum.Parse throws for names that are not DrawUnit members, such as anything other
            // than "mm" when only that member exists.
            BarDiagram.Unit = (DrawUnit)Enum.Parse(typeof(DrawUnit), dw);
            intr = qz;
        }
        #endregion
        #region 内部方法
        /// <summary>
        /// 得到结构节头角度字符串
        /// </summary>
        /// <param name="jdList"></param>
        /// <param name="cdList"></param>
        /// <param name="pointList"></param>
        /// <returns></returns>
        public bool GetcdjtjdList(ref List<string> jdList, ref List<string> cdList, ref List<PointF> pointList)
        {
            // Flattens every plate into parallel lists: lengths in cdList, angles and joint texts
            // in jdList, and points in pointList. Returns true when at least one plate exists.
            // GetBJJG and GetArray build on these lists.
            int count = 0;
            bool retu = false;
            for (int d = 0; d < Shapes.Count; d++)
            {
                if (Shapes[d] is SteelShape)
                {
                    retu = true;
                    int xc = 0;
                    int yc = 0;
                    // For each later plate, the previous plate's last point is dropped, and its X
                    // minus 10 becomes xc with yc 45. This matches the junction offsets in
                    // writeStrData.
                    if (pointList.Count != 0)
                    {
                        xc = (int)(pointList[pointList.Count - 1].X - 10);
                        yc = 45;
                        pointList.RemoveAt(pointList.Count - 1);
                    }
                    // The previous plate's last two angle entries are removed at each junction.
                    if (jdList.Count > 0)
                    {
                        jdList.RemoveAt(jdList.Count - 1);
                        jdList.RemoveAt(jdList.Count - 1);
                    }
                    count++;
                    SteelShape t = (SteelShape)Shapes[d];
                    t.refreshTextPoint();
                    // A nonzero start type adds the start length and the angle given by
                    // SteelShape.getDuanbuAngle.
                    if (t.mStartType != 0)
                    {
                        cdList.Add(t.StartCD);
                        jdList.Add(SteelShape.getDuanbuAngle(t.mStartType).ToString());
                    }
                    // One step per segment, from vertex i-1 to vertex i.
                    for (int i = 1; i < t.mVertexs.Length; i++)
                    {
                        Vertex v = t.mVertexs[i - 1];
                        pointList.Add(new PointF(v.X + xc, v.Y - yc));

                        Vertex v1 = t.mVertexs[i];
                        // By default the angle is that of the segment's end vertex.
                        string b = v1.Angle.ToString();
                        // Straight segment. If the next segment is an arc, the angle becomes the
                        // signed angle between this direction and the arc tangent at the joint,
                        // rounded to whole degrees.
                        if (v.Bulge == 0)
                        {
                            // The last segment has no following arc to check.
                            if (v1.Bulge != 0 && i < t.mVertexs.Length - 1)
                            {
                                Vector2d v1Normal = new Vector2d(v1.X - v.X, v1.Y - v.Y).Normal();//v1的法向量
                                PointF apoint1 = DrawingHelper.GetArcCenter(v1.X, v1.Y, t.mVertexs[i + 1].X, t.mVertexs[i + 1].Y, v1.Bulge);
                                PointF apoint2 = DrawingHelper.RotatePoint(v1.X, v1.Y, t.mVertexs[i + 1].X, t.mVertexs[i + 1].Y, v1.Bulge);
                                Vector2d v12to1Normal = new Vector2d(v1.X - apoint1.X, v1.Y - apoint1.Y).Normal();
                                Vector2d v12to2Normal = new Vector2d(apoint2.X - v1.X, apoint2.Y - v1.Y).Normal();
                                int dir = 1;
                                // The cross product of the two helper directions decides the turn
                                // of the tangent.
                                if ((v12to1Normal.X * v12to2Normal.Y - v12to1Normal.Y * v12to2Normal.X) < 0) dir = -1;
                                v12to1Normal = v12to1Normal.Rotate90() * dir;
                                b = Math.Round((v1Normal.SAngle(v12to1Normal)) / Math.PI * 180).ToString();
                            }
                            string s = "";
                            string t1 = "";

                            // A real joint on the first vertex adds its text before the first
                            // length.
                            if (i == 1 && v.JieTous.Count > 0 && v.JieTous[0].LX == 1)
                            {
                                if (v.JieTous[0].Type != "")
                                {
                                    // The first plate gets a "-1" length placeholder in front.
                                    if (count == 1)
                                    {
                                        cdList.Add("-1");
                                    }
                                    if (v.JieTous[0].Diameter != 0) t1 = v.JieTous[0].Diameter.ToString();
                                    if (v.JieTous[0].CD != 0) s = v.JieTous[0].CD.ToString();
                                    jdList.Add(t1 + v.JieTous[0].Type + s);
                                    s = "";
                                    t1 = "";
                                }
                            }
                            // The segment length text, then extra real joints from index 1 with
                            // their text, length and point.
                            cdList.Add(v.length.Text);
                            if (v.JieTous != null && v.JieTous.Count > 0)
                            {
                                // Index 0 is the vertex's own joint and is handled separately.
                                for (int j = 1; j < v.JieTous.Count; j++)
                                {
                                    if (v.JieTous[j].LX == 1)
                                    {
                                        //添加开孔点格式
                                        if (v.JieTous[j].Diameter != 0) t1 = v.JieTous[j].Diameter.ToString();
                                        if (v.JieTous[j].CD != 0) s = v.JieTous[j].CD.ToString();
                                        jdList.Add(t1 + v.JieTous[j].Type + s);
                                        s = "";
                                        t1 = "";
                                        cdList.Add(v.JieTous[j].length.Text);
                                        pointList.Add(new PointF(v.JieTous[j].Point.X + xc, v.JieTous[j].Point.Y - yc));
                                    }
                                }
                            }
                            // A real joint on the last vertex adds its text after the last
                            // segment.
                            if (i == t.mVertexs.Length - 1 && v1.JieTous.Count > 0 && v1.JieTous[0].LX == 1)
                            {
                                if (v1.JieTous[0].Diameter != 0) t1 = v1.JieTous[0].Diameter.ToString();
                                if (v1.JieTous[0].CD != 0) s = v1.JieTous[0].CD.ToString();
                                jdList.Add(t1 + v1.JieTous[0].Type + s);
                                s = "";
                                t1 = "";
                            }
                            // The first and second-last segments with line type 7 get "-1" or "-2"
                            // after the angle, by the sign of the turn's cross product.
                            if (i == 1)
                            {
                                if (t.mSLineType == 7)//两头直线
                                {
                                    Vector2d v1To2U = new Vector2d(t.mVertexs[i].X - t.mVertexs[i - 1].X, t.mVertexs[i].Y - t.mVertexs[i - 1].Y).Normal();
                                    Vector2d v2To3U = new Vector2d(t.mVertexs[i + 1].X - t.mVertexs[i].X, t.mVertexs[i + 1].Y - t.mVertexs[i].Y).Normal();
                                    if ((v1To2U.X * v2To3U.Y - v2To3U.X * v1To2U.Y) < 0)
                                    {
                                        jdList.Add(b + "-1");
                                    }
                                    else
                                    {
                                        jdList.Add(b + "-2");
                                    }
                                }
                                else
                                    jdList.Add(b);
                            }
                            else if (i == t.mVertexs.Length - 2)
                            {
                                if (t.mELineType == 7)
                                {
                                    Vector2d v1To2U = new Vector2d(t.mVertexs[i].X - t.mVertexs[i - 1].X, t.mVertexs[i].Y - t.mVertexs[i - 1].Y).Normal();
                                    Vector2d v2To3U = new Vector2d(t.mVertexs[i + 1].X - t.mVertexs[i].X, t.mVertexs[i + 1].Y - t.mVertexs[i].Y).Normal();
                                    if ((v1To2U.X * v2To3U.Y - v2To3U.X * v1To2U.Y) < 0)
                                    {
                                        jdList.Add(b + "-1");
                                    }
                                    else
                                    {
                                        jdList.Add(b + "-2");
                                    }
                                }
                                else
                                    jdList.Add(b);
                            }
                            else
                                jdList.Add(b);
                        }
                        else
                        {
                            // Arc segment. The angle is 0 on the last segment; otherwise it is
                            // measured from the arc tangent at the end vertex against the next
                            // segment, with the sign flipped.
                            b = "0";
                            if (i < t.mVertexs.Length - 1)
                            {
                                // Unit direction of the segment after the arc.
                                Vector2d v32to3 = new Vector2d(t.mVertexs[i + 1].X - v1.X, t.mVertexs[i + 1].Y - v1.Y).Normal();
                                PointF center = DrawingHelper.GetArcCenter(v.X, v.Y, v1.X, v1.Y, v.Bulge);
                                PointF apoint2 = DrawingHelper.RotatePoint(v.X, v.Y, v1.X, v1.Y, v.Bulge);
                                Vector2d v12to1Normal = new Vector2d(v1.X - center.X, v1.Y - center.Y).Normal();
                                Vector2d v12to182Normal = new Vector2d(apoint2.X - v1.X, apoint2.Y - v1.Y).Normal();
                                int dir = 1;
                                if ((v12to1Normal.X * v12to182Normal.Y - v12to1Normal.Y * v12to182Normal.X) > 0) dir = -1;
                                v12to1Normal = v12to1Normal.Rotate90() * dir;
                                b = Math.Round(((-1) * v32to3.SAngle(v12to1Normal)) / Math.PI * 180).ToString();
                            }
                            string s = "";
                            string t1 = "";
                            string s1 = "";
                            // Same first-vertex joint handling as for straight segments, using s1
                            // for the diameter.
                            if (i == 1 && v.JieTous.Count > 0 && v.JieTous[0].LX == 1)
                            {
                                if (count == 1)
                                {
                                    cdList.Add("-1");
                                }
                                if (v.JieTous[0].Diameter != 0) s1 = v.JieTous[0].Diameter.ToString();
                                if (v.JieTous[0].CD != 0) s = v.JieTous[0].CD.ToString();
                                jdList.Add(s1 + v.JieTous[0].Type + s);
                                s = "";
                                s1 = "";
                            }
                            // Arc length text and the bulge in radians rounded to two places.
                            string t2 = v.length.Text;
                            string t3 = Math.Round(v.Bulge * Math.PI / 180, 2).ToString();
                            // A whole-number length is written with its radius: 314 with bulge 90
                            // gives R = 314 / 3.1416 ≈ 100, so "314(100)1.57".
                            if (Regex.IsMatch(t2, @"^[0-9]+$"))
                            {
                                // The bulge in degrees is converted to radians and doubled in the
                                // divisor.
                                float R = (float)(float.Parse(t2) / (2 * v.Bulge * Math.PI / 180));
                                cdList.Add(t2 + "(" + Math.Round(R) + ")" + t3);
                                t1 = "(" + Math.Round(R) + ")" + t3;
                            }
                            else
                            {
                                // Any other text is repeated in brackets: "L1[L1]1.57".
                                cdList.Add(t2 + "[" + t2 + "]" + t3);
                                t1 = "[" + t2 + "]" + t3;
                            }
                            // Extra real joints on the arc are appended to the length after '/',
                            // and the last character of the built part is dropped.
                            if (v.JieTous.Count > 0)
                            {
                                string part = "";
                                for (int j = 1; j < v.JieTous.Count; j++)
                                {
                                    if (v.JieTous[j].LX == 1)
                                    {
                                        //添加开孔点格式
                                        if (v.JieTous[j].Diameter != 0) s1 = v.JieTous[j].Diameter.ToString();
                                        if (v.JieTous[j].CD != 0) s = v.JieTous[j].CD.ToString();
                                        part = part + s1 + v.JieTous[j].Type + s + "(" + v.JieTous[j].length.Text + t1 + ")";
                                    }
                                }
                                // Only added when some joint contributed.
                                if (part != "") cdList[cdList.Count - 1] = cdList[cdList.Count - 1] + "/" + part.Substring(0, part.Length - 1);
                            }
                            if (i == t.mVertexs.Length - 1 && v1.JieTous.Count > 0 && v1.JieTous[0].LX == 1)
                            {
                                if (v1.JieTous[0].Diameter != 0) s1 = v1.JieTous[0].Diameter.ToString();
                                if (v1.JieTous[0].CD != 0) s = v1.JieTous[0].CD.ToString();
                                jdList.Add(s1 + v1.JieTous[0].Type + s);
                                s = "";
                                s1 = "";
                            }
                            jdList.Add(b);
                        }
                        //最后一个点
                        if (i == t.mVertexs.Length - 1)
                        {
                            // The last vertex's point is added once, at the end of the plate.
                            pointList.Add(new PointF(v1.X + xc, v1.Y - yc));
                        }
                        // Markers for states 5 and 6 go on the latest angle entry.
                        if (v1.AngState == 5)
                        {
                            jdList[jdList.Count - 1] = jdList[jdList.Count - 1] + "˷";
                        }
                        else if (v1.AngState == 6)
                        {
                            jdList[jdList.Count - 1] = jdList[jdList.Count - 1] + "˹";
                        }
                    }
                    // A nonzero end type replaces the last angle with the end angle, then adds
                    // EndCD and a "-1" angle placeholder. The next plate removes that pair at the
                    // junction.
                    if (t.mEndType != 0)
                    {
                        jdList.RemoveAt(jdList.Count - 1);
                        jdList.Add(SteelShape.getDuanbuAngle(t.mEndType).ToString());
                        cdList.Add(t.EndCD);
                        jdList.Add("-1");
                    }
                }
            }
            return retu;
        }
        /// <summary>
        /// 鼠标点击获取点文字
        /// </summary>
        /// <param name="p">点击点</param>
        public void MouseDown(Point p, TextBox textBox)
        {
            // Selection is cleared, so a click on empty space leaves nothing selected.
            EditBox = textBox;
            mBjxShape = null;
            mTextMarkAttribute = null;
            //用于编辑的图形对象
            Point center = new Point(mWidth1 / 2, mHeight1 / 2);
            int minx = 1000;
            int maxx = -1000;
            int miny = 1000;
            int maxy = -1000;
            // Measures and caches bounds as DrawJT does.
            if (this.mRect.IsEmpty)//得到最大 最小x，y的值
            {
                GetBounds(ref minx, ref maxx, ref miny, ref maxy, 1);
                this.mRect.X = minx;
                this.mRect.Y = miny;
                this.mRect.Height = maxy - miny;
                this.mRect.Width = maxx - minx;
            }
            else
            {
                minx = (int)Math.Round(mRect.X);
                miny = (int)Math.Round(mRect.Y);
                maxx = (int)Math.Round(mRect.Right);
                maxy = (int)Math.Round(mRect.Bottom);
            }

            // Same half sizes as DrawJT, but here the centring uses unscaled bounds times zoom.
            int x1 = (int)((maxx - minx) / 2);
            int y1 = (int)((maxy - miny + 4) / 2);
            // The matrix does not include mX1 and mY1, which are added to the edit box position
            // below.
            Matrix mt = new Matrix();
            if (CenterX == false)
                mt.Translate(0, center.Y - (miny + y1) * mZoom1);
            else
                mt.Translate(center.X - (minx + x1) * mZoom1, center.Y - (miny + y1) * mZoom1);
            mt.Scale(mZoom1, mZoom1);
            // The hit box is 8 by 8 pixels centred on the click.
            using (HitTester u0 = new HitTester(mt, new Rectangle(p.X - 4, p.Y - 4, 8, 8)))
            {
                // Shapes are tested from last to first, so the one drawn on top wins.
                for (int i = Shapes.Count - 1; i >= 0; i--)
                {
                    // Only plates, data text and length labels are clickable.
                    if (Shapes[i] is SteelShape || Shapes[i] is DataTextShape || Shapes[i] is LengthLable)
                    {
                        Shapes[i].Draw(u0, null, false, true);
                        // A hit stores the shape and the mark that HitTester recorded.
                        if (u0.IsHit())
                        {
                            getMark(Shapes[i], u0.Mark);
                            break;
                        }
                        // The mark is cleared before the next shape is tested.
                        u0.SetMark(null);
                    }
                }
            }
            // Only a text mark opens the edit box.
            if (mTextMarkAttribute != null && mTextMarkAttribute is TextMark)
            {
                TextMark tm = (TextMark)mTextMarkAttribute;
                EditBox.TextAlign = HorizontalAlignment.Center;
                EditBox.Tag = null;
                EditBox.Text = tm.Text;
                EditBox.Tag = tm;
                // Regular font from zoom 2 upwards, bold below.
                if (mZoom1 >= 2)
                    DrawingHelper.PlaceEditBox(EditBox, tm, mt, false, FontStyle.Regular);
                else
                    DrawingHelper.PlaceEditBox(EditBox, tm, mt, false, FontStyle.Bold);
                Point p1 = EditBox.Location;
                // Shifts by the drawing origin that DrawJT adds before its transform.
                EditBox.Location = new Point(p1.X + mX1, p1.Y + mY1);
                EditBox.Visible = true;
                EditBox.Focus();
                EditBox.SelectAll();
            }
            // The matrix is disposed after use.
            mt.Dispose();
        }
        /// <summary>
        /// 按键点击获取文字点
        /// </summary>
        /// <returns>-1:没有文字点  0：当前行文字点  1：下一行文字点</returns>
        public virtual int KeyDown(TextBox textBox)
        {
            // Moves editing to the next label. With no label open, it opens the first label and
            // returns 0.
            EditBox = textBox;
            int result = -1;
            // Editable labels in tab order, with the index of their shape.
            List<Tuple<TextLable, int>> items = getTextLable();
            // No tag means nothing is being edited yet.
            if (EditBox.Tag == null)
            {
                Point center = new Point(mWidth1 / 2, mHeight1 / 2);
                int minx = 1000;
                int maxx = -1000;
                int miny = 1000;
                int maxy = -1000;
                if (this.mRect.IsEmpty)//得到最大 最小x，y的值
                {
                    GetBounds(ref minx, ref maxx, ref miny, ref maxy, 1);
                    this.mRect.X = minx;
                    this.mRect.Y = miny;
                    this.mRect.Height = maxy - miny;
                    this.mRect.Width = maxx - minx;
                }
                else
                {
                    minx = (int)Math.Round(mRect.X);
                    miny = (int)Math.Round(mRect.Y);
                    maxx = (int)Math.Round(mRect.Right);
                    maxy = (int)Math.Round(mRect.Bottom);
                }

                int x1 = (int)((maxx - minx) / 2);
                int y1 = (int)((maxy - miny + 4) / 2);
                Matrix mt = new Matrix();
                if (CenterX == false)
                    mt.Translate(0, center.Y - (miny + y1) * mZoom1);
                else
                    mt.Translate(center.X - (minx + x1) * mZoom1, center.Y - (miny + y1) * mZoom1);
                mt.Scale(mZoom1, mZoom1);
                // The first label in tab order is opened.
                TextLable t = items[0].Item1;
                string Text = t.Text;
                // Converted labels show their converted text.
                if (t.huansuan)
                {
                    Text = DrawingHelper.ConvertText(t.Text);
                }
                // The mark carries position plus offset, the angle only when rotated, alignment,
                // size 9, colour and sign.
                TextMark tm = new TextMark(Text, new PointF(t.Point.X + t.dPoint.X, t.Point.Y + t.dPoint.Y), t.Rotate ? t.Angle : 0, t.Alignment, 9, t.Color, t.Sign);
                EditBox.TextAlign = HorizontalAlignment.Center;
                EditBox.Tag = null;
                EditBox.Text = tm.Text;
                EditBox.Tag = tm;
                if (mZoom1 >= 2)
                    DrawingHelper.PlaceEditBox(EditBox, tm, mt, t.Rotate, FontStyle.Regular);
                else
                    DrawingHelper.PlaceEditBox(EditBox, tm, mt, t.Rotate, FontStyle.Bold);
                Point p1 = EditBox.Location;
                EditBox.Location = new Point(p1.X + mX1, p1.Y + mY1);
                EditBox.Visible = true;
                EditBox.Focus();
                EditBox.SelectAll();
                // Remembers the owner shape for editBox_Validated.
                mBjxShape = Shapes[items[0].Item2];
                mt.Dispose();
                return 0;
            }
            else
            {
                // The tag holds the label being edited.
                TextMark tm = (TextMark)EditBox.Tag;

                if (tm == null) return result;
                int index = -1;
                // The current label is found by its sign and its displayed text.
                if (items.Count > 0)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        string Text = items[i].Item1.Text;
                        if (items[i].Item1.huansuan)
                        {
                            Text = DrawingHelper.ConvertText(items[i].Item1.Text);
                        }
                        // Both parts of the sign must match.
                        if (items[i].Item1.Sign.Item1 == (tm.Mark as Tuple<int, int>).Item1 && items[i].Item1.Sign.Item2 == (tm.Mark as Tuple<int, int>).Item2 && Text == tm.Text)
                        {
                            index = i;
                            mBjxShape = Shapes[items[i].Item2];
                            break;
                        }
                    }
                }
                // 0 means more labels follow and 1 means this was the last. When the label is not
                // found, result stays -1.
                if (index >= 0 && index < items.Count - 1)
                    result = 0;
                else if (index == items.Count - 1)
                    result = 1;
                // Weld text returns 1 and does not move on.
                if (tm.Text.IndexOf("焊缝") != -1)
                {
                    result = 1;
                }
                else
                {
                    // If not found (index -1), items[0] opens next. Otherwise the label after the
                    // current one opens.
                    if (index != items.Count - 1)
                    {
                        Point center = new Point(mWidth1 / 2, mHeight1 / 2);
                        int minx = 1000;
                        int maxx = -1000;
                        int miny = 1000;
                        int maxy = -1000;
                        if (this.mRect.IsEmpty)//得到最大 最小x，y的值
                        {
                            GetBounds(ref minx, ref maxx, ref miny, ref maxy, 1);
                            this.mRect.X = minx;
                            this.mRect.Y = miny;
                            this.mRect.Height = maxy - miny;
                            this.mRect.Width = maxx - minx;
                        }
                        else
                        {
                            minx = (int)Math.Round(mRect.X);
                            miny = (int)Math.Round(mRect.Y);
                            maxx = (int)Math.Round(mRect.Right);
                            maxy = (int)Math.Round(mRect.Bottom);
                        }

                        int x1 = (int)((maxx - minx) / 2);
                        int y1 = (int)((maxy - miny + 4) / 2);
                        Matrix mt = new Matrix();
                        if (CenterX == false)
                            mt.Translate(0, center.Y - (miny + y1) * mZoom1);
                        else
                            mt.Translate(center.X - (minx + x1) * mZoom1, center.Y - (miny + y1) * mZoom1);
                        mt.Scale(mZoom1, mZoom1);
                        // Opens the next label in the same way as the first.
                        TextLable t = items[index + 1].Item1;
                        mBjxShape = Shapes[items[index + 1].Item2];
                        string Text = t.Text;
                        if (t.huansuan)
                        {
                            Text = DrawingHelper.ConvertText(t.Text);
                        }
                        tm = new TextMark(Text, new PointF(t.Point.X + t.dPoint.X, t.Point.Y + t.dPoint.Y), t.Rotate ? t.Angle : 0, t.Alignment, 9, t.Color, t.Sign);
                        EditBox.TextAlign = HorizontalAlignment.Center;
                        EditBox.Tag = null;
                        EditBox.Text = tm.Text;
                        EditBox.Tag = tm;
                        if (mZoom1 >= 2)
                            DrawingHelper.PlaceEditBox(EditBox, tm, mt, t.Rotate, FontStyle.Regular);
                        else
                            DrawingHelper.PlaceEditBox(EditBox, tm, mt, t.Rotate, FontStyle.Bold);
                        Point p1 = EditBox.Location;
                        EditBox.Location = new Point(p1.X + mX1, p1.Y + mY1);
                        EditBox.Visible = true;
                        EditBox.Focus();
                        EditBox.SelectAll();
                        mt.Dispose();
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// 文本框编辑结束更新图形
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="Del1"></param>
        /// <param name="jt">节头类型</param>
        public bool editBox_Validated(TextBox textBox, DelToTable Del1, string jt = "")
        {

            try
            {
                // Applies the edited text to the selected shape. It returns true and calls Del1
                // only when the text changed.
                EditBox = textBox;
                TextMark tm = (TextMark)EditBox.Tag;
                // Without a tag there is nothing to apply.
                if (tm == null) return false;
                // Labels in tab order, as in KeyDown.
                List<Tuple<TextLable, int>> items = getTextLable();
                for (int i = 0; i < items.Count; i++)
                {
                    // Labels with empty text cannot match.
                    if (items[i].Item1.Text == null || items[i].Item1.Text == "")
                    {
                        continue;
                    }
                    // Matches by sign and by the shape that MouseDown or KeyDown selected.
                    if (items[i].Item1.Sign.Item1 == (tm.Mark as Tuple<int, int>).Item1 && items[i].Item1.Sign.Item2 == (tm.Mark as Tuple<int, int>).Item2 && mBjxShape == Shapes[items[i].Item2])
                    {
                        // Unchanged text stops the search and returns false.
                        if (!tm.Text.Equals(EditBox.Text))
                        {
                            tm.Text = EditBox.Text;

                            // Weld text on a plate goes through SetTextMarks with the joint type
                            // argument.
                            if (tm.Text.IndexOf("焊缝") != -1 && mBjxShape is SteelShape)
                            {
                                (mBjxShape as SteelShape).SetTextMarks(tm, jt);
                            }
                            else
                            {
                                // On plates, some leading and trailing symbol characters are
                                // replaced by fixed character sequences before the text is stored.
                                if (mBjxShape is SteelShape)
                                {
                                    if (tm.Text.IndexOf("<") == 0 || tm.Text.IndexOf(">") == tm.Text.Length - 2)
                                        tm.Text = tm.Text.Replace("<", "〒ヒ");
                                    if (tm.Text.IndexOf("«") == 0 || tm.Text.IndexOf("≡") == tm.Text.Length - 1)
                                        tm.Text = tm.Text.Replace("«", "ぶ");
                                    if (tm.Text.IndexOf("«") == 0 || tm.Text.IndexOf("»") == tm.Text.Length - 1)
                                        tm.Text = tm.Text.Replace("«", "〒フ");
                                    if (tm.Text.IndexOf("‖") == 0 || tm.Text.IndexOf("‖") == tm.Text.Length - 1)
                                        tm.Text = tm.Text.Replace("‖", "っカ");
                                    if (tm.Text.IndexOf("﹤") == 0 || tm.Text.IndexOf("﹥") == tm.Text.Length - 1)
                                        tm.Text = tm.Text.Replace("﹤", "×“");
                                    if (tm.Text.IndexOf("{") == 0 || tm.Text.IndexOf("}") == tm.Text.Length - 2)
                                        tm.Text = tm.Text.Replace("{", "ГH");
                                    if (tm.Text.IndexOf("×") == 0 || tm.Text.IndexOf("×") == tm.Text.Length - 1)
                                        tm.Text = tm.Text.Replace("×", "œ");
                                    (mBjxShape as SteelShape).SetTextMark(tm);
                                }
                                else if (mBjxShape is DataTextShape)
                                {
                                    ((DataTextShape)mBjxShape).SetTextMark(tm);
                                    // Data text containing a marker is passed to
                                    // CreateJtu.ChangeAngle when plates exist.
                                    if (tm.Text.Contains("〒マ"))
                                    {
                                        if (Shapes.GetSteels().Count > 0)
                                        {
                                            BarDiagram self = this;
                                            CreateJtu.ChangeAngle(new string[] { tm.Text }, ref self);
                                        }
                                    }
                                }
                                else if (mBjxShape is LengthLable)
                                {
                                    ((LengthLable)mBjxShape).SetTextMark(tm);
                                }
                            }
                            TextLable t = items[i].Item1;
                            t.Text = EditBox.Text;
                            items[i] = new Tuple<TextLable, int>(t, items[i].Item2);
                            // The callback receives this diagram and 1 after a change.
                            Del1(this, 1);
                            return true;
                        }
                        // A matching label was found, so the search ends.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "出错空间:" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "出错方法:" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return false;
        }
        /// <summary>
        /// 记录当前图形和文字属性
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        private void getMark(IShape a, object b)
        {
            // Stores the shape and the hit mark for MouseDown.
            mBjxShape = a;
            mTextMarkAttribute = b;
        }
        /// <summary>
        /// 得到文本框
        /// </summary>
        /// <returns></returns>
        public List<Tuple<TextLable, int>> getTextLable()
        {
            // Builds the tab order: plate segment labels without a Mark and real joint labels,
            // then data text and length labels, each with its shape index.
            List<Tuple<TextLable, int>> group = new List<Tuple<TextLable, int>>();
            for (int i = 0; i < Shapes.Count; i++)
            {
                if (Shapes[i] is SteelShape)
                {
                    SteelShape s = (SteelShape)Shapes[i];
                    // Label positions are refreshed before they are read.
                    s.refreshTextPoint();
                    for (int j = 0; j < s.mVertexs.Length - 1; j++)
                    {
                        Vertex sp = s.mVertexs[j];
                        Vertex sp1 = s.mVertexs[j + 1];
                        if (s.mVertexs[j].length.Text != null && s.mVertexs[j].length.Text != "")
                        {
                            // Labels with a Mark are left out of editing.
                            if (sp.length.Mark == null)
                            {
                                group.Add(new Tuple<TextLable, int>(sp.length, i));
                            }
                        }
                        int k = 0;
                        for (; k < sp.JieTous.Count; k++)
                        {
                            // The first vertex's own start joint has no editable label.
                            if (j == 0 && k == 0 && sp.JieTous[k].LX == 1) continue;
                            if (sp.JieTous[k].LX == 1)
                            {
                                if (sp.JieTous[k].length.Text != null && sp.JieTous[k].length.Text != "")
                                {
                                    group.Add(new Tuple<TextLable, int>(sp.JieTous[k].length, i));
                                }
                            }
                        }

                    }
                }
                else if (Shapes[i] is DataTextShape)
                {
                    DataTextShape d = (DataTextShape)Shapes[i];
                    // Data text without a sign gets (3, Tag), written back to the shape so KeyDown
                    // can match it.
                    if (d.Text.Sign == null)
                    {
                        TextLable tl = d.Text;
                        tl.Sign = new Tuple<int, int>(3, d.Tag);
                        d.Text = tl;
                    }
                    // Data text is always listed, even when empty.
                    group.Add(new Tuple<TextLable, int>(d.Text, i));
                }
                else if (Shapes[i] is LengthLable)
                {
                    // Length labels are listed without any filter.
                    LengthLable d = (LengthLable)Shapes[i];
                    group.Add(new Tuple<TextLable, int>(d.Length, i));
                }
            }
            return group;
        }
        /// <summary>
        /// 自适应文本长度
        /// </summary>
        /// <param name="textbox1"></param>
        public void TextChanged(TextBox textbox1)
        {
            SizeF size;
            using (Graphics g = textbox1.CreateGraphics())
            {
                // Short texts are measured as three wide characters, so the box never shrinks
                // below that.
                if (textbox1.Text.Length < 3)
                {
                    size = DrawingHelper.MeasureText("一一一", g, textbox1.Font);
                }
                else
                {
                    size = DrawingHelper.MeasureText(textbox1.Text, g, textbox1.Font);
                }
            }
            // Adds 6 pixels of padding to the width.
            size.Width = size.Width + 6;
            textbox1.Size = new Size((int)size.Width, (int)size.Height);
        }
        /// <summary>
        /// 得到最大 最小x，y的值
        /// </summary>
        /// <param name="minx"></param>
        /// <param name="maxx"></param>
        /// <param name="miny"></param>
        /// <param name="maxy"></param>
        /// <param name="hy">是否是划油</param>
        /// <param name="isPoint">是否需要点</param>
        internal void GetBounds(ref int minx, ref int maxx, ref int miny, ref int maxy, int hy, bool isPoint = false)
        {
            // Draws every shape into a BoundsCollector, from last to first. Mode 1 sets the
            // collector flag, and any nonzero mode sets the last Draw argument.
            BoundsCollector afa = new BoundsCollector(hy == 1);
            for (int i = Shapes.Count - 1; i >= 0; i--)
            {
                Shapes[i].Draw(afa, null, isPoint, hy != 0);
            }
            RectangleF rect = afa.GetRect();
            // The passed bounds can only widen, so callers start with 1000 and -1000. Shapes
            // spanning X 5..120 then give minx 5 and maxx 120.
            if (minx > rect.X) minx = (int)rect.X;
            if (miny > rect.Y) miny = (int)rect.Y;
            if (maxx < rect.Right) maxx = (int)rect.Right;
            if (maxy < rect.Bottom) maxy = (int)rect.Bottom;
        }
        /// <summary>
        /// 得到点信息
        /// </summary>
        /// <param name="jtu"></param>
        /// <returns></returns>
        public static string GetPoints(object jtu)
        {
            // Lists plate and polyline vertices as "x,y" separated by spaces. A closed polyline
            // repeats its first point.
            string sb = "";
            try
            {
                // Loaded with the default display values.
                BarDiagram jt = ReadData(jtu);
                for (int i = 0; i < jt.Shapes.Count; i++)
                {
                    if (jt.Shapes[i] is SteelShape)
                    {
                        SteelShape ss = jt.Shapes[i] as SteelShape;
                        for (int j = 0; j < ss.mVertexs.Length; j++)
                        {
                            sb += ss.mVertexs[j].X.ToString() + "," + ss.mVertexs[j].Y.ToString() + " ";
                        }
                    }
                    else if (jt.Shapes[i] is PolygonLine)
                    {
                        PolygonLine poly = jt.Shapes[i] as PolygonLine;
                        for (int j = 0; j < poly.mVertexs.Length; j++)
                        {
                            sb += poly.mVertexs[j].X.ToString() + "," + poly.mVertexs[j].Y.ToString() + " ";
                        }
                        // Closed polylines end where they started.
                        if (poly.Close)
                            sb += poly.mVertexs[0].X.ToString() + "," + poly.mVertexs[0].Y.ToString() + " ";
                    }
                }
                // Removes the trailing space. With no points the string is empty, so this throws,
                // and the exception message is returned.
                sb = sb.Substring(0, sb.Length - 1);
            }
            catch (Exception ex)
            {
                sb = ex.Message;
            }
            return sb;
        }
        #endregion
        #endregion
    }
}
