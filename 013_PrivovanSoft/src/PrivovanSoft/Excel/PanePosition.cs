/*
 * Pane corners numbered 0 to 3, starting with bottom-right.
 */
namespace PrivovanSoft.Excel
{
    internal enum PanePosition
    {
        BottomRight = 0,
        TopRight = 1,
        BottomLeft = 2,
        TopLeft = 3,
    }
}
