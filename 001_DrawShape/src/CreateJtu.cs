/*
 * Builds bar drawings (BarDiagram objects holding SteelShape polylines of Vertex and Joint objects
 * with text labels) from three kinds of input. CrateJtu_ZY_new and CreateJtu_ZY take end
 * descriptions and straight lengths, and CreateJtu_ZY gets its end pieces from ParseEndCut.
 * CreateJtu_point and CreateJtu_point1 take measured point coordinates. CreateFromJTK fills an
 * existing diagram template. The builders place vertices relative to a fixed origin, then call
 * DrawingHelper.ArrangeLayout and StaggerLabels, refresh text points, reset mRect and recompute
 * Height, with AddTextShapes and ChangeAngle adding free texts and angle overrides from wz.
 * CreateJtu_ZY, the point builders and CreateFromJTK catch exceptions, show them in a message box
 * and return the diagram as far as it was built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Grand;

namespace DrawShape
{
    /// <summary>
    /// Holds no fields, so each call builds its diagram only from its arguments; the methods share
    /// work only by calling one another.
    /// </summary>
    public static class CreateJtu
    {
        /// <summary>
        /// Builds one bar from a base segment with two chains of bent legs. wz_Left and wz_Right
        /// hold pairs of bend angle and length label separated by commas or spaces. cd[0] labels
        /// the base and cd[i + 1] labels the joint made from jt[i], so cd needs at least jt.Length
        /// + 1 entries. wgjt_L and wgjt_R describe the two ends. Unlike CreateJtu_ZY, this method
        /// applies the texts and angle overrides from wz before ArrangeLayout, and it catches no
        /// exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BarDiagram CrateJtu_ZY_new(string wz_Left, string wgjt_L, string wz_Right, string wgjt_R, string[] cd, string[] jt, string[] wz = null)
        {
            // RemoveEmptyEntries lets commas and spaces be mixed or repeated. Tokens are read as
            // alternating angle and label, and the leg loops below run Length / 2 times, so an odd
            // trailing token on a side gets no leg.
            string[] al = wz_Left.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string[] ar = wz_Right.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Index 0 is the left end and index 1 the right end, matching n in the end-type loop
            // near the bottom of the method.
            string[] twgjt = new string[] { wgjt_L, wgjt_R };
            BarDiagram jTU = new BarDiagram();
            List<Vertex> list = new List<Vertex>();
            // The base segment runs from x = 45 to x = 45 + 90 = 135 at y = 22. Both chains of
            // legs are placed relative to these two vertices, and ArrangeLayout moves the whole
            // drawing later.
            int num = 45;
            Vertex vertex = new Vertex(num, 22, 0, null);
            // The first vertex carries the base label cd[0]. Its default joint at index 0 is the
            // slot that a joint-type left end can overwrite later.
            TextLable textLable = new TextLable(cd[0], default(PointF), 0, 1, new Tuple<int, int>(0, 0), default(PointF), true, true, null);
            vertex.length = textLable;
            vertex.JieTous.Add(new Joint());
            list.Add(vertex);
            // The second base vertex gets no joint; if no right leg follows it stays last, which
            // is why the end loop may add a joint to the last vertex first.
            int num2 = 90;
            Vertex vertex2 = new Vertex(num + num2, 22, 0, null);
            list.Add(vertex2);
            // Every entry of jt becomes a joint on the first vertex, so all of them sit on the
            // base segment, each labelled with the next cd entry.
            if (jt != null && jt.Length != 0)
            {
                for (int i = 0; i < jt.Length; i++)
                {
                    Joint item = new Joint(jt[i]);
                    TextLable textLable2 = new TextLable(cd[i + 1], default(PointF), 0, 1, new Tuple<int, int>(0, 0), default(PointF), true, true, null);
                    item.length = textLable2;
                    // Joints with one of these cut names stay in the list with IsDraw false, so
                    // their labels are kept even though the joint itself is not drawn.
                    if (new string[]
                    {
                        "火焰切",
                        "坡口切",
                        "坡口切B",
                        "发泡切",
                        "剪切"
                    }.Contains(jt[i]))
                    {
                        item.IsDraw = false;
                    }
                    list[0].JieTous.Add(item);
                }
            }
            // Left tokens come first in the combined array, so pair j < al.Length / 2 is a left
            // leg and the rest are right legs; list3 below keeps this order and the right-leg loop
            // offsets into it.
            string[] array = al.Concat(ar).ToArray<string>();
            List<int> list2 = new List<int>();
            for (int j = 0; j < array.Length / 2; j++)
            {
                // A numeric label is truncated toward zero (for example "12.7" counts as 12); a
                // label that is not a plain number counts as 500 for scaling only, and its text is
                // still used as written.
                if (Regex.Match(array[2 * j + 1], "^[-\\d.]+$").Success)
                {
                    int item2 = (int)Convert.ToDouble(array[2 * j + 1]);
                    list2.Add(item2);
                }
                else
                {
                    list2.Add(500);
                }
            }
            // num3 is how many times longer the longest leg is than the shortest, minus one, and
            // num4 is the raw spread; both are 0 when there are no legs. Example: lengths 100 and
            // 300 give num3 = 300 / 100 - 1 = 2 and num4 = 200.
            float num3 = (list2.Count == 0) ? 0f : ((float)list2.Max() * 1f / (float)list2.Min() - 1f);
            int num4 = (list2.Count == 0) ? 0 : (list2.Max() - list2.Min());
            // num5 is the base on-screen leg length: 15 when either side has more than four tokens
            // (more than two legs), otherwise 20.
            int num5 = (Math.Max(al.Length, ar.Length) > 4) ? 15 : 20;
            // The stretch factor is capped by the token count of the longer side: 2.5 above six
            // tokens, 1.5 at exactly six, 1 otherwise. Max(1f, …) then raises it to at least 1, so
            // with the cap of 1 it is always exactly 1. Example: num3 = 2 with four tokens becomes
            // 1.
            if (Math.Max(al.Length, ar.Length) > 6)
            {
                num3 = Math.Min(2.5f, num3);
            }
            else if (Math.Max(al.Length, ar.Length) == 6)
            {
                num3 = Math.Min(1.5f, num3);
            }
            else
            {
                num3 = Math.Min(1f, num3);
            }
            num3 = Math.Max(1f, num3);
            // list3 maps each leg linearly to 0 for the shortest up to num3 for the longest.
            // Example: lengths 100, 200, 300 with num3 = 1 give 0, 0.5, 1. The != Min test means
            // num4 is only used as a divisor when it is greater than zero.
            List<float> list3 = new List<float>();
            for (int k = 0; k < list2.Count; k++)
            {
                float item3 = 0f;
                if (list2[k] != list2.Min<int>())
                {
                    item3 = (float)(list2[k] - list2.Min<int>()) / (float)num4;
                }
                list3.Add(item3 * num3);
            }
            // Left legs grow from the current first vertex and are inserted at the front, so the
            // last pair in wz_Left ends up as the outermost left segment.
            if (al != null && al.Length > 1)
            {
                // num6 is the absolute direction of the next left leg. It starts at 180 and each
                // bend angle is subtracted, so bends accumulate along the chain. Example: bends 90
                // then 45 give directions 90 and 45.
                int num6 = 180;
                for (int l = 0; l < al.Length / 2; l++)
                {
                    // Convert.ToInt32 throws FormatException for an angle token that is not an
                    // integer, and nothing in this method catches it.
                    int angle = Convert.ToInt32(al[2 * l]);
                    // The bend angle is stored on the vertex where the new leg meets the chain,
                    // while that vertex is still list[0].
                    list[0].Angle = angle;
                    num6 -= angle;
                    Vertex vertex3 = new Vertex();
                    PointF pointF = DrawingHelper.AngleToVector(num6);
                    // Leg length is num5 scaled by 1 plus the leg's stretch. Example: num5 = 20
                    // and stretch 0.5 give 30 units, and the offsets are rounded to whole units.
                    float num7 = (float)num5 + (float)num5 * list3[l];
                    vertex3.X = list[0].X + (int)Math.Round((double)(pointF.X * num7), 0);
                    vertex3.Y = list[0].Y + (int)Math.Round((double)(pointF.Y * num7), 0);
                    // The label goes on the new vertex because a vertex's length label describes
                    // the segment from that vertex to the next one.
                    TextLable textLable3 = new TextLable(al[2 * l + 1], default(PointF), 0, 1, new Tuple<int, int>(0, 0), default(PointF), true, true, null);
                    vertex3.length = textLable3;
                    vertex3.JieTous.Add(new Joint());
                    list.Insert(0, vertex3);
                }
            }
            // Right legs grow from the current last vertex and are appended. Their directions
            // start at 0 and add each bend angle.
            if (ar != null && ar.Length > 1)
            {
                int num8 = 0;
                for (int m = 0; m < ar.Length / 2; m++)
                {
                    int angle2 = Convert.ToInt32(ar[2 * m]);
                    list[list.Count - 1].Angle = angle2;
                    num8 += angle2;
                    Vertex vertex4 = new Vertex();
                    PointF pointF2 = DrawingHelper.AngleToVector(num8);
                    // Right-leg stretches follow the left ones in list3, hence the al.Length / 2
                    // offset.
                    float num9 = (float)num5 + (float)num5 * list3[m + al.Length / 2];
                    vertex4.X = list[list.Count - 1].X + (int)Math.Round((double)(pointF2.X * num9), 0);
                    vertex4.Y = list[list.Count - 1].Y + (int)Math.Round((double)(pointF2.Y * num9), 0);
                    TextLable textLable4 = new TextLable(ar[2 * m + 1], default(PointF), 0, 1, new Tuple<int, int>(0, 0), default(PointF), true, true, null);
                    // Here the label goes on the current last vertex, which starts the new
                    // segment, keeping the same rule as the left side.
                    list[list.Count - 1].length = textLable4;
                    vertex4.JieTous.Add(new Joint());
                    list.Add(vertex4);
                }
            }
            // Vertex is changed through list indexers elsewhere, so it is a reference type. The
            // array therefore shares its vertex objects with list, and the end joints set through
            // list below also reach the shape.
            SteelShape steelShape = new SteelShape();
            steelShape.mVertexs = list.ToArray();
            steelShape.GjType = "基础";
            steelShape.GjVersion = "2020版";
            jTU.Shapes.Add(steelShape);
            // For each end, a cut name sets the shape's start or end type and code. A joint-type
            // name, tested after removing R followed by digits, replaces the first joint of the
            // matching end vertex. Any other text leaves the end unchanged.
            for (int n = 0; n < 2; n++)
            {
                string text = twgjt[n];
                sbyte b = 0;
                string gJType = "";
                if (Regex.Match(text, "火焰切|UT超声 | 剪切 | 坡口切 | 发泡切 | 坡口切 B ").Success)
                {
                    // getDuanbuType returns the end type and fills gJType through its ref
                    // parameter.
                    b = SteelShape.getDuanbuType(text, ref gJType);
                    if (n == 0)
                    {
                        steelShape.mStartType = b;
                        steelShape.StartCD = gJType;
                    }
                    else
                    {
                        steelShape.mEndType = b;
                        steelShape.EndCD = gJType;
                    }
                }
                else if (Enum.IsDefined(typeof(JtType), Regex.Replace(text, "R\\d+", "")))
                {
                    Joint jieTou = new Joint(text);
                    if (new string[]
                    {
                        "火焰切",
                        "坡口切",
                        "坡口切 B",
                        "发泡切",
                        "剪切"
                    }.Contains(text))
                    {
                        jieTou.IsDraw = false;
                    }
                    if (n == 0)
                    {
                        list[0].JieTous[0] = jieTou;
                    }
                    else
                    {
                        // The last vertex can have no joint when wz_Right has no legs, because it
                        // is then the bare second base vertex. A placeholder is added so that
                        // index 0 exists before it is overwritten.
                        if (list[list.Count - 1].JieTous.Count == 0)
                        {
                            list[list.Count - 1].JieTous.Add(new Joint());
                        }
                        list[list.Count - 1].JieTous[0] = jieTou;
                    }
                }
            }
            // Texts and angle overrides are applied only when a shape exists. Both use the same
            // wz.
            if (wz != null && wz.Length != 0)
            {
                if (jTU.Shapes.Count > 0)
                {
                    AddTextShapes(wz, ref jTU);
                    ChangeAngle(wz, ref jTU);
                }
            }
            // After layout, each SteelShape gets crowded joint labels staggered, then its text
            // points refreshed. mRect is reset to empty and Height is recomputed from the finished
            // shapes.
            DrawingHelper.ArrangeLayout(jTU);
            for (int num10 = 0; num10 < jTU.Shapes.Count; num10++)
            {
                if (jTU.Shapes[num10] is SteelShape)
                {
                    StaggerLabels(jTU.Shapes[num10] as SteelShape);
                    (jTU.Shapes[num10] as SteelShape).refreshTextPoint();
                }
            }
            jTU.mRect = Rectangle.Empty;
            jTU.Height = jTU.GetJTHeight();
            return jTU;
        }

        /// <summary>
        /// Builds a straight bar from length labels cd and joints jt, with end pieces described by
        /// db_L and db_R. The first row holds at most num straight segments and each later row
        /// holds five. Each row break closes a SteelShape and starts the next row 45 units lower.
        /// After a message, null is returned when an end spec cannot be used. Other exceptions are
        /// shown, and the diagram is returned as far as it was built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BarDiagram CreateJtu_ZY(string[] db_L, string[] db_R, string[] cd, string[] jt, string[] wz = null)
        {
            BarDiagram jTU = new BarDiagram();
            try
            {
                // An empty jt and a null jt (below) both become a single empty entry. That is the
                // form tested near the end as "no joints".
                if (jt != null && jt.Length == 0)
                {
                    jt = new string[] { "" };
                }
                List<Vertex> list = new List<Vertex>();
                // This is the origin vertex. Left end pieces are inserted before it, and the
                // straight run starts from it.
                Vertex vertex = new Vertex(38, 22, 0, null);
                // The origin starts with one joint so that index 0 exists when a left-end joint or
                // radius joint overwrites it.
                Joint item = new Joint
                {
                    LX = 0
                };
                vertex.JieTous.Add(item);
                list.Add(vertex);
                PointF pointF = default(PointF);
                TextLable textLable = default(TextLable);
                sbyte b = 0;
                sbyte b2 = 0;
                string gJType = "";
                string gJType2 = "";
                // A missing or blank end spec falls back to a default name, so ParseEndCut always
                // gets a non-empty array with parts[0] set.
                if (db_L == null || (db_L.Length == 1 && db_L[0] == ""))
                {
                    db_L = new string[] { "剪板侧边切" };
                }
                if (db_R == null || (db_R.Length == 1 && db_R[0] == ""))
                {
                    db_R = new string[] { "剪板侧边切" };
                }
                if (jt == null)
                {
                    jt = new string[] { "" };
                }
                List<ArrayList> list2 = new List<ArrayList>();
                string item2 = "";
                // ParseEndCut may replace db_L. It fills b (start type), gJType (start code) and
                // item2 (a radius spec). It returns flattened triples of angle, length and label
                // state, one triple per end piece, or null.
                int[] array = CreateJtu.ParseEndCut(ref b, ref gJType, ref db_L, ref item2, true);
                // A single non-empty spec that yields neither pieces nor an end type counts as
                // invalid. The user is told, and the whole build stops with null.
                if (array == null && db_L.Length == 1 && db_L[0] != "" && b == 0)
                {
                    Etable.Dgv.ShowOK("左侧角钢设置有问题！", "错误提示", "", "");
                    return null;
                }
                if (array != null)
                {
                    // Triple i - 1 pairs with the label i places from the end of db_L. Example:
                    // db_L of length 3 with six numbers gives (db_L[2], array[0..2]) and then
                    // (db_L[1], array[3..5]).
                    for (int i = 1; i < db_L.Length; i++)
                    {
                        list2.Add(new ArrayList
                        {
                            db_L[db_L.Length - i],
                            array[i * 3 - 3],
                            array[i * 3 - 2],
                            array[i * 3 - 1]
                        });
                    }
                }
                if (list2.Count > 0)
                {
                    // Each end piece starts at the current first vertex and runs in its angle's
                    // direction for its length. It is then inserted at the front, so later pieces
                    // extend further out. The piece's label keeps the state from its triple.
                    for (int j = 0; j < list2.Count; j++)
                    {
                        pointF = DrawingHelper.AngleToVector((int)list2[j][1]);
                        Vertex vertex2 = new Vertex();
                        // The casts truncate toward zero here, while CrateJtu_ZY_new rounds its
                        // offsets.
                        vertex2.X = list[0].X + (int)((double)pointF.X * Convert.ToDouble(list2[j][2]));
                        vertex2.Y = list[0].Y + (int)((double)pointF.Y * Convert.ToDouble(list2[j][2]));
                        textLable = new TextLable(list2[j][0].ToString(), default(PointF), 0, (int)list2[j][3], new Tuple<int, int>(0, 0), default(PointF), true, false, null);
                        vertex2.length = textLable;
                        Joint item3 = new Joint
                        {
                            LX = 0
                        };
                        vertex2.JieTous.Add(item3);
                        list.Insert(0, vertex2);
                        // After the last piece is placed, the radius joint replaces the
                        // placeholder on the outermost vertex. Joints of the listed groove and
                        // foam names are not drawn.
                        if (item2 != "" && j == list2.Count - 1)
                        {
                            item3 = new Joint(1, item2, true);
                            if (db_L[0] == "坡口0" || db_L[0] == "坡口1" || db_L[0] == "坡口2" || db_L[0] == "坡口切" || db_L[0] == "发泡切")
                            {
                                item3.IsDraw = false;
                            }
                            list[0].JieTous[0] = item3;
                        }
                    }
                }
                // A joint-type name in db_L[0] requires integer diameter and CD values at indexes
                // 1 and 2. A missing or non-numeric value throws and ends in the catch below.
                if (Enum.IsDefined(typeof(JtType), db_L[0]))
                {
                    Joint item4 = new Joint(1, db_L[0], true);
                    item4.Diameter = int.Parse(db_L[1]);
                    item4.CD = int.Parse(db_L[2]);
                    if (db_L[0] == "坡口0" || db_L[0] == "坡口1" || db_L[0] == "坡口2" || db_L[0] == "坡口切" || db_L[0] == "发泡切")
                    {
                        item4.IsDraw = false;
                    }
                    list[0].JieTous[0] = item4;
                }
                // num is how many straight segments the first row holds: 4, or fewer when cd is
                // shorter.
                int num = 4;
                // A left end that is a plain flame cut or empty has no end pieces. The first row
                // then takes five segments and its start vertex moves 35 units left.
                if ((db_L[0] == "火焰切" && db_L.Length == 1) || (db_L[0] == "" && db_L.Length == 1))
                {
                    num = 5;
                    list[list.Count - 1].X -= 35;
                    // When cd starts with this marker, jt[0] becomes the left-end joint and the
                    // first entries of cd and jt are dropped. The filters keep items whose first
                    // occurrence is not index 0, so any later copy of the first value is dropped
                    // too.
                    if (cd[0] == "角钢")
                    {
                        Joint item5 = new Joint(1, jt[0], true);
                        list[0].JieTous[0] = item5;
                        cd = cd.Where((string s) => cd.ToList<string>().IndexOf(s) != 0).ToArray<string>();
                        jt = jt.Where((string s) => jt.ToList<string>().IndexOf(s) != 0).ToArray<string>();
                    }
                }
                else
                {
                    if (cd.Length < num)
                    {
                        num = cd.Length;
                    }
                }
                // point tracks the end of the straight run as it grows. It starts at the last
                // vertex, which is the origin vertex, because left pieces were inserted before it.
                Point point = new Point(list[list.Count - 1].X, list[list.Count - 1].Y);
                // num2 is the on-screen length of one straight segment: 52 for two labels and 34
                // for three or more. For one label it is 100 minus 20 or 10 for each end whose
                // name is in the listed groups. Example: db_L "坡口0" and db_R "发泡切" give 100 - 20 -
                // 10 = 70.
                int num2 = 34;
                if (cd.Length == 1)
                {
                    num2 = 100;
                    if (db_L[0] == "坡口0" || db_L[0] == "坡口切")
                    {
                        num2 -= 20;
                    }
                    else if (db_L[0] == "坡口1" || db_L[0] == "发泡切")
                    {
                        num2 -= 10;
                    }
                    if (db_R[0] == "坡口0" || db_R[0] == "坡口切")
                    {
                        num2 -= 20;
                    }
                    else if (db_R[0] == "坡口1" || db_R[0] == "发泡切")
                    {
                        num2 -= 10;
                    }
                }
                if (cd.Length == 2)
                {
                    num2 = 52;
                }
                if (cd.Length >= 3)
                {
                    num2 = 34;
                }
                Joint jieTou = null;
                // Pass k handles straight segment k. It moves point by num2 along direction 0,
                // labels the segment with cd[k] and adds joint jt[k], so jt needs at least
                // cd.Length - 1 entries. For k > 0 the label goes on the joint that ends the
                // previous segment. The final segment is handled after the loop.
                for (int k = 0; k < cd.Length - 1; k++)
                {
                    if (k < num)
                    {
                        pointF = DrawingHelper.AngleToVector(0);
                        point.X += (int)((double)pointF.X * (double)num2);
                        point.Y += (int)((double)pointF.Y * (double)num2);
                        textLable = new TextLable(cd[k], default(PointF), 0, 1, new Tuple<int, int>(0, 0), default(PointF), true, false, null);
                        // jieTou remembers the most recent joint so that a row break can carry it
                        // onto the next row.
                        Joint jieTou2 = new Joint(jt[k]);
                        jieTou = jieTou2;
                        if (k == 0)
                        {
                            list[list.Count - 1].length = textLable;
                        }
                        else
                        {
                            list[list.Count - 1].JieTous[list[list.Count - 1].JieTous.Count - 1].length = textLable;
                        }
                        list[list.Count - 1].JieTous.Add(jieTou2);
                    }
                    else
                    {
                        // Row breaks fall at k = num, num + 5, num + 10 and so on. Example with
                        // num = 4: 4 + 5 * (4 / 5) = 4 and 4 + 5 * (9 / 5) = 9 match, while 5 to 8
                        // give 4 and do not.
                        if (k == num + 5 * (k / (num + 1)))
                        {
                            pointF = DrawingHelper.AngleToVector(0);
                            // The break ends the current row with a vertex at point that carries a
                            // flame-cut joint. The row's last joint, which just received label
                            // cd[k], is taken off. jieTou still refers to that joint and it
                            // becomes the first joint of the next row.
                            Vertex vertex3 = new Vertex();
                            vertex3.X = point.X;
                            vertex3.Y = point.Y;
                            textLable = new TextLable(cd[k], default(PointF), 0, 1, new Tuple<int, int>(0, 0), default(PointF), true, false, null);
                            if (list[list.Count - 1].JieTousCount > 0)
                            {
                                list[list.Count - 1].JieTous[list[list.Count - 1].JieTous.Count - 1].length = textLable;
                            }
                            else
                            {
                                list[list.Count - 1].length = textLable;
                            }
                            Joint item6 = new Joint(1, "火焰切", true);
                            vertex3.JieTous.Add(item6);
                            list[list.Count - 1].JieTous.RemoveAt(list[list.Count - 1].JieTous.Count - 1);
                            list.Add(vertex3);
                            // Each finished row becomes its own SteelShape with the same start and
                            // end types. The vertices were placed without Angle, so GetAngle fills
                            // it for every interior vertex.
                            if (list.Count >= 2)
                            {
                                SteelShape steelShape = new SteelShape();
                                steelShape.mVertexs = list.ToArray();
                                steelShape.GjType = "基础";
                                steelShape.GjVersion = "2020版";
                                steelShape.mEndType = b2;
                                steelShape.mStartType = b;
                                steelShape.StartCD = gJType;
                                steelShape.EndCD = gJType2;
                                Point point2 = default(Point);
                                Point point3 = default(Point);
                                steelShape.GetPoint(0, ref point2, ref point3);
                                int num3 = point3.X - point2.X;
                                steelShape.GetPoint(1, ref point2, ref point3);
                                int num4 = point3.Y - point2.Y;
                                for (int l = 1; l < steelShape.mVertexs.Length - 1; l++)
                                {
                                    steelShape.mVertexs[l].Angle = steelShape.GetAngle(l);
                                }
                                jTU.Shapes.Add(steelShape);
                            }
                            list.Clear();
                            // The next row starts at x = 3, 45 units below the current point.
                            // point restarts there so the following segments line up under the row
                            // above.
                            vertex = new Vertex(3, point.Y + 45, 0, null);
                            point = new Point(vertex.X, vertex.Y);
                            Joint jieTou3 = new Joint
                            {
                                LX = 0
                            };
                            if (jieTou != null)
                            {
                                jieTou3 = jieTou;
                            }
                            vertex.JieTous.Add(jieTou3);
                            list.Add(vertex);
                        }
                        pointF = DrawingHelper.AngleToVector(0);
                        point.X += (int)((double)pointF.X * (double)num2);
                        point.Y += (int)((double)pointF.Y * (double)num2);
                        textLable = new TextLable(cd[k], default(PointF), 0, 1, new Tuple<int, int>(0, 0), default(PointF), true, false, null);
                        Joint jieTou4 = new Joint(jt[k]);
                        jieTou = jieTou4;
                        // When a row has just started, the segment label goes on the row's first
                        // vertex rather than on a joint.
                        if (k == 0 || k == num + 5 * (k / (num + 1)))
                        {
                            list[list.Count - 1].length = textLable;
                        }
                        else
                        {
                            list[list.Count - 1].JieTous[list[list.Count - 1].JieTous.Count - 1].length = textLable;
                        }
                        list[list.Count - 1].JieTous.Add(jieTou4);
                    }
                }
                // A break is also inserted when the last segment falls on a break index. This test
                // takes its row count from (jt.Length - 1) / 5. Example: num = 4, five labels and
                // four joints give 4 + 5 * 0 = 4 = cd.Length - 1.
                if (cd.Length - 1 == num + 5 * ((jt.Length - 1) / 5))
                {
                    pointF = DrawingHelper.AngleToVector(0);
                    Vertex vertex4 = new Vertex();
                    vertex4.X = point.X;
                    vertex4.Y = point.Y;
                    textLable = new TextLable(cd[cd.Length - 1], default(PointF), 0, 1, new Tuple<int, int>(0, 0), default(PointF), true, false, null);
                    if (list[list.Count - 1].JieTousCount > 0)
                    {
                        list[list.Count - 1].JieTous[list[list.Count - 1].JieTous.Count - 1].length = textLable;
                    }
                    else
                    {
                        list[list.Count - 1].length = textLable;
                    }
                    Joint item7 = new Joint(1, "火焰切", true);
                    vertex4.JieTous.Add(item7);
                    list[list.Count - 1].JieTous.RemoveAt(list[list.Count - 1].JieTous.Count - 1);
                    list.Add(vertex4);
                    if (list.Count >= 2)
                    {
                        SteelShape steelShape2 = new SteelShape();
                        steelShape2.mVertexs = list.ToArray();
                        steelShape2.GjType = "基础";
                        steelShape2.GjVersion = "2020版";
                        steelShape2.mEndType = b2;
                        steelShape2.mStartType = b;
                        steelShape2.StartCD = gJType;
                        steelShape2.EndCD = gJType2;
                        Point point4 = default(Point);
                        Point point5 = default(Point);
                        steelShape2.GetPoint(0, ref point4, ref point5);
                        int num5 = point5.X - point4.X;
                        steelShape2.GetPoint(1, ref point4, ref point5);
                        int num6 = point5.Y - point4.Y;
                        for (int m = 1; m < steelShape2.mVertexs.Length - 1; m++)
                        {
                            steelShape2.mVertexs[m].Angle = steelShape2.GetAngle(m);
                        }
                        jTU.Shapes.Add(steelShape2);
                    }
                    list.Clear();
                    // This row start uses x = 4, one unit right of the starts made inside the
                    // loop.
                    vertex = new Vertex(4, point.Y + 45, 0, null);
                    point = new Point(vertex.X, vertex.Y);
                    Joint jieTou5 = new Joint
                    {
                        LX = 0
                    };
                    if (jieTou != null)
                    {
                        jieTou5 = jieTou;
                    }
                    vertex.JieTous.Add(jieTou5);
                    list.Add(vertex);
                }
                // The run closes num2 beyond point with a vertex that gets only a placeholder
                // joint. Its label cd[last] goes on the vertex when there are no joints or a row
                // has just started, otherwise on the last joint.
                pointF = DrawingHelper.AngleToVector(0);
                Vertex vertex5 = new Vertex();
                vertex5.X = point.X + (int)((double)pointF.X * (double)num2);
                vertex5.Y = point.Y + (int)((double)pointF.Y * (double)num2);
                textLable = new TextLable(cd[cd.Length - 1], default(PointF), 0, 1, new Tuple<int, int>(0, 0), default(PointF), true, false, null);
                if (jt.Length == 1 && jt[0] == "")
                {
                    list[list.Count - 1].length = textLable;
                }
                else if (cd.Length - 1 == num + 5 * ((cd.Length - 1) / (num + 1)))
                {
                    list[list.Count - 1].length = textLable;
                }
                else
                {
                    list[list.Count - 1].JieTous[list[list.Count - 1].JieTous.Count - 1].length = textLable;
                }
                Joint item8 = new Joint
                {
                    LX = 0
                };
                vertex5.JieTous.Add(item8);
                list.Add(vertex5);
                // The right end is parsed with isLeft false, so ParseEndCut mirrors its angles.
                // b2, gJType2 and a fresh item2 are filled for the end.
                List<ArrayList> list3 = new List<ArrayList>();
                item2 = "";
                int[] array2 = CreateJtu.ParseEndCut(ref b2, ref gJType2, ref db_R, ref item2, false);
                // The same validity rule as the left end applies, and a failure again returns
                // null.
                if (array2 == null && db_R.Length == 1 && db_R[0] != "" && b2 == 0)
                {
                    Etable.Dgv.ShowOK("左侧角钢设置有问题！", "错误提示", "", "");
                    return null;
                }
                if (array2 != null)
                {
                    // Counting n down from db_R.Length - 1 reads the triples front to back.
                    // Example: length 3 with six numbers gives (db_R[1], array2[0..2]) and then
                    // (db_R[2], array2[3..5]).
                    for (int n = db_R.Length - 1; n > 0; n--)
                    {
                        list3.Add(new ArrayList
                        {
                            db_R[db_R.Length - n],
                            array2[array2.Length - n * 3],
                            array2[array2.Length - n * 3 + 1],
                            array2[array2.Length - n * 3 + 2]
                        });
                    }
                }
                if (list3.Count > 0)
                {
                    for (int num7 = 0; num7 < list3.Count; num7++)
                    {
                        pointF = DrawingHelper.AngleToVector((int)list3[num7][1]);
                        Vertex vertex6 = new Vertex();
                        // Right pieces are appended after the current last vertex. The label and
                        // the piece's angle go on that start vertex, and the new vertex's joint
                        // records the same angle.
                        vertex6.X = list[list.Count - 1].X + (int)((double)pointF.X * Convert.ToDouble(list3[num7][2]));
                        vertex6.Y = list[list.Count - 1].Y + (int)((double)pointF.Y * Convert.ToDouble(list3[num7][2]));
                        int angle = (int)list3[num7][1];
                        PointF pointF2 = default(PointF);
                        textLable = new TextLable(list3[num7][0].ToString(), default(PointF), angle, (int)list3[num7][3], new Tuple<int, int>(0, 0), pointF2, true, false, null);
                        list[list.Count - 1].length = textLable;
                        Joint jieTou6 = new Joint
                        {
                            LX = 0,
                            Angle = angle
                        };
                        vertex6.JieTous.Add(jieTou6);
                        list.Add(vertex6);
                        if (item2 != "" && num7 == list3.Count - 1)
                        {
                            jieTou6 = new Joint(1, item2, true);
                            if (db_R[0] == "坡口0" || db_R[0] == "坡口1" || db_R[0] == "坡口2" || db_R[0] == "坡口切" || db_R[0] == "发泡切")
                            {
                                jieTou6.IsDraw = false;
                            }
                            // After the last piece, the radius joint replaces joint 0 when one
                            // exists, otherwise it is added.
                            if (list[list.Count - 1].JieTous.Count > 0)
                            {
                                list[list.Count - 1].JieTous[0] = jieTou6;
                            }
                            else
                            {
                                list[list.Count - 1].JieTous.Add(jieTou6);
                            }
                        }
                    }
                }
                // A joint-type name in db_R[0] needs integer diameter and CD in db_R[1] and
                // db_R[2], the same as the left end.
                if (Enum.IsDefined(typeof(JtType), db_R[0]))
                {
                    Joint jieTou7 = new Joint(1, db_R[0], true);
                    jieTou7.Diameter = int.Parse(db_R[1]);
                    jieTou7.CD = int.Parse(db_R[2]);
                    if (db_R[0] == "坡口0" || db_R[0] == "坡口1" || db_R[0] == "坡口2" || db_R[0] == "坡口切" || db_R[0] == "发泡切")
                    {
                        jieTou7.IsDraw = false;
                    }
                    if (list[list.Count - 1].JieTous.Count > 0)
                    {
                        list[list.Count - 1].JieTous[0] = jieTou7;
                    }
                    else
                    {
                        list[list.Count - 1].JieTous.Add(jieTou7);
                    }
                }
                // The final row, or the whole bar when there was no break, becomes the last shape.
                // Its interior angles are computed the same way as for the rows before it.
                if (list.Count >= 2)
                {
                    SteelShape steelShape3 = new SteelShape();
                    steelShape3.mVertexs = list.ToArray();
                    steelShape3.GjType = "基础";
                    steelShape3.GjVersion = "2020版";
                    steelShape3.mEndType = b2;
                    steelShape3.mStartType = b;
                    steelShape3.StartCD = gJType;
                    steelShape3.EndCD = gJType2;
                    Point point6 = default(Point);
                    Point point7 = default(Point);
                    steelShape3.GetPoint(0, ref point6, ref point7);
                    int num8 = point7.X - point6.X;
                    steelShape3.GetPoint(1, ref point6, ref point7);
                    int num9 = point7.Y - point6.Y;
                    for (int num10 = 1; num10 < steelShape3.mVertexs.Length - 1; num10++)
                    {
                        steelShape3.mVertexs[num10].Angle = steelShape3.GetAngle(num10);
                    }
                    jTU.Shapes.Add(steelShape3);
                }
                // Unlike CrateJtu_ZY_new, this method adds the wz texts and angle overrides after
                // layout and label staggering.
                DrawingHelper.ArrangeLayout(jTU);
                for (int num11 = 0; num11 < jTU.Shapes.Count; num11++)
                {
                    if (jTU.Shapes[num11] is SteelShape)
                    {
                        StaggerLabels(jTU.Shapes[num11] as SteelShape);
                        (jTU.Shapes[num11] as SteelShape).refreshTextPoint();
                    }
                }
                if (wz != null && wz.Length != 0)
                {
                    if (jTU.Shapes.Count > 0)
                    {
                        AddTextShapes(wz, ref jTU);
                        ChangeAngle(wz, ref jTU);
                    }
                }
                jTU.mRect = Rectangle.Empty;
                jTU.Height = jTU.GetJTHeight();
            }
            catch (Exception ex)
            {
                // The message gives the exception text, this class and this method. The method
                // still returns jTU with any shapes added before the failure.
                MessageBox.Show(string.Concat(new string[]
                {
                    ex.Message,
                    "\t\t",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    "\t",
                    MethodBase.GetCurrentMethod().Name
                }));
            }
            return jTU;
        }

        /// <summary>
        /// Builds one polyline bar from measured coordinates. zb holds x, y pairs and cd one label
        /// per segment. jt has one entry per point: an end type, a corner joint, or a joint that
        /// merges a point into a straight run. hd holds a bulge in radians per segment. Segment
        /// lengths are taken relative to the input's horizontal extent, and the shape is then
        /// squeezed vertically when it is taller than a limit. A positive zoom passes everything to
        /// CreateJtu_point1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BarDiagram CreateJtu_point(string[] cd, float[] zb, string[] jt, float[] hd, bool fenjie = false, string[] wz = null, float zoom = 0f)
        {
            // A wz of only empty strings counts as no text at all.
            if (wz != null && wz.All((string t) => t == ""))
            {
                wz = null;
            }
            BarDiagram jTU;
            if (zoom > 0f)
            {
                jTU = CreateJtu.CreateJtu_point1(cd, zb, jt, hd, fenjie, wz, zoom);
            }
            else
            {
                BarDiagram jTU2 = new BarDiagram();
                List<PointF> list = new List<PointF>();
                try
                {
                    // zb is read two values at a time. An odd count makes zb[i + 1] throw, and the
                    // catch reports it.
                    for (int i = 0; i < zb.Length; i++)
                    {
                        list.Add(new PointF(zb[i], zb[i + 1]));
                        i++;
                    }
                    // num and num2 become the minimum and maximum x of the input points.
                    float num = list[0].X;
                    float num2 = list[0].X;
                    // Ends closer than 5 units are snapped together, so the outline counts as
                    // closed.
                    if (DrawingHelper.Distance(list[0], list[list.Count - 1]) < 5f)
                    {
                        list[list.Count - 1] = list[0];
                    }
                    for (int j = 0; j < list.Count; j++)
                    {
                        if (num > list[j].X)
                        {
                            num = list[j].X;
                        }
                        if (num2 < list[j].X)
                        {
                            num2 = list[j].X;
                        }
                    }
                    List<object[]> list2 = new List<object[]>();
                    // num3 is the horizontal extent of the input, the base for relative segment
                    // lengths.
                    float num3 = num2 - num;
                    // num4 turns a relative length into drawing units, and num5 is the height
                    // limit used for the squeeze. With fewer than four labels they are 135 and 41,
                    // and num4 is 105 for a single label.
                    int num4 = 135;
                    int num5 = 56;
                    if (cd.Length < 4)
                    {
                        num4 = 135;
                        num5 = 41;
                        if (cd.Length == 1)
                        {
                            num4 = 105;
                        }
                        else
                        {
                            num4 = 135;
                        }
                    }
                    for (int k = 1; k < list.Count; k++)
                    {
                        // Atan2 gives the segment direction, converted to degrees in the range
                        // -180 to 180.
                        float item = (float)Math.Atan2((double)(list[k].Y - list[k - 1].Y), (double)(list[k].X - list[k - 1].X));
                        float num6 = (float)((double)item / 3.141592653589793 * 180.0);
                        // Input with only vertical segments has zero width; 1 is used instead so
                        // the division stays finite.
                        if (num3 == 0f)
                        {
                            num3 = 1f;
                        }
                        // num7 is the segment length as a fraction of the total width.
                        float num7 = DrawingHelper.PointDistance(Point.Round(list[k]), Point.Round(list[k - 1])) / num3;
                        // Segments under 15% of the width get a length that grows with the ratio
                        // but stays between 13 and 24. Example: num4 = 135 and ratio 0.1 give 27 *
                        // 0.1 * 13 = 35.1, capped at 24.
                        if ((double)num7 < 0.15)
                        {
                            float num8 = (float)num4 / 5f * num7 * 13f;
                            if (num8 < 13f)
                            {
                                num8 = 13f;
                            }
                            else if (num8 > 24f)
                            {
                                num8 = 24f;
                            }
                            list2.Add(new object[]
                            {
                                num6,
                                num8,
                                cd[k - 1]
                            });
                        }
                        else
                        {
                            // Longer segments scale linearly with a minimum of 13. Example: ratio
                            // 0.5 with num4 = 135 gives 67.5.
                            float num9 = (float)((double)num7 * (double)num4);
                            if (num9 < 13f)
                            {
                                num9 = 13f;
                            }
                            list2.Add(new object[]
                            {
                                num6,
                                num9,
                                cd[k - 1]
                            });
                        }
                    }
                    // When every segment is axis-aligned within 2 degrees, near-vertical segments
                    // shorter than 20 are lengthened to 20.
                    for (int l = 0; l < list2.Count; l++)
                    {
                        if (list2.All((object[] t) => Math.Abs((float)t[0]) < 2f || (Math.Abs((float)t[0]) > 88f && Math.Abs((float)t[0]) < 92f) || (Math.Abs((float)t[0]) > 178f && Math.Abs((float)t[0]) < 182f) || (Math.Abs((float)t[0]) > 268f && Math.Abs((float)t[0]) < 272f)) && (Math.Abs((float)list2[l][0]) < 95f && Math.Abs((float)list2[l][0]) > 85f || (Math.Abs((float)list2[l][0]) < 275f && Math.Abs((float)list2[l][0]) > 265f)) && (float)list2[l][1] < 20f)
                        {
                            list2[l][1] = 20f;
                        }
                    }
                    // fenjie sets fixed sizes. A single horizontal segment becomes 105. Two
                    // perpendicular segments whose first one is horizontal or vertical get 105 for
                    // the horizontal one and 22 for the vertical one.
                    if (fenjie)
                    {
                        if (list2.Count == 1 && ((float)list2[0][0] == 0f || Math.Abs((float)list2[0][0]) == 180f))
                        {
                            list2[0][1] = 105f;
                        }
                        if (list2.Count == 2 && Math.Abs((float)list2[1][0] - (float)list2[0][0]) == 90f && (((float)list2[0][0] == 0f || Math.Abs((float)list2[0][0]) == 180f) || Math.Abs((float)list2[0][0]) == 90f))
                        {
                            for (int m = 0; m < list2.Count; m++)
                            {
                                if ((float)list2[m][0] == 0f || Math.Abs((float)list2[m][0]) == 180f)
                                {
                                    list2[m][1] = 105f;
                                }
                                else
                                {
                                    list2[m][1] = 22f;
                                }
                            }
                        }
                    }
                    // num10 and num11 collect the start and end types, and gJType and gJType2
                    // their codes, for the shape built at the end.
                    List<Vertex> list3 = new List<Vertex>();
                    int num10 = 0;
                    int num11 = 0;
                    string gJType = "";
                    string gJType2 = "";
                    // With four or more labels the outline starts further left, at x = 20 instead
                    // of 35.
                    if (cd.Length < 4)
                    {
                        Vertex item2 = new Vertex(35, 22, 0, null);
                        list3.Add(item2);
                    }
                    else
                    {
                        Vertex item3 = new Vertex(20, 22, 0, null);
                        list3.Add(item3);
                    }
                    // flag records whether any vertex landed above y = 0.
                    bool flag = false;
                    // Each segment places its end vertex from the previous vertex, rounded to
                    // whole units. The segment's label, turn angle and bulge are stored on its
                    // start vertex.
                    for (int n = 0; n < list2.Count; n++)
                    {
                        Vertex vertex = new Vertex();
                        PointF pointF = DrawingHelper.AngleToVectorF((float)list2[n][0]);
                        vertex.X = (int)Math.Round(list3[list3.Count - 1].X + Math.Round((double)(pointF.X * (float)list2[n][1])));
                        vertex.Y = (int)Math.Round(list3[list3.Count - 1].Y + Math.Round((double)(pointF.Y * (float)list2[n][1])));
                        if (vertex.Y < 0)
                        {
                            flag = true;
                        }
                        float num12 = (float)list2[n][0];
                        if (n > 0)
                        {
                            // The turn is the change in direction, wrapped into -180 to 180 and
                            // rounded to a multiple of 5, with remainders above 2 rounded away
                            // from zero. Example: 47 gives 45, 48 gives 50 and -48 gives -50.
                            int num13 = (int)(num12 - (float)list2[n - 1][0]);
                            if (num13 > 180)
                            {
                                num13 -= 360;
                            }
                            else if (num13 < -180)
                            {
                                num13 += 360;
                            }
                            if (Math.Abs(num13 % 5) > 2)
                            {
                                num13 = num13 / 5 * 5 + 5 * (num13 / Math.Abs(num13));
                            }
                            else
                            {
                                num13 = num13 / 5 * 5;
                            }
                            list3[list3.Count - 1].Angle = num13;
                        }
                        PointF pointF2 = default(PointF);
                        int angState = 1;
                        // When the last segment points between 80 and 260 degrees (or -280 and
                        // -80), its label gets state 9 and an x offset of 2.
                        if (((num12 > 80f && num12 < 260f) || (num12 > -280f && num12 < -80f)) && n == list2.Count - 1)
                        {
                            angState = 9;
                            pointF2.X = 2f;
                        }
                        // A short segment that slopes by 4 to 15 degrees gets its label offset by
                        // 18 in y.
                        if (Math.Abs(num12) > 4f && Math.Abs(num12) < 15f && (float)list2[n][1] < 25f)
                        {
                            pointF2.Y = 18f;
                        }
                        string text = list2[n][2].ToString();
                        PointF point = default(PointF);
                        TextLable textLable = new TextLable(text, point, (int)num12, angState, new Tuple<int, int>(0, 0), pointF2, true, true, null);
                        list3[list3.Count - 1].length = textLable;
                        if (hd != null && hd.Length > n && hd[n] != 0f)
                        {
                            // hd is in radians and Bulge takes whole degrees. Example: 1.5708
                            // gives 90.
                            int bulge = (int)((double)hd[n] / 3.141592653589793 * 180.0);
                            list3[list3.Count - 1].Bulge = bulge;
                        }
                        list3.Add(vertex);
                    }
                    // If any vertex went above y = 0, every vertex moves by +15 in y.
                    if (flag)
                    {
                        for (int num14 = 0; num14 < list3.Count; num14++)
                        {
                            list3[num14].Y += 15;
                        }
                    }
                    // The following loop finds the x and y extents of the placed vertices, not of
                    // the input points.
                    float num15 = list3[0].Y;
                    float num16 = list3[0].Y;
                    using Panel component = new Panel();
                    using Graphics graphics = component.CreateGraphics();
                    using Font font = new Font("宋体", 9f);
                    num = (float)list3[0].X;
                    num2 = (float)list3[0].X;
                    for (int num17 = 0; num17 < list3.Count; num17++)
                    {
                        if (num > (float)list3[num17].X)
                        {
                            num = (float)list3[num17].X;
                        }
                        if (num2 < (float)list3[num17].X)
                        {
                            num2 = (float)list3[num17].X;
                        }
                        if (num15 > (float)list3[num17].Y)
                        {
                            num15 = (float)list3[num17].Y;
                        }
                        if (num16 < (float)list3[num17].Y)
                        {
                            num16 = (float)list3[num17].Y;
                        }
                    }
                    num3 = num2 - num;
                    float num18 = num16 - num15;
                    // flag2 marks a closed input, judged from the original points with a tolerance
                    // of 3 units.
                    bool flag2 = false;
                    if (Math.Abs(list[0].X - list[list.Count - 1].X) < 3f && Math.Abs(list[0].Y - list[list.Count - 1].Y) < 3f)
                    {
                        flag2 = true;
                    }
                    // num5 becomes the height limit: 56 for shapes less than 1.5 times wider than
                    // tall, 27 for wide closed shapes, otherwise the value chosen earlier.
                    if ((double)(num3 / num18) < 1.5)
                    {
                        num5 = 56;
                    }
                    if ((double)num3 > (double)num18 * 1.5 && flag2)
                    {
                        num5 = 27;
                    }
                    // Shapes taller than the limit are squeezed by num5 / height. Each segment is
                    // rebuilt as its unit direction times its length and then scaled. Closed
                    // shapes scale exactly. In open shapes, a segment with both scaled parts
                    // within 13 has each non-zero part set to 13 with its sign. Example: height
                    // 112 and limit 56 give 0.5, so a vertical segment of 20 becomes 13 rather
                    // than 10.
                    if (num18 > (float)num5)
                    {
                        float num19 = (float)num5 / num18;
                        List<PointF> list4 = new List<PointF>();
                        for (int num20 = 1; num20 < list3.Count; num20++)
                        {
                            PointF r = new PointF((float)(list3[num20].X - list3[num20 - 1].X), (float)(list3[num20].Y - list3[num20 - 1].Y));
                            float num21 = r.X;
                            float num22 = r.Y;
                            DrawingHelper.Normalize(ref num21, ref num22);
                            float num23 = DrawingHelper.Distance(r, default(PointF));
                            float num24 = num21 * num19 * num23;
                            float num25 = num22 * num19 * num23;
                            if (r.X != 0f)
                            {
                                if (flag2)
                                {
                                    r.X = num24;
                                }
                                else
                                {
                                    r.X = ((Math.Abs(num24) > 13f || Math.Abs(num25) > 13f) ? num24 : (13f * (Math.Abs(num24) / num24)));
                                }
                            }
                            if (r.Y != 0f)
                            {
                                if (flag2)
                                {
                                    r.Y = num25;
                                }
                                else
                                {
                                    r.Y = ((Math.Abs(num24) > 13f || Math.Abs(num25) > 13f) ? num25 : (13f * (Math.Abs(num25) / num25)));
                                }
                            }
                            list4.Add(r);
                        }
                        // Vertices are rebuilt from the first one by summing the scaled segments.
                        // Each non-empty label's y moves to the new midpoint of its segment, using
                        // integer division.
                        for (int num26 = 1; num26 < list3.Count; num26++)
                        {
                            list3[num26].X = (int)Math.Round((double)(list3[num26 - 1].X + list4[num26 - 1].X));
                            list3[num26].Y = (int)Math.Round((double)(list3[num26 - 1].Y + list4[num26 - 1].Y));
                            if (list3[num26 - 1].length.Text != null && list3[num26 - 1].length.Text != "")
                            {
                                TextLable length = list3[num26 - 1].length;
                                length.Point.Y = (float)((list3[num26].Y + list3[num26 - 1].Y) / 2);
                                list3[num26 - 1].length = length;
                            }
                        }
                    }
                    // num27 counts the vertices removed so far, so jt[num28] maps to list3[num28 -
                    // num27].
                    int num27 = 0;
                    if (jt != null)
                    {
                        for (int num28 = 0; num28 < jt.Length; num28++)
                        {
                            if (num28 == 0)
                            {
                                // An entry that is not a radius form may carry a code prefix up to
                                // and including the first '.', which goes into gJType. With no '.'
                                // the prefix is empty and the whole entry is kept.
                                string text = jt[num28];
                                if (text != "" && !Regex.Match(text, "R\\d{1}").Success)
                                {
                                    int num29 = jt[num28].IndexOf(".");
                                    gJType = jt[num28].Substring(0, num29 + 1);
                                    text = jt[num28].Substring(num29 + 1);
                                }
                                // A cut name sets the start type. A joint-type name, ignoring R
                                // followed by digits, becomes the first vertex's first joint, and
                                // cut-like types are not drawn. Any other text adds a placeholder
                                // joint.
                                if (Regex.Match(text, "火焰切|UT超声 | 剪切 | 坡口切 | 发泡切 | 坡口切 B ").Success)
                                {
                                    num10 = SteelShape.getDuanbuType(text, ref gJType);
                                }
                                else if (Enum.IsDefined(typeof(JtType), Regex.Replace(text, "R\\d+", "")))
                                {
                                    if (jt[num28] != "")
                                    {
                                        Joint jieTou = new Joint(jt[num28]);
                                        if (jieTou.Type == "火焰切" || jieTou.Type == "发泡切" || jieTou.Type == "剪切" || jieTou.Type == "坡口切")
                                        {
                                            jieTou.IsDraw = false;
                                        }
                                        if (list3[0].JieTous.Count > 0)
                                        {
                                            list3[0].JieTous[0] = jieTou;
                                        }
                                        else
                                        {
                                            list3[0].JieTous.Add(jieTou);
                                        }
                                    }
                                }
                                else
                                {
                                    Joint jieTou = new Joint
                                    {
                                        LX = 0
                                    };
                                    list3[0].JieTous.Add(jieTou);
                                }
                            }
                            else if (num28 == jt.Length - 1)
                            {
                                // The last entry is handled like the first but sets the end type
                                // and code and targets the last vertex.
                                string text = jt[num28];
                                if (text != "" && !Regex.Match(jt[num28], "R\\d{1}").Success)
                                {
                                    int num30 = jt[num28].IndexOf(".");
                                    gJType2 = jt[num28].Substring(0, num30 + 1);
                                    text = jt[num28].Substring(num30 + 1);
                                }
                                if (Regex.Match(text, "火焰切|UT超声 | 剪切 | 坡口切 | 发泡切 | 坡口切 B ").Success)
                                {
                                    num11 = SteelShape.getDuanbuType(text, ref gJType2);
                                    num27++;
                                }
                                else if (Enum.IsDefined(typeof(JtType), Regex.Replace(text, "R\\d+", "")))
                                {
                                    if (text != "")
                                    {
                                        Joint jieTou2 = new Joint(jt[num28]);
                                        if (jieTou2.Type == "火焰切" || jieTou2.Type == "发泡切" || jieTou2.Type == "剪切" || jieTou2.Type == "坡口切")
                                        {
                                            jieTou2.IsDraw = false;
                                        }
                                        if (list3[list3.Count - 1].JieTous.Count > 0)
                                        {
                                            list3[list3.Count - 1].JieTous[0] = jieTou2;
                                        }
                                        else
                                        {
                                            list3[list3.Count - 1].JieTous.Add(jieTou2);
                                        }
                                    }
                                }
                                else
                                {
                                    Joint jieTou2 = new Joint
                                    {
                                        LX = 0
                                    };
                                    list3[num28 - num27].JieTous.Add(jieTou2);
                                }
                            }
                            else
                            {
                                // A blank middle entry keeps its point as a corner and gives the
                                // vertex a placeholder joint.
                                if (jt[num28].Trim() == "")
                                {
                                    Joint jieTou3 = new Joint
                                    {
                                        LX = 0
                                    };
                                    list3[num28 - num27].JieTous.Add(jieTou3);
                                }
                                else
                                {
                                    // A non-blank middle entry turns its point into a joint on a
                                    // straight run. The joint takes the label of the segment after
                                    // the point and is added to the previous vertex, and the
                                    // point's vertex is removed. Example: jt = { "", "X", "", "" }
                                    // moves X onto vertex 0 and drops vertex 1, so jt[2] then maps
                                    // to list3[1].
                                    Joint jieTou4 = new Joint();
                                    if (jt[num28] != "")
                                    {
                                        jieTou4 = new Joint(jt[num28]);
                                        jieTou4.length = list3[num28 - num27].length;
                                    }
                                    // Index 0 of the first vertex is where the start joint goes,
                                    // so a placeholder fills it before the merged joint is added.
                                    if (num28 - 1 - num27 == 0 && list3[num28 - 1 - num27].JieTous.Count == 0)
                                    {
                                        Joint jieTou5 = new Joint
                                        {
                                            LX = 0
                                        };
                                        list3[num28 - 1 - num27].JieTous.Add(jieTou5);
                                        list3[num28 - 1 - num27].JieTous.Add(jieTou4);
                                    }
                                    else
                                    {
                                        list3[num28 - 1 - num27].JieTous.Add(jieTou4);
                                    }
                                    list3.RemoveAt(num28 - num27);
                                    num27++;
                                }
                            }
                        }
                    }
                    // An end entry that contains either inset name marks its end vertex with state
                    // 6 for the larger name or 5 for the smaller one, and sets its angle to 90. A
                    // vertex 3 units further out is added, and the entry minus its first two
                    // characters becomes a label.
                    if (jt != null && jt.Length > 1)
                    {
                        if (jt[0].Contains("嵌小角钢") || jt[0].Contains("嵌大角钢"))
                        {
                            list3[0].AngState = ((jt[0].Contains("嵌大角钢")) ? 6 : 5);
                            list3[0].Angle = 90;
                            Vertex vertex2 = new Vertex(list3[0].X - 3, list3[0].Y, 0, null);
                            string text2 = (jt[0].Length > 2) ? jt[0].Substring(2) : "";
                            vertex2.length = new TextLable(text2, default(PointF), 0, 1, new Tuple<int, int>(0, 0), new PointF(0f, -1f), true, true, null);
                            vertex2.JieTous.Add(new Joint());
                            list3.Insert(0, vertex2);
                        }
                        // At the far end the label goes on the existing last vertex with a y
                        // offset of 19, and the extra vertex is appended after it.
                        string text3 = jt[jt.Length - 1];
                        if (text3.Contains("嵌小角钢") || text3.Contains("嵌大角钢"))
                        {
                            list3[list3.Count - 1].AngState = ((text3.Contains("嵌大角钢")) ? 6 : 5);
                            list3[list3.Count - 1].Angle = 90;
                            string text4 = (text3.Length > 2) ? text3.Substring(2) : "";
                            list3[list3.Count - 1].length = new TextLable(text4, default(PointF), 0, 1, new Tuple<int, int>(0, 0), new PointF(0f, 19f), true, true, null);
                            Vertex vertex3 = new Vertex(list3[list3.Count - 1].X + 3, list3[list3.Count - 1].Y, 0, null);
                            vertex3.JieTous.Add(new Joint());
                            list3.Add(vertex3);
                        }
                    }
                    // The shape is created only when at least two vertices remain, with the end
                    // types and codes found above.
                    if (list3.Count >= 2)
                    {
                        SteelShape item4 = new SteelShape
                        {
                            mVertexs = list3.ToArray(),
                            GjType = "基础",
                            GjVersion = "2020版",
                            mEndType = (sbyte)num11,
                            StartCD = gJType,
                            EndCD = gJType2,
                            mStartType = (sbyte)num10
                        };
                        jTU2.Shapes.Add(item4);
                    }
                    DrawingHelper.ArrangeLayout(jTU2);
                    for (int num31 = 0; num31 < jTU2.Shapes.Count; num31++)
                    {
                        if (jTU2.Shapes[num31] is SteelShape)
                        {
                            StaggerLabels(jTU2.Shapes[num31] as SteelShape);
                            (jTU2.Shapes[num31] as SteelShape).refreshTextPoint();
                        }
                    }
                    // Texts from wz are added after layout, and ChangeAngle runs whenever wz is
                    // non-empty.
                    if (wz != null && wz.Length != 0)
                    {
                        if (wz.Length != 0)
                        {
                            AddTextShapes(wz, ref jTU2);
                        }
                        ChangeAngle(wz, ref jTU2);
                    }
                    jTU2.mRect = Rectangle.Empty;
                    jTU2.Height = jTU2.GetJTHeight();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Concat(new string[]
                    {
                        ex.Message,
                        "\t\t",
                        MethodBase.GetCurrentMethod().DeclaringType.FullName,
                        "\t",
                        MethodBase.GetCurrentMethod().Name
                    }));
                }
                jTU = jTU2;
            }
            return jTU;
        }

        /// <summary>
        /// Point builder used when zoom is positive. GetBianJiao supplies each segment's direction,
        /// length and label, and VertexSpacing adjusts the placed vertices. A zoom of exactly 1
        /// gives every label state 9. This builder has no vertical squeeze and no inset-end
        /// handling, and the jt rules otherwise match CreateJtu_point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BarDiagram CreateJtu_point1(string[] cd, float[] zb, string[] jt, float[] hd, bool fenjie = false, string[] wz = null, float zoom = 0f)
        {
            BarDiagram jTU = new BarDiagram();
            try
            {
                List<PointF> list = new List<PointF>();
                for (int i = 0; i < zb.Length; i++)
                {
                    list.Add(new PointF(zb[i], zb[i + 1]));
                    i++;
                }
                if (DrawingHelper.Distance(list[0], list[list.Count - 1]) < 5f)
                {
                    list[list.Count - 1] = list[0];
                }
                List<object[]> list2 = new List<object[]>();
                // GetBJJG fills list2 with [direction, length, label] entries, one per segment, in
                // the same layout that CreateJtu_point computes itself.
                new GetBianJiao(list, cd).GetBJJG(list2);
                // fenjie applies the same fixed sizes as in CreateJtu_point.
                if (fenjie)
                {
                    if (list2.Count == 1 && ((float)list2[0][0] == 0f || Math.Abs((float)list2[0][0]) == 180f))
                    {
                        list2[0][1] = 105f;
                    }
                    if (list2.Count == 2 && Math.Abs((float)list2[1][0] - (float)list2[0][0]) == 90f && (((float)list2[0][0] == 0f || Math.Abs((float)list2[0][0]) == 180f) || Math.Abs((float)list2[0][0]) == 90f))
                    {
                        for (int j = 0; j < list2.Count; j++)
                        {
                            if ((float)list2[j][0] == 0f || Math.Abs((float)list2[j][0]) == 180f)
                            {
                                list2[j][1] = 105f;
                            }
                            else
                            {
                                list2[j][1] = 22f;
                            }
                        }
                    }
                }
                List<Vertex> list3 = new List<Vertex>();
                int num = 0;
                int num2 = 0;
                string gJType = "";
                string gJType2 = "";
                if (cd.Length < 4)
                {
                    Vertex item = new Vertex(35, 22, 0, null);
                    list3.Add(item);
                }
                else
                {
                    Vertex item2 = new Vertex(20, 22, 0, null);
                    list3.Add(item2);
                }
                for (int k = 0; k < list2.Count; k++)
                {
                    Vertex vertex = new Vertex();
                    PointF pointF = DrawingHelper.AngleToVectorF((float)list2[k][0]);
                    // Each vertex is placed from the previous one along the segment direction,
                    // rounded to whole units.
                    vertex.X = (int)Math.Round(list3[list3.Count - 1].X + Math.Round((double)(pointF.X * (float)list2[k][1])));
                    vertex.Y = (int)Math.Round(list3[list3.Count - 1].Y + Math.Round((double)(pointF.Y * (float)list2[k][1])));
                    float num3 = (float)list2[k][0];
                    if (k > 0)
                    {
                        // The turn is wrapped and rounded to a multiple of 5 as in
                        // CreateJtu_point. Example: a change of 93 degrees gives 95.
                        int num4 = (int)(num3 - (float)list2[k - 1][0]);
                        if (num4 > 180)
                        {
                            num4 -= 360;
                        }
                        else if (num4 < -180)
                        {
                            num4 += 360;
                        }
                        if (Math.Abs(num4 % 5) > 2)
                        {
                            num4 = num4 / 5 * 5 + 5 * (num4 / Math.Abs(num4));
                        }
                        else
                        {
                            num4 = num4 / 5 * 5;
                        }
                        list3[list3.Count - 1].Angle = num4;
                    }
                    PointF pointF2 = default(PointF);
                    int angState = 1;
                    // zoom == 1 sets label state 9 for every segment, before the rule for a last
                    // segment pointing left.
                    if (zoom == 1f)
                    {
                        angState = 9;
                    }
                    if (((num3 > 80f && num3 < 260f) || (num3 > -280f && num3 < -80f)) && k == list2.Count - 1)
                    {
                        angState = 9;
                        pointF2.X = 2f;
                    }
                    string text = list2[k][2].ToString();
                    PointF point = default(PointF);
                    TextLable textLable = new TextLable(text, point, (int)num3, angState, new Tuple<int, int>(0, 0), pointF2, true, true, null);
                    list3[list3.Count - 1].length = textLable;
                    if (hd != null && hd.Length > k && hd[k] != 0f)
                    {
                        int bulge = (int)((double)hd[k] / 3.141592653589793 * 180.0);
                        list3[list3.Count - 1].Bulge = bulge;
                    }
                    list3.Add(vertex);
                }
                // VertexSpacing gets an array holding the same vertex objects as list3. It runs
                // before the jt entries below remove any vertex.
                new VertexSpacing(list3.ToArray()).Apply();
                // num5 counts removed vertices so that jt[l] maps to list3[l - num5].
                int num5 = 0;
                if (jt != null)
                {
                    for (int l = 0; l < jt.Length; l++)
                    {
                        if (l == 0)
                        {
                            string text2 = jt[l];
                            if (text2 != "" && !Regex.Match(text2, "R\\d{1}").Success)
                            {
                                int num6 = jt[l].IndexOf(".");
                                gJType = jt[l].Substring(0, num6 + 1);
                                text2 = jt[l].Substring(num6 + 1);
                            }
                            if (Regex.Match(text2, "火焰切|UT超声 | 剪切 | 坡口切 | 发泡切 | 坡口切 B ").Success)
                            {
                                num = SteelShape.getDuanbuType(text2, ref gJType);
                            }
                            else if (Enum.IsDefined(typeof(JtType), Regex.Replace(text2, "R\\d+", "")))
                            {
                                if (jt[l] != "")
                                {
                                    Joint jieTou = new Joint(jt[l]);
                                    if (jieTou.Type == "火焰切" || jieTou.Type == "发泡切" || jieTou.Type == "剪切" || jieTou.Type == "坡口切")
                                    {
                                        jieTou.IsDraw = false;
                                    }
                                    if (list3[0].JieTous.Count > 0)
                                    {
                                        list3[0].JieTous[0] = jieTou;
                                    }
                                    else
                                    {
                                        list3[0].JieTous.Add(jieTou);
                                    }
                                }
                            }
                            else
                            {
                                Joint jieTou = new Joint
                                {
                                    LX = 0
                                };
                                list3[0].JieTous.Add(jieTou);
                            }
                        }
                        else if (l == jt.Length - 1)
                        {
                            string text2 = jt[l];
                            if (text2 != "" && !Regex.Match(jt[l], "R\\d{1}").Success)
                            {
                                int num7 = jt[l].IndexOf(".");
                                gJType2 = jt[l].Substring(0, num7 + 1);
                                text2 = jt[l].Substring(num7 + 1);
                            }
                            if (Regex.Match(text2, "火焰切|UT超声 | 剪切 | 坡口切 | 发泡切 | 坡口切 B ").Success)
                            {
                                num2 = SteelShape.getDuanbuType(text2, ref gJType2);
                                num5++;
                            }
                            else if (Enum.IsDefined(typeof(JtType), Regex.Replace(text2, "R\\d+", "")))
                            {
                                if (text2 != "")
                                {
                                    Joint jieTou2 = new Joint(jt[l]);
                                    if (jieTou2.Type == "火焰切" || jieTou2.Type == "发泡切" || jieTou2.Type == "剪切" || jieTou2.Type == "坡口切")
                                    {
                                        jieTou2.IsDraw = false;
                                    }
                                    if (list3[list3.Count - 1].JieTous.Count > 0)
                                    {
                                        list3[l - num5].JieTous[0] = jieTou2;
                                    }
                                    else
                                    {
                                        list3[l - num5].JieTous.Add(jieTou2);
                                    }
                                }
                            }
                            else
                            {
                                Joint jieTou2 = new Joint
                                {
                                    LX = 0
                                };
                                list3[l - num5].JieTous.Add(jieTou2);
                            }
                        }
                        else
                        {
                            if (jt[l].Trim() == "")
                            {
                                Joint jieTou3 = new Joint
                                {
                                    LX = 0
                                };
                                list3[l - num5].JieTous.Add(jieTou3);
                            }
                            else
                            {
                                Joint jieTou4 = new Joint();
                                if (jt[l] != "")
                                {
                                    jieTou4 = new Joint(jt[l]);
                                    jieTou4.length = list3[l - num5].length;
                                }
                                if (l - 1 - num5 == 0 && list3[l - 1 - num5].JieTous.Count == 0)
                                {
                                    Joint jieTou5 = new Joint
                                    {
                                        LX = 0
                                    };
                                    list3[l - 1 - num5].JieTous.Add(jieTou5);
                                    list3[l - 1 - num5].JieTous.Add(jieTou4);
                                }
                                else
                                {
                                    list3[l - 1 - num5].JieTous.Add(jieTou4);
                                }
                                // The merged point's vertex is removed after its joint moves to
                                // the previous vertex, and later entries shift down by one.
                                list3.RemoveAt(l - num5);
                                num5++;
                            }
                        }
                    }
                }
                if (list3.Count >= 2)
                {
                    SteelShape item3 = new SteelShape
                    {
                        mVertexs = list3.ToArray(),
                        GjType = "基础",
                        GjVersion = "2020版",
                        mEndType = (sbyte)num2,
                        StartCD = gJType,
                        EndCD = gJType2,
                        mStartType = (sbyte)num
                    };
                    jTU.Shapes.Add(item3);
                }
                // Texts from wz are added after layout and label staggering, as in
                // CreateJtu_point.
                DrawingHelper.ArrangeLayout(jTU);
                for (int m = 0; m < jTU.Shapes.Count; m++)
                {
                    if (jTU.Shapes[m] is SteelShape)
                    {
                        StaggerLabels(jTU.Shapes[m] as SteelShape);
                        (jTU.Shapes[m] as SteelShape).refreshTextPoint();
                    }
                }
                if (wz != null && wz.Length != 0)
                {
                    if (wz.Length != 0)
                    {
                        AddTextShapes(wz, ref jTU);
                    }
                    ChangeAngle(wz, ref jTU);
                }
                jTU.mRect = Rectangle.Empty;
                jTU.Height = jTU.GetJTHeight();
            }
            catch (Exception ex)
            {
                // The message ends with a tail of the stack trace taken from after its last
                // backslash, instead of the method name.
                string stackTrace = ex.StackTrace;
                MessageBox.Show(string.Concat(new string[]
                {
                    ex.Message,
                    "\t\t",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    "\t",
                    stackTrace.Substring(stackTrace.LastIndexOf("\\") + 1, stackTrace.Length - stackTrace.LastIndexOf(".") - 1)
                }));
            }
            return jTU;
        }

        /// <summary>
        /// Toggles AngState on every vertex of each SteelShape, changing the diagram in place.
        /// State 0 becomes 1 unless the angle is ±90, and state 1 becomes 0 when the angle is ±90.
        /// Other states are left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowAngle(ref BarDiagram jt)
        {
            foreach (IShape shape in jt.Shapes)
            {
                if (shape is SteelShape)
                {
                    SteelShape steelShape = (SteelShape)shape;
                    foreach (Vertex vertex in steelShape.mVertexs)
                    {
                        if (vertex.AngState == 0 && Math.Abs(vertex.Angle) != 90)
                        {
                            vertex.AngState = 1;
                        }
                        else if (vertex.AngState == 1 && Math.Abs(vertex.Angle) == 90)
                        {
                            vertex.AngState = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills a stored diagram template with new texts. cd replaces segment labels and data
        /// texts in order. jt sets the end types or end joints of each SteelShape. wz replaces the
        /// texts of data-text and length-label shapes. Labels carrying a Mark copy the text of the
        /// label whose Sign matches. A BarDiagram argument is changed in place; anything else
        /// non-null is read with BarDiagram.ReadData, and null returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BarDiagram CreateFromJTK(object jiantu, string[] cd, string[] jt, string[] wz)
        {
            BarDiagram jTU = null;
            BarDiagram result;
            try
            {
                if (jiantu is BarDiagram)
                {
                    jTU = (jiantu as BarDiagram);
                }
                else
                {
                    if (jiantu == null)
                    {
                        result = jTU;
                        return result;
                    }
                    jTU = BarDiagram.ReadData(jiantu, 0, 0, 190, 45, 1f);
                }
                if (jt != null && jt.Length != 0)
                {
                    for (int i = 0; i < jt.Length; i++)
                    {
                        // Null entries become empty so the regex and enum tests below never
                        // receive null.
                        if (jt[i] == null)
                        {
                            jt[i] = "";
                        }
                    }
                }
                // num walks cd, num2 walks jt and num3 walks wz across all shapes in order. flag
                // records that a Mark label exists, and flag2 that a LengthLable shape exists.
                bool flag = false;
                int num = 0;
                int num2 = 0;
                int num3 = 0;
                bool flag2 = false;
                for (int j = 0; j < jTU.Shapes.Count; j++)
                {
                    if (jTU.Shapes[j] is SteelShape)
                    {
                        SteelShape steelShape = (SteelShape)jTU.Shapes[j];
                        for (int k = 0; k < steelShape.mVertexs.Length; k++)
                        {
                            // The first vertex reads jt[num2]. A cut or joint-type entry is
                            // applied and num2 is stepped back, so the entry is not consumed and
                            // the next shape reads it again. Any other entry is consumed.
                            if (k == 0 && jt != null && jt.Length > num2)
                            {
                                string text = jt[num2];
                                num2++;
                                if (Regex.Match(text, "火焰切|UT超声 | 剪切 | 坡口切 | 发泡切 | 坡口切 B ").Success)
                                {
                                    steelShape.mStartType = SteelShape.getDuanbuType(text, ref steelShape.StartCD);
                                    num2--;
                                }
                                else if (Enum.IsDefined(typeof(JtType), text) || Enum.IsDefined(typeof(JtType), Regex.Match(text, "[^R]{2}").Value))
                                {
                                    num2--;
                                    if (steelShape.mVertexs[k].JieTous.Count == 0)
                                    {
                                        steelShape.mVertexs[k].JieTous.Add(new Joint(text));
                                    }
                                    else
                                    {
                                        steelShape.mVertexs[k].JieTous[0] = new Joint(text);
                                    }
                                }
                            }
                            if (k == steelShape.mVertexs.Length - 1 && jt != null && jt.Length > num2)
                            {
                                // The last vertex always reads the final jt entry. A cut there
                                // advances num2 by one, and a joint type does not.
                                string text2 = jt[jt.Length - 1];
                                num2++;
                                if (Regex.Match(text2, "火焰切|UT超声 | 剪切 | 坡口切 | 发泡切 | 坡口切 B ").Success)
                                {
                                    steelShape.mEndType = SteelShape.getDuanbuType(text2, ref steelShape.EndCD);
                                }
                                else if (Enum.IsDefined(typeof(JtType), text2) || Enum.IsDefined(typeof(JtType), Regex.Match(text2, "[^R]\\d{1}[^BS]").Value))
                                {
                                    num2--;
                                    Joint jieTou = new Joint(text2);
                                    // The end joint is placed at its vertex's position.
                                    jieTou.Point = new PointF((float)steelShape.mVertexs[k].X, (float)steelShape.mVertexs[k].Y);
                                    if (steelShape.mVertexs[k].JieTous.Count == 0)
                                    {
                                        steelShape.mVertexs[k].JieTous.Add(jieTou);
                                    }
                                    else
                                    {
                                        steelShape.mVertexs[k].JieTous[0] = jieTou;
                                    }
                                }
                            }
                            // Every vertex except the last takes its segment label from cd in
                            // order, unless the label has a Mark. Marked labels are filled from
                            // their partner label further down.
                            if (cd != null && cd.Length > num && k < steelShape.mVertexs.Length - 1)
                            {
                                TextLable length = steelShape.mVertexs[k].length;
                                if (length.Mark == null)
                                {
                                    length.Text = cd[num];
                                    num++;
                                    steelShape.mVertexs[k].length = length;
                                }
                            }
                        }
                        // flag is set once any vertex label of this shape carries a Mark.
                        for (int k2 = 0; k2 < steelShape.mVertexs.Length; k2++)
                        {
                            TextLable length2 = steelShape.mVertexs[k2].length;
                            if (length2.Mark != null)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                    else if (jTU.Shapes[j] is DataTextShape)
                    {
                        if (wz != null && wz.Length != 0)
                        {
                            DataTextShape dataTextShape = (DataTextShape)jTU.Shapes[j];
                            if (wz.Length > num3)
                            {
                                TextLable tt = dataTextShape.Text;
                                tt.Text = wz[num3];
                                dataTextShape.Text = tt;
                                num3++;
                            }
                        }
                        if (cd != null && cd.Length != 0)
                        {
                            DataTextShape dataTextShape2 = (DataTextShape)jTU.Shapes[j];
                            if (cd.Length > num)
                            {
                                TextLable tt2 = dataTextShape2.Text;
                                tt2.Text = cd[num];
                                dataTextShape2.Text = tt2;
                                num++;
                            }
                        }
                    }
                    else if (jTU.Shapes[j] is LengthLable)
                    {
                        // Any LengthLable shape stops the leftover wz entries from being added as
                        // new texts at the end.
                        flag2 = true;
                        if (wz != null && wz.Length != 0)
                        {
                            LengthLable lengthLable = (LengthLable)jTU.Shapes[j];
                            if (wz.Length > num3)
                            {
                                TextLable tt3 = lengthLable.Length;
                                tt3.Text = wz[num3];
                                lengthLable.Length = tt3;
                                num3++;
                            }
                        }
                    }
                }
                // Labels are numbered per shape with Sign (1, n). Non-empty labels of vertices
                // without joints are numbered first in vertex order, together with non-empty joint
                // labels. A marked vertex label then copies the text of the vertex label whose
                // Sign equals its Mark. The search looks only at vertex labels of all but the last
                // vertex.
                if (flag)
                {
                    for (int l = 0; l < jTU.Shapes.Count; l++)
                    {
                        if (jTU.Shapes[l] is SteelShape)
                        {
                            SteelShape steelShape2 = (SteelShape)jTU.Shapes[l];
                            int num4 = 0;
                            for (int m = 0; m < steelShape2.mVertexs.Length; m++)
                            {
                                if (steelShape2.mVertexs[m].JieTousCount == 0)
                                {
                                    if (steelShape2.mVertexs[m].length.Text != null && steelShape2.mVertexs[m].length.Text != "")
                                    {
                                        Tuple<int, int> sign = new Tuple<int, int>(1, num4);
                                        TextLable tt = steelShape2.mVertexs[m].length;
                                        tt.Sign = sign;
                                        steelShape2.mVertexs[m].length = tt;
                                        num4++;
                                    }
                                }
                                else
                                {
                                    for (int n = 0; n < steelShape2.mVertexs[m].JieTous.Count; n++)
                                    {
                                        Tuple<int, int> sign2 = new Tuple<int, int>(1, num4);
                                        TextLable length3 = steelShape2.mVertexs[m].JieTous[n].length;
                                        if (length3.Text != null && length3.Text != "")
                                        {
                                            length3.Sign = sign2;
                                            steelShape2.mVertexs[m].JieTous[n].length = length3;
                                            num4++;
                                        }
                                    }
                                }
                            }
                            for (int num5 = 0; num5 < steelShape2.mVertexs.Length; num5++)
                            {
                                TextLable length4 = steelShape2.mVertexs[num5].length;
                                if (length4.Mark != null)
                                {
                                    for (int num6 = 0; num6 < steelShape2.mVertexs.Length - 1; num6++)
                                    {
                                        Tuple<int, int> sign3 = steelShape2.mVertexs[num6].length.Sign;
                                        if (sign3.Item1 == length4.Mark.Item1 && sign3.Item2 == length4.Mark.Item2)
                                        {
                                            length4.Text = steelShape2.mVertexs[num6].length.Text;
                                            steelShape2.mVertexs[num5].length = length4;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Without a length-label shape, the wz entries not used above become new text
                // shapes, while ChangeAngle still receives all of wz.
                if (wz != null && wz.Length != 0 && !flag2)
                {
                    string[] skip = wz.Skip(num3).ToArray<string>();
                    if (skip.Length != 0)
                    {
                        AddTextShapes(skip, ref jTU);
                    }
                    ChangeAngle(wz, ref jTU);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Concat(new string[]
                {
                    ex.Message,
                    "\t\t",
                    MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    "\t",
                    MethodBase.GetCurrentMethod().Name
                }));
            }
            result = jTU;
            return result;
        }

        /// <summary>
        /// Turns an end spec into geometry for CreateJtu_ZY. parts[0] names the end. Known names
        /// return flattened triples of angle, length and label state, one per end piece, and some
        /// names set endType instead or as well. Right-side triples are mirrored. parts may be
        /// replaced: a single name that is neither numeric nor a cut is split into name, label and
        /// radius, and a longer array loses its last element.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int[] ParseEndCut(ref sbyte endType, ref string endCode, ref string[] parts, ref string radius, bool isLeft)
        {
            int[] array = null;
            string text = parts[0];
            // Each case appends values to list, but only their count is used later, through
            // list.Count - parts.Length. The single-part paths either keep list equal to parts or
            // clear it.
            List<string> list = parts.ToList<string>();
            switch (text)
            {
                case "坡口0":
                    // Two pieces for this name: angle 135, length 24 and state 8, then 180, 14 and
                    // 1; the caller turns each angle into a direction with AngleToVector.
                    array = new int[]
                    {
                        135,
                        24,
                        8,
                        180,
                        14,
                        1
                    };
                    list.Add("10");
                    break;
                case "坡口1":
                    array = new int[]
                    {
                        90,
                        22,
                        4,
                        180,
                        14,
                        2
                    };
                    list.Add("13");
                    list.Add("8");
                    break;
                case "剪切1b":
                    array = new int[]
                    {
                        -90,
                        22,
                        6,
                        180,
                        14,
                        1
                    };
                    list.Add("R20");
                    list.Add("15");
                    break;
                case "剪切2":
                    array = new int[]
                    {
                        90,
                        22,
                        6,
                        0,
                        14,
                        9,
                        -90,
                        16,
                        4
                    };
                    list.Add(parts[parts.Length - 1].Replace("1", "5"));
                    list.Add(parts[parts.Length - 1].Replace("1", "5"));
                    list.Add(parts[parts.Length - 1].Replace("1", "4"));
                    break;
                case "剪切4":
                    array = new int[]
                    {
                        90,
                        22,
                        6,
                        0,
                        14,
                        9,
                        -50,
                        24,
                        8,
                        0,
                        14,
                        9
                    };
                    list.Add(parts[parts.Length - 1].Replace("1", "5"));
                    list.Add(parts[parts.Length - 1].Replace("1", "5"));
                    list.Add(parts[parts.Length - 1].Replace("1", "4"));
                    list.Add(parts[parts.Length - 1].Replace("1", "3"));
                    break;
                case "发泡切2":
                    array = new int[]
                    {
                        90,
                        20,
                        6,
                        0,
                        22,
                        9
                    };
                    list.Add(parts[parts.Length - 1].Replace("1", "2"));
                    list.Add(parts[parts.Length - 1].Replace("1", "3"));
                    break;
                case "发泡切1b":
                    array = new int[]
                    {
                        -90,
                        20,
                        6,
                        0,
                        22,
                        1
                    };
                    list.Add(parts[parts.Length - 1].Replace("1", "2"));
                    list.Add(parts[parts.Length - 1].Replace("1", "2"));
                    break;
                case "切角L":
                    array = new int[]
                    {
                        135,
                        18,
                        2,
                        90,
                        14,
                        6
                    };
                    list.Add(parts[parts.Length - 1].Replace("2", "5"));
                    list.Add(parts[parts.Length - 1].Replace("2", "5"));
                    break;
                case "切角L2b":
                    array = new int[]
                    {
                        -135,
                        18,
                        10,
                        270,
                        14,
                        6
                    };
                    list.Add(parts[parts.Length - 1].Replace("1", "4"));
                    list.Add(parts[parts.Length - 1].Replace("1", "4"));
                    break;
                case "切角L4":
                    array = new int[]
                    {
                        135,
                        18,
                        2,
                        90,
                        14,
                        6,
                        0,
                        14,
                        9
                    };
                    list.Add(parts[parts.Length - 1].Replace("2", "5"));
                    list.Add(parts[parts.Length - 1].Replace("2", "5"));
                    list.Add(parts[parts.Length - 1].Replace("2", "4"));
                    break;
                case "切角L3":
                    array = new int[]
                    {
                        -135,
                        18,
                        10,
                        270,
                        14,
                        6,
                        0,
                        14,
                        1
                    };
                    list.Add(parts[parts.Length - 1].Replace("1", "4"));
                    list.Add(parts[parts.Length - 1].Replace("1", "4"));
                    list.Add(parts[parts.Length - 1].Replace("1", "3"));
                    break;
                case "剪切3":
                    array = new int[]
                    {
                        90,
                        22,
                        6,
                        0,
                        14,
                        9,
                        -90,
                        18,
                        8,
                        0,
                        14,
                        8
                    };
                    list.Add(parts[parts.Length - 1].Replace("1", "4"));
                    list.Add(parts[parts.Length - 1].Replace("1", "4"));
                    list.Add(parts[parts.Length - 1].Replace("1", "4"));
                    break;
                case "火焰切":
                    array = new int[]
                    {
                        -45,
                        22,
                        6
                    };
                    list.Add("R1520");
                    break;
                case "坡口切":
                    array = new int[]
                    {
                        45,
                        22,
                        6
                    };
                    list.Add("R1520");
                    break;
                // Names that only set endType return null. CreateJtu_ZY then adds no end pieces,
                // and the type reaches the shape through b or b2.
                case "剪切1":
                    endType = -1;
                    break;
                case "火焰切2":
                    endType = 1;
                    break;
                case "剪切3b":
                    array = new int[]
                    {
                        90,
                        18,
                        6
                    };
                    list.Add("R1520");
                    endType = -1;
                    break;
                case "火焰切1b":
                    endType = -3;
                    break;
                case "火焰切1":
                    endType = 3;
                    break;
                case "切角L2bS":
                    array = new int[]
                    {
                        135,
                        18,
                        2
                    };
                    list.Add("R1520");
                    endType = -1;
                    break;
                case "火焰切2b":
                    endType = -2;
                    break;
                case "火焰切2bS":
                    array = new int[]
                    {
                        90,
                        18,
                        6
                    };
                    list.Add("R1520");
                    endType = -3;
                    break;
                case "火焰切1bS":
                    array = new int[]
                    {
                        90,
                        18,
                        6
                    };
                    list.Add("R1520");
                    endType = -2;
                    break;
                case "发泡切1":
                    array = new int[]
                    {
                        -135,
                        24,
                        10,
                        180,
                        14,
                        1
                    };
                    list.Add("R20");
                    list.Add("15");
                    break;
                case "切角L4b":
                    array = new int[]
                    {
                        135,
                        18,
                        2,
                        90,
                        14,
                        6,
                        180,
                        14,
                        9
                    };
                    list.Add(parts[parts.Length - 1].Replace("2", "5"));
                    list.Add(parts[parts.Length - 1].Replace("2", "5"));
                    list.Add(parts[parts.Length - 1].Replace("2", "4"));
                    break;
                case "切角L3b":
                    array = new int[]
                    {
                        -135,
                        18,
                        10,
                        270,
                        14,
                        6,
                        180,
                        14,
                        1
                    };
                    list.Add(parts[parts.Length - 1].Replace("1", "4"));
                    list.Add(parts[parts.Length - 1].Replace("1", "4"));
                    list.Add(parts[parts.Length - 1].Replace("1", "3"));
                    break;
                case "剪切4b":
                    array = new int[]
                    {
                        -135,
                        24,
                        10,
                        180,
                        -20,
                        1
                    };
                    list.Add("R20");
                    list.Add("15");
                    break;
                default:
                    // Unknown names return null; the caller treats that as invalid only when no
                    // end type was set either.
                    array = null;
                    break;
            }
            // Right ends mirror each angle about the vertical: a positive angle a becomes 180 - a,
            // anything else becomes -180 - a. So 135 gives 45, -90 stays -90 and 0 gives -180. The
            // array is new on every call, so changing it in place affects nothing else.
            if (!isLeft && array != null)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    if (i % 3 == 0)
                    {
                        if (array[i] > 0)
                        {
                            array[i] = 180 - array[i];
                        }
                        else
                        {
                            array[i] = -180 - array[i];
                        }
                        // In the label state, low-bit values 0 and 2 swap while bits 2 and 3 are
                        // kept; bits above 3 are dropped. Example: 8 becomes 10 and 6 becomes 4,
                        // and 9 stays 9.
                        if ((array[i + 2] & 3) == 0)
                        {
                            array[i + 2] = ((array[i + 2] & 12) | 2);
                        }
                        else if ((array[i + 2] & 3) == 2)
                        {
                            array[i + 2] = ((array[i + 2] & 12) | 0);
                        }
                    }
                }
            }
            if (parts.Length == 1)
            {
                // A bare number below 90 leaves parts as it was, since no case name is numeric and
                // list therefore still equals parts.
                if (Regex.IsMatch(text, "^[-\\d.]+$") && int.Parse(text) < 90)
                {
                    parts = list.ToArray();
                }
                else if (Regex.IsMatch(text, "火焰切|UT超声 | 剪切 | 坡口切 | 发泡切 | 坡口切 B "))
                {
                    // Names of the strict form (cut name, then 0, 1, 2 or 4, optional b, B or 0,
                    // optional S) go straight to getDuanbuType. Any other cut text first has a
                    // code prefix split off up to the first '.'.
                    if (Regex.IsMatch(text, "^(火焰切|坡口切|发泡切|剪切)(0|1|2|4)(0|b|B)*(S)*$"))
                    {
                        endType = SteelShape.getDuanbuType(text, ref endCode);
                    }
                    else
                    {
                        int num31 = text.IndexOf(".");
                        endCode = text.Substring(0, num31 + 1);
                        endType = SteelShape.getDuanbuType(text.Substring(num31 + 1), ref endCode);
                    }
                }
                else
                {
                    // Any other single name is split by the pattern into group 1, the leading run
                    // of non-R characters, and group 2, the rest. Example: "ABCR20" gives ["ABC",
                    // "R20", "R20"]. When the pattern fails, for example on text starting with R,
                    // the result is ["", a prompt text, "R0"].
                    list.Clear();
                    Match match = Regex.Match(text, "^([^R]+)(R\\S+$|\\S+$)");
                    list.Add(match.Groups["1"].Value);
                    list.Add((match.Groups["1"].Value == "") ? "请设置缺角焊缝" : match.Groups["2"].Value);
                    list.Add((match.Groups["2"].Value == "") ? "R0" : match.Groups["2"].Value);
                    parts = list.ToArray();
                }
            }
            else if (parts.Length > list.Count - parts.Length + 1)
            {
                int num4 = list.Count - parts.Length + 1;
                if (Enum.IsDefined(typeof(JtType), parts[num4]))
                {
                    radius = parts[parts.Length - 1];
                }
                else if (Regex.IsMatch(parts[num4], "火焰切|UT超声 | 剪切 | 坡口切 | 发泡切 | 坡口切 B |嵌大角钢|嵌小角钢"))
                {
                    if (Regex.IsMatch(parts[num4], "^(火焰切|坡口切|发泡切|剪切)(0|1|2|4)(0|b|B)*(S)*$"))
                    {
                        endType = SteelShape.getDuanbuType(parts[num4], ref endCode);
                    }
                    else
                    {
                        int num5 = parts[num4].IndexOf(".");
                        endCode = parts[num4].Substring(0, num5 + 1);
                        endType = SteelShape.getDuanbuType(parts[num4].Substring(num5 + 1), ref endCode);
                    }
                }
                List<string> list2 = parts.ToList<string>();
                list2.RemoveAt(parts.Length - 1);
                parts = list2.ToArray();
            }
            return array;
        }

        /// <summary>
        /// Builds a plain bar whose ends are the two integers as text and whose only segment label
        /// is the same default name used for blank end specs. jt and wz are passed as null. Returns
        /// null when an exception reaches this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BarDiagram CreateJTU_ZY_null(int left, int right)
        {
            BarDiagram result;
            try
            {
                BarDiagram jTU = new BarDiagram();
                string[] db_L = new string[]
                {
                    left.ToString()
                };
                string[] db_R = new string[]
                {
                    right.ToString()
                };
                jTU = CreateJtu.CreateJtu_ZY(db_L, db_R, new string[]
                {
                    "剪板侧边切"
                }, null, null);
                result = jTU;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\t\t" + MethodBase.GetCurrentMethod().DeclaringType.FullName + "\t" + MethodBase.GetCurrentMethod().Name);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// On straight segments crowded with long labels, moves every second joint label 10 units
        /// up in y (dPoint.Y - 10). The last vertex is skipped because it starts no segment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void StaggerLabels(SteelShape shape)
        {
            for (int i = 0; i < shape.mVertexs.Length - 1; i++)
            {
                Vertex vertex = shape.mVertexs[i];
                // num counts joints that carry segment labels. The first vertex's first joint is
                // left out of the count when its LX is 1.
                int num = vertex.JieTousCount;
                if (i == 0 && num > 0 && vertex.JieTous[0].LX == 1)
                {
                    num--;
                }
                TextLable length = vertex.length;
                // Vertices with a non-zero Bulge start arcs, and their labels are never staggered.
                if (vertex.Bulge == 0)
                {
                    bool flag = false;
                    // flag is set when any label here is longer than four characters. The vertex's
                    // own label counts only when there is more than one joint, and the first joint
                    // of the first vertex is always skipped.
                    for (int j = 0; j < vertex.JieTous.Count; j++)
                    {
                        if (i != 0 || j != 0)
                        {
                            if (vertex.length.Text != null && vertex.length.Text.Length > 4 && num > 1)
                            {
                                flag = true;
                            }
                            length = vertex.JieTous[j].length;
                            if (length.Text != null && length.Text != "" && length.Text.Length > 4)
                            {
                                flag = true;
                            }
                        }
                    }
                    // Only odd joint indexes move. Example: four labelled joints on one vertex
                    // shift the labels of joints 1 and 3, and the dPoint is changed in place
                    // through the joint.
                    if (flag && num > 1)
                    {
                        for (int k = 0; k < vertex.JieTous.Count; k++)
                        {
                            if (i != 0 || k != 0)
                            {
                                length = vertex.JieTous[k].length;
                                if ((k + 1) % 2 == 0 && length.Text != null && length.Text != "")
                                {
                                    vertex.JieTous[k].length.dPoint = new PointF(length.dPoint.X, length.dPoint.Y - 10f);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces bend angles with degree values found in wz. Entries containing ° are converted
        /// by TextToInt and kept when they lie between 10 and 80. Vertex k of every SteelShape,
        /// counting from 1, then takes value k - 1, or the last value when there are fewer values.
        /// Only angles whose magnitude is between 20 and 65 are replaced, and the sign is kept.
        /// Example: values {30} turn angles -45 and 90 into -30 and 90.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeAngle(string[] wz, ref BarDiagram jtu)
        {
            List<int> list = new List<int>();
            if (wz != null && wz.Length != 0)
            {
                for (int i = 0; i < wz.Length; i++)
                {
                    if (wz[i] != null && wz[i].Contains("°"))
                    {
                        int num = Etable.Dgv.TextToInt(wz[i]);
                        if (num >= 10 && num <= 80)
                        {
                            list.Add(num);
                        }
                    }
                }
                if (list.Count > 0)
                {
                    for (int j = 0; j < jtu.Shapes.Count; j++)
                    {
                        if (jtu.Shapes[j] is SteelShape)
                        {
                            SteelShape steelShape = jtu.Shapes[j] as SteelShape;
                            for (int k = 1; k < steelShape.mVertexs.Length; k++)
                            {
                                // The index is clamped to the last value, and it restarts from the
                                // first value for each shape.
                                int num2 = list[(k - 1 > list.Count - 1) ? (list.Count - 1) : (k - 1)];
                                if (Math.Abs(steelShape.mVertexs[k].Angle) >= 20 && Math.Abs(steelShape.mVertexs[k].Angle) <= 65 && Math.Abs(steelShape.mVertexs[k].Angle) != num2)
                                {
                                    steelShape.mVertexs[k].Angle = num2 * (steelShape.mVertexs[k].Angle / Math.Abs(steelShape.mVertexs[k].Angle));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends each non-empty text as a DataTextShape near the top of the drawing. GetBounds
        /// receives inverted starting limits (1000 and -1000) by ref, and the results serve as
        /// left, right, top and bottom. mRect holds that box while the texts are made and is reset
        /// to empty afterwards. Nothing is added when the diagram has no shapes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddTextShapes(string[] texts, ref BarDiagram diagram)
        {
            if (texts != null && texts.Length != 0)
            {
                if (diagram.Shapes.Count > 0)
                {
                    int num = 1000;
                    int num2 = -1000;
                    int num3 = 1000;
                    int num4 = -1000;
                    diagram.GetBounds(ref num, ref num2, ref num3, ref num4, 2, false);
                    diagram.mRect.X = (float)num;
                    diagram.mRect.Y = (float)num3;
                    diagram.mRect.Height = (float)(num4 - num3);
                    diagram.mRect.Width = (float)(num2 - num);
                    for (int i = 0; i < texts.Length; i++)
                    {
                        if (texts[i] != null && texts[i].Length > 0)
                        {
                            Panel panel = new Panel();
                            using (Graphics graphics = panel.CreateGraphics())
                            using (Font font = new Font("宋体", 9f))
                            {
                                float num5 = 0f;
                                float num6 = 0f;
                                int num7 = 8;
                                // Each text is measured with a 9-point font, and its height sets
                                // the line spacing.
                                SizeF sizeF = DrawingHelper.MeasureText(texts[i], graphics, font);
                                num5 = sizeF.Width + 3f;
                                num6 = sizeF.Height;
                                bool useDeduction = true;
                                // Texts containing "(点位)" are created with useDeduction false; all
                                // others use true.
                                if (texts[i].Contains("(点位)"))
                                {
                                    useDeduction = false;
                                }
                                // Text i goes to x = max(centre - 95, 0) and y = top + lineHeight
                                // * (i - 1), so the first text sits one line above the top and
                                // each later text one line lower. Example: bounds 10 to 210 give x
                                // = 15.
                                DataTextShape item = new DataTextShape(new TextLable(texts[i], new PointF((float)Math.Max((num2 + num) / 2 - 95, 0), diagram.mRect.Y + num6 * (float)(i - 1)), 0, num7, new Tuple<int, int>(0, 0), default(PointF), useDeduction, false, null));
                                diagram.Shapes.Add(item);
                            }
                            panel.Dispose();
                        }
                    }
                    diagram.mRect = Rectangle.Empty;
                }
            }
        }
    }
}
