/*
 * Holds compression settings, an index and a timestamp; Format joins primary, secondary and
 * timestamp with embedded separators, leaves Index out, and writes the timestamp
 * culture-invariantly.
 */
using System;
using System.Globalization;

internal sealed class Descriptor2
{
    public CompressionOptions Primary;
    public CompressionType Secondary;
    public int Index;
    public ulong Timestamp;

    public string Format()
    {
        return Primary.ToString() + EmbeddedStrings.GetString(-1352013694) +
            Secondary.ToString() + EmbeddedStrings.GetString(-1352011435) +
            Timestamp.ToString((IFormatProvider)CultureInfo.InvariantCulture);
    }

    public static int SelectLength(bool large)
    {
        return large ? 20 : 12;
    }
}
