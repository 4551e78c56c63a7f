/*
 * Maps floating entries to the LayoutBlock each occupies and cuts a line area into free horizontal
 * runs around them. Snap collects each non-hidden entry's blocked spans from ComputeSegments and
 * prunes them. Gaps of at least MinGap become runs measured from the area's left edge, and the
 * container's children are rebuilt as one PageLayoutEngine per run unless they already match.
 * TryExtend instead pushes a layout below the blocks it overlaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class SnapLayoutMap : Dictionary<CacheKey2, LayoutBlock>
{
	public SnapLayoutMap(LayoutNode2 owner, bool enabled)
	{
		this.builder = new SegmentBuilder();
		this.owner = owner;
		this.enabled = enabled;
	}

	public LayoutNode2 Owner()
	{
		return this.owner;
	}

	public bool IsEnabled()
	{
		return this.enabled;
	}

	private static List<LongPair> ToScaledPath(Point2D[] points)
	{
		List<LongPair> list = new List<LongPair>();
		foreach (Point2D point in points)
		{
			list.Add(new LongPair((long)(point.X() * SnapLayoutMap.Scale), (long)(point.Y() * SnapLayoutMap.Scale)));
		}
		return list;
	}

	private Bounds[] ComputeSegments(Bounds column, Bounds line, LayoutBlock block, CacheKey2 key)
	{
		// Widening the line by the block's opposite margins tests overlap as widening the block
		// would: line.Left - margin.Right < body.Right means line.Left < body.Right +
		// margin.Right.
		double left = line.Left() - key.GetMargins().Right();
		double right = line.Right() + key.GetMargins().Left();
		double top = line.Top() - key.GetMargins().Bottom();
		double bottom = line.Bottom() + key.GetMargins().Top();
		Bounds[] array = null;
		if (!(block.Body.Top() <= bottom && block.Body.Bottom() >= top && block.Body.Left() <= column.Right() && block.Body.Right() >= column.Left()))
		{
			return null;
		}
		switch (key.GetClipMode())
		{
		case ClipMode.Square:
			if (block.Body.Left() < right && block.Body.Right() > left)
			{
				double start = Math.Max(line.Left(), block.Body.Left() - key.GetMargins().Left());
				double end = Math.Min(line.Right(), block.Body.Right() + key.GetMargins().Right());
				array = new Bounds[]
				{
					new Bounds(start, 0.0, end - start, line.Height())
				};
			}
			break;
		case ClipMode.TopAndBottom:
			// Blocks the whole line and skips the alignment step.
			return new Bounds[]
			{
				line
			};
		case ClipMode.Tight:
		case ClipMode.Through:
			if (block.Body.Left() < right && block.Body.Right() > left)
			{
				this.builder.Clear();
				// Intersects the widened line with the body's segments on an integer grid scaled
				// by 20. Each resulting polygon blocks its X range plus side margins, clipped to
				// the line, and no intersection leaves array null.
				this.builder.AddPath(SnapLayoutMap.ToScaledPath(new Point2D[]
				{
					new Point2D(left, top),
					new Point2D(left, bottom),
					new Point2D(right, bottom),
					new Point2D(right, top)
				}), FillMode.Clip);
				foreach (Point2D[] segment in block.Segments)
				{
					this.builder.AddPath(SnapLayoutMap.ToScaledPath(segment), FillMode.Subject);
				}
				List<List<LongPair>> solution = new List<List<LongPair>>();
				if (this.builder.Execute(SearchMode.Intersection, solution) && solution.Count != 0)
				{
					array = new Bounds[solution.Count];
					for (int i = 0; i < array.Length; i++)
					{
						List<LongPair> path = solution[i];
						long minX = path.Min((LongPair x) => x.First);
						long maxX = path.Max((LongPair x) => x.First);
						double segmentStart = Math.Max(line.Left(), (double)minX / (double)SnapLayoutMap.Scale - key.GetMargins().Left());
						double segmentEnd = Math.Min(line.Right(), (double)maxX / (double)SnapLayoutMap.Scale + key.GetMargins().Right());
						array[i] = new Bounds(segmentStart, 0.0, segmentEnd - segmentStart, line.Height());
					}
				}
			}
			break;
		default:
			throw new InvalidOperationException();
		}
		switch (key.GetAlignment())
		{
		// Collapses the spans into one running from the leftmost span to the line's right end.
		// With no span, the whole line is blocked only when the widened line starts at or right of
		// the body. Right mirrors this.
		case Alignment5.Left:
			if (array == null)
			{
				if (left >= block.Body.Left())
				{
					array = new Bounds[]
					{
						line
					};
				}
			}
			else
			{
				double minLeft = array.Min((Bounds x) => x.Left());
				array = new Bounds[]
				{
					new Bounds(minLeft, 0.0, line.Right() - minLeft, line.Height())
				};
			}
			break;
		case Alignment5.Right:
			if (array == null)
			{
				if (right <= block.Body.Right())
				{
					array = new Bounds[]
					{
						line
					};
				}
			}
			else
			{
				double maxRight = array.Max((Bounds x) => x.Right());
				array = new Bounds[]
				{
					new Bounds(line.Left(), 0.0, maxRight - line.Left(), line.Height())
				};
			}
			break;
		}
		return array;
	}

	private bool MatchesChildren(LayoutContainer2 container, List<Bounds> segments)
	{
		// Compares the count, then each child's bounds in order.
		if (segments.Count != container.Children().Count<LinkedNode>())
		{
			return false;
		}
		int index = 0;
		foreach (LinkedNode child in container.Children())
		{
			if (((PageLayoutEngine)child).GetBounds() != segments[index])
			{
				return false;
			}
			index++;
		}
		return true;
	}

	public bool TryExtend(LayoutNode layout)
	{
		Bounds area = layout.GetBoundsWithin((LayoutNode2 x) => x is BlockLayout);
		double shift = 0.0;
		foreach (KeyValuePair<CacheKey2, LayoutBlock> entry in this)
		{
			if (entry.Value.Header != EntryState.Hidden)
			{
				if (entry.Key is SequenceNode)
				{
					SequenceNode sequence = (SequenceNode)((object)entry.Key);
					// SequenceNode entries nested in another SequenceNode are skipped.
					if (sequence.Ancestors(false).Any((TreeNode2 x) => x is SequenceNode))
					{
						continue;
					}
				}
				double left = area.Left();
				double right = area.Right();
				// Only the vertical range is widened by margins. Shift drops the layout until its
				// top clears the body's bottom plus the bottom margin: top 100, margin 5 and body
				// bottom 120 give 25.
				double top = area.Top() - entry.Key.GetMargins().Bottom();
				double bottom = area.Bottom() + entry.Key.GetMargins().Top();
				if (entry.Value.Body.Top() <= bottom && entry.Value.Body.Bottom() >= top && entry.Value.Body.Left() <= right && entry.Value.Body.Right() >= left)
				{
					shift = Math.Max(shift, entry.Value.Body.Bottom() - top);
				}
			}
		}
		if (shift > 0.0)
		{
			Bounds bounds = layout.GetBounds();
			layout.SetBounds(new Bounds(bounds.Left(), bounds.Top() + shift, bounds.Width(), bounds.Height()));
			return true;
		}
		return false;
	}

	public SnapResult Snap(LayoutContainer2 container, double reduce, double indent)
	{
		if (base.Count == 0)
		{
			return SnapResult.None;
		}
		Bounds area = container.GetBoundsWithin((LayoutNode2 x) => x is BlockLayout || x is GroupShape);
		if (container.GetDefaultValue())
		{
			FlowLayoutNode flow = (FlowLayoutNode)container.GetOwner();
			// Grows the area upward by the owner's default size top while keeping the bottom;
			// reduce then lifts the bottom edge.
			area = new Bounds(area.Left(), area.Top() - flow.GetDefaultSize().Top(), area.Width(), area.Height() + flow.GetDefaultSize().Top());
		}
		area = new Bounds(area.Left(), area.Top(), area.Width(), area.Height() - reduce);
		Bounds column = container.GetAncestors(false).First((LinkedNode x) => x is NodeWrapper).GetBoundsWithin((LayoutNode2 x) => x is BlockLayout);
		List<Bounds> blocked = new List<Bounds>();
		foreach (KeyValuePair<CacheKey2, LayoutBlock> entry in this)
		{
			if (entry.Value.Header != EntryState.Hidden)
			{
				Bounds[] segments = this.ComputeSegments(column, area, entry.Value, entry.Key);
				if (segments != null)
				{
					blocked.AddRange(segments);
				}
			}
		}
		List<Bounds> free = new List<Bounds>();
		if (blocked.Count > 0)
		{
			// After sorting by Left, a span that does not reach past its predecessor's right end
			// lies inside it and is dropped: 10..80 then 20..50 keeps only 10..80.
			blocked.Sort((Bounds a, Bounds b) => a.Left().CompareTo(b.Left()));
			for (int i = 1; i < blocked.Count; i++)
			{
				if (blocked[i - 1].Right() >= blocked[i].Right())
				{
					blocked.RemoveAt(i--);
				}
			}
			if (blocked[0].Left() - area.Left() >= SnapLayoutMap.MinGap)
			{
				// Runs sit at top 0, relative to area.Left: area 0..200 with spans 38..100 and
				// 150..170 gives runs 0..38, 100..150 and 170..200.
				free.Add(new Bounds(0.0, 0.0, blocked[0].Left() - area.Left(), area.Height()));
			}
			int count = blocked.Count;
			for (int j = 0; j < count - 1; j++)
			{
				// Overlapping spans give a negative gap and so no run.
				double gap = blocked[j + 1].Left() - blocked[j].Right();
				if (gap >= SnapLayoutMap.MinGap)
				{
					free.Add(new Bounds(blocked[j].Right() - area.Left(), 0.0, gap, area.Height()));
				}
			}
			if (area.Right() - blocked[count - 1].Right() >= SnapLayoutMap.MinGap)
			{
				free.Add(new Bounds(blocked[count - 1].Right() - area.Left(), 0.0, area.Right() - blocked[count - 1].Right(), area.Height()));
			}
			if (free.Count > 0)
			{
				Bounds first = free[0];
				// Indent applies only when the first run follows a blocked span. Its left edge
				// moves right but not past its right edge, so width 50 with indent 60 gives width
				// 0.
				if (first.Left() > 0.0 && indent != 0.0)
				{
					free[0] = new Bounds(Math.Min(first.Left() + indent, first.Right()), first.Top(), Math.Max(0.0, first.Width() - indent), first.Height());
				}
			}
		}
		else
		{
			return SnapResult.None;
		}
		if (((FlowLayoutNode)container.GetOwner()).GetBounds().RightToLeft.Value)
		{
			free.Reverse();
		}
		if (this.MatchesChildren(container, free))
		{
			return SnapResult.Unchanged;
		}
		// Changed runs replace the children, one engine per run, in run order.
		container.InvalidateFirstChild();
		foreach (Bounds bounds in free)
		{
			PageLayoutEngine engine = new PageLayoutEngine(container);
			engine.SetBounds(bounds);
			container.AppendChild(engine);
		}
		return SnapResult.Updated;
	}

	public void MergeFrom(SnapLayoutMap other)
	{
		foreach (KeyValuePair<CacheKey2, LayoutBlock> entry in other)
		{
			base.Add(entry.Key, entry.Value);
		}
	}

	private LayoutNode2 owner;

	private bool enabled;

	private SegmentBuilder builder;

	/// <summary>
	/// Coordinates for SegmentBuilder are multiplied by Scale and truncated, so MinGap equals one
	/// grid step.
	/// </summary>
	private static long Scale = 20L;

	private static double MinGap = 0.05;
}
