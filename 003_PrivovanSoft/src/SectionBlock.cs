/*
 * Lays out one document section on a page as a block of text columns, optionally followed by an
 * endnote area. GetPlacement first sizes the block from the page or from the preceding block. It
 * then creates one ColumnSeparatorElement2 per text column, or copies the column geometry of the
 * previous aligned block. The columns are filled with the section's blocks, the height may be
 * narrowed by bisection, and the block then shrinks to its tallest filled column and appends
 * endnotes. CanAttach and LinkNext compare and chain these columns with a following
 * SectionBlock's, and Render draws the endnotes before the columns.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal sealed class SectionBlock : ElementGroup
{
	public SectionBlock(ElementGroup parent, Section section) : base(parent)
	{
		// endnotes stays null until GetPlacement builds an endnote area, and Render checks for
		// that.
		this.section = section;
		this.endnotes = null;
	}

	public override Element GetPadding()
	{
		return this.section;
	}

	public new EndnoteLayout Bounds()
	{
		return this.endnotes;
	}

	/// <summary>
	/// True only when the block has children and its PreviousInGroup() node also reports true.
	/// </summary>
	public override bool GetDefaultPadding()
	{
		return this.HasChildren() && this.PreviousInGroup().GetDefaultPadding();
	}

	/// <summary>
	/// Sets the height to the largest bottom among the PreviousInGroup() nodes of filled columns
	/// and keeps the left, top and width; with no filled column the height becomes 0.
	/// </summary>
	private void FitHeightToColumns()
	{
		double num = 0.0;
		foreach (ColumnSeparatorElement2 column in this.Descendants().Where(st => (st as ColumnSeparatorElement2).HasChildren()))
		{
			num = Math.Max(num, column.PreviousInGroup().Bounds().Bottom);
		}
		((LayoutNode)this).Bounds(new Rectangle(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top, ((LayoutNode)this).Bounds().Width, num));
	}

	public override LayoutResult GetPlacement(PaginationContext context)
	{
		PageLayout page = (PageLayout)this.Group();
		// The first block in the group starts at the page's padding and takes the content height
		// minus the body's height. A later block starts at the previous block's bottom, spans the
		// page width between the margins, and takes what remains above the page's bottom padding
		// and the body.
		bool flag = ((LayoutNode)this).PreviousInGroup() == null;
		if (flag)
		{
			((LayoutNode)this).Bounds(new Rectangle(((LayoutNode)page).GetDefaultPadding().Left, ((LayoutNode)page).GetDefaultPadding().Top, page.GetContentRectangle().Width, page.GetContentRectangle().Height - ((LayoutNode)page.GetBody()).Bounds().Height));
		}
		else
		{
			((LayoutNode)this).Bounds(new Rectangle(this.section.PageSetup.PageMargins.Left, ((LayoutNode)this).PreviousInGroup().Bounds().Bottom, this.section.PageSetup.PageWidth - this.section.PageSetup.PageMargins.Left - this.section.PageSetup.PageMargins.Right, ((LayoutNode)page).Bounds().Height - ((LayoutNode)this).PreviousInGroup().Bounds().Bottom - ((LayoutNode)page).GetDefaultPadding().Bottom - ((LayoutNode)page.GetBody()).Bounds().Height));
		}
		// A block with no aligned predecessor builds its columns from the section's TextColumns;
		// otherwise it reuses the lefts and widths of the predecessor's columns, so continued
		// sections line up.
		if (this.PreviousAligned() == null)
		{
			TextColumnCollection textColumns = this.section.PageSetup.TextColumns;
			bool evenlySpaced = textColumns.EvenlySpaced;
			if (evenlySpaced)
			{
				// Evenly spaced columns share the width left after the gaps: width 500 with 3
				// columns and a gap of 25 gives (500-50)/3 = 150, with lefts at 0, 175 and 350.
				double num = (((LayoutNode)this).Bounds().Width - textColumns.SpaceBetween * (double)(textColumns.Count - 1)) / (double)textColumns.Count;
				double num2 = 0.0;
				for (int i = 0; i < textColumns.Count; i++)
				{
					ColumnSeparatorElement2 column = new ColumnSeparatorElement2(this);
					this.AppendChild(column);
					((LayoutNode)column).Bounds(new Rectangle(num2, 0.0, num, ((LayoutNode)this).Bounds().Height));
					num2 += num + (double)textColumns.SpaceBetween;
				}
			}
			else
			{
				// Unequal columns advance by each column's own width plus its SpaceAfter.
				double num3 = 0.0;
				foreach (TextColumn textColumn in textColumns)
				{
					ColumnSeparatorElement2 column = new ColumnSeparatorElement2(this);
					this.AppendChild(column);
					((LayoutNode)column).Bounds(new Rectangle(num3, 0.0, textColumn.Width, ((LayoutNode)this).Bounds().Height));
					num3 += textColumn.Width + textColumn.SpaceAfter;
				}
			}
		}
		else
		{
			foreach (ColumnSeparatorElement2 previousColumn in ((SectionBlock)this.PreviousAligned()).Descendants())
			{
				ColumnSeparatorElement2 column = new ColumnSeparatorElement2(this);
				this.AppendChild(column);
				((LayoutNode)column).Bounds(new Rectangle(((LayoutNode)previousColumn).Bounds().Left, 0.0, ((LayoutNode)previousColumn).Bounds().Width, ((LayoutNode)this).Bounds().Height));
			}
		}
		// Complete is returned when the fill step is skipped; otherwise result holds the last
		// column's placement result.
		LayoutResult result = LayoutResult.Complete;
		// flag3 records whether any column received content, and flag4 whether any column reported
		// Continue.
		bool flag3 = false;
		if (this.GetDefaultPadding())
		{
			// Cloning keeps the changes to KeepTogether, HasFloats and y out of the caller's
			// context.
			PaginationContext columnContext = context.Clone();
			columnContext.KeepTogether = false;
			columnContext.CurrentSection = this.section;
			bool flag4;
			do
			{
				flag4 = false;
				foreach (ColumnSeparatorElement2 column in this.Descendants())
				{
					// Before placement, each column restarts from the section's blocks in
					// columnContext.y.
					columnContext.y = this.section.Blocks;
					result = column.GetPlacement(columnContext);
					flag3 |= column.HasChildren();
					if (result == LayoutResult.Abort)
					{
						return LayoutResult.Abort;
					}
					// Break stops filling the remaining columns in this pass, while Abort is
					// returned at once.
					if (result == LayoutResult.Break)
					{
						break;
					}
					flag4 |= (result == LayoutResult.Continue);
					// Once a column holds content, keep-together mode stops after that column;
					// otherwise floats are switched off for the columns that follow.
					if (flag3)
					{
						if (columnContext.KeepTogether)
						{
							break;
						}
						columnContext.HasFloats = false;
					}
				}
				if (!flag3)
				{
					if (!context.HasFloats || columnContext.KeepTogether)
					{
						// Nothing fit, and floats were not allowed or keep-together was already tried,
						// so the caller must move on.
						return LayoutResult.NoRoom;
					}
					// When a pass places nothing and floats were allowed, the pass is repeated
					// once with KeepTogether set.
					columnContext.KeepTogether = true;
				}
			}
			while (!flag3);
			// Bisection on the height runs only when placement neither broke nor continued and
			// keep-together was not needed. The block must also be followed by another section, or
			// a page must carry a float reference to this section or an end-of-document endnote.
			if (!(result == LayoutResult.Break | flag4) && (object)base.Bounds() != (object)this.PreviousInGroup() && !columnContext.KeepTogether && !this.GetDefaultPadding())
			{
				if (this.GetPadding().NextSibling != null || context.Pages.Any(this.IsEndnoteTarget))
				{
					// num4 is the lower bound, num5 the trial height and height the upper bound; a
					// height of 4 or less is never searched.
					double num4 = 0.0;
					double num5 = ((LayoutNode)this).Bounds().Height / 2.0;
					double height = ((LayoutNode)this).Bounds().Height;
					if (num5 - num4 > 2.0)
					{
						// Each trial lays out every column again at the trial height. When
						// GetDefaultPadding() is true the lower bound rises, otherwise the upper
						// bound falls. For example, height 100 tries 50, then 75 if 50 was true,
						// then 62.5 if 75 was false, until the trial is within 2 of the lower
						// bound.
						for (;;)
						{
							((LayoutNode)this).Bounds(new Rectangle(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top, ((LayoutNode)this).Bounds().Width, num5));
							foreach (ColumnSeparatorElement2 column in this.Descendants())
							{
								column.LayoutFirst();
								((LayoutNode)column).Bounds(new Rectangle(((LayoutNode)column).Bounds().Left, 0.0, ((LayoutNode)column).Bounds().Width, ((LayoutNode)this).Bounds().Height));
								columnContext.y = this.section.Blocks;
								column.GetPlacement(columnContext);
							}
							if (this.GetDefaultPadding())
							{
								// Ending on a true trial restores the last upper bound, where
								// GetDefaultPadding() was false, and lays the columns out there;
								// ending on a false trial keeps that layout.
								if (num5 - num4 <= 2.0)
								{
									((LayoutNode)this).Bounds(new Rectangle(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top, ((LayoutNode)this).Bounds().Width, height));
									foreach (ColumnSeparatorElement2 column in this.Descendants())
									{
										column.LayoutFirst();
										((LayoutNode)column).Bounds(new Rectangle(((LayoutNode)column).Bounds().Left, 0.0, ((LayoutNode)column).Bounds().Width, ((LayoutNode)this).Bounds().Height));
										columnContext.y = this.section.Blocks;
										column.GetPlacement(columnContext);
									}
									break;
								}
								num4 = num5;
								num5 = (num5 + height) / 2.0;
							}
							else
							{
								if (num5 - num4 <= 2.0)
								{
									break;
								}
								height = num5;
								num5 = (num5 + num4) / 2.0;
							}
						}
					}
				}
			}
		}
		// Shrinks to the tallest filled column before endnotes are appended below it.
		this.FitHeightToColumns();
		if (!this.GetDefaultPadding())
		{
			// Endnote areas chain: a predecessor's endnote layout is continued and this one is
			// inserted after it; otherwise a new one starts from the pages.
			if (this.PreviousAligned() != null && ((SectionBlock)this.PreviousAligned()).Bounds() != null)
			{
				EndnoteLayout previous = ((SectionBlock)this.PreviousAligned()).Bounds();
				this.endnotes = new EndnoteLayout(this, previous);
				((LayoutNode)previous).InsertAfter(this.endnotes);
			}
			else
			{
				this.endnotes = new EndnoteLayout(this, context.Pages);
			}
			PaginationContext endnoteContext = context.Clone();
			// Floats in the endnote area are allowed only when the caller allowed them and no
			// column received content.
			endnoteContext.HasFloats &= !flag3;
			endnoteContext.KeepTogether = false;
			endnoteContext.CurrentSection = this.section;
			// After placement, the block grows by the height of the endnote area.
			this.endnotes.GetPlacement(endnoteContext);
			((LayoutNode)this).Bounds(new Rectangle(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top, ((LayoutNode)this).Bounds().Width, ((LayoutNode)this).Bounds().Height + ((LayoutNode)this.endnotes).Bounds().Height));
		}
		return result;
	}

	public override void Render(Canvas canvas, RenderOptions options, Matrix matrix)
	{
		// Translates the matrix to the block's top-left and passes the section to descendants
		// through options.U.
		matrix = matrix.hxw();
		matrix.Z(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top);
		options = options.Z();
		options.U = (this.GetPadding() as Section);
		if (this.endnotes != null)
		{
			this.endnotes.Render(canvas, options, matrix);
		}
		base.Render(canvas, options, matrix);
	}

	/// <summary>
	/// other must be a SectionBlock or the cast throws. Blocks attach only if they have the same
	/// column count and pairwise equal column bounds. Two blocks with no filled columns attach.
	/// Otherwise both need filled columns, and the PreviousInGroup() nodes of their last filled
	/// columns must share one padding element and must themselves attach.
	/// </summary>
	public override bool CanAttach(LayoutNode other)
	{
		SectionBlock block = (SectionBlock)other;
		if (this.Descendants().Count<LayoutNode>() != block.Descendants().Count<LayoutNode>())
		{
			return false;
		}
		ColumnSeparatorElement2 column = (ColumnSeparatorElement2)base.Bounds();
		ColumnSeparatorElement2 otherColumn = (ColumnSeparatorElement2)((ElementGroup)block).Bounds();
		while (column != null)
		{
			if (((LayoutNode)column).Bounds() != ((LayoutNode)otherColumn).Bounds())
			{
				return false;
			}
			column = (column.NextInGroup() as ColumnSeparatorElement2);
			otherColumn = (otherColumn.NextInGroup() as ColumnSeparatorElement2);
		}
		column = (this.Descendants().LastOrDefault((LayoutNode st) => (st as ColumnSeparatorElement2).HasChildren()) as ColumnSeparatorElement2);
		otherColumn = (block.Descendants().LastOrDefault((LayoutNode st) => (st as ColumnSeparatorElement2).HasChildren()) as ColumnSeparatorElement2);
		if (column == null && otherColumn == null)
		{
			return true;
		}
		if (column == null || otherColumn == null)
		{
			return false;
		}
		if ((object)column.PreviousInGroup().GetPadding() != (object)otherColumn.PreviousInGroup().GetPadding())
		{
			return false;
		}
		return column.PreviousInGroup().CanAttach(otherColumn.PreviousInGroup());
	}

	public override void LinkNext(LayoutNode next)
	{
		base.LinkNext(next);
		SectionBlock block = (SectionBlock)next;
		// Links this block's PreviousInGroup() node to the next block's Bounds() node before the
		// column-level link.
		this.PreviousInGroup().LinkNext(((ElementGroup)block).Bounds());
		// Filled columns are linked only when each side has at least one.
		ColumnSeparatorElement2 last = this.Descendants().LastOrDefault((LayoutNode st) => (st as ColumnSeparatorElement2).HasChildren()) as ColumnSeparatorElement2;
		ColumnSeparatorElement2 first = block.Descendants().FirstOrDefault((LayoutNode st) => (st as ColumnSeparatorElement2).HasChildren()) as ColumnSeparatorElement2;
		if (last != null && first != null)
		{
			last.PreviousInGroup().LinkNext(first.Bounds());
		}
	}

	/// <summary>
	/// A float reference counts when it belongs to this section or when its owner places endnotes
	/// at the end of the document.
	/// </summary>
	private bool IsEndnoteTarget(FloatReference reference)
	{
		return (object)reference.Z == (object)this.GetPadding() || reference.Z.EndnoteSettings.NoteLocation == NoteLocation.EndOfDocument;
	}

	private Section section;

	private EndnoteLayout endnotes;
}
