/*
 * Factory delegate that returns the table cell for a row and column index.
 */
namespace PrivovanSoft.Document.Tables
{
    internal delegate TableCell CreateTableCell(int rowIndex, int columnIndex);
}
