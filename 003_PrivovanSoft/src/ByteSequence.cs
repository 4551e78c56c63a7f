using System.Collections.Generic;

internal class ByteSequence
{
    internal static IEnumerable<byte> SplitBits(int value)
    {
        // Yields three values from shifts of 6, 3 and 0, each masked with 7.
        yield return (byte)((value >> 6) & 7);
        yield return (byte)((value >> 3) & 7);
        yield return (byte)(value & 7);
    }
}
