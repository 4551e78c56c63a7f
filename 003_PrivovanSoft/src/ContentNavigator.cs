/*
 * Lays out a run of paragraphs and tables from a block collection, giving each its own layout node
 * appended to this group. The walk resumes after the node returned by UnlinkPrevious(), descends
 * into content containers and climbs back out, and stops at the first overflow or break. A second
 * pass then examines the trailing paragraph or table layouts and calls GetPadding, ArrangeFrame or
 * Z(false) on parts of them. When a break or hyphen is allowed and no pager is set,
 * ApplyNoteLayout runs on every paragraph child. GetDefaultPadding decides whether layout resumes
 * on the last element or on its next sibling.
 */
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

/// <summary>
/// Lays out the blocks of a content container one after another.
/// </summary>
internal class ContentNavigator : ElementGroup
{
	public ContentNavigator(ElementGroup parent)
		: base(parent)
	{
	}

	public override Element GetPadding()
	{
		if (Group() != null)
		{
			return ((LayoutNode)Group()).GetPadding();
		}
		return null;
	}

	public override bool GetDefaultPadding()
	{
		LayoutNode last = UnlinkPrevious();
		// With nothing laid out yet, the result is whether the first content collection of the
		// element holds any paragraph or table; an element that is not a content element gives
		// false.
		if (last == null)
		{
			ElementCollection collection = GetPadding() is IContentElement ? (GetPadding() as IContentElement).Content.First() : null;
			if (collection != null)
			{
				return collection.Z(true).Any((Element e) => e is Paragraph || e is Table);
			}
			return false;
		}
		return last.GetDefaultPadding() || (last.GetPadding() as Block).u(true) != null;
	}

