/*
 * Represents a line segment between a start and an end point in model units. It is saved after a
 * type tag of 1 and drawn scaled by a zoom factor. GetFunc finds the endpoint under the pointer
 * and returns a closure over movePoint, which the caller feeds each drag step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace liaopai;

public class LaPai_Line : LaPaiMember
{
	public LaPai_Line(PointF sp, PointF ep) : base(sp, ep)
	{
	}

	
	/// <summary>
	/// Reads only the two points, so the leading tag written by Write must already have been
	/// consumed by whoever chose this constructor.
	/// </summary>
	public LaPai_Line(FileStream f)
	{
		Spoint = inFile.ReadPointF(f);
		Epoint = inFile.ReadPointF(f);
	}

	
	public override void Write(FileStream f)
	{
		inFile.WriteInt32(f, 1);
		inFile.WritePointF(f, Spoint);
		inFile.WritePointF(f, Epoint);
	}

	
	public override void SetPoint(PointF sp, PointF ep)
	{
		Spoint = sp;
		Epoint = ep;
	}

	
	/// <summary>
	/// Coordinates are multiplied by zoom z, but the 6-by-6 endpoint handles drawn when selected
	/// keep a fixed size.
	/// </summary>
	public override void Draw(Graphics g, float z)
	{
		g.DrawLine(Pens.Black, Spoint.X * z, Spoint.Y * z, Epoint.X * z, Epoint.Y * z);
		
		if (Sele)
		{
			g.DrawRectangle(Pens.Black, Spoint.X * z - 3f, Spoint.Y * z - 3f, 6f, 6f);
			g.DrawRectangle(Pens.Black, Epoint.X * z - 3f, Epoint.Y * z - 3f, 6f, 6f);
		}
	}

	
	public override bool Select(PointF pt, float w, float z)
	{
		PointF pt2 = Spoint;
		PointF pt3 = Epoint;
		return find(pt2, pt3, pt, w);
	}

	
	public override Cursor GetCursor(PointF pt, float w)
	{
		if (extpoint(Spoint, pt, w) || extpoint(Epoint, pt, w))
		{
			return Cursors.SizeNWSE;
		}
		return base.GetCursor(pt, w);
	}

	
	/// <summary>
	/// Applies drag step p to endpoint i (0 is the start, anything else the end). An axis that
	/// lands within 10 units of the other endpoint snaps to it, and p is rewritten to the step
	/// actually taken. E.g. start (0,0), end (100,5), p = (0,2): the new Y of 2 is within 10 of 5,
	/// so p.Y becomes 5 and the line turns horizontal.
	/// </summary>
	private void movePoint(MPoint p, int i)
	{
		if (i == 0)
		{
			float num = Spoint.X + p.X;
			float num2 = Spoint.Y + p.Y;
			if (Math.Abs(num - Epoint.X) < 10f)
			{
				p.X = Epoint.X - Spoint.X;
				Spoint.X = Epoint.X;
			}
			else
			{
				Spoint.X = num;
			}
			if (Math.Abs(num2 - Epoint.Y) < 10f)
			{
				p.Y = Epoint.Y - Spoint.Y;
				Spoint.Y = Epoint.Y;
				return;
			}
			Spoint.Y = num2;
			return;
		}
		float num3 = Epoint.X + p.X;
		float num4 = Epoint.Y + p.Y;
		if (Math.Abs(num3 - Spoint.X) < 10f)
		{
			p.X = Spoint.X - Epoint.X;
			Epoint.X = Spoint.X;
		}
		else
		{
			Epoint.X = num3;
		}
		if (Math.Abs(num4 - Spoint.Y) < 10f)
		{
			p.Y = Spoint.Y - Epoint.Y;
			Epoint.Y = Spoint.Y;
			return;
		}
		Epoint.Y = num4;
	}

	
	public override Action<MPoint> GetFunc(PointF pt, float w)
	{
		// Uses a square hit zone of half-width w around each endpoint; the start is tested first,
		// so it wins when both zones overlap.
		if (Math.Abs(pt.X - Spoint.X) < w && Math.Abs(pt.Y - Spoint.Y) < w)
		{
			return delegate(MPoint m)
			{
				movePoint(m, 0);
			};
		}
		if (Math.Abs(pt.X - Epoint.X) < w && Math.Abs(pt.Y - Epoint.Y) < w)
		{
			return delegate(MPoint m)
			{
				movePoint(m, 1);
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
