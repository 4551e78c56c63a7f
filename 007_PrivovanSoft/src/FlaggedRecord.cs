/*
 * Base for binary records with a header. kind packs two fields: the low 4 bits and the high 12
 * bits. flags holds the RecordKind given to the constructor. Serialize writes kind, flags and the
 * body length from BuildBody ahead of that body.
 */
using System.IO;

internal abstract class FlaggedRecord : BinaryBlob {

    protected Binding2 owner;
    protected ushort flags;
    internal ushort kind;
    private FlaggedRecord parent;

    protected abstract byte[] BuildBody(ListGroup group);

    public FlaggedRecord() {
    }

    public FlaggedRecord(RecordKind recordKind) : base((ErrorRecord)null) {
        flags = (ushort)recordKind;
    }

    public FlaggedRecord(ErrorRecord error, RecordKind recordKind) : base(error) {
        flags = (ushort)recordKind;
    }

    public FlaggedRecord(ErrorRecord error, int offset, System.IO.BinaryReader reader, RecordKind recordKind, Binding2 binding) : base(error, offset, reader) {
        flags = (ushort)recordKind;
        owner = binding;
        // ReadHeader is virtual and runs here, so an override executes before the derived
        // constructor's body.
        ReadHeader(reader);
    }

    public FlaggedRecord(ErrorRecord error, System.IO.BinaryReader reader, RecordKind recordKind) : base(error, 0, reader) {
        flags = (ushort)recordKind;
        ReadHeader(reader);
    }

    public FlaggedRecord Parent() {
        return this.parent;
    }

    public void Parent(FlaggedRecord value) {
        this.parent = value;
    }

    public int GetLowBits() {
        return this.kind & 15;
    }

    public void SetLowBits(int value) {
        this.kind = DataConvert.ReplaceBits16(this.kind, (ushort)15, (ushort)value);
    }

    /// <summary>
    /// Example: kind 0x0123 gives low bits 3 and high bits 0x12, that is 18.
    /// </summary>
    public int GetHighBits() {
        return (this.kind & 65520) >> 4;
    }

    public void SetHighBits(int value) {
        // The shift is cast to ushort, so values above 4095 lose their top bits.
        this.kind = DataConvert.ReplaceBits16(this.kind, (ushort)65520, (ushort)(value << 4));
    }

    public virtual byte[] Serialize(ListGroup group) {
        BufferWriter DData = new BufferWriter();
        byte[] body = BuildBody(group);
        // Header layout: kind at offset 0, flags at 2, an Int32 body length at 4, then the body
        // from offset 8.
        DData.WriteUInt16(this.kind, 0);
        DData.WriteUInt16(this.flags, 2);
        DData.WriteInt32(body.Length, 4);
        DData.WriteBytesRange(body, 8, 0, body.Length);
        return DData.ToByteArray();
    }

    public virtual int ReadHeader(System.IO.BinaryReader reader) {
        return reader.ReadInt32();
    }
}
