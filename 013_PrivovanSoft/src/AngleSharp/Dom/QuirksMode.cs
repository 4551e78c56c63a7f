/*
 * Byte-sized document quirks level; only On carries a description, BackCompat.
 */
namespace AngleSharp.Dom
{
    internal enum QuirksMode : byte
    {
        Off = 0,
        Limited = 1,
        [DomDescription("BackCompat")]
        On = 2,
    }
}
