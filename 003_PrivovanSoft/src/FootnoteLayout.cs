/// <summary>
/// Lays out the footnote area at the bottom of a page. GetPlacement places each pending float's
/// note blocks, column by column, into FootnoteBlock children below a separator. It bisects the
/// column height between a lower and an upper bound until the last non-deferred footnote just fits.
/// It then anchors the area to the page content bottom and either records the height on that
/// footnote or marks it deferred. FinishLayout afterwards drops empty trailing blocks.
/// </summary>
internal sealed class FootnoteLayout : ContainerLayout
{
	private System.Collections.Generic.List<FloatReference> references;

	public FootnoteLayout(ElementGroup group)
		: base(group)
	{
		references = new System.Collections.Generic.List<FloatReference>();
	}

	public System.Collections.Generic.List<FloatReference> Bounds()
	{
		return references;
	}

	/// <summary>
	/// When the preceding column yields a FootnoteBlock, the result is true if that block returns
	/// true or if its note has a later reference in its page body's list. For example, index 1 of
	/// three gives 2 &lt; 3, which is true, while index 2 gives false. A note that is not found
	/// gives index -1, so any non-empty list returns true. Without such a block, the result is true
	/// only if this node's own reference list is non-empty.
	/// </summary>
	public override bool GetDefaultPadding()
	{
		FootnoteBlock block = (PreviousInGroup() as ColumnSeparatorElement).UnlinkPrevious() as FootnoteBlock;
		if (block != null)
		{
			if (((LayoutNode)block).GetDefaultPadding())
			{
				return true;
			}
			System.Collections.Generic.List<FloatReference> list = block.Bounds().Page.GetBody().Bounds();
			int index = list.FindIndex((FloatReference reference) => (object)reference.Note == (object)block.Bounds().Note);
			return index + 1 < list.Count;
		}
		return references.Count > 0;
	}

	/// <summary>
	/// Works backwards over blocks that got no children. The loop ends only when the last block is
	/// absent or has children, so GetPadding must remove the empty block from what EnumerateNext
	/// yields.
	/// </summary>
	public void FinishLayout()
	{
		while (true)
		{
			FootnoteBlock block = System.Linq.Enumerable.LastOrDefault(EnumerateNext(false));
			if (block == null || block.HasChildren())
			{
				break;
			}
			((LayoutNode)block).GetPadding();
		}
	}

