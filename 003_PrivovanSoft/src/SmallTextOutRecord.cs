/*
 * Parses a small text-out record from a binary stream. It reads five 32-bit unsigned fields, two
 * floats, an optional header and then the text. Option bit 0x100 decides whether the header is
 * present, and bit 0x200 decides how the text bytes are decoded. The constructor creates the
 * header object so ReadFields can read into it. If the header is skipped, that object stays as
 * constructed.
 */
using System.IO;
[EmfRecord(Type = EmfRecordType.EMR_SMALLTEXTOUT, Handled = true)]
internal sealed class SmallTextOutRecord : EmfRecordBase
{
    private uint wordCount;
    private uint byteSize;
    private uint charCount;
    private TextOptions options;
    private TextMode graphicsMode;
    private float horizontalScale;
    private float verticalScale;
    private RecordHeader reference;
    private string text;
    public SmallTextOutRecord()
    {
        Reference(new RecordHeader());
    }
    public uint WordCount()
    {
        return wordCount;
    }
    public void WordCount(uint value)
    {
        wordCount = value;
    }
    public uint ByteSize()
    {
        return byteSize;
    }
    public void ByteSize(uint value)
    {
        byteSize = value;
    }
    public uint CharCount()
    {
        return charCount;
    }
    public void CharCount(uint value)
    {
        charCount = value;
    }
    public TextOptions Options()
    {
        return options;
    }
    public void Options(TextOptions value)
    {
        options = value;
    }
    public TextMode GraphicsMode2()
    {
        return graphicsMode;
    }
    public void GraphicsMode2(TextMode value)
    {
        graphicsMode = value;
    }
    public float HorizontalScale()
    {
        return horizontalScale;
    }
    public void HorizontalScale(float value)
    {
        horizontalScale = value;
    }
    public float VerticalScale2()
    {
        return verticalScale;
    }
    public void VerticalScale2(float value)
    {
        verticalScale = value;
    }
    public RecordHeader Reference()
    {
        return reference;
    }
    public void Reference(RecordHeader value)
    {
        reference = value;
    }
    public string Text2()
    {
        return text;
    }
    public void Text2(string value)
    {
        text = value;
    }
    
    public override void ReadFields(BinaryReader reader)
    {
        // The five 32-bit fields and two floats take 28 bytes in total, read in this fixed order
        // before anything optional.
        WordCount(reader.ReadUInt32());
        ByteSize(reader.ReadUInt32());
        CharCount(reader.ReadUInt32());
        Options((TextOptions)(int)reader.ReadUInt32());
        GraphicsMode2((TextMode)(int)reader.ReadUInt32());
        HorizontalScale(reader.ReadSingle());
        VerticalScale2(reader.ReadSingle());
        // With 0x100 clear, the header is read before the text; with it set, no header bytes are
        // consumed. Example: options 0x300 skips the header and reads ASCII text, while options 0
        // reads the header and then UTF-16 text.
        if (((int)Options() & 0x100) == 0)
            Reference().Read(reader);
        // With the 8-bit option the text is decoded as ASCII, one byte per character, and bytes above 127
        // become replacement characters; otherwise it is read as UTF-16, two bytes per character.
        // A count past the end of the stream yields fewer bytes rather than an error.
        if (((int)Options() & 0x200) != 0)
            Text2(System.Text.Encoding.ASCII.GetString(reader.ReadBytes((int)CharCount())));
        else
            Text2(System.Text.Encoding.Unicode.GetString(reader.ReadBytes((int)CharCount() * 2)));
    }
}
