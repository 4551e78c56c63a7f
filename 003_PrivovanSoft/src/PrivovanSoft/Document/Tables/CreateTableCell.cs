/*
 * Callback that supplies the table cell for a given row and column index.
 */
namespace PrivovanSoft.Document.Tables
{
    public delegate TableCell CreateTableCell(int rowIndex, int columnIndex);
}
