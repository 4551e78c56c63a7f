/*
 * Four border sides, then eight corner names, each corner named from both of its sides.
 */
namespace PrivovanSoft.Document.Pagination
{
    internal enum AroundBorders {Left, Top, Right, Bottom, LeftTop, TopLeft, TopRight, RightTop, RightBottom, BottomRight, BottomLeft, LeftBottom };
}
