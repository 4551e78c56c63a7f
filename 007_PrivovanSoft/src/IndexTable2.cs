/*
 * Parses a chunk body made of three big-endian 32-bit header fields followed by entryCount
 * big-endian 16-bit entries, and can dump them as multi-line text.
 */
using System;
using System.Text;

internal sealed class IndexTable2 : FourCcChunk
{
    public int format;

    public int offset;

    public int entryCount;

    public int[] entries;

    private static readonly string lineBreak = Environment.NewLine;

    protected internal IndexTable2(int tag, byte[] data, int start, int length)
        : base(tag, data, start, start + 8)
    {
        format = RecordHeader4.ReadBigEndianInt32(data, start);
        offset = RecordHeader4.ReadBigEndianInt32(data, start + 4);
        entryCount = RecordHeader4.ReadBigEndianInt32(data, start + 8);
        // Each entry takes two bytes after the 12-byte header, so with 100 bytes from start the
        // limit is (100 - 12) / 2 = 44. Math.Max keeps the limit at zero when the buffer is
        // shorter than the header.
        if (entryCount < 0 || entryCount > Math.Max(0, data.Length - start - 12) / 2)
        {
            throw new ArgumentOutOfRangeException(nameof(data));
        }
        entries = new int[entryCount];
        for (int i = 0; i < entryCount; i++)
        {
            // The mask makes every entry unsigned in 0 to 65535, so bytes FF FE give 65534.
            entries[i] = RecordHeader4.ReadBigEndianInt16(data, start + 12 + i * 2) & 65535;
        }
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(EmbeddedStrings.GetString(-1352013737)).Append(base.ToString()).Append(lineBreak);
        stringBuilder.Append(EmbeddedStrings.GetString(-1352124446) + Convert.ToString(entryCount) + lineBreak);
        stringBuilder.Append(EmbeddedStrings.GetString(-1352124913) + Convert.ToString(entries.Length) + lineBreak);
        // Writes one hex line per entry, and a closing bracket ends the dump.
        for (int i = 0; i < entryCount; i++)
        {
            stringBuilder.Append(RecordHeader4.ToHex32(entries[i]) + lineBreak);
        }
        return stringBuilder.Append(']').ToString();
    }

    public static double GetCodeName(int value)
    {
        return ArrayShape.GetCodeName(value);
    }

    public static short ToShort(int value)
    {
        return ArrayShape.FromUnitRange(value);
    }

    public static double GetTypeName(int value)
    {
        return ArrayShape.GetTypeName(value);
    }

    public int GetEntry(int index)
    {
        return entries[index];
    }
}
