using System;

internal sealed class FixedPayload : FieldBase
{
    private ushort extraWord;
    private ushort firstWord;
    private byte[] rawBytes;

    /// <summary>
    /// The base size is 5, but type 25 reports 4 instead.
    /// </summary>
    public FixedPayload(FieldKind2 kind)
        : base(kind, 5, FieldFlags.Standard)
    {
    }

    public ushort GetExtraWord() => this.extraWord;

    public override void Parse(byte[] data, int offset)
    {
        // Type 25 keeps three raw bytes. Other types read two 16-bit words at offset and offset +
        // 2, in machine byte order.
        if (this.GetFieldType() == 25)
        {
            this.rawBytes = new byte[3] { data[offset], data[offset + 1], data[offset + 2] };
        }
        else
        {
            this.firstWord = BitConverter.ToUInt16(data, offset);
            this.extraWord = BitConverter.ToUInt16(data, offset + 2);
        }
    }

    public override byte[] ToBytes()
    {
        byte[] bytes = base.ToBytes();
        // Bytes 1 onward are overwritten, and byte 0 keeps what base.ToBytes put there. For
        // example, on a little-endian machine a firstWord of 0x1234 lands as 34 12 at bytes 1 and
        // 2.
        if (this.rawBytes != null)
            this.rawBytes.CopyTo((Array)bytes, 1);
        else
        {
            BitConverter.GetBytes(this.firstWord).CopyTo((Array)bytes, 1);
            BitConverter.GetBytes(this.GetExtraWord()).CopyTo((Array)bytes, 3);
        }
        return bytes;
    }

    public override int GetSize() => this.GetFieldType() == 25 ? 4 : 5;

    public override string ToString() => this.GetFieldType() != 25 || this.rawBytes == null || this.rawBytes.Length <= 0 || this.rawBytes[0] != (byte)16 ? base.ToString() : EmbeddedStrings.GetString(-1351911630);
}
