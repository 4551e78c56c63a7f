/*
 * Plain ordered list of table columns; only internal code can construct one.
 */
using System.Collections.ObjectModel;

namespace PrivovanSoft.Document.Tables
{
    internal sealed class TableColumnCollection : Collection<TableColumn>
    {
        internal TableColumnCollection()
        {
        }
    }
}
