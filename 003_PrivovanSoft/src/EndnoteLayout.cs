/*
 * Places endnotes into the columns of a page area and sizes that area to fit them. The constructor
 * picks the references that belong here. GetPlacement sets up the columns and separator and
 * resumes after a note left unfinished by an earlier block. It then trial-places notes into
 * columns of a candidate height, halving the gap until that height settles within 2 units. The
 * copy constructor shares the same notes list.
 */
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal sealed class EndnoteLayout : ContainerLayout
{
	/// <summary>
	/// When the node from GetPadding has no next sibling, this keeps references from that node plus
	/// those whose section puts endnotes at the end of the document. Otherwise it keeps only that
	/// node's own end-of-section endnotes.
	/// </summary>
	public EndnoteLayout(ElementGroup group, System.Collections.Generic.List<FloatReference> references) : base(group)
	{
		if (((LayoutNode)this).GetPadding().NextSibling == null)
		{
			this.notes = System.Linq.Enumerable.ToList<FloatReference>(System.Linq.Enumerable.Where<FloatReference>(references, new System.Func<FloatReference, bool>(this.IsDocumentEndnote)));
			return;
		}
		this.notes = System.Linq.Enumerable.ToList<FloatReference>(System.Linq.Enumerable.Where<FloatReference>(references, new System.Func<FloatReference, bool>(this.IsSectionEndnote)));
	}

	public EndnoteLayout(ElementGroup group, EndnoteLayout source) : base(group)
	{
		this.notes = source.notes;
	}

	public override bool GetDefaultPadding()
	{
		FootnoteBlock block = (this.PreviousInGroup() as ColumnSeparatorElement).UnlinkPrevious() as FootnoteBlock;
		if (block != null)
		{
			// True when the preceding block still has content to place, or when its note is not
			// the last in the list. For example, with 3 notes and the block's note at index 1, 1 +
			// 1 < 3 holds. Without such a block, any non-empty list gives true.
			return ((LayoutNode)block).GetDefaultPadding() || this.notes.FindIndex(note => note.Note == block.Reference().Note) + 1 < this.notes.Count;
		}
		return this.notes.Count > 0;
	}

	public override LayoutResult GetPlacement(PaginationContext context)
	{
		this.LayoutFirst();
		this.Layout.LayoutFirst();
		PageLayout page = (PageLayout)this.Group().Group();
		Section section = (Section)((LayoutNode)this.Group()).GetPadding();
		((LayoutNode)this).Bounds(new Rectangle(0.0, ((LayoutNode)this.Group()).Bounds().Height, ((LayoutNode)this.Group()).Bounds().Width, 0.0));
		((LayoutNode)this.Layout).Bounds(new Rectangle(0.0, 0.0, ((LayoutNode)this).Bounds().Width, 0.0));
		this.LayoutColumns(section, section.EndnoteSettings);
		if (!((LayoutNode)this).GetDefaultPadding())
		{
			return 0;
		}
		FootnoteBlock continued = ((ColumnSeparatorElement)this.Bounds()).UnlinkPrevious() as FootnoteBlock;
		int start = 0;
		if (continued != null)
		{
			// Resumes at the continued note. If that block reports nothing more to place,
			// placement begins at the following note instead.
			start = this.notes.FindIndex(note => note.Note == continued.Reference().Note);
			if (!((LayoutNode)continued).GetDefaultPadding())
			{
				start++;
			}
		}
		this.LayoutBlocks(context, (continued != null) ? context.Document.Settings.EndnoteContinuationSeparator : context.Document.Settings.EndnoteSeparator);
		// Space left below the group, for example 700 - 500 - 100 - 20 = 80. A result of zero or
		// less clears the separator and places nothing.
		double available = page.GetContentRectangle().Bottom - ((LayoutNode)page.GetBody()).Bounds().Height - ((LayoutNode)this.Group()).Bounds().Bottom - ((LayoutNode)this.Layout).Bounds().Height;
		if (available <= 0.0)
		{
			this.Layout.LayoutFirst();
			((LayoutNode)this.Layout).Bounds(new Rectangle(0.0, 0.0, ((LayoutNode)this).Bounds().Width, 0.0));
			return 0;
		}
		double low = 0.0;
		double high = available;
		// Trial placements use a copy with no renderer and with breaking, hyphenation, wrapping
		// and keep-together turned off.
		PaginationContext inner = context.Clone();
		inner.Renderer = null;
		inner.AllowBreak = false;
		inner.AllowHyphen = false;
		inner.AllowWrap = false;
		inner.KeepTogether = false;
		inner.Blocks = null;
		bool placed = false;
		bool finished = false;
		// Each pass resets every column to the candidate height and places notes from start. If
		// notes remain, the height grows toward high; if everything fits, it shrinks toward low.
		// Starting at 80 with everything fitting, high becomes 80 and 40 is tried next; if notes
		// then remain, low becomes 40 and 60 is tried.
		while (true)
		{
			foreach (ColumnSeparatorElement column in this.Descendants())
			{
				column.LayoutFirst();
				((LayoutNode)column).Bounds(new Rectangle(((LayoutNode)column).Bounds().Left, ((LayoutNode)this.Layout).Bounds().Height, ((LayoutNode)column).Bounds().Width, available));
			}
			inner.HasFloats = context.HasFloats;
			placed = false;
			int index = start;
			ColumnSeparatorElement current = (ColumnSeparatorElement)this.Descendants().First();
			while (index < this.notes.Count)
			{
				FloatReference reference = this.notes[index];
				FootnoteBlock block = new FootnoteBlock(current, reference);
				current.AppendChild(block);
				inner.Blocks = reference.Note.Blocks;
				block.GetPlacement(inner);
				// The block took nothing even though the note has content, so the note moves to
				// the next column. At the last column the pass stops instead.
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
					if (inner.KeepTogether)
					{
						break;
					}
					inner.HasFloats = false;
					// A split note continues in the next column. A complete note lets the next
					// note follow in the same column.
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
			// If floats exist and nothing fit, one more pass runs with keep-together on. That pass
			// stops after the first placed block and then ends the search.
			if (!placed && context.HasFloats && !inner.KeepTogether)
			{
				inner.KeepTogether = true;
			}
			else
			{
				if (this.Bounds() == this.PreviousInGroup() || inner.KeepTogether)
				{
					break;
				}
				if (low == high)
				{
					finished = true;
					break;
				}
				if (((LayoutNode)this).GetDefaultPadding())
				{
					if (high - available <= 2.0)
					{
						available = high;
						low = high;
					}
					else
					{
						low = available;
						available = (available + high) / 2.0;
					}
				}
				else
				{
					if (available - low <= 2.0)
					{
						finished = true;
						break;
					}
					high = available;
					available = (available + low) / 2.0;
				}
			}
		}
		// When the loop ended early, the height becomes the largest of low and the bottoms of the
		// nodes before each filled column, capped at high. That height is applied to every column.
		if (!finished)
		{
			available = low;
			foreach (ColumnSeparatorElement column in this.Descendants().Where(node => (node as ColumnSeparatorElement).HasChildren()))
			{
				available = System.Math.Max(available, column.PreviousInGroup().Bounds().Bottom);
			}
			available = System.Math.Min(high, available);
			foreach (ColumnSeparatorElement column in this.Descendants())
			{
				((LayoutNode)column).Bounds(new Rectangle(((LayoutNode)column).Bounds().Left, ((LayoutNode)column).Bounds().Top, ((LayoutNode)column).Bounds().Width, available));
			}
		}
		// The area's height is the column height plus the separator's height. With nothing placed,
		// both the area and the separator collapse to zero.
		if (placed)
		{
			((LayoutNode)this).Bounds(new Rectangle(0.0, ((LayoutNode)this.Group()).Bounds().Height, ((LayoutNode)this.Group()).Bounds().Width, available + ((LayoutNode)this.Layout).Bounds().Height));
		}
		else
		{
			((LayoutNode)this).Bounds(new Rectangle(0.0, ((LayoutNode)this.Group()).Bounds().Height, ((LayoutNode)this.Group()).Bounds().Width, 0.0));
			this.Layout.LayoutFirst();
			((LayoutNode)this.Layout).Bounds(new Rectangle(0.0, 0.0, ((LayoutNode)this).Bounds().Width, 0.0));
		}
		return 0;
	}

	private bool IsDocumentEndnote(FloatReference reference)
	{
		return reference.Section == ((LayoutNode)this).GetPadding() || reference.Section.EndnoteSettings.NoteLocation == NoteLocation.EndOfDocument;
	}

	private bool IsSectionEndnote(FloatReference reference)
	{
		return reference.Section == ((LayoutNode)this).GetPadding() && reference.Section.EndnoteSettings.NoteLocation == NoteLocation.EndOfSection;
	}

	private System.Collections.Generic.List<FloatReference> notes;
}
