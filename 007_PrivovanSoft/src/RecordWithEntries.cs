using System.IO;

[Record(y = RecordType.EMR_POLYBEZIER16, b = true)]
internal sealed class RecordWithEntries : RecordBase5
{
    private BoundsRecord2 header;
    private uint count;
    private PointEntry[] entries;

    public RecordWithEntries()
    {
        SetHeader(new BoundsRecord2());
    }

    /// <summary>
    /// The bounding rectangle of the curves.
    /// </summary>
    public BoundsRecord2 GetHeader() => header;

    public void SetHeader(BoundsRecord2 value) => header = value;

    /// <summary>
    /// Number of points in the tuple array.
    /// </summary>
    public uint GetEntryCount() => count;

    public void SetEntryCount(uint value)
    {
        count = value;
    }

    /// <summary>
    /// This tuple array of x and y values represents the start points (indexes 0..2, 3..5, 6..8, and so on),
    /// control points (indexes 1..3, 4..6, 7..9, and so on), and endpoint (indexes 2..4, 5..7, 8..10, and so on)
    /// of each of the n Bezier curves.
    /// </summary>
    public PointEntry[] GetEntries()
    {
        return entries;
    }

    public void SetEntries(PointEntry[] value)
    {
        entries = value;
    }

    public override void ReadRecord(BinaryReader reader)
    {
        // The header is read before the count, matching the record layout: bounds, then count,
        // then points.
        GetHeader().ReadFrom(reader);
        uint entryCount = reader.ReadUInt32();

        // Each 16-bit point takes four bytes, so the count cannot exceed what the stream still holds.
        Stream stream = reader.BaseStream;
        // The check runs only on seekable streams; on other streams a count that is too large
        // surfaces later as a read failure. Example: 40 bytes left allows at most 10 points.
        if (stream.CanSeek && entryCount > (stream.Length - stream.Position) / 4)
            throw new EndOfStreamException();

        SetEntryCount(entryCount);
        // The array is sized from the validated count, so a corrupt count cannot force a huge
        // allocation on a seekable stream.
        SetEntries(new PointEntry[GetEntryCount()]);
        for (int i = 0; i < GetEntryCount(); i++)
        {
            GetEntries()[i] = new PointEntry();
            GetEntries()[i].ReadFrom(reader);
        }
    }
}
