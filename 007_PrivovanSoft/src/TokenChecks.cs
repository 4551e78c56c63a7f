/*
 * Area-style token holding two row indices as ushort and two column indices as byte, each with a
 * flag bit that is set when its text had no CellReference.AbsoluteMarker. GetSize writes a
 * nine-byte form whose last eight bytes LoadBytes reads back; text comes in through LoadArguments
 * and the regular expression and goes out through ToString. flagsA holds the flags of firstValue
 * and thirdValue, flagsB those of secondValue and fourthValue, and ToString pairs the values the
 * same way into two corners.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

internal class TokenChecks : FieldBase
{
    protected TokenChecks(FieldKind2 kind, int size)
        : base(kind, size, FieldFlags.ExcludeCommand) {}

    /// <summary>
    /// Size 9 is one leading byte plus the eight payload bytes GetSize fills from index 1.
    /// </summary>
    public TokenChecks(FieldKind2 kind)
        : base(kind, 9, FieldFlags.ExcludeCommand)
    {
    }

    public ushort GetOwner() => firstValue;

    /// <summary>
    /// Bit 128 of flagsA, set when the parsed text lacked the absolute marker.
    /// </summary>
    public bool IsFirstNegative() => DataConvert.HasAnyFlag16(this.flagsA, 128);

    public void SetFirstNegative(bool value)
    {
        this.flagsA = DataConvert.SetFlag8(this.flagsA, 128, value);
    }

    public ushort SecondValue() => secondValue;

    public bool IsSecondNegative() => DataConvert.HasAnyFlag16(this.flagsB, 128);

    public void SetSecondNegative(bool value)
    {
        this.flagsB = DataConvert.SetFlag8(this.flagsB, 128, value);
    }

    public byte ThirdValue() => thirdValue;

    public bool IsThirdNegative() => DataConvert.HasAnyFlag16(this.flagsA, 64);

    public void SetThirdNegative(bool value)
    {
        this.flagsA = DataConvert.SetFlag8(this.flagsA, 64, value);
    }

    public byte FourthValue() => this.fourthValue;

    public bool IsFourthNegative() => DataConvert.HasAnyFlag16(this.flagsB, 64);

    public void SetFourthNegative(bool value)
    {
        this.flagsB = DataConvert.SetFlag8(this.flagsB, 64, value);
    }

    /// <summary>
    /// Only the low byte of the code is compared, so 0x0125 is checked as 0x25.
    /// </summary>
    public static bool IsAreaCode(ushort code) =>
        (FieldKind2)(byte)code switch
        {
            FieldKind2.Area1 or FieldKind2.Area2 or FieldKind2.Area3 => true,
            _                                                       => false
        };

    public override void LoadArguments(object[] arguments)
    {
        // A non-string argument becomes null, and Regex.Match throws ArgumentNullException on
        // null.
        this.ParseParts(arguments[0] as string);
    }

    /// <summary>
    /// Payload from offset: 16-bit values at 0 and 2, then third value, flagsA, fourth value and
    /// flagsB at 4 to 7; BitConverter uses the platform byte order.
    /// </summary>
    public override void LoadBytes(byte[] data, int offset)
    {
        this.firstValue = BitConverter.ToUInt16(data, offset);
        this.secondValue = BitConverter.ToUInt16(data, offset + 2);
        this.thirdValue = data[offset + 4];
        this.flagsA = data[offset + 5];
        this.fourthValue = data[offset + 6];
        this.flagsB = data[offset + 7];
    }

    public override byte[] GetSize()
    {
        // Byte 0 stays as the base class set it; indexes 1 to 8 follow the order LoadBytes reads.
        var bytes = base.GetSize();
        BitConverter.GetBytes(this.GetOwner()).CopyTo(bytes, 1);
        BitConverter.GetBytes(this.secondValue).CopyTo(bytes, 3);
        bytes[5] = this.ThirdValue();
        bytes[6] = this.flagsA;
        bytes[7] = this.fourthValue;
        bytes[8] = this.flagsB;

        return bytes;
    }

    public override string ToString()
    {
        // A clear flag adds the absolute marker; the result is column three, row one, the embedded
        // separator, column four, row two.
        var x     = this.IsFirstNegative() ? RowCollection.FormatIndex(this.GetOwner()) : CellReference.AbsoluteMarker + RowCollection.FormatIndex(this.GetOwner());
        var y     = this.IsSecondNegative() ? RowCollection.FormatIndex(this.SecondValue()) : CellReference.AbsoluteMarker + RowCollection.FormatIndex(this.SecondValue());
        var dim1  = this.IsThirdNegative() ? ColumnCollection.IndexToColumnName(this.ThirdValue()) : CellReference.AbsoluteMarker + ColumnCollection.IndexToColumnName(this.ThirdValue());
        var dim2  = this.IsFourthNegative() ? ColumnCollection.IndexToColumnName(this.FourthValue()) : CellReference.AbsoluteMarker + ColumnCollection.IndexToColumnName(this.FourthValue());
        var type  = dim1 + x + EmbeddedStrings.GetString(-1352013753) + dim2 + y;
        return type;
    }

    protected void SetParts(string first, string second, string third, string fourth)
    {
        this.SetFirstFrom(first);
        this.SetSecondFrom(second);
        this.SetThirdFrom(third);
        this.SetFourthFrom(fourth);
    }

    public static readonly Regex PartsPattern = 
        new(EmbeddedStrings.GetString(-1351972574), RegexOptions.Compiled);

    private void ParseParts(string text)
    {
        var match = TokenChecks.PartsPattern.Match(text);
        // Group values are empty when the match fails, and an empty part throws
        // IndexOutOfRangeException at text[0] in the setters.
        var dimension2 = match.Groups[EmbeddedStrings.GetString(-1351971103)].Value;
        var dimension1 = match.Groups[EmbeddedStrings.GetString(-1351972589)].Value;
        var y = match.Groups[EmbeddedStrings.GetString(-1351972552)].Value;
        var format = match.Groups[EmbeddedStrings.GetString(-1351972602)].Value;

        // dimension1 goes to the first row, y to the second row, dimension2 to the third value and
        // format to the fourth.
        this.SetParts(dimension1, y, dimension2, format);
    }

    /// <summary>
    /// Strips one leading marker and records its absence in the flag before parsing the rest; the
    /// other three setters work the same way.
    /// </summary>
    private void SetFirstFrom(string text)
    {
        if (text[0] == CellReference.AbsoluteMarker)
        {
            this.SetFirstNegative(false);
            text = text.Substring(1);
        }
        else
        {
            this.SetFirstNegative(true);
        }

        // In an unchecked context the cast keeps only the low 16 bits of the parsed index.
        this.firstValue = (ushort)RowCollection.ParseIndex(text);
    }

    private void SetSecondFrom(string text)
    {
        if (text[0] == CellReference.AbsoluteMarker)
        {
            this.SetSecondNegative(false);
            text = text.Substring(1);
        }
        else
        {
            this.SetSecondNegative(true);
        }

        this.secondValue = (ushort)RowCollection.ParseIndex(text);
    }

    private void SetThirdFrom(string text)
    {
        if (text[0] == CellReference.AbsoluteMarker)
        {
            this.SetThirdNegative(false);
            text = text.Substring(1);
        }
        else
        {
            this.SetThirdNegative(true);
        }

        // Column indexes above 255 lose their high bits in the byte cast; in an unchecked context
        // 256 becomes 0.
        this.thirdValue = (byte)ColumnCollection.ColumnNameToIndex(text);
    }

    private void SetFourthFrom(string text)
    {
        if (text[0] == CellReference.AbsoluteMarker)
        {
            this.SetFourthNegative(false);
            text = text.Substring(1);
        }
        else
        {
            this.SetFourthNegative(true);
        }

        this.fourthValue = (byte)ColumnCollection.ColumnNameToIndex(text);
    }

    /// <summary>
    /// First row index, also returned by GetOwner.
    /// </summary>
    protected ushort firstValue;

    protected ushort secondValue;

    protected byte thirdValue;

    protected byte fourthValue;

    protected byte flagsA;

    protected byte flagsB;
}
