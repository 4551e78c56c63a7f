/*
 * Lists the mirroring choices: none, horizontal, vertical, or both axes.
 */
namespace PrivovanSoft.Document.Drawing
{
    internal enum FlipOrientation
    {
        None,
        Horizontal,
        Vertical,
        Both
    }
}
