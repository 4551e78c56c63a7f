/*
 * Collects aligned spans on one lane with a fixed orientation and answers queries about spans that
 * overlap a range [low, high] across the lane. AddSegment raises end to the largest source offset
 * seen so far. Every query scans all segments in order. ToggleOverlaps flips unfilled sources in a
 * caller's list. FindBestSegment picks the filled span that covers most of a second range,
 * from..to. FindMatchingSegment builds a Border from overlapping spans whose style differs from
 * the one given.
 */
using System;
using System.Collections.Generic;

internal sealed class ChartLane
{
	private readonly List<AlignedSpan> segments;

	private readonly Orientation2 direction;

	private double start;

	private double end;

	public ChartLane(double start, Orientation2 direction)
	{
		segments = new List<AlignedSpan>();
		SetStart(start);
		this.direction = direction;
		// end starts at 0 and only grows through Math.Max, so it never drops below 0, even when
		// every offset is negative.
		SetEnd(0.0);
	}

	public Orientation2 GetDirection()
	{
		return direction;
	}

	public double GetStart()
	{
		return start;
	}

	public void SetStart(double value)
	{
		start = value;
	}

	public double GetEnd()
	{
		return end;
	}

	private void SetEnd(double value)
	{
		end = value;
	}

	public void AddSegment(AlignedSpan segment)
	{
		segments.Add(segment);
		SetEnd(Math.Max(GetEnd(), segment.SourceOffset()));
	}

	public void ToggleOverlaps(List<StrokedPath> paths, double low, double high)
	{
		foreach (AlignedSpan item in segments)
		{
			if (!item.Source().IsFilled() && item.Low() < high && item.High() > low)
			{
				double num = Math.Min(high, item.High()) - Math.Max(low, item.Low());
				// An overlap counts if it is at least 3.5 units wide or at least a tenth of the
				// query width: for a query of 0..20, a span of 17..25 overlaps by 3, and 3/20 =
				// 0.15 counts.
				if (num >= 3.5 || num / (high - low) >= 0.1f)
				{
					// A source hit by two segments is added and then removed again, so only an odd
					// number of hits leaves it toggled.
					if (paths.Contains(item.Source()))
					{
						paths.Remove(item.Source());
					}
					else
					{
						paths.Add(item.Source());
					}
				}
			}
		}
	}

	public AlignedSpan FindBestSegment(double low, double high, double from, double to)
	{
		double val = 0.0;
		AlignedSpan result = null;
		double val2;
		foreach (AlignedSpan item in segments)
		{
			if (item.Source().IsFilled() && item.Low() < high && item.High() > low && item.Start() < to && item.End() > from)
			{
				double val3 = Math.Min(high, item.High()) - Math.Max(low, item.Low());
				val2 = Math.Min(to, item.End()) - Math.Max(from, item.Start());
				// A candidate must overlap at least min(query width, 3.5) across the lane and
				// cover strictly more of from..to than the current best; on a tie the earlier
				// segment is kept.
				if (val3 >= Math.Min(high - low, 3.5) && val2 > val)
				{
					result = item;
					val = val2;
				}
			}
		}
		// The best span is returned only if it covers all of from..to: for from 0 and to 10, a
		// best coverage of 2..10 gives 8, which is less than 10, so the result is null.
		if (val >= to - from)
		{
			return result;
		}
		return null;
	}

	public Border FindMatchingSegment(double low, double high, ColorValue color, double scale)
	{
		AlignedSpan best = null;
		bool flag = false;
		double num = double.MaxValue;
		double num2 = double.MinValue;
		double val;
		foreach (AlignedSpan item in segments)
		{
			if (!(item.Low() < high) || !(item.High() > low) || item.SourceUnit().IsTransparent())
			{
				continue;
			}
			if (item.SourceUnit() == color && item.SourceScale() == scale)
			{
				continue;
			}
			// num and num2 track the lowest start and highest end of the qualifying overlaps; gaps
			// between them still count toward the width check below.
			num = Math.Min(num, Math.Max(item.Low(), low));
			num2 = Math.Max(num2, Math.Min(item.High(), high));
			if (best == null)
			{
				best = item;
			}
			else if (item.Source().IsFilled())
			{
				if (!best.Source().IsFilled())
				{
					best = item;
					continue;
				}
				val = 0.0;
				val = ((GetDirection() != Orientation2.Vertical) ? (item.Start() - best.End()) : (best.Start() - item.End()));
				flag |= val >= 0.4;
				if (best.SourceId() < item.SourceId())
				{
					best = item;
				}
			}
		}
		if (best != null && num2 - num >= Math.Min(high - low, 3.5))
		{
			// When flag is set, the border gets half of the best span's source offset.
			return new Border(best.SourceUnit(), best.SourceScale(), flag ? (best.SourceOffset() / 2.0) : best.SourceOffset(), flag);
		}
		return null;
	}
}
