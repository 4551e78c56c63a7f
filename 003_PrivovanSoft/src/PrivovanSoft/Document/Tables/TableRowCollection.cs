namespace PrivovanSoft.Document.Tables
{
    public sealed class TableRowCollection : ElementCollection<TableRow>
    {
        internal TableRowCollection(
            Element owner)
            : base(owner, new ElementType[1]
            {
            ElementType.TableRow
            })
        { }

        /// <summary>
        /// A non-empty collection uses the base behavior. The rules below apply only while the
        /// collection has no rows.
        /// </summary>
        internal override ContentRange InsertContentRange(Element where, ContentPosition pos)
        {
            if (Count > 0)
                return base.InsertContentRange(where, pos);

            TableRow TableRow = where as TableRow;

            // An existing row is detached from its current collection before being added, so it
            // never sits in two collections.
            if (TableRow != null)
            {
                where.Z((ElementCollection)null);
                Add(TableRow);
                return where.Content;
            }
            // Inlines, blocks and cells are wrapped in a new row and inserted at the start of its
            // content.
            if (where is Inline || where is Block || where is TableCell)
            {
                Add(TableRow = new TableRow(where.Document));
                return TableRow.r7sup7ne4lbjhl7y9w84td3haqbahxxjFgZ(where, TableRow.Content.Start);
            }

            // Any other element type is handed to Z() of this collection.
            return this.Z().r7sup7ne4lbjhl7y9w84td3haqbahxxjFgZ(where, pos);

        }
    }
}
