/*
 * Lays out and paints one page. ComputeLayout runs in this order: it chooses the page's section
 * from the node returned by Unlink() and the previous sibling page, numbers the page, and clamps
 * the margins so the body keeps at least 36 units of width and 7.2 of height. It then lays out the
 * header and footer and lets them push the margins inward, and finally reruns the body layout
 * until the carried items in layoutState.images settle. RenderChildren reads pageSetup, header,
 * footer and content, so a page must be laid out before it is rendered. Each page also reads the
 * previous page's number and content area, so pages are laid out in sibling order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class BlockLayout : LayoutNode2
{
	/// <summary>
	/// Set by ComputeLayout and returned by the int GetBounds; the following page adds 1 to it.
	/// </summary>
	private int pageNumber;

	private readonly DocumentModel document;

	/// <summary>
	/// Setup of the section this page belongs to; it stays null until ComputeLayout runs.
	/// </summary>
	private PageSetup pageSetup;

	/// <summary>
	/// Effective margins after clamping, mirroring and growing to fit the header and footer;
	/// ComputeContentBounds derives the body rectangle from them.
	/// </summary>
	private Margins margins;

	/// <summary>
	/// Null when the chosen section has no group in the header slot.
	/// </summary>
	private GroupShape header;

	/// <summary>
	/// Null when the chosen section has no group in the footer slot.
	/// </summary>
	private GroupShape footer;

	/// <summary>
	/// Recreated on every layout; the next page links to it through FirstChild and reads its
	/// carried items from it.
	/// </summary>
	private ContentBox content;

	public BlockLayout(DocumentModel document)
		: base(null)
	{
		this.document = document;
		header = (footer = null);
		pageSetup = null;
	}

	/// <summary>
	/// Hides the base GetBounds and returns the page number instead; code that needs the rectangle
	/// casts to LinkedNode, as ComputeContentBounds does.
	/// </summary>
	public new int GetBounds()
	{
		return pageNumber;
	}

	public override TreeNode2 GetDefaultValue()
	{
		return document;
	}

	public override bool HasMoreContent()
	{
		// A document with no items needs no page.
		if (document.Context2().Count == 0)
		{
			return false;
		}
		LayoutGroup lastGroup = Unlink() as LayoutGroup;
		if (lastGroup == null)
		{
			return true;
		}
		// More content remains unless the last group, its section (which has no Next), the group's
		// bounds node and the content area are all finished.
		if (!((LinkedNode)lastGroup).HasMoreContent() && ((LinkedNode)lastGroup).GetDefaultValue().Next() == null && (lastGroup.GetBounds() == null || !((LinkedNode)lastGroup.GetBounds()).HasMoreContent()))
		{
			return ((LinkedNode)content).HasMoreContent();
		}
		return true;
	}

	public PageSetup GetMetrics()
	{
		return pageSetup;
	}

	public override Margins GetDefaultSize()
	{
		return margins;
	}

	public GroupShape GetLeadingItem()
	{
		return header;
	}

	public new GroupShape GetPreviousSiblingInOwner()
	{
		return footer;
	}

	public ContentBox GetContentArea()
	{
		return content;
	}

	public Bounds ComputeContentBounds()
	{
		// The page rectangle inset by the margins; for example, a 612 by 792 page with 72 on every
		// side gives (72, 72, 468, 648).
		return new Bounds(GetDefaultSize().Left(), GetDefaultSize().Top(), ((LinkedNode)this).GetBounds().Width() - GetDefaultSize().Left() - GetDefaultSize().Right(), ((LinkedNode)this).GetBounds().Height() - GetDefaultSize().Top() - GetDefaultSize().Bottom());
	}

	public override LayoutResult ComputeLayout(DocumentState state)
	{
		RootGroup section = null;
		bool startsSection = false;
		bool insertBlankPage = false;
		LinkedNode lastGroup = Unlink();
		if (lastGroup != null)
		{
			// Unfinished content in the last group, the previous content area or the group's
			// bounds node keeps this page in the same section.
			if (lastGroup.HasMoreContent() || ((LinkedNode)((BlockLayout)GetPreviousSibling()).GetContentArea()).HasMoreContent() || (((LayoutGroup)lastGroup).GetBounds() != null && ((LinkedNode)((LayoutGroup)lastGroup).GetBounds()).HasMoreContent()))
			{
				section = (RootGroup)lastGroup.GetDefaultValue();
			}
			else
			{
				section = (RootGroup)lastGroup.GetDefaultValue().Next();
				// The next section starts here unless its EvenPage or OddPage rule disagrees with
				// the next number; for example, page 4 gives 5, and an EvenPage section then needs
				// a blank page first.
				int nextNumber = ((BlockLayout)GetPreviousSibling()).GetBounds() + 1;
				if ((section.FillStyleValue().Scaling() == DisplayType.EvenPage && nextNumber % 2 != 0) || (section.FillStyleValue().Scaling() == DisplayType.OddPage && nextNumber % 2 == 0))
				{
					insertBlankPage = true;
					// The blank filler page stays with the section taken from the owner page's
					// bounds node, and it does not start a section.
					section = (RootGroup)((LayoutNode2)(BlockLayout)lastGroup.GetOwner()).GetBounds().GetDefaultValue();
				}
				else
				{
					startsSection = true;
				}
			}
		}
		else
		{
			// The first page starts with the first section of the resources.
			section = state.resources.Context2().FirstItem() as RootGroup;
			startsSection = true;
		}
		pageSetup = section.FillStyleValue();
		if (startsSection)
		{
			if (GetPreviousSibling() == null)
			{
				// The first page starts from StartPage, or 1, and is bumped by one when that
				// breaks the parity rule; for example, OddPage with StartPage 2 gives 3.
				int number = pageSetup.StartPage().GetValueOrDefault(1);
				if ((pageSetup.Scaling() == DisplayType.EvenPage && number % 2 != 0) || (pageSetup.Scaling() == DisplayType.OddPage && number % 2 == 0))
				{
					number++;
				}
				pageNumber = number;
			}
			else
			{
				// A later section start uses StartPage when it is set, and otherwise continues
				// from the previous page.
				pageNumber = pageSetup.StartPage().GetValueOrDefault(((BlockLayout)GetPreviousSibling()).GetBounds() + 1);
			}
		}
		else
		{
			pageNumber = ((GetPreviousSibling() != null) ? (((BlockLayout)GetPreviousSibling()).GetBounds() + 1) : 1);
		}
		SetBounds(new Bounds(0.0, 0.0, pageSetup.Width(), pageSetup.Height()));
		// The gutter is added to the left margin before clamping and mirroring.
		double left = pageSetup.Margins().Left() + pageSetup.Margins().Gutter();
		double right = pageSetup.Margins().Right();
		double top = pageSetup.Margins().Top();
		double bottom = pageSetup.Margins().Bottom();
		// The larger margin shrinks so the body is exactly 36 wide; for example, width 100, left
		// 10 and right 70 keeps left at 10 and sets right to 100 - min(46, 100) = 54.
		if (pageSetup.Width() - left - right < 36.0)
		{
			if (left < right)
			{
				left = Math.Min(left, pageSetup.Width() - 36.0);
				right = pageSetup.Width() - Math.Min(left + 36.0, pageSetup.Width());
			}
			else
			{
				// For example, width 100, left 70 and right 10 keeps right at 10 and sets left to
				// max(0, 100 - 10 - 36) = 54.
				right = pageSetup.Width() - Math.Max(pageSetup.Width() - right, 36.0);
				left = Math.Max(0.0, pageSetup.Width() - right - 36.0);
			}
		}
		// Same clamping vertically, keeping at least 7.2 of body height.
		if (pageSetup.Height() - top - bottom < 7.2)
		{
			if (top < bottom)
			{
				top = Math.Min(top, pageSetup.Height() - 7.2);
				bottom = pageSetup.Height() - Math.Min(top + 7.2, pageSetup.Height());
			}
			else
			{
				bottom = pageSetup.Height() - Math.Max(pageSetup.Height() - bottom, 7.2);
				top = Math.Max(0.0, pageSetup.Height() - bottom - 7.2);
			}
		}
		// With mirrored margins, even pages swap the left and right margins.
		margins = ((!(document.GetNumbering().MirrorMargins() && pageNumber % 2 == 0)) ? new Margins(left, top, right, bottom) : new Margins(right, top, left, bottom));
		content = new ContentBox(this);
		((LinkedNode)content).SetBounds(new Bounds(ComputeContentBounds().Left(), ComputeContentBounds().Bottom(), ComputeContentBounds().Width(), 0.0));
		// Chains the previous page's content area to this one.
		if (GetPreviousSibling() != null)
		{
			((LinkedNode)((BlockLayout)GetPreviousSibling()).GetContentArea()).FirstChild(content);
		}
		content.AppendChild(new MidlineRenderer(content));
		// A blank filler page gets no header, footer or body.
		if (insertBlankPage)
		{
			return LayoutResult.Continue;
		}
		// The first slots win when the page starts a section and Collate() is set; otherwise even
		// pages use the even slots when DifferentOddEven is on (GetBounds() here is the page
		// number).
		HeaderFooterSlot headerSlot = HeaderFooterSlot.PrimaryHeader;
		HeaderFooterSlot footerSlot = HeaderFooterSlot.PrimaryFooter;
		if (startsSection && pageSetup.Collate())
		{
			headerSlot = HeaderFooterSlot.FirstHeader;
			footerSlot = HeaderFooterSlot.FirstFooter;
		}
		else if (state.resources.GetNumbering().DifferentOddEven() && GetBounds() % 2 == 0)
		{
			headerSlot = HeaderFooterSlot.EvenHeader;
			footerSlot = HeaderFooterSlot.EvenFooter;
		}
		DocumentState headerState = null;
		DocumentState footerState = null;
		// The header gets its own duplicated state with a fresh annotation map, placed at
		// HeaderDistance clamped between 0 and the height minus the bottom margin minus 7.2.
		if (section.Groups()[headerSlot] != null)
		{
			header = new GroupShape(this, section.Groups()[headerSlot]);
			headerState = state.Duplicate();
			headerState.pages = section;
			headerState.useAntialias = false;
			headerState.annotations = new SnapLayoutMap(this, false);
			((LinkedNode)header).SetBounds(new Bounds(margins.Left(), Math.Max(0.0, Math.Min(pageSetup.Margins().HeaderDistance(), pageSetup.Height() - margins.Bottom() - 7.2)), pageSetup.Width() - margins.Left() - margins.Right(), 0.0));
		}
		if (section.Groups()[footerSlot] != null)
		{
			footer = new GroupShape(this, section.Groups()[footerSlot]);
			footerState = state.Duplicate();
			footerState.pages = section;
			footerState.useAntialias = false;
			footerState.annotations = new SnapLayoutMap(this, false);
			((LinkedNode)footer).SetBounds(new Bounds(margins.Left(), Math.Min(pageSetup.Height(), Math.Max(margins.Top() + 7.2, pageSetup.Height() - pageSetup.Margins().FooterDistance())), pageSetup.Width() - margins.Left() - margins.Right(), 0.0));
		}
		double previousTop;
		do
		{
			// Lays the header out again while the top margin keeps rising to the header's bottom,
			// capped to leave 7.2 above the bottom margin; Math.Max never lets the margin fall.
			if (header == null)
			{
				break;
			}
			previousTop = margins.Top();
			headerState.annotations.Clear();
			header.ComputeLayout(headerState);
			margins = new Margins(margins.Left(), Math.Max(previousTop, Math.Min(((LinkedNode)header).GetBounds().Bottom(), pageSetup.Height() - margins.Bottom() - 7.2)), margins.Right(), margins.Bottom());
		}
		while (previousTop < GetDefaultSize().Top());
		if (footer != null)
		{
			// Moves the footer up until it ends FooterDistance above the page bottom, laying it
			// out again each time it rises, but never above margins.Top() + 7.2; for example,
			// height 792, distance 36 and footer height 40 give 716.
			double footerTop = ((LinkedNode)footer).GetBounds().Top();
			double candidate;
			while (true)
			{
				footerState.annotations.Clear();
				footer.ComputeLayout(footerState);
				candidate = pageSetup.Height() - pageSetup.Margins().FooterDistance() - ((LinkedNode)footer).GetBounds().Height();
				if (candidate <= margins.Top() + 7.2)
				{
					footerTop = margins.Top() + 7.2;
					break;
				}
				if (!(candidate < footerTop))
				{
					break;
				}
				footerTop = candidate;
				((LinkedNode)footer).SetBounds(new Bounds(((LinkedNode)footer).GetBounds().Left(), footerTop, ((LinkedNode)footer).GetBounds().Width(), ((LinkedNode)footer).GetBounds().Height()));
			}
			// A final layout runs when the footer was clamped or its last candidate was not
			// applied.
			if (candidate != footerTop || candidate <= margins.Top() + 7.2)
			{
				((LinkedNode)footer).SetBounds(new Bounds(((LinkedNode)footer).GetBounds().Left(), footerTop, ((LinkedNode)footer).GetBounds().Width(), ((LinkedNode)footer).GetBounds().Height()));
				footer.ComputeLayout(footerState);
			}
			// The bottom margin grows to cover the footer.
			margins = new Margins(margins.Left(), margins.Top(), margins.Right(), Math.Max(margins.Bottom(), pageSetup.Height() - footerTop));
		}
		DocumentState layoutState = state.Duplicate();
		// The body sees the annotations collected by the header and footer.
		layoutState.annotations = new SnapLayoutMap(this, false);
		layoutState.images = new List<CellValueInfo>();
		if (headerState != null)
		{
			layoutState.annotations.MergeFrom(headerState.annotations);
		}
		if (footerState != null)
		{
			layoutState.annotations.MergeFrom(footerState.annotations);
		}
		bool hasCarriedItems = false;
		if (GetPreviousSibling() != null)
		{
			int startIndex = 0;
			List<RenderContext2> carried;
			// Items carried from the previous page resume at the entry with the last layer's
			// Brush, skipping that entry when its layer is finished; without a ClippedLayer, the
			// previous content area's whole list is carried.
			ClippedLayer lastLayer = ((MidlineRenderer)content.GetPreviousSiblingInOwner()).Unlink() as ClippedLayer;
			if (lastLayer != null)
			{
				carried = lastLayer.GetBounds().Palette.GetContentArea().GetBounds();
				startIndex = carried.FindIndex((RenderContext2 entry) => entry.Brush == lastLayer.GetBounds().Brush);
				if (!((LinkedNode)lastLayer).HasMoreContent())
				{
					startIndex++;
				}
			}
			else
			{
				carried = ((BlockLayout)GetPreviousSibling()).GetContentArea().GetBounds();
			}
			for (int i = startIndex; i < carried.Count; i++)
			{
				hasCarriedItems = true;
				RenderContext2 entry = carried[i];
				layoutState.images.Add(new CellValueInfo
				{
					Source = entry
				});
			}
		}
		while (true)
		{
			// Each pass resets every non-skipped item to Pending and unlocked, then lays out the
			// content and rebuilds the groups.
			foreach (CellValueInfo item in layoutState.images.Where((CellValueInfo info) => info.Destination != EntryState.Skipped))
			{
				item.Destination = EntryState.Pending;
				item.IsLocked = false;
			}
			layoutState.isLinearized = hasCarriedItems;
			while (content.ComputeLayout(layoutState) == LayoutResult.Continue)
			{
			}
			InvalidateFirstChild();
			layoutState.isLinearized = !hasCarriedItems;
			layoutState.context = section.Context2();
			bool restart = false;
			for (RootGroup current = section; current != null; current = (RootGroup)current.Next())
			{
				// After the first group, a section that is not Continuous, or that changes
				// orientation, waits for a new page.
				if (HasChildren() && (current.FillStyleValue().Scaling() != DisplayType.Continuous || (current.Previous() is RootGroup previous && previous.FillStyleValue().Orientation() != current.FillStyleValue().Orientation())))
				{
					break;
				}
				LayoutGroup group = new LayoutGroup(this, current);
				AppendChild(group);
				LayoutResult result = group.ComputeLayout(layoutState);
				// Restart reruns the whole pass with the current item settings.
				if (result == LayoutResult.Restart)
				{
					restart = true;
					break;
				}
				if (result == LayoutResult.Discard)
				{
					group.GetDefaultValue();
					break;
				}
				if (result == LayoutResult.PageFull || group.HasMoreContent())
				{
					break;
				}
				// Only the first section laid out on this page gets the hasCarriedItems-based
				// flag.
				layoutState.isLinearized = false;
			}
			if (restart)
			{
				continue;
			}
			bool anyUnresolved = false;
			// Annotations left Pending are marked Skipped and the pass reruns without them.
			foreach (LayoutBlock block in layoutState.annotations.Values.Where((LayoutBlock candidateBlock) => candidateBlock.Header == EntryState.Pending))
			{
				anyUnresolved = true;
				block.Header = EntryState.Skipped;
			}
			if (anyUnresolved)
			{
				continue;
			}
			int lastIndex = layoutState.images.FindLastIndex((CellValueInfo info) => info.Destination != EntryState.Skipped);
			// Tuning stops when no item is active or the last active item belongs to another page.
			if (lastIndex == -1 || layoutState.images[lastIndex].Source.Palette != this)
			{
				break;
			}
			CellValueInfo last = layoutState.images[lastIndex];
			if (last.Destination == EntryState.Pending)
			{
				// Bisects between Width and MinValue; for example, Width 10 and MinValue 30 set
				// Height to 30 and MinValue to 20. Once the gap is 2 or less, MaxValue is used, or
				// the item is skipped when there is none.
				double? span = last.MinValue - last.Width;
				if (span > 2.0)
				{
					last.Height = last.MinValue.Value;
					last.MinValue = (last.Width + last.Height) / 2.0;
				}
				else if (last.MaxValue.HasValue)
				{
					last.MinValue = last.MaxValue.Value;
					last.Height = (last.Width = last.MaxValue.Value);
				}
				else
				{
					last.Destination = EntryState.Skipped;
				}
			}
			else if (last.Height - last.MinValue.GetValueOrDefault() > 2.0)
			{
				// For example, MinValue 20 and Height 30 set Width and MaxValue to 20 and MinValue
				// to 25.
				last.Width = last.MinValue.Value;
				last.MaxValue = last.Width;
				last.MinValue = (last.Width + last.Height) / 2.0;
			}
			else
			{
				// Stops when the item is locked or a content layer still draws its Brush;
				// otherwise the item is skipped and the pass reruns.
				if (last.IsLocked || content.GetAncestors(false).Any((ClippedLayer layer) => layer.GetBounds().Brush == last.Source.Brush))
				{
					break;
				}
				last.Destination = EntryState.Skipped;
			}
		}
		// Items of this page that are placed or locked go into the content list that the next page
		// carries from.
		foreach (CellValueInfo placed in layoutState.images.Where(IsPlacedOnThisPage))
		{
			content.GetBounds().Add(placed.Source);
		}
		content.ProcessPending();
		ClippedLayer firstLayer = content.GetAncestors(false).FirstOrDefault();
		// A Block-mode first layer moves to the body top, or below the node from
		// base.GetPreviousSiblingInOwner() when the page has groups.
		if (firstLayer != null && firstLayer.GetBounds().Canvas.Format().Mode() == DisplayMode.Block)
		{
			Bounds layerBounds = ((LinkedNode)firstLayer).GetBounds();
			double layerLeft = layerBounds.Left();
			double layerTop = ((!HasChildren()) ? ComputeContentBounds().Top() : base.GetPreviousSiblingInOwner().GetBounds().Bottom());
			((LinkedNode)firstLayer).SetBounds(new Bounds(layerLeft, layerTop, layerBounds.Width(), layerBounds.Height()));
		}
		return LayoutResult.Continue;
	}

	private void RenderFloatingShapes(RenderContext context, PaintState state, AffineMatrix transform, GroupShape shape, bool behind)
	{
		// Selects the shape's ContainerElements that wrap behind (or not) and draws them in
		// ascending ZOrder.
		IEnumerable<LinkedNode> obj = (behind ? shape.EnumerateAll(false).Where((LinkedNode node) => node is ContainerElement && ((ContainerElement)node).GetBounds().WrapMode() == ClipMode.Behind) : shape.EnumerateAll(false).Where((LinkedNode node) => node is ContainerElement && ((ContainerElement)node).GetBounds().WrapMode() != ClipMode.Behind));
		foreach (LinkedNode item in obj.OrderBy((LinkedNode node) => ((ContainerElement)node).GetBounds().ZOrder()))
		{
			((ContainerElement)item).RenderChildren(context, state, transform);
		}
	}

	private void RenderSectionShapes(RenderContext context, PaintState state, AffineMatrix transform, bool behind)
	{
		// The state is cloned so setting Section per group leaves the caller's state unchanged.
		state = state.Clone();
		foreach (LayoutGroup group in Children())
		{
			state.Section = ((LinkedNode)group).GetDefaultValue() as RootGroup;
			IEnumerable<LinkedNode> obj = (behind ? group.EnumerateAll(false).Where((LinkedNode node) => node is ContainerElement && ((ContainerElement)node).GetBounds().WrapMode() == ClipMode.Behind) : group.EnumerateAll(false).Where((LinkedNode node) => node is ContainerElement && ((ContainerElement)node).GetBounds().WrapMode() != ClipMode.Behind));
			foreach (LinkedNode item in obj.OrderBy((LinkedNode node) => ((ContainerElement)node).GetBounds().ZOrder()))
			{
				((ContainerElement)item).RenderChildren(context, state, transform);
			}
		}
	}

	public override void RenderChildren(RenderContext context, PaintState state, AffineMatrix transform)
	{
		// The fill covers the whole page rectangle.
		if (!pageSetup.NodeState().IsEmpty())
		{
			Bounds bounds = ((LinkedNode)this).GetBounds();
			context.FillPolygon(new Point2D[4]
			{
				new Point2D(0.0, 0.0),
				new Point2D(bounds.Width(), 0.0),
				new Point2D(bounds.Width(), bounds.Height()),
				new Point2D(0.0, bounds.Height())
			}, (DocumentSettings)null, pageSetup.NodeState(), transform);
		}
		if (header != null)
		{
			PaintState headerState = state.Clone();
			headerState.Section = ((ItemGroup2)((LinkedNode)header).GetDefaultValue()).AsWc();
			RenderFloatingShapes(context, headerState, transform, header, true);
			header.RenderChildren(context, headerState, transform);
			RenderFloatingShapes(context, headerState, transform, header, false);
		}
		if (footer != null)
		{
			PaintState footerState = state.Clone();
			footerState.Section = ((ItemGroup2)((LinkedNode)footer).GetDefaultValue()).AsWc();
			RenderFloatingShapes(context, footerState, transform, footer, true);
			footer.RenderChildren(context, footerState, transform);
			RenderFloatingShapes(context, footerState, transform, footer, false);
		}
		// Paint order: behind shapes, groups, content, front shapes, then borders.
		RenderSectionShapes(context, state, transform, true);
		base.RenderChildren(context, state, transform);
		content.RenderChildren(context, state, transform);
		RenderSectionShapes(context, state, transform, false);
		Border2 leftBorder = pageSetup.PrinterSettings()[BorderSide.Left];
		Border2 topBorder = pageSetup.PrinterSettings()[BorderSide.Top];
		Border2 rightBorder = pageSetup.PrinterSettings()[BorderSide.Right];
		Border2 bottomBorder = pageSetup.PrinterSettings()[BorderSide.Bottom];
		// Each edge is inset by its spacing plus half its width so the stroke lies inside the
		// page; for example, spacing 24 and width 4 give 26.
		double num = leftBorder.Spacing() + leftBorder.Width() / 2.0;
		Bounds pageBounds = ((LinkedNode)this).GetBounds();
		double num2 = pageBounds.Width() - rightBorder.Spacing() - rightBorder.Width() / 2.0;
		double num3 = topBorder.Spacing() + topBorder.Width() / 2.0;
		pageBounds = ((LinkedNode)this).GetBounds();
		double num4 = pageBounds.Height() - bottomBorder.Spacing() - bottomBorder.Width() / 2.0;
		FlowLayoutNode.DrawEdge(context, transform, new Point2D[2]
		{
			new Point2D(num, num3),
			new Point2D(num, num4)
		}, leftBorder);
		FlowLayoutNode.DrawEdge(context, transform, new Point2D[2]
		{
			new Point2D(num, num3),
			new Point2D(num2, num3)
		}, topBorder);
		FlowLayoutNode.DrawEdge(context, transform, new Point2D[2]
		{
			new Point2D(num2, num3),
			new Point2D(num2, num4)
		}, rightBorder);
		FlowLayoutNode.DrawEdge(context, transform, new Point2D[2]
		{
			new Point2D(num, num4),
			new Point2D(num2, num4)
		}, bottomBorder);
	}

	public override bool IsEquivalentTo(LinkedNode other)
	{
		// Throws InvalidCastException when other is not a BlockLayout.
		BlockLayout page = (BlockLayout)other;
		if (base.GetPreviousSiblingInOwner().GetDefaultValue() != ((LayoutNode2)page).GetPreviousSiblingInOwner().GetDefaultValue())
		{
			return false;
		}
		return base.GetPreviousSiblingInOwner().IsEquivalentTo(((LayoutNode2)page).GetPreviousSiblingInOwner());
	}

	public override void ConnectTo(LinkedNode node)
	{
		// A page without groups connects nothing.
		if (HasChildren())
		{
			base.ConnectTo(node);
			base.GetPreviousSiblingInOwner().ConnectTo(((LayoutNode2)(BlockLayout)node).GetBounds());
		}
	}

	private bool IsPlacedOnThisPage(CellValueInfo item)
	{
		// True for items of this page that are either placed or locked.
		if (item.Source.Palette == this)
		{
			if (item.Destination != EntryState.Placed)
			{
				return item.IsLocked;
			}
			return true;
		}
		return false;
	}
}
