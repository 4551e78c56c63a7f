/*
 * A binary blob built on the packet definition that is looked up by an embedded name. The
 * three-argument constructor clears the bytes and stores an id, a length and a record.
 * ThrowIfMissing packs these into values: the id as a ushort, then record.brl plus the length as a
 * uint, paired with the length as a ushort. With no bytes, Description reports 10.
 */
using System.Text;
using System.IO;

internal sealed class SegmentRecord : BinaryBlob
{
    private static ErrorRecord Definition = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351982905));

    int segmentId;
    int length;
    BiffRecord record;

    public SegmentRecord(int id, BinaryReader reader, BiffRecord record, Binding2 binding) :
        base(SegmentRecord.Definition, id, reader)
    {
    }

    public SegmentRecord(int segmentId, int length, BiffRecord record)
        : base(SegmentRecord.Definition)
    {
        SetBytes(null);
        this.segmentId = segmentId;
        this.length = length;
        this.record = record;
    }

    protected override int MatchArguments(object[] values, object[] arguments, int size)
    {
        // For example, size 18 gives (18 - 2) / 8 = 2; integer division drops any remainder.
        return (size - 2) / 8;
    }

    protected override int Description()
    {
        return (Bytes() == null ? 10 : Bytes().Length);
    }

    protected override void ThrowIfMissing()
    {
        UpdateValues(new object[] { (ushort)segmentId, new object[] { (uint)(record.brl + length), (ushort)length } });
    }
}
