/*
 * Holds a rectangle as four unsigned 32-bit edges plus a nested header record, and fills them from
 * a binary stream. ReadFrom reads left, top, right and bottom, then hands the reader to the
 * header. The constructor creates that header, so ReadFrom can call it directly.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using System.IO;

[FieldSize(C = 32)]
internal sealed class BoundsRecord : BinaryRecordBase
{
    private uint mLeft;
    private uint mTop;
    private uint mRight;
    private uint mBottom;
    private RecordHeader mTransform;

    public BoundsRecord() : base()
    {
        this.Transform(new RecordHeader());
    }

    public uint Left()
    {
        return this.mLeft;
    }

    public void Left(uint a)
    {
        this.mLeft = a;
    }

    public uint Top()
    {
        return this.mTop;
    }

    public void Top(uint a)
    {
        this.mTop = a;
    }

    public uint Right()
    {
        return this.mRight;
    }

    public void Right(uint a)
    {
        this.mRight = a;
    }

    public uint Bottom()
    {
        return this.mBottom;
    }

    public void Bottom(uint a)
    {
        this.mBottom = a;
    }

    public RecordHeader Transform()
    {
        return this.mTransform;
    }

    public void Transform(RecordHeader a)
    {
        this.mTransform = a;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        this.Left(reader.ReadUInt32());
        this.Top(reader.ReadUInt32());
        this.Right(reader.ReadUInt32());
        this.Bottom(reader.ReadUInt32());
        // Relies on the header made in the constructor: if Transform(a) has stored null, this call
        // throws.
        Transform().ReadFrom(reader);
    }
}
