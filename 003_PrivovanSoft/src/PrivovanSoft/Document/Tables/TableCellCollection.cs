/*
 * Inserts elements into a table's cell collection and creates a cell when the collection is empty,
 * so the inserted content has a cell to go into.
 */
namespace PrivovanSoft.Document.Tables
{
    internal sealed class TableCellCollection : ElementCollection<TableCell>
    {
        internal TableCellCollection(
            Element owner)
            : base(owner, new ElementType[1]
            {
            ElementType.TableCell
            })
        { }

        internal override ContentRange InsertElement(Element where, ContentPosition pos)
        {
            if (Count > 0)
                return base.InsertElement(where, pos);

            // Example: inserting a Run into an empty collection adds a new TableCell from the
            // run's document and inserts the run at that cell's content start; pos is not used on
            // this path.
            TableCell TableCell = where as TableCell;

            if (TableCell != null)
            {
                where.ParentCollection = null;
                Add(TableCell);
                return where.Content;
            }
            if (where is Inline || where is Block || where is TableRow)
            {
                Add(TableCell = new TableCell(where.Document));
                return TableCell.InsertElement(where, TableCell.Content.Start);
            }

            // Any other element type is handed to the parent of this collection.
            return Parent.InsertElement(where, pos);

        }
    }
}
