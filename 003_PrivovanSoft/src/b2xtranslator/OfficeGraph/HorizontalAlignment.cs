/*
 * Horizontal alignments with explicit values; the numbers jump from 4 to 7.
 */
namespace b2xtranslator.OfficeGraph
{
    internal enum HorizontalAlignment
    {
        Left = 1,
        Center = 2,
        Right = 3,
        Justify = 4,
        Distributed = 7
    }
}
