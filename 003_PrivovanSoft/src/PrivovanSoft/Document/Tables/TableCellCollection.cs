namespace PrivovanSoft.Document.Tables
{
    public sealed class TableCellCollection : ElementCollection<TableCell>
    {
        internal TableCellCollection(
            Element owner)
            : base(owner, new ElementType[1]
            {
            ElementType.TableCell
            })
        { }

        /// <summary>
        /// A non-empty collection uses the base behavior. The rules below apply only while the
        /// collection has no cells.
        /// </summary>
        internal override ContentRange InsertContentRange(Element where, ContentPosition pos)
        {
            if (Count > 0)
                return base.InsertContentRange(where, pos);

            TableCell TableCell = where as TableCell;

            // An existing cell is detached from its current collection before being added, so it
            // never sits in two collections.
            if (TableCell != null)
            {
                where.Z((ElementCollection)null);
                Add(TableCell);
                return where.Content;
            }
            // Inlines, blocks and rows are wrapped in a new cell and inserted at the start of its
            // content.
            if (where is Inline || where is Block || where is TableRow)
            {
                Add(TableCell = new TableCell(where.Document));
                return TableCell.r7sup7ne4lbjhl7y9w84td3haqbahxxjFgZ(where, TableCell.Content.Start);
            }

            // Any other element type is handed to Z() of this collection.
            return this.Z().r7sup7ne4lbjhl7y9w84td3haqbahxxjFgZ(where, pos);

        }
    }
}
