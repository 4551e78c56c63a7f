/*
 * Holds an element's block children. When the collection is empty, an inserted inline, cell or row
 * is wrapped into a new paragraph or table, so the collection only ever gets blocks. Paragraph
 * revisions are added to the document's revision list on insert and removed from it on removal.
 * Item types not handled here are passed up to the parent.
 */
using PrivovanSoft.Document.Tables;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
	internal sealed class BlockCollection: ElementCollection<Block>
	{
		/// <summary>
		/// These types are used when the constructor gets an empty allowedTypes array.
		/// </summary>
		static ElementType[] DefaultAllowedTypes =
		{
			ElementType.Paragraph,
			ElementType.Table,
			ElementType.TableOfEntries,
			ElementType.BlockContentControl
		};
		internal BlockCollection(Element parent, params ElementType[] allowedTypes): base(parent, allowedTypes.Length == 0 ? DefaultAllowedTypes : allowedTypes)
		{

		}
		internal override ContentRange InsertElement(Element item, ContentPosition position)
		{
			// A collection that is not empty defers to the base insert. The wrapping below runs
			// only for the first element.
			if (Count > 0) return base.InsertElement(item, position);
			if (item is Block)
			{
				Add(item as Block);
				return item.Content;
			}
			if (item is Inline)
			{
				// An inline taken from a paragraph goes into a clone of that paragraph made
				// without its inlines, so the new paragraph keeps the old one's settings.
				// ParentCollection is cleared first so the inline can be added to the new
				// paragraph.
				if (item.Parent is Paragraph)
				{
					Paragraph paragraph = (item.Parent as Paragraph).Clone(copyInlines: false);
					item.ParentCollection = null;
					paragraph.Inlines.Add(item as Inline);
					Add(paragraph);

				}
				else
				{
					item.ParentCollection = null;
					Add(new Paragraph(item.Document, item as Inline));
				}

				return item.Content;
			}
			if (item is TableCell)
			{
				if (item.Parent is TableRow && (item.Parent as TableRow).Parent != null)
				{
					TableRow tableRow = (item.Parent as TableRow);
					Table initialTable= tableRow.Parent;
					Table copyTable = initialTable.Clone(copyRows: false);

					// The copy gets one column per original column, at the same preferred width,
					// and a row clone holding only this cell.
					foreach (var col in initialTable.Columns)
					{
						copyTable.Columns.Add(new TableColumn(col.PreferredWidth));
					}
					{
						var newTableRow = tableRow.Clone(copyCells: false);
						copyTable.Rows.Add(newTableRow);
						
						item.ParentCollection = null;
						newTableRow.Cells.Add(item as TableCell);
						Add(copyTable);
					}
				}
				else
				{
					item.ParentCollection = null;
					Add(new Tables.Table(item.Document, new Tables.TableRow(item.Document, item as TableCell)));
				}
				return item.Content;
			}
			
				// A row is handled like a cell: it goes into a row-less clone of its table with
				// matching columns, or into a new table if it has no table parent.
				if (item is TableRow)
				{
					if (item.Parent is PrivovanSoft.Document.Tables.Table)
					{
						Table initialTable = item.Parent as Table;
						Table copyTable = initialTable.Clone(copyRows: false);
						foreach (var col in initialTable.Columns)
						{
							copyTable.Columns.Add(new TableColumn(col.PreferredWidth));
						}
						item.ParentCollection = null;
						copyTable.Rows.Add(item as TableRow);
						Add(copyTable);
					}
					else
					{
						item.ParentCollection = null;
						Add(new Tables.Table(item.Document, item as TableRow));
					}
					return item.Content;
				}
			
			// Any other element type is handed to the parent element to place.
			return Parent.InsertElement(item, position);
		}
		protected override void RemoveItem(int index)
		{
			var item = this[index];
			if (item is Paragraph)
			{
				Paragraph paragraph = (Paragraph)item;
				// Removing a paragraph also drops its revision from the document's list and clears
				// it, mirroring InsertItem, which registers it.
				if (paragraph.Revision != null)
				{
					paragraph.Document.Revisions.Remove(paragraph.Revision);
					paragraph.Revision = null;
				}
			}
			base.RemoveItem(index);
		}
		protected override void InsertItem(int index, Element item)
		{
			if (item is Paragraph)
			{
				Paragraph paragraph = (Paragraph)item;
				if (paragraph.Revision != null)
				{
					paragraph.Document.Revisions.Add(paragraph.Revision);
				}
			}
			base.InsertItem(index, item);
		}
	}
}
