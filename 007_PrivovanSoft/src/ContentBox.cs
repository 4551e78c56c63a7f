/*
 * Places the non-skipped entries of the state's image list as clipped layers across this box's
 * MidlineRenderer columns. ComputeLayout reruns a full placement pass while it bisects the column
 * height between a low and a high bound. It stops when the bounds meet or the remaining step is 2
 * or less. The height found is stored on the last entry's MinValue for later calls. An entry that
 * cannot be placed is marked Skipped, and Retry asks for another layout.
 */
using System.Collections.Generic;
using System.Linq;
using System;

internal sealed class ContentBox : LayoutContainer
{
	private List<RenderContext2> items;

	public ContentBox(LayoutNode2 owner)
		: base(owner)
	{
		items = new List<RenderContext2>();
	}

	public List<RenderContext2> GetBounds()
	{
		return items;
	}

	public override bool GetDefaultSize()
	{
		// More content remains when the clip ending the previous column reports it, or when that
		// clip's brush has a later item in the palette's content-area list.
		ClippedLayer clip = (GetPreviousSiblingInOwner() as MidlineRenderer).Unlink() as ClippedLayer;
		if (clip != null)
		{
			if (((LinkedNode)clip).GetDefaultSize())
			{
				return true;
			}
			List<RenderContext2> list = clip.GetBounds().Palette.GetContentArea().GetBounds();
			// For example, a brush at index 1 of 3 items gives 2 < 3, which is true. A brush that
			// is not found gives -1 + 1 = 0, which is true for any non-empty list.
			return list.FindIndex(item => (object)item.Brush == (object)clip.GetBounds().Brush) + 1 < list.Count;
		}
		return items.Count > 0;
	}

	public void ProcessPending()
	{
		// The loop ends only when each GetDefaultValue call changes which layer
		// GetAncestors(false) yields last, or gives that layer children.
		while (true)
		{
			ClippedLayer layer = Enumerable.LastOrDefault<ClippedLayer>((IEnumerable<ClippedLayer>)GetAncestors(false));
			if (layer == null || layer.HasChildren())
			{
				break;
			}
			((LinkedNode)layer).GetDefaultValue();
		}
	}

