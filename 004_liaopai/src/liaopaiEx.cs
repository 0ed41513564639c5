using Renlevik;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
namespace liaopai
{
    public class ADD : REE
    {
        List<LaPaiMember> MemberS;
        LaPaiMember E;
        int intt;
        public ADD(List<LaPaiMember> ms, LaPaiMember e, int i)
        {
            MemberS = ms;
            E = e;
            intt = i;
        }

        /// <summary>
        /// Undoing an add removes the member and returns the step that puts it back.
        /// </summary>
        public REE HH()
        {
            MemberS.Remove(E);
            return new DEL(MemberS,E,intt);
        }
    }
    public class DEL : REE
    {
        List<LaPaiMember> MemberS;
        LaPaiMember E;
        int intt;
        public DEL(List<LaPaiMember> ms, LaPaiMember e, int i)
        {
            MemberS = ms;
            E = e;
            intt = i;
        }
        public REE HH()
        {
            // Re-inserts at the recorded index so the drawing order is restored; intt must still
            // be in range for MemberS. The step returned removes it again.
            MemberS.Insert(intt, E);
            return new ADD(MemberS, E, intt);
        }
    }

    public class MPoint
    {
        public float X;
        public float Y;
        public MPoint(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// 该类是LaPai_Rectangle类的一个扩展，主要功能是显示、保存、和传入一张图片
    /// </summary>
    public class LaPai_Image : LaPai_Rectangle
    {
        private Image image;

        //两个坐标的构造函数（矩形类的左上角和右下角）
        public LaPai_Image(PointF sp, PointF ep) : base(sp, ep) { image = null; }

        public LaPai_Image(System.IO.FileStream f) // 读取函数
        {
            image = null;
            Spoint = inFile.ReadPointF(f);
            Epoint = inFile.ReadPointF(f);
            image = inFile.ReadImage(f);// 读取图片
        }
        //保存
        public override void Write(System.IO.FileStream f)
        {
            // Tag 4 must match the case LaPaiPanel.OpenFile uses to build LaPai_Image.
            inFile.WriteInt32(f, 4);      //  图片的标记为4 文本标记为3
            inFile.WritePointF(f, Spoint);//起始点
            inFile.WritePointF(f, Epoint);//终点
            inFile.WriteImage(f, image);  //图片
        }
        //Image的属性
        [System.ComponentModel.Category("属性")]
        [System.ComponentModel.DisplayName("3、图片")]
        public Image Image { get { return image; } set { image = value; } }

        //绘图
        public override void Draw(Graphics g, float z)
        {
            Image i = this.Image;
            // With no image set, a bitmap from the startup folder is used when that file exists;
            // it is loaded again on every draw and released after it.
            if (this.Image == null && System.IO.File.Exists(Application.StartupPath + "\\图片路径\\3.bmp"))
                i = new Bitmap(Application.StartupPath + "\\图片路径\\3.bmp");
            if (i == null)//仍为空则不绘制
                return;
            g.DrawImage(i, Spoint.X * z, Spoint.Y * z, Width * z, Heigth * z);
            if (i != this.Image)
                i.Dispose();
            if (Sele)
            {
                drawBox(g, z, 1);     //绘制虚线的锯齿矩形
                drawPoint(g, z);      //绘制矩形的四个角
            }

        }
        public override bool Select(PointF pt, float w, float z)
        {
            // A click anywhere inside the image selects it. This assumes Spoint is the top-left
            // corner; otherwise the rectangle's own hit test applies.
            if (pt.X >= Spoint.X && pt.X <= Epoint.X && pt.Y >= Spoint.Y && pt.Y <= Epoint.Y)
                return true;
            else
                return base.Select(pt, w, z);
        }
    }
}