	public override LayoutResult GetPlacement(PaginationContext context)
	{
		LayoutFirst();
		Layout.LayoutFirst();
		System.Collections.Generic.List<FloatItem> items = context.Lines;
		PageLayout page = (PageLayout)((LayoutNode)this).Group();
		((LayoutNode)this).Bounds(new PrivovanSoft.Document.Drawing.Rectangle(page.GetContentRectangle().Left, page.GetContentRectangle().Bottom, page.GetContentRectangle().Width, 0.0));
		((LayoutNode)Layout).Bounds(new PrivovanSoft.Document.Drawing.Rectangle(0.0, 0.0, ((LayoutNode)this).Bounds().Width, 0.0));
		PrivovanSoft.Document.Section section = null;
		// If there is no pending float, or the first one is already deferred, one empty column is
		// added and the area keeps zero height.
		if (items.Count > 0 && items[0].State != FloatState.Deferred)
		{
			section = items[0].Reference.Section;
		}
		else
		{
			AppendChild(new ColumnSeparatorElement(this));
			return LayoutResult.Done;
		}
		// When the first footnote's reference lies on a page other than this one, the continuation
		// separator is used instead of the normal one.
		LayoutBlocks(context, ((object)items[0].Reference.Page != (object)Group()) ? context.Document.Settings.FootnoteContinuationSeparator : context.Document.Settings.FootnoteSeparator);
		LayoutColumns(section, section.FootnoteSettings);
		int last = items.FindLastIndex((FloatItem item) => item.State != FloatState.Deferred);
		FloatItem footnote = items[last];
		double height;
		double upper;
		double lower;
		// A height that is already resolved makes lower, upper and height equal, so the loop below
		// runs one pass and stops at the lower == upper check.
		if (footnote.ResolvedHeight.HasValue)
		{
			height = footnote.ResolvedHeight.Value;
			lower = (upper = height);
		}
		else
		{
			// The search runs from the previous footnote's resolved height (0 for the first) up to
			// the content height minus the separator. For example, 0 and 600 give a first try of
			// 300. The first try is upper instead when base Bounds() is the same object as
			// PreviousInGroup().
			lower = ((last <= 0) ? 0.0 : (items[last - 1].ResolvedHeight ?? 0.0));
			footnote.LowerBound = lower;
			double available = page.GetContentRectangle().Height;
			double separatorHeight = ((LayoutNode)Layout).Bounds().Height;
			upper = available - separatorHeight;
			height = (((object)base.Bounds() != (object)PreviousInGroup()) ? ((lower + upper) / 2.0) : upper);
		}
		// The trial context clears the renderer and disables breaks, hyphenation, wrapping and
		// keep-together, so each pass can be redone from scratch.
		PaginationContext nested = context.Clone();
		nested.Renderer = null;
		nested.AllowBreak = false;
		nested.AllowHyphen = false;
		nested.AllowWrap = false;
		nested.KeepTogether = false;
		nested.Content = null;
		bool placed;
		bool shrinkToContent = false;
		while (true)
		{
			foreach (ColumnSeparatorElement column in Descendants())
			{
				column.LayoutFirst();
				((LayoutNode)column).Bounds(new PrivovanSoft.Document.Drawing.Rectangle(((LayoutNode)column).Bounds().Left, ((LayoutNode)Layout).Bounds().Height, ((LayoutNode)column).Bounds().Width, height));
			}
			nested.HasFloats = context.HasFloats && last == 0;
			placed = false;
			int index = 0;
			ColumnSeparatorElement current = (ColumnSeparatorElement)System.Linq.Enumerable.First(Descendants());
			while (index < items.Count && index <= last)
			{
				FloatReference reference = items[index].Reference;
				FootnoteBlock block = new FootnoteBlock(current, reference);
				current.AppendChild(block);
				nested.Content = reference.Note.Blocks;
				block.GetPlacement(nested);
				// If the block got no children while the note has blocks, nothing fit here. The
				// empty block goes to GetPadding and the same item retries in the next column, or
				// the pass ends at the last column.
				if (!block.HasChildren() && reference.Note.Blocks.Count > 0)
				{
					((LayoutNode)block).GetPadding();
					if (current.NextInGroup() == null)
					{
						break;
					}
					current = (ColumnSeparatorElement)current.NextInGroup();
				}
				else
				{
					placed = true;
					if (nested.KeepTogether)
					{
						break;
					}
					nested.HasFloats = false;
					// A placed block that still reports more content continues the same item in
					// the next column; otherwise the next item follows.
					if (((LayoutNode)block).GetDefaultPadding())
					{
						if (current.NextInGroup() == null)
						{
							break;
						}
						current = (ColumnSeparatorElement)current.NextInGroup();
					}
					else
					{
						index++;
					}
				}
			}
			// If nothing was placed and the outer context has floats, the pass repeats once with
			// KeepTogether, which stops after the first placed block.
			if (!placed && context.HasFloats && !nested.KeepTogether)
			{
				nested.KeepTogether = true;
				continue;
			}
			if ((object)base.Bounds() == (object)PreviousInGroup() || nested.KeepTogether)
			{
				shrinkToContent = true;
				break;
			}
			if (lower == upper)
			{
				break;
			}
			FootnoteBlock lastBlock = System.Linq.Enumerable.LastOrDefault(EnumerateNext(false));
			// If the target note is absent from the last block or still continuing, the height
			// grows toward upper; otherwise it shrinks toward lower. For example, with 0..600, a
			// fit at 300 sets upper to 300 and tries 150. If 150 then fails, lower becomes 150 and
			// the next try is 225. The search ends once the gap is 2 or less, and a failing height
			// first snaps to upper.
			if (lastBlock == null || (object)lastBlock.Bounds().Note != (object)footnote.Reference.Note || ((LayoutNode)lastBlock).GetDefaultPadding())
			{
				if (upper - height <= 2.0)
				{
					height = upper;
					lower = upper;
				}
				else
				{
					lower = height;
					height = (height + upper) / 2.0;
				}
			}
			else
			{
				if (height - lower <= 2.0)
				{
					break;
				}
				upper = height;
				height = (height + lower) / 2.0;
			}
		}
		// Shrinking takes the largest Bottom among the PreviousInGroup nodes of filled columns,
		// starting from lower and capped at upper, and then applies it to every column.
		if (shrinkToContent)
		{
			height = lower;
			foreach (ColumnSeparatorElement column in System.Linq.Enumerable.Where(Descendants(), (LayoutNode node) => (node as ColumnSeparatorElement).HasChildren()))
			{
				double previous = height;
				height = System.Math.Max(previous, column.PreviousInGroup().Bounds().Bottom);
			}
			height = System.Math.Min(upper, height);
			foreach (ColumnSeparatorElement column in Descendants())
			{
				((LayoutNode)column).Bounds(new PrivovanSoft.Document.Drawing.Rectangle(((LayoutNode)column).Bounds().Left, ((LayoutNode)column).Bounds().Top, ((LayoutNode)column).Bounds().Width, height));
			}
		}
		if (placed)
		{
			// The area sits flush with the content bottom. For example, bottom 700, columns 100
			// and separator 12 give a top of 588 and a height of 112.
			double total = height + ((LayoutNode)Layout).Bounds().Height;
			((LayoutNode)this).Bounds(new PrivovanSoft.Document.Drawing.Rectangle(((LayoutNode)this).Bounds().Left, page.GetContentRectangle().Bottom - total, ((LayoutNode)this).Bounds().Width, total));
		}
		else
		{
			((LayoutNode)this).Bounds(new PrivovanSoft.Document.Drawing.Rectangle(page.GetContentRectangle().Left, page.GetContentRectangle().Bottom, page.GetContentRectangle().Width, 0.0));
			Layout.LayoutFirst();
			((LayoutNode)Layout).Bounds(new PrivovanSoft.Document.Drawing.Rectangle(0.0, 0.0, ((LayoutNode)this).Bounds().Width, 0.0));
		}
		// If any block holds the target note, the searched height becomes its resolved height.
		// Otherwise the note is deferred, and Restart is returned when the footnote before it also
		// has no resolved height.
		if (!footnote.ResolvedHeight.HasValue)
		{
			if (System.Linq.Enumerable.Any(EnumerateNext(false), (FootnoteBlock candidate) => (object)candidate.Bounds().Note == (object)footnote.Reference.Note))
			{
				footnote.ResolvedHeight = height;
				footnote.Height = height;
			}
			else
			{
				footnote.State = FloatState.Deferred;
				if (last > 0 && !items[last - 1].ResolvedHeight.HasValue)
				{
					return LayoutResult.Restart;
				}
			}
		}
		return LayoutResult.Done;
	}
}
