/*
 * Outcome of a formatting step: done, done with a column or page break, continue, out of bounds,
 * or restart.
 */
namespace PrivovanSoft.Document.Pagination
{
    internal enum FormatResult {Done, DoneAndNewColumn, DoneAndNewPage, DoneAndContinue, OutOfBounds, NeedRestart }
}
