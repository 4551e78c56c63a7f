/*
 * Inserts elements into a table's row collection and wraps content in a new row while the
 * collection is still empty.
 */
namespace PrivovanSoft.Document.Tables
{
    internal sealed class TableRowCollection : ElementCollection<TableRow>
    {
        internal TableRowCollection(
            Element owner)
            : base(owner, new ElementType[1]
            {
            ElementType.TableRow
            })
        { }

        internal override ContentRange InsertElement(Element where, ContentPosition pos)
        {
            // Once rows exist, the base insertion handles the request at pos.
            if (Count > 0)
                return base.InsertElement(where, pos);

            TableRow TableRow = where as TableRow;

            if (TableRow != null)
            {
                where.ParentCollection = null;
                Add(TableRow);
                return where.Content;
            }
            // A TableCell, inline or block goes into a fresh TableRow from the element's document,
            // at the row's content start; pos is not used on this path.
            if (where is Inline || where is Block || where is TableCell)
            {
                Add(TableRow = new TableRow(where.Document));
                return TableRow.InsertElement(where, TableRow.Content.Start);
            }

            // Any other element type is handed to the parent of this collection.
            return Parent.InsertElement(where, pos);

        }
    }
}
