/*
 * The four corners, listed clockwise from the top-left.
 */
namespace PrivovanSoft.Document.Pagination
{
    internal enum CrossLine {TopLeft, TopRight, BottomRight, BottomLeft };
}
