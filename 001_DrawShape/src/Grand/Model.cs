/*
 * Defines the shared data of a shape drawing: units, joint type names, positioned text labels and
 * their editable screen form, joints, plate vertices and a small 2D vector. A Vertex owns a list
 * of Joint objects and holds its length label as a TextLable value. Because TextLable is a struct,
 * code that changes a label through a copy must assign the copy back. Joint(string) splits a text
 * code into diameter, type and length, using the JtType member names as the known types. Vector2d
 * supplies the signed turn angle used for bend angles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace Grand
{
    /// <summary>
    /// 绘图单位
    /// </summary>
    public enum DrawUnit
    {
        mm,
        cm,
        m
    }

    /// <summary>
    /// 节头类型
    /// </summary>
    public enum JtType
    {
        /// <summary>
        /// The member names are joined into the regular expression in Joint(string), so renaming or
        /// adding a member changes which codes parse as a known type. Matching is case-sensitive,
        /// which keeps KK and Kk apart.
        /// </summary>
        END,
        KK,
        Kk,
        剪切,
        坡口切,
        发泡切,
        坡口0,
        坡口1,
        坡口2
    }

    /// <summary>
    /// 文字标签
    /// </summary>
    public struct TextLable
    {
        /// <summary>
        /// 文字
        /// </summary>
        public string Text;
        /// <summary>
        /// 定位点
        /// </summary>
        public PointF Point;
        /// <summary>
        /// 相对定位点的偏移
        /// </summary>
        public PointF dPoint;
        /// <summary>
        /// 角度（度）
        /// </summary>
        public int Angle;
        /// <summary>
        /// 对齐：低2位水平 0左 1中 2右，4 在上，8 在下
        /// </summary>
        public int Alignment;
        public Color Color;
        public int FontSize;
        /// <summary>
        /// 文字随角度旋转
        /// </summary>
        public bool Rotate;
        /// <summary>
        /// 换算
        /// </summary>
        public bool huansuan;
        /// <summary>
        /// 标识（类别, 序号）
        /// </summary>
        public Tuple<int, int> Sign;
        /// <summary>
        /// 引用另一个标签的标识，文字与它相同
        /// </summary>
        public Tuple<int, int> Mark;

        public TextLable(string text, bool addLine) : this(text, addLine, "")
        {
        }

        /// <summary>
        /// The label sits at the default point with angle 0 and no offset or rotation. Its
        /// alignment is 1, which is horizontally centred and also vertically centred because
        /// neither 4 nor 8 is set. Its sign is (0, 0).
        /// </summary>
        public TextLable(string text, bool addLine, string type)
            : this(text, default(PointF), 0, 1, new Tuple<int, int>(0, 0))
        {
            // Runs after the chained constructor has assigned every field, so it overrides the
            // false set there.
            huansuan = true;
        }

        public TextLable(string text, PointF point, int angle, int alignment, Tuple<int, int> sign)
            : this(text, point, angle, alignment, sign, default(PointF), false, false, null)
        {
        }

        /// <summary>
        /// Assigns every field, as a struct constructor must; colour always starts black and font
        /// size 9.
        /// </summary>
        public TextLable(string text, PointF point, int angle, int alignment, Tuple<int, int> sign, PointF dPoint, bool huansuan, bool rotate, Tuple<int, int> mark)
        {
            Text = text;
            Point = point;
            this.dPoint = dPoint;
            Angle = angle;
            Alignment = alignment;
            Color = Color.Black;
            FontSize = 9;
            Rotate = rotate;
            this.huansuan = huansuan;
            Sign = sign;
            Mark = mark;
        }
    }

    /// <summary>
    /// 屏幕上可编辑文字的属性
    /// </summary>
    public class TextMark
    {
        public string Text { get; set; }
        public PointF Point;
        public int Angle;
        public int Alignment;
        public int FontSize;
        public Color Color;
        /// <summary>
        /// 文字所属标签的标识
        /// </summary>
        public object Mark;

        /// <summary>
        /// mark goes into the object-typed Mark. SteelShape.SetTextMarks casts it back to
        /// Tuple&lt;int, int&gt;, so any other type stored there makes that cast throw.
        /// </summary>
        public TextMark(string text, PointF pos, int angle, int alignment, int fontSize, Color color, Tuple<int, int> mark)
        {
            Text = text;
            Point = pos;
            Angle = angle;
            Alignment = alignment;
            FontSize = fontSize;
            Color = color;
            Mark = mark;
        }
    }

    /// <summary>
    /// 节头
    /// </summary>
    public class Joint
    {
        /// <summary>
        /// 0：普通点 1：节头
        /// </summary>
        public int LX;
        /// <summary>
        /// Starts as an empty string, so the default and empty-code constructors leave a Type that
        /// comparisons such as == "KK" can test.
        /// </summary>
        public string Type = "";
        /// <summary>
        /// 代码前面的数字（直径）
        /// </summary>
        public int Diameter;
        /// <summary>
        /// 代码后面的数字（长度）
        /// </summary>
        public int CD;
        public bool IsDraw;
        public int Angle;
        public PointF Point;
        /// <summary>
        /// 从节头开始的一段的长度标签
        /// </summary>
        public TextLable length;

        public Joint()
        {
        }

        public Joint(int lx, string type, bool isDraw)
        {
            LX = lx;
            Type = type;
            IsDraw = isDraw;
        }

        /// <summary>
        /// 解析节头代码：前面的数字（可带“.”）为直径，后面的数字为长度，其余为类型；
        /// 去掉“R数字”后是节头类型时不要“R数字”，否则它留在类型里。空代码为普通点。
        /// </summary>
        public Joint(string code)
        {
            // An empty code returns with LX 0, IsDraw false and Type empty.
            if (code == "")
                return;
            LX = 1;
            IsDraw = true;
            // The first attempt removes every R followed by digits, then requires optional digits,
            // an optional dot, one JtType name and optional digits. For "12R5KK300" the stripped
            // text is "12KK300", which gives Diameter 12, Type KK and CD 300, and the R5 is lost.
            Match m = Regex.Match(Regex.Replace(code, @"R\d+", ""), @"^(\d*)\.?(" + string.Join("|", Enum.GetNames(typeof(JtType))) + @")(\d*)$");
            if (!m.Success)
                m = Regex.Match(code, @"^(\d*)\.?(.*R\d+|.*?)(\d*)$");
            // An empty digit group becomes 0. A digit run beyond the int range makes int.Parse
            // throw OverflowException.
            Diameter = m.Groups[1].Value == "" ? 0 : int.Parse(m.Groups[1].Value);
            Type = m.Groups[2].Value;
            CD = m.Groups[3].Value == "" ? 0 : int.Parse(m.Groups[3].Value);
        }
    }

    /// <summary>
    /// 顶点
    /// </summary>
    public class Vertex
    {
        public int X;
        public int Y;
        /// <summary>
        /// 折弯角度（度，带符号）
        /// </summary>
        public int Angle;
        /// <summary>
        /// 角度文字：0 不显示 1 在下 2 在上 3/4 交叉 5/6 嵌小/大角钢
        /// </summary>
        public int AngState;
        /// <summary>
        /// 本点到下一点的圆弧：圆心角的一半（度），0 为直线
        /// </summary>
        public int Bulge;
        /// <summary>
        /// 本点到下一点的长度标签
        /// </summary>
        public TextLable length;
        /// <summary>
        /// 本点的节头：[0] 为本点自己，之后 LX 为 1 的是这一段上的节头
        /// </summary>
        public List<Joint> JieTous { get; set; }

        /// <summary>
        /// 节头的个数
        /// </summary>
        public int JieTousCount
        {
            // Counts every entry whose LX is 1, including JieTous[0] when its own LX is 1.
            get { return JieTous.Count(j => j.LX == 1); }
        }

        public Vertex()
        {
            JieTous = new List<Joint>();
        }

        /// <summary>
        /// A null list is replaced by a new empty one. SteelShape.CreateShape relies on this when
        /// it passes null and then adds the joints it reads.
        /// </summary>
        public Vertex(int x, int y, int angle, List<Joint> joints)
        {
            X = x;
            Y = y;
            Angle = angle;
            JieTous = joints ?? new List<Joint>();
        }
    }

    /// <summary>
    /// 二维向量
    /// </summary>
    public struct Vector2d
    {
        public double X { get; }
        public double Y { get; }

        public Vector2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// 单位向量
        /// </summary>
        public Vector2d Normal()
        {
            double l = Math.Sqrt(X * X + Y * Y);
            // A zero-length vector is returned unchanged rather than divided by zero.
            return l == 0 ? this : new Vector2d(X / l, Y / l);
        }

        /// <summary>
        /// 旋转90度
        /// </summary>
        public Vector2d Rotate90()
        {
            // A quarter turn: (1, 0) becomes (0, 1).
            return new Vector2d(-Y, X);
        }

        public static Vector2d operator *(Vector2d v, double k)
        {
            return new Vector2d(v.X * k, v.Y * k);
        }

        /// <summary>
        /// 从本向量转到 other 的带符号角度（弧度）
        /// </summary>
        public double SAngle(Vector2d other)
        {
            // Atan2 of the cross and dot products gives a value from -π to π. From (1, 0) to (0,
            // 1) the cross is 1 and the dot is 0, giving π/2. With y pointing down on screen that
            // turn is clockwise, so GetAngle's positive results are clockwise bends.
            return Math.Atan2(X * other.Y - Y * other.X, X * other.X + Y * other.Y);
        }
    }
}
