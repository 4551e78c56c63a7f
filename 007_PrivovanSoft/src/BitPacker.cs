/*
 * Yields a byte's bits 6–7, then 3–5, then 0–2 as three values, so 255 gives 3, 7, 7.
 */
using System.Collections.Generic;

internal class BitPacker
{
    internal static IEnumerable<byte> ByteSequence(byte value)
    {
        yield return (byte)((value >> 6) & 7);
        yield return (byte)((value >> 3) & 7);
        yield return (byte)(value & 7);
    }
}
