/*
 * Reads and writes a record that carries one 16-bit text-alignment value, which Type returns and
 * TextAlign sets. ReadFields reads the value and skips any further record bytes; WriteFields sets
 * size 4, lets the base write first, and then appends the value.
 */
using System;
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_SETTEXTALIGN)]
internal sealed class SetTextAlignRecord2 : BinaryRecord6
{
    public SetTextAlignRecord2()
    {
    }

    //// =============================================== MEMBERS

    private TextAlignment _myText_valign;

    //// ============================================== PROPERTIES
    public TextAlignment Type()
    {
        return _myText_valign;
    }

    public void TextAlign(TextAlignment value)
    {
        _myText_valign = value;
    }

    //// ================================================ METHODS


    public override void ReadFields(BinaryReader inputStream)
    {
        TextAlign((TextAlignment)inputStream.ReadUInt16()); // uint16
        if (Size() > 8u)
        {
            // A Size above 8 means extra bytes follow; for example, Size 12 seeks past 4.
            inputStream.BaseStream.Seek((long)(Size() - 8u), SeekOrigin.Current);
        }
    }


    public override void WriteFields(BinaryWriter outStream)
    {
        // The size is set before base.WriteFields runs.
        base.SetSize(4u);

        base.WriteFields(outStream);

        outStream.Write((UInt16)Type()); // WORD
    }


    protected override void AppendDescription(StringBuilder report)
    {
        base.AppendDescription(report);
        // The value is shown both as a number and as its enum name.
        report.AppendFormat(EmbeddedStrings.GetString(-1351791131), (UInt16)Type(), Type().ToString()).AppendLine();
    }
}