	public override LayoutResult GetPlacement(PaginationContext context)
	{
		PaginationContext state = context.Clone();
		Element element;
		LayoutNode last = UnlinkPrevious();
		if (last != null)
		{
			state.y = last.GetPadding().ParentCollection;
			// Resumes on the same element when the previous node reports GetDefaultPadding true,
			// otherwise on its next sibling; the collection is taken from that element so that
			// later climbing starts from the right parent.
			element = last.GetDefaultPadding() ? last.GetPadding() : last.GetPadding().NextSibling;
		}
		else
		{
			element = ((BlockCollection)state.y).FirstOrDefault();
		}
		LayoutResult result = LayoutResult.Overflow;
		while (true)
		{
			if (element is Paragraph || element is Table)
			{
				Paragraph paragraph = element as Paragraph;
				LayoutNode node;
				if (paragraph == null)
				{
					node = new TableLayout(this, (Table)element, state);
				}
				else
				{
					node = new ParagraphLayout(this, paragraph, state);
				}
				AppendChild(node);
				result = node.GetPlacement(state);
				if (result == LayoutResult.Cancelled)
				{
					return LayoutResult.Cancelled;
				}
				if (result == LayoutResult.Overflow || result == LayoutResult.PageBreak || result == LayoutResult.ColumnBreak)
				{
					break;
				}
				// An Empty result still calls GetPadding on the new node and is then handled like
				// Overflow, ending the walk.
				if (result == LayoutResult.Empty)
				{
					node.GetPadding();
					result = LayoutResult.Overflow;
					break;
				}
				// Both flags are reset after each placed block, so the next block starts with them
				// false.
				state.HasFloats = false;
				state.KeepTogether = false;
				element = element.NextSibling;
			}
			else if (element is IContentElement)
			{
				// The TableOfEntries flag is set on entering such a container and cleared on
				// leaving it, so only the blocks inside it are measured with the flag.
				if (element is TableOfEntries)
				{
					state.Measure |= ElementFlags2.TableOfEntries;
				}
				state.y = ((IContentElement)element).Content.First();
				element = ((BlockCollection)state.y).FirstOrDefault();
			}
			else
			{
				// Any other element, including null at the end of a collection, makes the walk
				// climb to the owning block's next sibling; it stops when the collection's owner
				// is not a Block.
				if (!(state.y.Z() is Block))
				{
					break;
				}
				if (state.y.Z() is TableOfEntries)
				{
					state.Measure &= ~ElementFlags2.TableOfEntries;
				}
				element = state.y.Z().NextSibling;
				state.y = state.y.Z().ParentCollection;
			}
		}
		while (true)
		{
			ParagraphLayout paragraphLayout = PreviousInGroup() as ParagraphLayout;
			if (paragraphLayout != null)
			{
				Paragraph paragraph = (Paragraph)paragraphLayout.GetPadding();
				// Stops unless Bounds().y is set and GetDefaultPadding is false; it also stops
				// when nothing follows, or when the following paragraph, or the first paragraph in
				// a following table's first row, has m set in its cached format.
				if (!paragraphLayout.Bounds().y.Value || paragraphLayout.GetDefaultPadding())
				{
					break;
				}
				Block nextBlock = paragraph.u(true);
				if (nextBlock == null)
				{
					break;
				}
				Table nextTable = nextBlock as Table;
				Paragraph nextParagraph = nextTable != null ? (nextTable.Rows.Count > 0 ? nextTable.Rows[0].GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph : null) : (Paragraph)nextBlock;
				if (nextParagraph != null && FormatExtensions.GetCachedFormat<ParagraphStyle2>(nextParagraph.ParagraphFormat, context.CharacterStyles).m.Value)
				{
					break;
				}
				// The line count is the number of descendants. With four or more, one or two
				// PreviousInGroup steps are taken, two when Bounds().v is set; with two or three,
				// the branch applies only when v is clear. For example, three lines with v set
				// fall through both branches.
				if (!paragraphLayout.Bounds().C.Value)
				{
					int lineCount = paragraphLayout.Descendants().Count();
					if (lineCount >= 4)
					{
						if (paragraphLayout.Bounds().v.Value)
						{
							((ElementGroup)paragraphLayout).PreviousInGroup().PreviousInGroup().GetPadding();
						}
						else
						{
							((ElementGroup)paragraphLayout).PreviousInGroup().GetPadding();
						}
						paragraphLayout.ArrangeFrame(context);
						break;
					}
					if (lineCount >= 2 && !paragraphLayout.Bounds().v.Value)
					{
						((ElementGroup)paragraphLayout).PreviousInGroup().GetPadding();
						paragraphLayout.ArrangeFrame(context);
						break;
					}
				}
				if (!ReferenceEquals(Bounds(), PreviousInGroup()))
				{
					PreviousInGroup().GetPadding();
					continue;
				}
				SectionBlock section = ((LayoutNode)this).EnumerateNext(false).OfType<SectionBlock>().FirstOrDefault();
				// LayoutFirst runs only when a following SectionBlock exists and either has a
				// previous node or a pager is set without floats.
				if (section != null && (((LayoutNode)section).PreviousInGroup() != null || (context.Pager != null && !context.HasFloats)))
				{
					LayoutFirst();
				}
				break;
			}
			TableLayout tableLayout = PreviousInGroup() as TableLayout;
			if (tableLayout == null)
			{
				break;
			}
			Table table = (Table)tableLayout.GetPadding();
			if (!tableLayout.HasChildren() || table.Positioning.IsFloating || table.u(true) == null)
			{
				break;
			}
			bool movedRows = false;
			bool stopped = false;
			while (true)
			{
				// Rows are walked from the end. A row whose first paragraph lacks Bounds().y stops
				// the walk, and the table's first row is kept under the same section rule used for
				// paragraphs.
				ContainerNode2 row = ((ElementGroup)tableLayout).PreviousInGroup() as ContainerNode2;
				if (row == null)
				{
					break;
				}
				ParagraphLayout firstParagraph = row.EnumerateChildren2(false).OfType<ParagraphLayout>().FirstOrDefault();
				if (firstParagraph == null || !firstParagraph.Bounds().y.GetValueOrDefault(false))
				{
					stopped = true;
					break;
				}
				if (ReferenceEquals(row, ((ElementGroup)tableLayout).Bounds()) && ((LayoutNode)tableLayout).PreviousInGroup() == null)
				{
					SectionBlock section = ((LayoutNode)this).EnumerateNext(false).OfType<SectionBlock>().FirstOrDefault();
					if (section == null || (((LayoutNode)section).PreviousInGroup() == null && (context.Pager == null || context.HasFloats)))
					{
						stopped = true;
						break;
					}
				}
				((LayoutNode)row).GetPadding();
				movedRows = true;
			}
			if (stopped)
			{
				if (movedRows)
				{
					((ContainerNode2)tableLayout.Descendants().Last()).Z(false);
				}
				break;
			}
			// When the rows ran out, a childless table node is passed to GetPadding, otherwise
			// Z(false) is called on its last descendant, and the outer loop goes on with the new
			// previous node.
			if (!tableLayout.HasChildren())
			{
				((LayoutNode)tableLayout).GetPadding();
			}
			else
			{
				((ContainerNode2)tableLayout.Descendants().Last()).Z(false);
			}
		}
		if (context.AllowBreak || context.AllowHyphen)
		{
			if (context.Pager == null)
			{
				foreach (LayoutNode child in EnumerateChildren2(false).Where((LayoutNode n) => n is ParagraphLayout))
				{
					((ParagraphLayout)child).ApplyNoteLayout(context);
				}
			}
		}
		// Only page and column breaks pass through; Overflow and a normal end both report
		// Completed, and Cancelled has already returned earlier.
		if (result != LayoutResult.PageBreak && result != LayoutResult.ColumnBreak)
		{
			return LayoutResult.Completed;
		}
		return result;
	}
}
