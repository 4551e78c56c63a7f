/*
 * Parses a chunk body as two big-endian 32-bit integers followed by a zero-terminated byte name,
 * and ToString shows the name decoded as ASCII.
 */
using System;
using System.Text;

internal sealed class StringEntryRecord : FourCcChunk
{
    public int FirstValue;

    public int SecondValue;

    public byte[] Name;

    protected internal StringEntryRecord(int type, byte[] data, int offset, int length)
        : base(type, data, offset, length)
    {
        this.FirstValue = RecordHeader4.ReadBigEndianInt32(data, offset);
        offset += 4;
        this.SecondValue = RecordHeader4.ReadBigEndianInt32(data, offset);
        offset += 4;
        int num = 0;
        // The name runs up to the first zero byte, which must lie inside data. The terminator is
        // not copied, so an immediate zero gives a zero-length array.
        while (data[offset + num] != 0)
        {
            num++;
        }

        this.Name = new byte[num];
        Array.Copy(data, offset, this.Name, 0, num);
    }

    public override string ToString()
    {
        return EmbeddedStrings.GetString(-1352013737) + base.ToString() + EmbeddedStrings.GetString(-1352126178) + Encoding.ASCII.GetString(Name, 0, Name.Length) + EmbeddedStrings.GetString(-1352126185);
    }
}
