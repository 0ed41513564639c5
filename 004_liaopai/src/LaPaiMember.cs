/*
 * Provides binary save and load helpers for FileStream and a base class for rectangular layout
 * items that can be drawn, selected, moved and saved. Numbers are written as four raw bytes in
 * BitConverter's byte order. Strings and images are written as a four-byte byte count followed by
 * the payload, and a count of zero marks an empty string or a missing image. LaPaiMember keeps its
 * box as two corner points, gives subclasses hooks to override and supplies shared hit-testing
 * helpers. It also swaps labels between two parallel tables, and LaPaiComparer sorts items by
 * their top edge.
 */
using System;
using System.Runtime.CompilerServices;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Text;
namespace liaopai
{
    public static class inFile
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteInt32(this FileStream f, Int32 v)
        {
            // Always four bytes, in the same BitConverter order that ReadInt32 decodes, so each
            // write must be matched by a read of the same type in the same sequence.
            f.Write(BitConverter.GetBytes(v), 0, 4);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Int32 ReadInt32(this FileStream f)
        {
            byte[] bytes = new byte[4];
            f.Read(bytes, 0, 4);
            return BitConverter.ToInt32(bytes, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteFloat(this FileStream f, float v)
        {
            f.Write(BitConverter.GetBytes(v), 0, 4);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float ReadFloat(this FileStream f)
        {
            byte[] bytes = new byte[4];
            f.Read(bytes, 0, 4);
            return BitConverter.ToSingle(bytes, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WritePointF(this FileStream f, PointF p)
        {
            WriteFloat(f, p.X);
            WriteFloat(f, p.Y);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PointF ReadPointF(this FileStream f)
        {
            // The initializer reads X before Y, which is the order WritePointF wrote them in.
            return new PointF { X = ReadFloat(f), Y = ReadFloat(f) };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteString(this FileStream f, string s)
        {
            // Null and empty strings both write a zero count, so a null string is read back as ""
            // rather than null.
            if (string.IsNullOrEmpty(s))
                WriteInt32(f, 0);
            else
            {
                // The prefix counts UTF-16 bytes, not characters: "ab" gives 4 bytes and a prefix
                // of 4.
                byte[] bytes = Encoding.Unicode.GetBytes(s);
                WriteInt32(f, bytes.Length);
                f.Write(bytes, 0, bytes.Length);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReadString(this FileStream f)
        {
            int len = ReadInt32(f);
            // A zero count means no payload bytes follow, so nothing more is read.
            if (len == 0) return "";
            byte[] bytes = new byte[len];
            f.Read(bytes, 0, len);
            return Encoding.Unicode.GetString(bytes, 0, len);
        }
        //----------------------------------------
        // 保存图片到文件
        //-----------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteImage(this FileStream f, System.Drawing.Image img)
        {
            // GetByteImage returns null for a null image, and that case is stored as a zero count.
            byte[] bytes = GetByteImage(img);
            if (bytes == null)
                WriteInt32(f, 0);
            else
            {
                WriteInt32(f, bytes.Length);
                f.Write(bytes, 0, bytes.Length);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Drawing.Image ReadImage(this FileStream f)
        {
            int len = ReadInt32(f);
            // Mirrors WriteImage: a zero count reads back as a null image.
            if (len == 0) return null;
            byte[] bytes = new byte[len];
            f.Read(bytes, 0, len);
            return GetImageByBytes(bytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] GetByteImage(System.Drawing.Image img)
        {
            byte[] bytes = null;
            if (img != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Copying into a new Bitmap and saving that copy means every image is stored
                    // as PNG, whatever its original format.
                    using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(img))
                        bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    // Rewinds the stream after saving and copies its whole contents into an array
                    // of exactly the stream's length.
                    bytes = new byte[ms.Length];
                    ms.Position = 0;
                    ms.Read(bytes, 0, Convert.ToInt32(bytes.Length));
                }
            }
            return bytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static System.Drawing.Image GetImageByBytes(byte[] bytes)
        {
            System.Drawing.Image image = null;
            // The stream stays open for the life of the Image, since GDI+ reads from it when the
            // Image is drawn or saved; it is read from the start.
            MemoryStream ms = new MemoryStream(bytes);
            ms.Write(bytes, 0, bytes.Length);
            ms.Position = 0;
            // The true argument asks GDI+ to validate the image data while loading it.
            image = System.Drawing.Image.FromStream(ms, true);
            return image;
        }
    }

    public class LaPaiMember
    {
        public static string[] keyS;
        public static string kStr;


        /// <summary>
        /// SetPoint keeps Spoint at the minimum corner and Epoint at the maximum corner. Width,
        /// Heigth and their mm versions rely on that order to return non-negative sizes.
        /// </summary>
        public PointF Spoint, Epoint;
        public bool Sele;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LaPaiMember()
        {
            Sele = false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LaPaiMember(PointF sp, PointF ep)
        {
            Sele = false;
            SetPoint(sp, ep);
        }

        [System.ComponentModel.Browsable(false)]
        public virtual RectangleF Rect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {//distance sx-ex and sy-ey
                // Because it uses Min and Abs, Rect still gives a box with a positive size even if
                // the two points were assigned reversed directly.
                return new RectangleF(Math.Min(Spoint.X, Epoint.X)
                    , Math.Min(Spoint.Y, Epoint.Y)
                    , Math.Abs(Spoint.X - Epoint.X)
                    , Math.Abs(Spoint.Y - Epoint.Y));
            }
        }
        // 设置线性起点和终点
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetPoint(PointF sp, PointF ep)
        {
            // Normalizes the corners. For example, sp(10,5) and ep(2,8) give Spoint(2,5) and
            // Epoint(10,8).
            float minX = Math.Min(sp.X, ep.X);
            float minY = Math.Min(sp.Y, ep.Y);
            float maxX = Math.Max(sp.X, ep.X);
            float maxY = Math.Max(sp.Y, ep.Y);

            Spoint = new PointF(minX, minY);
            Epoint = new PointF(maxX, maxY);
        }
        // 显示，在缩放比值z控制下绘制图形
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Draw(System.Drawing.Graphics g, float z)
        {
        }
        // 判断鼠标点击是否有图形被选中
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool Select(PointF pt, float w, float z)
        {
            // The base item is never hit; only subclasses that override Select can be picked.
            return false;
        }
        // 图形被选中后，移动到某个位置，是移动整体还是移动端点
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Cursor GetCursor(PointF pt, float w)
        {
            // By default the cursor shows a whole-item move, wherever the mouse is.
            return Cursors.SizeAll;
        }
        // 获取一个函数，这个函数用来实现选中图形后的拉伸，缩放功能。
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Action<MPoint> GetFunc(PointF pt, float w)
        {
            // Null means this item offers no stretch or resize handler at pt.
            return null;
        }
        // 移动
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Move(float x, float y)
        {
        }

        //保存文件
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Write(FileStream f)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Transform(Matrix matrix)
        {
        }

        /// <summary>
        /// Width and Heigth are hidden from property grids. Their setters move only Epoint and use
        /// the absolute value, so setting -5 acts the same as setting 5.
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public float Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Epoint.X - Spoint.X; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Epoint.X = this.Spoint.X + Math.Abs(value); }
        }
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public float Heigth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Epoint.Y - Spoint.Y; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Epoint.Y = this.Spoint.Y + Math.Abs(value); }
        }
        [System.ComponentModel.DisplayName("1、宽度(mm)"), System.ComponentModel.Category("属性")]
        public int mmWidth
        {
            // The internal units per millimetre are 3.93701, and the result is rounded. For
            // example, a Width of 39.37 gives 10 mm, and 41 gives round(10.41) = 10.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)Math.Round(Width / 3.93701F); }
            // Keeps Spoint fixed and places Epoint value times 3.93701 units to its right. The
            // sign of value is ignored.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Epoint.X = this.Spoint.X + Math.Abs(value) * 3.93701F; }
        }
        [System.ComponentModel.Description("字号 = 高度*2，比如：高度6mm就是12号字")]
        [System.ComponentModel.DisplayName("2、高度(mm)"), System.ComponentModel.Category("属性")]
        public int mmHeigth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)Math.Round(Heigth / 3.93701F); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Epoint.Y = this.Spoint.Y + Math.Abs(value) * 3.93701F; }
        }

        /// <summary>
        /// True when pt lies within w of the segment sp-ep, with w of slack past each end. When sp
        /// equals ep the segment is a point, and pt must lie within w of it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool find(PointF sp, PointF ep, PointF pt, float w)
        {
            // v is the segment's direction and w is the offset of pt from sp.
            float vx = ep.X - sp.X;
            float vy = ep.Y - sp.Y;

            float wx = pt.X - sp.X;
            float wy = pt.Y - sp.Y;

            float dist = (float)Math.Sqrt(vx * vx + vy * vy);
            if (dist == 0) return wx * wx + wy * wy <= w * w;

            vx /= dist;
            vy /= dist;

            // After (vx, vy) is normalized, v is how far pt's projection lies along the segment
            // from sp.
            float v = vx * wx + vy * wy;

            // Rejects points that project more than w before sp or more than w past ep.
            if (v < -w || v > dist + w) return false;

            // Removes the part of the offset along the segment, leaving only the perpendicular
            // offset. For example, with sp(0,0), ep(10,0), pt(5,2) and w=3: v=5, the remainder is
            // (0,2), and 4 <= 9, so the point is a hit.
            wx -= v * vx;
            wy -= v * vy;

            if (wx * wx + wy * wy > w * w) return false;

            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool extpoint(PointF sp, PointF ep, float w)
        {
            // Both axis differences must be strictly less than w, so the hit area is a square of
            // half-side w, not a circle.
            return Math.Abs(sp.X - ep.X) < w && Math.Abs(sp.Y - ep.Y) < w;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string YuYanZhuangHuan(string str, int YuYanID)
        {
            int jj = -1;
            // Only YuYanID 0 does anything; any other ID returns str unchanged.
            if (YuYanID == 0)
                jj = System.Text.RegularExpressions.Regex.IsMatch(str, "[\u0391-\uFFE5]") ? 0 : 1;
            if (jj > -1)
            {
                // s and s1 are parallel by index: entry i in one table maps to entry i in the
                // other. Both tables must keep the same length and order.
                string[] s = new string[] {
                 "A防伪码","B生产日期","B型号",
                 "DD/MM/YYYY","DD/MM/YYYYHH:MM","DD-MM-YYYY",
                 "DD-MM-YYYYHH:MM","EU型号","EU生产日期",
                 "Expiration date","HH:MM:SS","HH:mm:ss",
                 "I箱子“内”序号","J箱子“外”序号","L生产线序号",
                 "LOT:批次","M.D.D.D have to in water","MD",
                 "MM/DD/YYYY","MM/DD/YYYYHH:MM","MM-DD-YYYY",
                 "MM-DD-YYYYHH:MM","MMT生产日期","MOD",
                 "PC/BOX","Protect from heat，And","S不生产日期",
                 "S生产序号","S箱子“内”长计数，不够长前面补0（从1开始）","YY/MM/DD"};
                string[] s1 = new string[] {
                 "Anti-counterfeit code","Production date","Serial number",
                 "DD/MM/YYYY","DD/MM/YYYY HH:MM","DD-MM-YYYY",
                 "DD-MM-YYYY HH:MM","EU serial number","EU production date",
                 "Expiration date","HH:MM:SS","HH:mm:ss",
                 "Inner serial number of box","J Outer box serial number","Production line serial number",
                 "Lot code:","M.D.D.D have to in water","MD",
                 "MM/DD/YYYY","MM/DD/YYYY HH:MM","MM-DD-YYYY",
                 "MM-DD-YYYY HH:MM","MMT production date","MOD",
                 "PC/BOX","Protect from heat，And","S Production date",
                 "S Production sequence",
                 "Length count \"inside\" of box s(start count from 1)","YY/MM/DD"};

                // A label wrapped in square brackets is matched on its inner text and re-wrapped
                // afterwards. For example, "[B型号]" becomes "[Serial number]".
                bool zhs = str.StartsWith("[") && str.EndsWith("]");
                if (jj == 0)
                {
                    // The first matching index wins. A string that matches no entry is returned
                    // unchanged.
                    for (int i = 0; i < s.Length; i++)
                        if ((!zhs && str == s[i]) || zhs && str.Substring(1, str.Length - 2) == s[i])
                        {
                            str = !zhs ? s1[i] : "[" + s1[i] + "]";
                            break;
                        }
                }
                else if (jj == 1)
                {
                    // Reverse lookup. Entries with no character in that range, such as "MOD", are
                    // never looked up this way while YuYanID is 0 and jj is 0.
                    for (int i = 0; i < s.Length; i++)
                        if ((!zhs && str == s1[i]) || zhs && str.Substring(1, str.Length - 2) == s1[i])
                        {
                            str = !zhs ? s[i] : "[" + s[i] + "]";
                            break;
                        }
                }
            }
            return str;
        }
    }
    public class LaPaiComparer : System.Collections.Generic.IComparer<LaPaiMember>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(LaPaiMember a, LaPaiMember b)
        {
            // A null on either side counts as equal, not as first or last.
            if (a == null || b == null) return 0;
            // Sorts items in ascending order of top edge, so a sorted list runs top to bottom. X
            // is ignored, and items with the same top edge compare as equal.
            if (a.Spoint.Y > b.Spoint.Y) return 1;
            else if (a.Spoint.Y < b.Spoint.Y) return -1;
            return 0;
        }
    }
}