	public override LayoutResult ComputeLayout(DocumentState state)
	{
		InvalidateFirstChild();
		layout.InvalidateFirstChild();
		BlockLayout owner = (BlockLayout)GetOwner();
		((LinkedNode)this).SetBounds(new Bounds(owner.ComputeContentBounds().X(), owner.ComputeContentBounds().Top(), owner.ComputeContentBounds().Width(), 0.0));
		((LinkedNode)layout).SetBounds(new Bounds(0.0, 0.0, ((LinkedNode)this).GetBounds().Width(), 0.0));
		List<CellValueInfo> entries = state.images;
		RootGroup root = null;
		// A missing or skipped first entry leaves one empty column and a box with zero height.
		if (entries.Count > 0 && entries[0].Destination != EntryState.Skipped)
		{
			root = entries[0].Source.Canvas;
		}
		else
		{
			AppendChild((LinkedNode)new MidlineRenderer(this));
			return LayoutResult.Complete;
		}
		ConfigureChild(state, ((object)entries[0].Source.Palette != (object)GetOwner()) ? state.resources.GetNumbering().GetContinued() : state.resources.GetNumbering().GetInitial());
		ArrangeChildren(root, root.Range());
		int index = entries.FindLastIndex(entry => entry.Destination != EntryState.Skipped);
		CellValueInfo last = entries[index];
		double height;
		double low;
		double high;
		if (last.MinValue.HasValue)
		{
			height = last.MinValue.Value;
			low = (high = height);
		}
		else
		{
			// Without a recorded height, the search spans from the previous entry's recorded
			// height, or 0, up to the owner's content height less the layout's height. For
			// example, 0 to 100 starts at 50.
			low = ((index > 0) ? entries[index - 1].MinValue.GetValueOrDefault() : 0.0);
			last.Width = low;
			high = owner.ComputeContentBounds().Height() - ((LinkedNode)layout).GetBounds().Height();
			height = (((object)base.GetBounds() != (object)GetPreviousSiblingInOwner()) ? ((low + high) / 2.0) : high);
		}
		DocumentState copy = state.Duplicate();
		copy.annotations = null;
		copy.useHinting = false;
		copy.useSmoothing = false;
		copy.useKerning = false;
		copy.isCompressed = false;
		copy.pendingItems = null;
		bool placed;
		bool fitted = false;
		while (true)
		{
			foreach (MidlineRenderer column in Children())
			{
				column.InvalidateFirstChild();
				((LinkedNode)column).SetBounds(new Bounds(((LinkedNode)column).GetBounds().X(), ((LinkedNode)layout).GetBounds().Height(), ((LinkedNode)column).GetBounds().Width(), height));
			}
			copy.isLinearized = state.isLinearized && index == 0;
			placed = false;
			int i = 0;
			MidlineRenderer current = (MidlineRenderer)Enumerable.First(Children());
			while (i < entries.Count && i <= index)
			{
				RenderContext2 source = entries[i].Source;
				ClippedLayer clip = new ClippedLayer(current, source);
				current.AppendChild((LinkedNode)clip);
				copy.pendingItems = source.Brush.GetItems();
				clip.ComputeLayout(copy);
				// An entry whose items placed nothing is passed to GetDefaultValue and tried again
				// in the next column without advancing i. When there is no next column, the pass
				// ends.
				if (!clip.HasChildren() && source.Brush.GetItems().Count > 0)
				{
					((LinkedNode)clip).GetDefaultValue();
					if (current.GetNextSiblingInOwner() == null)
					{
						break;
					}
					current = (MidlineRenderer)current.GetNextSiblingInOwner();
				}
				else
				{
					placed = true;
					if (copy.isCompressed)
					{
						break;
					}
					copy.isLinearized = false;
					// Content left over continues the same entry in the next column; otherwise the
					// next entry follows in this column.
					if (((LinkedNode)clip).GetDefaultSize())
					{
						if (current.GetNextSiblingInOwner() == null)
						{
							break;
						}
						current = (MidlineRenderer)current.GetNextSiblingInOwner();
					}
					else
					{
						i++;
					}
				}
			}
			if (!placed && state.isLinearized && !copy.isCompressed)
			{
				copy.isCompressed = true;
				continue;
			}
			if ((object)base.GetBounds() == (object)GetPreviousSiblingInOwner() || copy.isCompressed)
			{
				break;
			}
			if (low == high)
			{
				fitted = true;
				break;
			}
			ClippedLayer lastClip = Enumerable.LastOrDefault<ClippedLayer>((IEnumerable<ClippedLayer>)GetAncestors(false));
			// The last entry did not fit whole, so the height rises: 50 in 0..100 becomes 75, with
			// low set to 50. Within 2 of high it becomes high, and low == high then ends the next
			// pass.
			if (lastClip == null || (object)lastClip.GetBounds().Brush != (object)last.Source.Brush || ((LinkedNode)lastClip).GetDefaultSize())
			{
				if (high - height <= 2.0)
				{
					height = high;
					low = high;
				}
				else
				{
					low = height;
					height = (height + high) / 2.0;
				}
			}
			else
			{
				// The entry fit, so the height falls toward low: 50 becomes 25, with high set to
				// 50. Within 2 of low, the current height is final.
				if (height - low <= 2.0)
				{
					fitted = true;
					break;
				}
				high = height;
				height = (height + low) / 2.0;
			}
		}
		if (!fitted)
		{
			height = low;
			foreach (MidlineRenderer column in Enumerable.Where(Children(), child => (child as MidlineRenderer).HasChildren()))
			{
				height = Math.Max(height, column.GetPreviousSiblingInOwner().GetBounds().Top());
			}
			height = Math.Min(high, height);
			foreach (MidlineRenderer column in Children())
			{
				((LinkedNode)column).SetBounds(new Bounds(((LinkedNode)column).GetBounds().X(), ((LinkedNode)column).GetBounds().Y(), ((LinkedNode)column).GetBounds().Width(), height));
			}
		}
		if (placed)
		{
			// The box extends upward from the owner's content top by the column height plus the
			// layout's height.
			double total = height + ((LinkedNode)layout).GetBounds().Height();
			((LinkedNode)this).SetBounds(new Bounds(((LinkedNode)this).GetBounds().X(), owner.ComputeContentBounds().Top() - total, ((LinkedNode)this).GetBounds().Width(), total));
		}
		else
		{
			((LinkedNode)this).SetBounds(new Bounds(owner.ComputeContentBounds().X(), owner.ComputeContentBounds().Top(), owner.ComputeContentBounds().Width(), 0.0));
			layout.InvalidateFirstChild();
			((LinkedNode)layout).SetBounds(new Bounds(0.0, 0.0, ((LinkedNode)this).GetBounds().Width(), 0.0));
		}
		if (!last.MinValue.HasValue)
		{
			if (Enumerable.Any<ClippedLayer>((IEnumerable<ClippedLayer>)GetAncestors(false), layer => (object)layer.GetBounds().Brush == (object)last.Source.Brush))
			{
				last.MinValue = height;
				last.Height = height;
			}
			else
			{
				last.Destination = EntryState.Skipped;
				// A skipped last entry asks for another layout when the entry before it has no
				// measured height either.
				if (index > 0 && !entries[index - 1].MinValue.HasValue)
				{
					return LayoutResult.Retry;
				}
			}
		}
		return LayoutResult.Complete;
	}
}
