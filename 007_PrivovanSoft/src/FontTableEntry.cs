/*
 * Binary record with three signed 16-bit fields, an unsigned 16-bit kind, a RectangleRecord
 * payload and optional text. ReadFields and WriteFields handle the fields in the same order, so an
 * entry that was read writes back with the same layout. The text is decoded and encoded with the
 * encoding returned by EmfRecordFactory.GetWindows1252. Raw bytes are only appended on write;
 * ReadFields never fills them. AppendDescription writes a labelled text line for each field and
 * nests the payload's own description.
 */
using System.IO;
using System.Text;

internal sealed class FontTableEntry : BinaryRecord6
{
    private short code;

    private short sizeValue;

    private short lengthValue;

    private Wp kind;

    private RectangleRecord payload;

    private string textValue;

    private byte[] rawBytes;

    public FontTableEntry()
    {
    }

    public short Type()
    {
        return this.code;
    }

    public void SetCode(short value)
    {
        this.code = value;
    }

    public short Size()
    {
        return this.sizeValue;
    }

    public void SetSizeValue(short value)
    {
        this.sizeValue = value;
    }

    public short GetLengthValue()
    {
        return this.lengthValue;
    }

    public void SetLengthValue(short value)
    {
        this.lengthValue = value;
    }

    public Wp GetKind()
    {
        return this.kind;
    }

    public void SetKind(Wp value)
    {
        this.kind = value;
    }

    public RectangleRecord GetPayload()
    {
        return this.payload;
    }

    public void SetPayload(RectangleRecord value)
    {
        this.payload = value;
    }

    public string GetTextValue()
    {
        return this.textValue;
    }

    public void SetTextValue(string value)
    {
        this.textValue = value;
    }

    public byte[] GetRawBytes()
    {
        return this.rawBytes;
    }

    public void SetRawBytes(byte[] value)
    {
        this.rawBytes = value;
    }

    protected Encoding GetEncoding()
    {
        return EmfRecordFactory.GetWindows1252();
    }

    public override void ReadFields(BinaryReader reader)
    {
        this.SetCode(reader.ReadInt16());
        this.SetSizeValue(reader.ReadInt16());
        this.SetLengthValue(reader.ReadInt16());
        // The kind is read as an unsigned 16-bit value and cast through int, so values above 32767
        // keep their bits instead of turning negative.
        this.SetKind((Wp)(int)reader.ReadUInt16());
        this.SetPayload(new RectangleRecord());
        GetPayload().Read(reader);
        // A length of zero or less means no text follows; textValue then keeps what it held
        // before, which is null on a new entry.
        if (GetLengthValue() > 0)
        {
            byte[] bytes = reader.ReadBytes(GetLengthValue());
            this.SetTextValue(GetEncoding().GetString(bytes));
        }
    }

    public override void WriteFields(BinaryWriter writer)
    {
        int num = ((GetRawBytes() == null) ? 0 : GetRawBytes().Length);
        byte[] bytes = GetEncoding().GetBytes(GetTextValue() ?? string.Empty);
        // Size is a fixed 22 plus the encoded text and the raw bytes. For the text "Arial" (5
        // bytes) and no raw bytes it is 27. It is computed before base.WriteFields writes the
        // inherited fields.
        base.SetSize((uint)(22 + bytes.Length + num));
        base.WriteFields(writer);
        writer.Write(Type());
        writer.Write(Size());
        // A stored positive length is written as it is; otherwise the encoded text length is
        // written, for example 5 for "Arial".
        writer.Write((GetLengthValue() > 0) ? GetLengthValue() : ((short)bytes.Length));
        writer.Write((ushort)(int)GetKind());
        // The payload must have been set, by ReadFields or SetPayload, or this call fails on null.
        GetPayload().Write(writer);
        // Null text was turned into an empty array above, so it adds no bytes here.
        writer.Write(bytes);
        if (num > 0)
        {
            writer.Write(GetRawBytes());
        }
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        // Labels come from EmbeddedStrings by numeric key. The payload's own description goes
        // between the kind line and the text line.
        builder.AppendLine(EmbeddedStrings.GetString(-1351794205) + Type());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794663) + Size());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794673) + GetLengthValue());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794632) + GetKind());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794645));
        GetPayload().AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351794599) + GetTextValue());
    }
}
