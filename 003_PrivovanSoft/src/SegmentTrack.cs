/*
 * Collects axis-aligned spans running along one direction from a start coordinate and keeps the
 * largest thickness seen. Each query filters the spans by their overlap with a range, using a
 * minimum overlap of 3.5 units, or the range width if that is smaller. ToggleOverlaps and
 * FindBlockingSegment split the spans by whether their owner's ipz() is true, while FindFreeSlot
 * combines the matching spans into one ZoomState.
 */
using System.Collections.Generic;

internal sealed class SegmentTrack
{
	private readonly List<AxisSpan> segments;

	private readonly ElementKind direction;

	private double startCoordinate;

	private double maxExtent;

	public SegmentTrack(double start, ElementKind direction)
	{
		segments = new List<AxisSpan>();
		SetStartCoordinate(start);
		this.direction = direction;
		SetMaxExtent(0.0);
	}

	public ElementKind GetDirection()
	{
		return direction;
	}

	public double GetStartCoordinate()
	{
		return startCoordinate;
	}

	public void SetStartCoordinate(double value)
	{
		startCoordinate = value;
	}

	/// <summary>
	/// Gets the maximum thickness of the added segments.
	/// </summary>
	public double GetMaxExtent()
	{
		return maxExtent;
	}

	private void SetMaxExtent(double value)
	{
		maxExtent = value;
	}

	public void AddSegment(AxisSpan value)
	{
		segments.Add(value);
		SetMaxExtent(System.Math.Max(GetMaxExtent(), value.Thickness()));
	}

	public void ToggleOverlaps(List<Element3> line, double first, double last)
	{
		foreach (AxisSpan segment in segments)
		{
			if (!segment.Owner().ipz() && segment.Start() < last && segment.End() > first)
			{
				// The overlap length counts when it is at least 3.5 or about a tenth of the range.
				// Example: range 0–100 with a span at 97–130 gives an overlap of 3, which fails
				// both tests, so nothing changes. Each qualifying span toggles its owner, so two
				// qualifying spans with the same owner cancel out.
				double num = System.Math.Min(last, segment.End()) - System.Math.Max(first, segment.Start());
				if (num >= 3.5 || num / (last - first) >= 0.10000000149011612)
				{
					if (line.Contains(segment.Owner()))
					{
						line.Remove(segment.Owner());
					}
					else
					{
						line.Add(segment.Owner());
					}
				}
			}
		}
	}

	public AxisSpan FindBlockingSegment(double left, double right, double first, double last)
	{
		AxisSpan result = null;
		double num = 0.0;
		foreach (AxisSpan segment in segments)
		{
			// Only spans with ipz() owners that overlap the range on both axes are considered, and
			// the one with the widest cross-axis overlap wins.
			if (segment.Owner().ipz() && segment.Start() < right && segment.End() > left && segment.Left() < last && segment.Right() > first)
			{
				double val = System.Math.Min(right, segment.End()) - System.Math.Max(left, segment.Start());
				double val2 = (System.Math.Min(last, segment.Right()) - System.Math.Max(first, segment.Left())) * 1.0;
				if (val >= System.Math.Min(right - left, 3.5) && val2 > num)
				{
					result = segment;
					num = val2;
				}
			}
		}
		// The winner is returned only if its cross overlap covers all of first..last. Example:
		// first 0, last 10, span Left 0 and Right 12 gives 10, so it is returned.
		if (num >= last - first)
		{
			return result;
		}
		return null;
	}

	public ZoomState FindFreeSlot(double left, double right, CellAlignment color, double lineWidth)
	{
		AxisSpan best = null;
		bool isDashedOrDotted = false;
		double num = double.MaxValue;
		double num2 = double.MinValue;
		foreach (AxisSpan segment in segments)
		{
			if (!(segment.Start() < right) || !(segment.End() > left))
			{
				continue;
			}
			if (segment.Appearance().klo())
			{
				continue;
			}
			if (segment.Appearance() == color && segment.Scale() == lineWidth)
			{
				continue;
			}
			// num..num2 runs from the lowest clipped start to the highest clipped end, so gaps
			// between spans are not subtracted. Example: range 0–10 with spans 0–2 and 8–10 gives
			// 10.
			num = System.Math.Min(num, System.Math.Max(segment.Start(), left));
			num2 = System.Math.Max(num2, System.Math.Min(segment.End(), right));
			if (best == null)
			{
				best = segment;
				continue;
			}
			if (!segment.Owner().ipz())
			{
				continue;
			}
			if (!best.Owner().ipz())
			{
				best = segment;
				continue;
			}
			// The gap is measured against the current best before it may be replaced; a gap of 0.4
			// or more marks the result, which halves the returned thickness.
			double num3 = best.Left() - segment.Right();
			if (GetDirection() != ElementKind.Vertical)
			{
				num3 = segment.Left() - best.Right();
			}
			isDashedOrDotted |= num3 >= 0.4;
			if (best.Flags() < segment.Flags())
			{
				best = segment;
			}
		}
		if (best != null && num2 - num >= System.Math.Min(right - left, 3.5))
		{
			return new ZoomState(best.Appearance(), best.Scale(), isDashedOrDotted ? (best.Thickness() / 2.0) : best.Thickness(), isDashedOrDotted);
		}
		return null;
	}
}
