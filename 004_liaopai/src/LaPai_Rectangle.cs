/*
 * Represents an axis-aligned box stored as two opposite corners, Spoint and Epoint, in model
 * units, and saved after type tag 2. Drawing scales by zoom z, and when the box is selected,
 * handles appear at the corners and edge midpoints. GetCursor and GetFunc test the same eight
 * handle spots, and each handle's closure routes drag steps into fang with an index naming which
 * edges move.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace liaopai;

public class LaPai_Rectangle : LaPaiMember
{
	public LaPai_Rectangle(PointF sp, PointF ep) : base(sp, ep)
	{
	}

	
	public LaPai_Rectangle()
	{
	}

	
	/// <summary>
	/// Reads only the corners; tag 2 is written by Write and must be consumed before this runs.
	/// </summary>
	public LaPai_Rectangle(FileStream f)
	{
		Spoint = inFile.ReadPointF(f);
		Epoint = inFile.ReadPointF(f);
	}

	
	public override void Write(FileStream f)
	{
		inFile.WriteInt32(f, 2);
		inFile.WritePointF(f, Spoint);
		inFile.WritePointF(f, Epoint);
	}

	
	public override void Draw(Graphics g, float z)
	{
		drawBox(g, z, 0);
		if (Sele)
		{
			drawPoint(g, z);
		}
	}

	
	/// <summary>
	/// The box starts at scaled Spoint and uses absolute differences as its size, so it lines up
	/// with Epoint only while Spoint is the top-left corner. linear 0 draws solid black, 1 draws
	/// with a dashed pen disposed after use, and 2 draws gray; any other value draws nothing.
	/// </summary>
	protected void drawBox(Graphics g, float z, int linear = 0)
	{
		float num = Spoint.X * z;
		float num2 = Spoint.Y * z;
		float num3 = Epoint.X * z;
		float num4 = Epoint.Y * z;
		if (linear == 0)
		{
			g.DrawRectangle(Pens.Black, num, num2, Math.Abs(num - num3), Math.Abs(num2 - num4));
			return;
		}
		if (linear == 1)
		{
			Pen pen = new Pen(Color.Black, 1f);
			float[] dashPattern = new float[]
			{
				1f,
				1f,
				1f
			};
			pen.DashPattern = dashPattern;
			g.DrawRectangle(pen, num, num2, Math.Abs(num - num3), Math.Abs(num2 - num4));
			pen.Dispose();
			return;
		}
		if (linear == 2)
		{
			g.DrawRectangle(Pens.Gray, num, num2, Math.Abs(num - num3), Math.Abs(num2 - num4));
		}
	}

	
	/// <summary>
	/// Corners get 6-by-6 handles and edge midpoints get 4-by-4 ones, fixed in screen size
	/// regardless of z.
	/// </summary>
	protected void drawPoint(Graphics g, float z)
	{
		float num = Spoint.X * z;
		float num2 = Spoint.Y * z;
		float num3 = Epoint.X * z;
		float num4 = Epoint.Y * z;
		float num5 = num + (num3 - num) * 0.5f;
		float num6 = num2 + (num4 - num2) * 0.5f;
		g.DrawRectangle(Pens.Black, num - 3f, num2 - 3f, 6f, 6f);
		g.DrawRectangle(Pens.Black, num - 3f, num4 - 3f, 6f, 6f);
		g.DrawRectangle(Pens.Black, num3 - 3f, num2 - 3f, 6f, 6f);
		g.DrawRectangle(Pens.Black, num3 - 3f, num4 - 3f, 6f, 6f);
		g.DrawRectangle(Pens.Black, num - 2f, num6 - 2f, 4f, 4f);
		g.DrawRectangle(Pens.Black, num5 - 2f, num4 - 2f, 4f, 4f);
		g.DrawRectangle(Pens.Black, num3 - 2f, num6 - 2f, 4f, 4f);
		g.DrawRectangle(Pens.Black, num5 - 2f, num2 - 2f, 4f, 4f);
	}

	
	public override bool Select(PointF pt, float w, float z)
	{
		// Tries each of the four edges in turn and stops at the first one within w of pt.
		return find(Spoint, new PointF(Spoint.X, Epoint.Y), pt, w) || find(new PointF(Spoint.X, Epoint.Y), Epoint, pt, w) || find(Epoint, new PointF(Epoint.X, Spoint.Y), pt, w) || find(Spoint, new PointF(Epoint.X, Spoint.Y), pt, w);
	}

	
	/// <summary>
	/// Corner tests come before midpoint tests, so on a very small box a corner cursor takes
	/// priority.
	/// </summary>
	public override Cursor GetCursor(PointF pt, float w)
	{
		if (extpoint(Spoint, pt, w) || extpoint(Epoint, pt, w))
		{
			return Cursors.SizeNWSE;
		}
		if (extpoint(new PointF(Spoint.X, Epoint.Y), pt, w) || extpoint(new PointF(Epoint.X, Spoint.Y), pt, w))
		{
			return Cursors.SizeNESW;
		}
		float num = Spoint.X + (Epoint.X - Spoint.X) * 0.5f;
		float num2 = Spoint.Y + (Epoint.Y - Spoint.Y) * 0.5f;
		if (extpoint(new PointF(Spoint.X, num2), pt, w) || extpoint(new PointF(Epoint.X, num2), pt, w))
		{
			return Cursors.SizeWE;
		}
		if (extpoint(new PointF(num, Epoint.Y), pt, w) || extpoint(new PointF(num, Spoint.Y), pt, w))
		{
			return Cursors.SizeNS;
		}
		return base.GetCursor(pt, w);
	}

	
	/// <summary>
	/// Handle index: 0 is the Spoint corner, 1 is (Spoint.X, Epoint.Y), 2 is the Epoint corner and
	/// 3 is (Epoint.X, Spoint.Y); 4, 5, 6 and 7 are the midpoints of the Spoint.X, Epoint.Y,
	/// Epoint.X and Spoint.Y edges. Each moved edge must keep the width or height above 10, or that
	/// axis of m is zeroed. E.g. width 50 and m.X = 30 on index 4 leaves width 20; m.X = 45 would
	/// leave 5, so m.X becomes 0 and nothing moves.
	/// </summary>
	private void fang(MPoint m, int i)
	{
		float num = Epoint.X - Spoint.X;
		float num2 = Epoint.Y - Spoint.Y;
		if (i == 0 || i == 1 || i == 4)
		{
			if (num - m.X > 10f)
			{
				Spoint.X += m.X;
			}
			else
			{
				m.X = 0f;
			}
		}
		if (i == 0 || i == 3 || i == 7)
		{
			if (num2 - m.Y > 10f)
			{
				Spoint.Y += m.Y;
			}
			else
			{
				m.Y = 0f;
			}
		}
		if (i == 2 || i == 3 || i == 6)
		{
			if (num + m.X > 10f)
			{
				Epoint.X += m.X;
			}
			else
			{
				m.X = 0f;
			}
		}
		if (i == 1 || i == 2 || i == 5)
		{
			if (num2 + m.Y > 10f)
			{
				Epoint.Y += m.Y;
				return;
			}
			m.Y = 0f;
		}
	}

	
	public override Action<MPoint> GetFunc(PointF pt, float w)
	{
		if (extpoint(Spoint, pt, w))
		{
			return delegate(MPoint m)
			{
				fang(m, 0);
			};
		}
		if (extpoint(new PointF(Spoint.X, Epoint.Y), pt, w))
		{
			return delegate(MPoint m)
			{
				fang(m, 1);
			};
		}
		if (extpoint(Epoint, pt, w))
		{
			return delegate(MPoint m)
			{
				fang(m, 2);
			};
		}
		if (extpoint(new PointF(Epoint.X, Spoint.Y), pt, w))
		{
			return delegate(MPoint m)
			{
				fang(m, 3);
			};
		}
		float num = Spoint.X + (Epoint.X - Spoint.X) * 0.5f;
		float num2 = Spoint.Y + (Epoint.Y - Spoint.Y) * 0.5f;
		if (extpoint(new PointF(Spoint.X, num2), pt, w))
		{
			return delegate(MPoint m)
			{
				fang(m, 4);
			};
		}
		if (extpoint(new PointF(num, Epoint.Y), pt, w))
		{
			return delegate(MPoint m)
			{
				fang(m, 5);
			};
		}
		if (extpoint(new PointF(Epoint.X, num2), pt, w))
		{
			return delegate(MPoint m)
			{
				fang(m, 6);
			};
		}
		if (extpoint(new PointF(num, Spoint.Y), pt, w))
		{
			return delegate(MPoint m)
			{
				fang(m, 7);
			};
		}
		return base.GetFunc(pt, w);
	}

	
	public override void Move(float x, float y)
	{
		Spoint = new PointF(Spoint.X + x, Spoint.Y + y);
		Epoint = new PointF(Epoint.X + x, Epoint.Y + y);
	}

	
	public override void Transform(Matrix matrix)
	{
		Spoint = Support.Transform(matrix, Spoint);
		Epoint = Support.Transform(matrix, Epoint);
	}
}
