/*
 * Wraps any element inserted into an empty block list in a suitable block, so the list only ever
 * receives block-level items. When the list already has items, InsertElement hands the work to the
 * base collection. Otherwise an inline goes into a new paragraph, and a cell or row goes into a
 * new table (and a new row, for a cell). Copies of the source containers are used where one
 * exists. The element is detached from its old collection before being added to the new container,
 * and the caller gets the inserted element's own content range back.
 */
namespace PrivovanSoft.Document
{
	using PrivovanSoft.Document.Tables;

	/// <summary>
	/// Represents collection of <see cref="Block">Block</see>.
	/// </summary>
	internal sealed class BlockCollection : ElementCollection<Block>
	{
		/// <summary>
		/// Used when the constructor gets no element types: paragraphs, tables and tables of
		/// entries.
		/// </summary>
		static ElementType[] defaultElementTypes = new ElementType[] { ElementType.Paragraph, ElementType.Table, ElementType.TableOfEntries };

		/// <summary>
		/// Passing no types, as in new BlockCollection(parent), falls back to defaultElementTypes;
		/// any explicit list replaces them entirely.
		/// </summary>
		internal BlockCollection(Element parent, params ElementType[] supportedElementTypes)
			: base(parent, supportedElementTypes.Length == 0 ? defaultElementTypes : supportedElementTypes)
		{
		}

		internal override ContentRange InsertElement(Element element, ContentPosition targetPosition)
		{
			// Wrapping is done only for an empty collection; with at least one item the base class
			// decides where and how the element goes.
			if (this.Count > 0)
				return base.InsertElement(element, targetPosition);

			Block itemToAdd = null;

			if (element is Block)
				itemToAdd = (Block)element;
			else if (element is Inline)
			{
				if (element.Parent is Paragraph)
				{
					// The clone is taken while element.Parent still points at the source
					// paragraph; the element is only detached on the next line.
					itemToAdd = ((Paragraph)element.Parent).Clone(false);
					element.ParentCollection = null;
					((Paragraph)itemToAdd).Inlines.Add((Inline)element);
				}
				else
				{
					element.ParentCollection = null;
					// An inline with no paragraph parent gets a fresh paragraph built around it.
					itemToAdd = new Paragraph(element.Document, (Inline)element);
				}
			}
			else if (element is TableCell)
			{
				// A cell is wrapped with a clone of its row and table so the formatting is kept;
				// the table clone copies the column widths, so the source keeps its own columns.
				if (element.Parent is TableRow && ((TableRow)element.Parent).Parent != null)
				{
					var row = (TableRow)element.Parent;
					var table = row.Parent;
					var newTable = table.Clone(false);
					var newRow = row.Clone(false);
					newTable.Rows.Add(newRow);

					element.ParentCollection = null;
					newRow.Cells.Add((TableCell)element);
					itemToAdd = newTable;
				}
				else
				{
					element.ParentCollection = null;
					// A loose cell, or one whose row has no table, is wrapped in a newly built row
					// and table.
					itemToAdd = new Table(element.Document, new TableRow(element.Document, (TableCell)element));
				}
			}
			else if (element is TableRow)
			{
				if (element.Parent is Table)
				{
					var row = (TableRow)element;
					var table = (Table)element.Parent;
					// The element is itself the row here, so only the table is cloned and the
					// original row is moved into it.
					var newTable = table.Clone(false);

					element.ParentCollection = null;
					newTable.Rows.Add(row);

					itemToAdd = newTable;
				}
				else
				{
					element.ParentCollection = null;
					itemToAdd = new Table(element.Document, (TableRow)element);
				}
			}
			else
				return this.Parent.InsertElement(element, targetPosition);

			this.Add(itemToAdd);
			// The range returned is that of the original element, not of the wrapping paragraph or
			// table.
			return element.Content;
		}
	}
}
