/*
 * Holds the dashed rectangle of a drag selection, whose end follows the pointer through SetEnd,
 * and tests whether other members lie fully inside it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace liaopai;

public class LaPai_SelRect : LaPaiMember
{
	public LaPai_SelRect(PointF sp, PointF ep)
	{
		Spoint = sp;
		Epoint = ep;
	}

	
	public void SetEnd(PointF pt)
	{
		Epoint = pt;
	}

	
	public override void Draw(Graphics g, float z)
	{
		float width = 1f / z;
		using (Pen pen = new Pen(Brushes.DeepSkyBlue, width))
		{
			pen.DashStyle = DashStyle.Dash;
			pen.DashPattern = new float[]
			{
				3f,
				5f
			};
			RectangleF rectangle = Rect;
			// Rect is scaled by z and rounded to whole units before drawing.
			rectangle = new RectangleF(rectangle.X * z, rectangle.Y * z, rectangle.Width * z, rectangle.Height * z);
			g.DrawRectangle(pen, Rectangle.Round(rectangle));
		}
	}

	
	public bool IsCover(LaPaiMember item)
	{
		return Rect.Contains(item.Rect);
	}
}
