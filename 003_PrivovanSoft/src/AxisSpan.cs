/*
 * Models a straight segment between two points and its band on the perpendicular axis. Equal Z
 * values make it Vertical, with Z as the center and the u values as the range. Equal u values make
 * it Horizontal, with u as the center and the Z values as the range. Start and End are always
 * ordered, so Length is never negative. The second constructor makes an ownerless zero-width
 * marker, and the owner-based getters then fall back to defaults.
 */
using System;

internal sealed class AxisSpan
{
	private readonly Element3 owner;

	private readonly ElementKind kind;

	private readonly double center;

	private readonly double left;

	private readonly double right;

	private readonly double start;

	private readonly double end;

	public AxisSpan(Element3 owner, Point2D first, Point2D second)
	{
		this.owner = owner;
		if (first.Z() == second.Z())
		{
			kind = ElementKind.Vertical;
			center = first.Z();
			if (first.u() < second.u())
			{
				start = first.u();
				end = second.u();
			}
			else
			{
				start = second.u();
				end = first.u();
			}
		}
		else if (first.u() == second.u())
		{
			kind = ElementKind.Horizontal;
			center = first.u();
			if (first.Z() < second.Z())
			{
				start = first.Z();
				end = second.Z();
			}
			else
			{
				start = second.Z();
				end = first.Z();
			}
		}
		else
		{
			kind = ElementKind.Diagonal;
		}
		// The band is centered on the span and is as wide as the owner's u(). For example, center
		// 10 and u() 4 give left 8 and right 12.
		left = Center() - owner.u() / 2.0;
		right = this.Left() + owner.u();
	}

	public AxisSpan(double position, ElementKind kind)
	{
		owner = null;
		// A marker has no thickness, so left, center and right all equal the position, and start
		// and end stay zero.
		left = (center = (right = position));
		this.kind = kind;
	}

	public Element3 Owner()
	{
		return owner;
	}

	public ElementKind Kind()
	{
		return kind;
	}

	public double Center()
	{
		return center;
	}

	public double Left()
	{
		return left;
	}

	public double Right()
	{
		return right;
	}

	public double Start()
	{
		return start;
	}

	public double End()
	{
		return end;
	}

	/// <summary>
	/// Spans without an owner count as zero-thick, which matches the zero-width band of the marker
	/// constructor.
	/// </summary>
	public double Thickness()
	{
		if (Owner() != null)
		{
			return Owner().u();
		}
		return 0.0;
	}

	public CellAlignment Appearance()
	{
		if (Owner() != null)
		{
			return Owner().iqa();
		}
		return CellAlignment.fpc;
	}

	public double Scale()
	{
		if (Owner() != null)
		{
			return Owner().iqb();
		}
		return 1.0;
	}

	/// <summary>
	/// For a Diagonal span both ends are zero, so its length is zero.
	/// </summary>
	public double Length()
	{
		return End() - Start();
	}

	public uint Flags()
	{
		return Owner().ibs();
	}
}
