/*
 * Lays out one container of rows inside a flow owner. ComputeLayout places the container, rebuilds
 * a single fresh row engine, sizes it with ArrangeRows and tests the result against the enclosing
 * NodeWrapper with Overflows. When the annotations evaluator asks for adjustment, rows are relaid
 * and the container moves down in 2-unit steps. The bool GetBounds decides whether the container
 * has real content, which collapses empty containers and changes the overflow test.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class LayoutContainer2 : LayoutNode2
{
	public LayoutContainer2(LayoutNode2 source)
		: base(source)
	{
	}

	public override TreeNode2 GetDefaultValue()
	{
		return ((LinkedNode)GetOwner()).GetDefaultValue();
	}

	public override bool GetDefaultSize()
	{
		// True when no child row reports false, so a container with no rows also counts as
		// default-sized.
		return Children().FirstOrDefault(row => !(row as PageLayoutEngine).GetDefaultSize()) == null;
	}

	/// <summary>
	/// A row counts as content if it follows a RootLayoutNode, or if its first non-internal
	/// at-start item is anything but a LayoutCell breaking to a new page or column.
	/// </summary>
	public new bool GetBounds()
	{
		return Children().Any(row =>
		{
			PageLayoutEngine engine = row as PageLayoutEngine;
			if (engine.GetPreviousSiblingInOwner() is RootLayoutNode)
			{
				return true;
			}
			LayoutItem2 first = engine.Children().Cast<LayoutItem2>().FirstOrDefault(item => !item.IsInternal() && item.IsAtStart());
			if (first == null)
			{
				return false;
			}
			if (!first.IsSpecial())
			{
				return true;
			}
			if (first is LayoutCell cell)
			{
				BreakKind kind = cell.GetBounds();
				return kind != BreakKind.Page && kind != BreakKind.Column;
			}
			return true;
		});
	}

	private double ArrangeRows()
	{
		TextStyle style = (GetOwner() as FlowLayoutNode).GetBounds();
		double maxRowHeight = 0.0;
		// Exact alignment forces the container height to style.Width.Value; rows still get
		// ComputeTotalHeight calls, but their heights are discarded, so this mode returns 0.
		if (style.Alignment.Value == AlignmentMode.Exact)
		{
			Bounds bounds = ((LinkedNode)this).GetBounds();
			SetBounds(new Bounds(bounds.GetX(), bounds.GetY(), bounds.GetWidth(), style.Width.Value));
			foreach (LinkedNode row in Children())
			{
				((PageLayoutEngine)row).ComputeTotalHeight();
			}
		}
		else
		{
			double top = 0.0;
			double bottom = 0.0;
			foreach (PageLayoutEngine row in Children())
			{
				double rowHeight = row.ComputeTotalHeight();
				maxRowHeight = Math.Max(maxRowHeight, rowHeight);
				top = Math.Min(top, ((LinkedNode)row).GetBounds().GetY());
				bottom = Math.Max(bottom, ((LinkedNode)row).GetBounds().GetBottom() + rowHeight);
			}
			// AtLeast stretches a short span upward: rows spanning 0 to 10 with a minimum of 14
			// give top -4, so each row moves down by 4 and the container becomes 14 high.
			if (style.Alignment.Value == AlignmentMode.AtLeast)
			{
				double height = bottom - top;
				if (height < style.Width.Value)
				{
					top -= style.Width.Value - height;
				}
			}
			foreach (PageLayoutEngine row in Children())
			{
				Bounds rowBounds = ((LinkedNode)row).GetBounds();
				((LinkedNode)row).SetBounds(new Bounds(rowBounds.GetX(), rowBounds.GetY() - top, rowBounds.GetWidth(), rowBounds.GetHeight()));
			}
			Bounds bounds = ((LinkedNode)this).GetBounds();
			SetBounds(new Bounds(bounds.GetX(), bounds.GetY(), bounds.GetWidth(), bottom - top));
		}
		// A container without content collapses itself and every row to zero height and reports no
		// row height.
		if (!GetBounds())
		{
			Bounds bounds = ((LinkedNode)this).GetBounds();
			SetBounds(new Bounds(bounds.GetX(), bounds.GetY(), bounds.GetWidth(), 0.0));
			foreach (LinkedNode row in Children())
			{
				Bounds rowBounds = row.GetBounds();
				row.SetBounds(new Bounds(rowBounds.GetX(), rowBounds.GetY(), rowBounds.GetWidth(), 0.0));
			}
			maxRowHeight = 0.0;
		}
		return maxRowHeight;
	}

	/// <summary>
	/// Compares the container's bottom within the nearest NodeWrapper against that wrapper's
	/// height; First throws when there is no such ancestor. When some row is not default-sized, an
	/// edge allowance from the owner is added, and without outlines the passed row height is
	/// subtracted.
	/// </summary>
	private bool Overflows(DocumentState state, double height)
	{
		NodeWrapper wrapper = (NodeWrapper)((LinkedNode)this).GetAncestors(false).First(node => node is NodeWrapper);
		Bounds area = FindAncestorBounds(node => node is NodeWrapper);
		if (!GetBounds())
		{
			return area.GetBottom() > ((LinkedNode)wrapper).GetBounds().GetHeight();
		}
		double extra = 0.0;
		if (!GetDefaultSize())
		{
			FlowLayoutNode owner = (FlowLayoutNode)GetOwner();
			extra = ((state.outlines == null) ? (owner.GetEdges()[3].GetInset() + owner.GetEdges()[3].GetThickness()) : ((LinkedNode)owner).GetContentBounds().GetBottom());
		}
		double bottom = area.GetBottom() + extra - ((state.outlines == null) ? height : 0.0);
		return bottom > ((LinkedNode)wrapper).GetBounds().GetHeight();
	}

	public LayoutResult TryPlaceChildren(DocumentState state, bool skipClipped)
	{
		// There is nothing to check without navigation, or when hinting and smoothing are both
		// off.
		if (state.navigation == null || (!state.useHinting && !state.useSmoothing))
		{
			return LayoutResult.Completed;
		}
		foreach (PageLayoutEngine row in Children())
		{
			foreach (LayoutItem2 item in row.Children())
			{
				// With hinting, container items are laid out in turn, skipping hidden or collapsed
				// ones under skipClipped; a Retry or Overflow stops the scan and is returned.
				if (item is ContainerElement && state.useHinting)
				{
					ClipMode mode = (((SceneNode2)((LinkedNode)item).GetDefaultValue()).GetOwner() as RenderSettings).Handler();
					if (skipClipped && (mode == ClipMode.Hidden || mode == ClipMode.Collapsed))
					{
						continue;
					}
					LayoutResult result = item.ComputeLayout(state);
					if (result != LayoutResult.Retry && result != LayoutResult.Overflow)
					{
						continue;
					}
					return result;
				}
				if (!item.IsPublicAccess() || skipClipped || !state.useSmoothing)
				{
					continue;
				}
				ContainerElement2 target = (ContainerElement2)((LinkedNode)item).GetDefaultValue().ParentOwner();
				if (target.Context2() != 0)
				{
					continue;
				}
				// Only the first item of a run sharing one target is registered, and targets with
				// a nonzero Context2 are ignored.
				if (item.GetPreviousSibling() != null && item.GetPreviousSibling().GetDefaultValue() == target)
				{
					continue;
				}
				CellValueInfo entry = state.images.FirstOrDefault(info => info.Source.Brush == target);
				if (entry == null)
				{
					// A new entry is marked Placed only when the previous last entry was Placed;
					// otherwise the method returns Retry, leaving the new entry unplaced in
					// state.images.
					CellValueInfo last = (state.images.Count <= 0) ? null : state.images[state.images.Count - 1];
					entry = new CellValueInfo
					{
						Source = new RenderContext2
						{
							Brush = target,
							Palette = state.navigation,
							Canvas = state.pages
						}
					};
					state.images.Add(entry);
					if (last == null || last.Destination != EntryState.Placed)
					{
						return LayoutResult.Retry;
					}
					entry.Destination = EntryState.Placed;
				}
				// Any Placed entry, new or found, ends the scan with Overflow unless the state is
				// compressed.
				if (entry.Destination == EntryState.Placed && !state.isCompressed)
				{
					return LayoutResult.Overflow;
				}
			}
		}
		return LayoutResult.Completed;
	}

	private LayoutResult RebuildLayout(DocumentState state)
	{
		// Starts from a single empty row as wide as the container; if its layout overflows,
		// LayoutDocument is tried and its result is returned instead.
		InvalidateFirstChild();
		PageLayoutEngine engine = new PageLayoutEngine(this);
		((LinkedNode)engine).SetBounds(new Bounds(0.0, 0.0, ((LinkedNode)this).GetBounds().GetWidth(), 0.0));
		AppendChild(engine);
		LayoutResult result = engine.ComputeLayout(state);
		if (result == LayoutResult.Overflow)
		{
			result = engine.LayoutDocument(state);
		}
		return result;
	}

	public override LayoutResult ComputeLayout(DocumentState state)
	{
		TextStyle style = (GetOwner() as FlowLayoutNode).GetBounds();
		double indent = 0.0;
		// This is the first container, or every earlier one lacks content, so a positive Padding
		// indents it. Example: owner width 200 and Padding 12 give indent 12 and width 188, with x
		// 0 when Wrap is set.
		if (IsAtStart() || !GetSiblingsBefore(false).Any(sibling => (sibling as LayoutContainer2).GetBounds()))
		{
			indent = Math.Max(0.0, style.Padding.Value);
			double top = ((LinkedNode)GetOwner()).GetContentBounds().GetY();
			double width = Math.Max(0.0, ((LinkedNode)GetOwner()).GetBounds().GetWidth() - indent);
			SetBounds((!style.Wrap.Value) ? new Bounds(indent, top, width, 0.0) : new Bounds(0.0, top, width, 0.0));
		}
		else
		{
			// Later containers stack under the previous sibling, and only a negative Padding
			// shifts them: Padding -8 gives offset 8.
			double top = (((LinkedNode)this).GetPreviousSiblingInOwner() == null) ? 0.0 : ((LinkedNode)this).GetPreviousSiblingInOwner().GetBounds().GetBottom();
			double offset = -Math.Min(0.0, style.Padding.Value);
			double width = Math.Max(0.0, ((LinkedNode)GetOwner()).GetBounds().GetWidth() - offset);
			SetBounds((!style.Wrap.Value) ? new Bounds(offset, top, width, 0.0) : new Bounds(0.0, top, width, 0.0));
		}
		LayoutResult result = RebuildLayout(state);
		double height = ArrangeRows();
		if (!state.isEncrypted && Overflows(state, height))
		{
			result = LayoutResult.Overflow;
		}
		else if (state.annotations != null && state.useAntialias && state.annotations.Evaluate(this, height, indent) == SnapResult.Adjust)
		{
			bool finished = false;
			while (!finished)
			{
				result = LayoutResult.Completed;
				bool placed = false;
				// Rows that overflow are cleared with InvalidateFirstChild and skipped; the first
				// non-Completed result from any other row stops the pass.
				foreach (PageLayoutEngine row in Children())
				{
					LayoutResult rowResult = row.ComputeLayout(state);
					if (rowResult == LayoutResult.Overflow)
					{
						row.InvalidateFirstChild();
						continue;
					}
					placed = true;
					if (rowResult != LayoutResult.Completed)
					{
						result = rowResult;
						break;
					}
				}
				// If any row was placed, the new arrangement either fits and is kept, or the
				// container is rebuilt and reports Overflow.
				if (placed)
				{
					height = ArrangeRows();
					if (state.isEncrypted || !Overflows(state, height))
					{
						break;
					}
					RebuildLayout(state);
					ArrangeRows();
					result = LayoutResult.Overflow;
					break;
				}
				SnapResult snap;
				// When no row fitted, the code moves down 2 units at a time: the owner moves if
				// this is the first container, otherwise the container itself. This repeats until
				// overflow, Restart, or Adjust again, which reruns the outer pass.
				do
				{
					if (((LinkedNode)this).GetPreviousSiblingInOwner() == null)
					{
						Bounds ownerBounds = ((LinkedNode)GetOwner()).GetBounds();
						((LinkedNode)GetOwner()).SetBounds(new Bounds(ownerBounds.GetX(), ownerBounds.GetY() + 2.0, ownerBounds.GetWidth(), ownerBounds.GetHeight()));
					}
					else
					{
						Bounds bounds = ((LinkedNode)this).GetBounds();
						SetBounds(new Bounds(bounds.GetX(), bounds.GetY() + 2.0, bounds.GetWidth(), bounds.GetHeight()));
					}
					if (!state.isEncrypted && Overflows(state, height))
					{
						RebuildLayout(state);
						ArrangeRows();
						result = LayoutResult.Overflow;
						finished = true;
						break;
					}
					snap = state.annotations.Evaluate(this, height, indent);
					if (snap == SnapResult.Restart)
					{
						result = RebuildLayout(state);
						ArrangeRows();
						finished = true;
						break;
					}
				}
				while (snap != SnapResult.Adjust);
			}
		}
		// Tagged states widen the container to cover the rightmost row edge, keeping its position
		// and height.
		if (state.isTagged)
		{
			foreach (PageLayoutEngine row in Children())
			{
				Bounds bounds = ((LinkedNode)this).GetBounds();
				double width = Math.Max(bounds.GetWidth(), ((LinkedNode)row).GetBounds().GetRight());
				SetBounds(new Bounds(bounds.GetX(), bounds.GetY(), width, bounds.GetHeight()));
			}
		}
		return result;
	}

	public override void RenderChildren(RenderContext context, PaintState state, AffineMatrix transform)
	{
		transform = transform.Clone();
		transform.Translate(((LinkedNode)this).GetBounds().GetX(), ((LinkedNode)this).GetBounds().GetY());
		if (state.Options.ShowGuides() && !state.IsPrinting && !state.IsThumbnail && (state.Document == null || state.Document.GetStyle().Weight == FontWeight2.Normal))
		{
			IEnumerable<LayoutItem2> items = GetAncestors(true).Where(node => node is LayoutItem2).Cast<LayoutItem2>();
			bool hasStyledText = items.Any(item => item.IsAtStart() && !item.IsInternal() && item.GetDefaultValue() is NodeAxis axis && (axis.HasLeftRule() || axis.HasRightRule() || axis.HasTopRule() || axis.HasBottomRule()));
			if (hasStyledText)
			{
				Bounds area = FindAncestorBounds(node => node is BlockLayout);
				Bounds bounds = ((LinkedNode)this).GetBounds();
				// The first container extends the guide up to the owner's top, and the last one
				// extends it down to the owner's bottom.
				double top = (((LinkedNode)this).GetPreviousSiblingInOwner() == null) ? (0.0 - bounds.GetY()) : 0.0;
				double bottom = (GetNextSiblingInOwner() == null) ? (bounds.GetHeight() + (((LinkedNode)GetOwner()).GetBounds().GetHeight() - bounds.GetBottom())) : bounds.GetHeight();
				double x = ((LinkedNode)state.Page).GetContentBounds().GetX() / 2.0 - area.GetX();
				Point2D[] linePoints = new Point2D[2]
				{
					new Point2D(x, top),
					new Point2D(x, bottom)
				};
				DocumentSettings settings = new DocumentSettings(Color.Gray);
				settings.SetScale(1.0);
				context.DrawLine(linePoints, settings, null, transform);
			}
		}
		base.RenderChildren(context, state, transform);
	}

	/// <summary>
	/// After the base link, chains the other container after this one, then this container's last
	/// row that has children to the other's first such row; First and Last throw when no row
	/// qualifies.
	/// </summary>
	public override void ConnectTo(LinkedNode other)
	{
		base.ConnectTo(other);
		LayoutContainer2 next = (LayoutContainer2)other;
		((LayoutNode2)this).GetPreviousSiblingInOwner().ConnectTo(((LayoutNode2)next).GetBounds());
		PageLayoutEngine lastRow = Children().Last(row => row is PageLayoutEngine && ((PageLayoutEngine)row).HasChildren()) as PageLayoutEngine;
		PageLayoutEngine firstRow = next.Children().First(row => row is PageLayoutEngine && ((PageLayoutEngine)row).HasChildren()) as PageLayoutEngine;
		((LayoutNode2)lastRow).GetPreviousSiblingInOwner().ConnectTo(((LayoutNode2)firstRow).GetBounds());
	}

	public override string ToString()
	{
		return string.Concat(Children().OfType<PageLayoutEngine>().Select(row => row.ToString()));
	}
}
