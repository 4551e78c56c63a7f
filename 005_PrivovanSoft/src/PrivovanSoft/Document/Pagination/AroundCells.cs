/*
 * Eight neighbouring positions of a cell, listed clockwise from the top-left.
 */
namespace PrivovanSoft.Document.Pagination
{
    internal enum AroundCells {TopLeft, Top, TopRight, Right, BottomRight, Bottom, BottomLeft, Left };
}
