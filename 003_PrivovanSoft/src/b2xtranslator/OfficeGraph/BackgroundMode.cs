/*
 * Background modes whose explicit numeric values start at one, not zero.
 */
namespace b2xtranslator.OfficeGraph
{
    internal enum BackgroundMode
    {
        Transparent = 1,
        Opaque = 2
    }
}
