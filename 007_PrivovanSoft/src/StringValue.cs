/*
 * Represents a string value as raw bytes plus a format kind, Literal or Hex, with equality and a
 * lazily cached hash over both. The factories build PlainString instances and set their kind.
 * ToString and Decode turn the bytes back into text, and ToDateTimeOffset parses that text as a
 * fixed-width timestamp. WriteTo serializes the bytes either as hex or as a parenthesized literal
 * with escapes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal abstract class StringValue : ReferenceBase, IEnumerable<byte>
{
    /// <summary>
    /// Built in the static constructor through FromString(string.Empty), which marks it Literal.
    /// </summary>
    internal static readonly StringValue Empty;

    private byte[] data;

    private StringFormat kind;

    private int? hashCode;

    protected StringValue()
    {
    }

    static StringValue()
    {
        Empty = StringValue.FromString(string.Empty);
    }

    public sealed override ValueKind CanMerge()
    {
        return ValueKind.String;
    }

    public byte this[int index] {
        get {
            return data[index];
        }
    }

    public StringFormat GetKind()
    {
        return kind;
    }

    internal void SetKind(StringFormat format)
    {
        kind = format;
    }

    public int GetLength()
    {
        return data.Length;
    }

    /// <summary>
    /// Both the kind and every byte must match, so the same bytes stored as Hex and as Literal
    /// compare unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is StringValue))
        {
            return false;
        }
        if ((object)this == obj)
        {
            return true;
        }
        StringValue other = (StringValue)obj;
        return GetKind() == other.GetKind() && data.SequenceEqual<byte>(other.data);
    }

    public override int GetHashCode()
    {
        if (!hashCode.HasValue)
        {
            // Seeded with the kind's hash and folded with each byte in order; empty data leaves
            // only the seed. The result is computed on the first call and reused.
            hashCode = new int?(data.Aggregate(GetKind().GetHashCode(), (int hash, byte value) => HashCombiner.Combine(new int[]
            {
                hash,
                (int)value
            })));
        }
        return hashCode.Value;
    }

    public sealed override string ToString()
    {
        return StringValue.DecodeBytes(data);
    }

    internal byte[] GetBytes()
    {
        return data;
    }

    /// <summary>
    /// A leading 254, 255 byte pair selects CMapType.t() for the whole array, prefix included.
    /// Otherwise CMapType.C() is tried and kept only when it gives one char per byte; any other
    /// length falls back to CMapType.u().
    /// </summary>
    internal static string DecodeBytes(byte[] bytes)
    {
        string result;
        if (bytes.Length > 1 && bytes[0] == 254 && bytes[1] == 255)
        {
            result = EncodingExtensions.GetString(CMapType.t(), bytes);
        }
        else
        {
            string text = EncodingExtensions.GetString(CMapType.C(), bytes);
            result = ((text.Length == bytes.Length) ? text : EncodingExtensions.GetString(CMapType.u(), bytes));
        }
        return result;
    }

    /// <summary>
    /// Reads fixed-width digits: four for the year, then an optional two each for month, day, hour,
    /// minute and second at offsets 4, 6, 8, 10 and 12. These default to month 1, day 1 and a time
    /// of zero. Any failure, including text shorter than four characters, is caught and gives null.
    /// </summary>
    internal DateTimeOffset? ToDateTimeOffset()
    {
        DateTimeOffset? result;
        try
        {
            string text = ToString();
            if (text.StartsWith(EmbeddedStrings.GetString(-1351775197)))
            {
                text = text.Substring(2);
            }
            int num = 1;
            int num2 = 1;
            int num3 = 0;
            int num4 = 0;
            int num5 = 0;
            int num6 = 0;
            int num7 = 0;
            char c = '\0';
            int num8 = int.Parse(text.Substring(0, 4));
            if (text.Length >= 6)
            {
                num = int.Parse(text.Substring(4, 2));
                if (text.Length >= 8)
                {
                    num2 = int.Parse(text.Substring(6, 2));
                    if (text.Length >= 10)
                    {
                        num3 = int.Parse(text.Substring(8, 2));
                        if (text.Length >= 12)
                        {
                            num4 = int.Parse(text.Substring(10, 2));
                            if (text.Length >= 14)
                            {
                                num5 = int.Parse(text.Substring(12, 2));
                            }
                        }
                    }
                }
            }
            DateTime d = new DateTime(num8, num, num2, num3, num4, num5);
            // With no zone part the DateTime kind is unspecified, so DateTimeOffset treats it as
            // local time.
            if (text.Length <= 14)
            {
                result = new DateTimeOffset?(d);
            }
            else if ((c = text[14]) == 'Z')
            {
                // ToLocalTime treats the unspecified value as UTC and moves it into local time.
                result = new DateTimeOffset?(d.ToLocalTime());
            }
            else
            {
                // Offset hours come from indexes 15-16 and minutes from 18-19, skipping the
                // separator at 17. A suffix of -05'30 gives 5:30, which is added to reach UTC; any
                // sign other than '-' subtracts it.
                if (text.Length >= 17)
                {
                    num6 = int.Parse(text.Substring(15, 2));
                    if (text.Length >= 20)
                    {
                        num7 = int.Parse(text.Substring(18, 2));
                    }
                }
                TimeSpan ts = new TimeSpan(num6, num7, 0);
                if (c == '-')
                {
                    d += ts;
                }
                else
                {
                    d -= ts;
                }
                result = new DateTimeOffset?(new DateTimeOffset(DateTime.SpecifyKind(d, DateTimeKind.Utc)));
            }
        }
        catch
        {
            result = null;
        }
        return result;
    }

    public string Decode(ICodec codec)
    {
        return EncodingExtensions.GetString(codec, data);
    }

    IEnumerator<byte> IEnumerable<byte>.GetEnumerator()
    {
        return ((IEnumerable<byte>)data).GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return data.GetEnumerator();
    }

    internal override void WriteTo(BitPacker writer)
    {
        byte[] array = data;
        PdfSecurity security = writer.GetPage() as PdfSecurity;
        // When the bytes are encrypted, all escaping below runs over the encrypted bytes.
        if (security != null && (security.GetFlags() & PdfImageFormat.EncryptStrings) == PdfImageFormat.EncryptStrings)
        {
            array = writer.GetPage().Encrypt(array);
        }
        if (GetKind() == StringFormat.Hex)
        {
            writer.WriteByte(60);
            foreach (byte b in array)
            {
                writer.WriteHexByte((int)b);
            }
            writer.WriteByte(62);
            return;
        }
        // Inside the literal, num counts unescaped '(' bytes whose closing ')' is still to come.
        writer.WriteByte(40);
        int num = 0;
        for (int i = 0; i < array.Length; i++)
        {
            byte b = array[i];
            switch (b)
            {
                // Backspace, tab, line feed, form feed and carriage return become a backslash
                // followed by b, t, n, f or r; byte 11 breaks out and is written raw.
                case 8:
                    writer.WriteByte(92);
                    writer.WriteByte(98);
                    continue;
                case 9:
                    writer.WriteByte(92);
                    writer.WriteByte(116);
                    continue;
                case 10:
                    writer.WriteByte(92);
                    writer.WriteByte(110);
                    continue;
                case 11:
                    break;
                case 12:
                    writer.WriteByte(92);
                    writer.WriteByte(102);
                    continue;
                case 13:
                    writer.WriteByte(92);
                    writer.WriteByte(114);
                    continue;
                default:
                    switch (b)
                    {
                        case 40:
                            {
                                // Scans ahead while counting depth. If the bytes end before this
                                // '(' closes, it is escaped; otherwise it stays bare and num rises
                                // so its ')' stays bare too. In a(b the '(' becomes \(, while in
                                // (b) both stay bare.
                                int num2 = 1;
                                int num3 = i;
                                while (++num3 < array.Length && num2 > 0)
                                {
                                    if (array[num3] == 40)
                                    {
                                        num2++;
                                    }
                                    else if (array[num3] == 41)
                                    {
                                        num2--;
                                    }
                                }
                                if (num2 > 0)
                                {
                                    writer.WriteByte(92);
                                }
                                else
                                {
                                    num++;
                                }
                                writer.WriteByte(40);
                                continue;
                            }
                        case 41:
                            // A ')' with no pending bare '(' is escaped, so it cannot close the
                            // literal early.
                            if (num <= 0)
                            {
                                writer.WriteByte(92);
                            }
                            else
                            {
                                num--;
                            }
                            writer.WriteByte(41);
                            continue;
                        case 92:
                            writer.WriteByte(92);
                            writer.WriteByte(92);
                            continue;
                    }
                    break;
            }
            writer.WriteByte((int)b);
        }
        writer.WriteByte(41);
    }

    internal static StringValue FromBytes(byte[] bytes, StringFormat format)
    {
        // The input is cloned so the caller's later changes do not reach this value.
        StringValue.PlainString value = new StringValue.PlainString
        {
            data = (byte[])bytes.Clone()
        };
        value.SetKind(format);
        return value;
    }

    public static StringValue FromString(string text)
    {
        // Text whose chars all fit in one byte is kept in CMapType.C() only when the byte count
        // equals the char count; anything else is encoded with CMapType.t(). Both paths are
        // Literal.
        if (text.ToCharArray().All((char c) => c <= '\u00ff'))
        {
            byte[] array = EncodingExtensions.GetBytes(CMapType.C(), text);
            if (array.Length == text.Length)
            {
                StringValue value = new StringValue.PlainString
                {
                    data = array
                };
                value.SetKind(StringFormat.Literal);
                return value;
            }
        }
        StringValue value2 = new StringValue.PlainString
        {
            data = EncodingExtensions.GetBytes(CMapType.t(), text)
        };
        value2.SetKind(StringFormat.Literal);
        return value2;
    }

    public static StringValue FromEncoded(string text, ICodec codec, StringFormat format)
    {
        // The given codec and format are used as they are, with no fallback check.
        StringValue.PlainString value = new StringValue.PlainString
        {
            data = EncodingExtensions.GetBytes(codec, text)
        };
        value.SetKind(format);
        return value;
    }

    public static StringValue FromDate(DateTimeOffset date)
    {
        // Two embedded formats render the date with the invariant culture. The second part has
        // each ':' replaced by an apostrophe and an embedded suffix appended, and then the joined
        // text goes through FromString.
        string str = date.ToString(EmbeddedStrings.GetString(-1351775144), DateTimeFormatInfo.InvariantInfo);
        string str2 = date.ToString(EmbeddedStrings.GetString(-1351775167), DateTimeFormatInfo.InvariantInfo);
        str2 = str2.Replace(':', '\'') + EmbeddedStrings.GetString(-1351881717);
        return StringValue.FromString(str + str2);
    }

    /// <summary>
    /// The subtype every factory here creates; it adds nothing to StringValue.
    /// </summary>
    private sealed class PlainString : StringValue
    {
        public PlainString()
        {
        }
    }
}
