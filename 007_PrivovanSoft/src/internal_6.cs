/*
 * Serializes document metadata from DocumentInfo into two binary property-set streams: one built
 * from fixed summary fields and one built from free-form user properties keyed by name. Each
 * public builder writes a 24-byte header through WriteHeader, then a section count and one
 * identifier-and-offset pair per section, then the section bodies, and finally zero padding.
 * Section bodies come from BuildSummarySection or BuildUserDefinedSection, which lay out a size, a
 * property count, an id/offset table and typed values. All numbers pass through the ToBytes
 * helpers, which cut or zero-extend BitConverter output to a fixed width.
 */
using PrivovanSoft;
using System;
/// <summary>
/// Keeps no state of its own, so the two public builders can be called in any order, and each call
/// rebuilds its stream from DocumentInfo.
/// </summary>
internal sealed class SummaryStreamWriter : PropertySetBase
{
    public SummaryStreamWriter(MetadataBag bag) : base(bag)
    {
    }
    /// <summary>
    /// Returns null when DocumentInfo has no names or none of them maps to a known summary id. The
    /// single section's offset is 48: the 24-byte header, the 4-byte section count, the 16-byte
    /// identifier and the 4-byte offset itself.
    /// </summary>
    public byte[] BuildSummaryInformation()
    {
        if (DocumentInfo.GetNames().Count == 0)
            return null;

        byte[] summary = BuildSummarySection();
        if (summary == null)
            return null;

        System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();

        WriteHeader(list);

        list.AddRange(ToBytes(1, 4));
        list.AddRange(PropertySetBase.Z.ToByteArray());
        list.AddRange(ToBytes(48, 4));
        list.AddRange(summary); //write DocSum stream in PropertySet (MSDN - http://msdn.microsoft.com/en-us/library/dd945671%28v=office.12%29.aspx)

        // Streams shorter than 4096 bytes are padded to exactly 4096, e.g. 300 bytes gain 3796
        // zeros. Longer streams gain only Count % 4 zero bytes, because the first argument is then
        // negative.
        int padding = System.Math.Max(4 * 1024 - list.Count, list.Count % 4);
        list.AddRange(ToBytes(0, padding)); //dummy bytes to normalize PropSet stream size

        return list.ToArray();
    }
    /// <summary>
    /// Returns null when there are no user properties. The first section sits at offset 68 (24
    /// header + 4 count + two 20-byte identifier/offset pairs) and is 8 bytes long: its size 8 and
    /// a property count of 0. The second section therefore begins at 68 + 8 = 76.
    /// </summary>
    public byte[] BuildDocumentSummaryInformation()
    {
        if (DocumentInfo.GetProperties().Count == 0)
            return null;

        System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();

        WriteHeader(list);

        list.AddRange(ToBytes(2, 4));
        list.AddRange(PropertySetBase.C.ToByteArray());
        list.AddRange(ToBytes(68, 4));
        list.AddRange(PropertySetBase.u.ToByteArray());
        list.AddRange(ToBytes(76, 4));
        list.AddRange(ToBytes(8, 4));
        list.AddRange(ToBytes(0, 4));
        list.AddRange(BuildUserDefinedSection()); //write UserDefined stream in PropertySet

        int padding = System.Math.Max(4 * 1024 - list.Count, list.Count % 4);
        list.AddRange(ToBytes(0, padding)); //dummy bytes to normalize PropSet stream size

        return list.ToArray();
    }


    /// <summary>
    /// Always appends 24 bytes: the byte-order mark, the version, a 4-byte system field and 16 zero
    /// bytes for the identifier. The section offsets 48, 68 and 76 depend on this length.
    /// </summary>
    private void WriteHeader(System.Collections.Generic.List<byte> list)
    {
        list.AddRange(ToBytes(0xFFFE, 2)); //ByteOrder - byte order marker
        list.AddRange(ToBytes(0x0000, 2)); //Version
        if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
        {
            // Only the low byte of the OS major version is kept, e.g. major 10 gives 0x0A,
            // followed by 0x00 0x02 0x00. Other platforms write four zero bytes instead.
            byte major = System.BitConverter.GetBytes(System.Environment.OSVersion.Version.Major)[0]; //SystemWordSize - the operating system that created the file
            list.AddRange(new byte[] { major, 0x00, 0x02, 0x00 }); //Windows
        }
        else
            list.AddRange(ToBytes(0x00000000, 4));

        list.AddRange(ToBytes(0, 16)); //Guid - identifier of the application, 16 bytes
    }
    /// <summary>
    /// BitConverter output follows machine byte order, and Array.Resize cuts it to size or
    /// zero-extends it. So on a little-endian machine ToBytes(0xFFFE, 2) gives FE FF, and
    /// ToBytes(0, 16) gives sixteen zeros.
    /// </summary>
    private static byte[] ToBytes(int value, int size)
    {
        byte[] result = System.BitConverter.GetBytes(value);
        System.Array.Resize(ref result, size);
        return result;
    }
    private static byte[] ToBytes(uint value, int size)
    {
        byte[] result = System.BitConverter.GetBytes(value);
        System.Array.Resize(ref result, size);
        return result;
    }
    private static byte[] ToBytes(double value, int size)
    {
        byte[] result = System.BitConverter.GetBytes(value);
        System.Array.Resize(ref result, size);
        return result;
    }
    /// <summary>
    /// Text is encoded as ASCII after a fixed suffix is appended, so each non-ASCII character
    /// becomes a question mark.
    /// </summary>
    private static byte[] ToBytes(string value)
    {
        string suffix = EmbeddedStrings.GetString(-1351912739);
        System.Text.ASCIIEncoding ascIIEncoding = new System.Text.ASCIIEncoding();
        byte[] bytes = ascIIEncoding.GetBytes(value + suffix);
        // Grows the array with zero bytes up to the next multiple of four; e.g. 5 bytes become 8 and 8 bytes stay 8.
        int num = (4 - bytes.Length % 4) % 4;
        System.Array.Resize(ref bytes, bytes.Length + num);
        return bytes;
    }

    /// <summary>
    /// Only six SummaryKey values map to property ids; all others are skipped, and if none remain
    /// the method returns null. The SortedDictionary writes properties in ascending id order, e.g.
    /// Title (2) before Author (4). Each key maps to its own id, so no Add can collide.
    /// </summary>
    private byte[] BuildSummarySection()
    {
        System.Collections.Generic.IDictionary<SummaryKey, string> dictionary = DocumentInfo.GetNames();

        System.Collections.Generic.SortedDictionary<int, byte[]> sortedDictionary = new System.Collections.Generic.SortedDictionary<int, byte[]>();
        foreach (SummaryKey summaryKey in dictionary.Keys)
        {
            int key;
            switch (summaryKey)
            {
                case SummaryKey.Author:
                    key = 0x04;
                    break;
                case SummaryKey.Comments:
                    key = 0x06;
                    break;
                case SummaryKey.Keywords:
                    key = 0x05;
                    break;
                case SummaryKey.LastSavedBy:
                    key = 0x08;
                    break;
                case SummaryKey.Subject:
                    key = 0x03;
                    break;
                case SummaryKey.Title:
                    key = 0x02;
                    break;
                default:
                    continue;
            }
            sortedDictionary.Add(key, ToBytes(dictionary[summaryKey]));
        }

        if (sortedDictionary.Count == 0)
            return null;

        System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
        list.AddRange(ToBytes(sortedDictionary.Count + 1, 4)); //add the total number of properties plus codepage

        // Values start after the size field, the count field and one 8-byte id/offset pair for
        // each property plus the codepage. With two strings that is 4 + 4 + 3 * 8 = 32.
        int offset = 4 + 4 + (sortedDictionary.Count + 1) * 8;
        list.AddRange(ToBytes(0x01, 4)); //codepage
        list.AddRange(ToBytes(offset, 4));
        // The codepage value takes 6 bytes (type, reserved, value). So with two strings the first
        // string sits at 38, and the second at 38 + 8 + the first string's padded length.
        offset += 2 + 2 + 2;

        foreach (int i in sortedDictionary.Keys)
        {
            list.AddRange(ToBytes(i, 4)); //property identifier
            list.AddRange(ToBytes(offset, 4)); //property offset
            // Each string entry is 8 bytes of type, padding and length, followed by the padded
            // text, matching what the second loop writes.
            offset += 8 + sortedDictionary[i].Length;
        }

        list.AddRange(ToBytes(0x02, 2)); //codepage marker
        list.AddRange(ToBytes(0x00, 2)); //reserved
        list.AddRange(ToBytes(1252, 2)); //mine value is 1252

        foreach (int i in sortedDictionary.Keys)
        {
            list.AddRange(ToBytes(0x1E, 2)); //type - VT_LPSTR
            list.AddRange(ToBytes(0x00, 2)); //padding
            list.AddRange(ToBytes(sortedDictionary[i].Length, 4)); //string length
            list.AddRange(sortedDictionary[i]); //property value
        }

        // Prepends the section size, counting the 4-byte size field itself, so a 100-byte body is
        // stored with size 104.
        list.InsertRange(0, ToBytes(list.Count + 4, 4));

        return list.ToArray();
    }
    /// <summary>
    /// Places the name dictionary under property id 0, the codepage under id 1, and each typed
    /// value from BuildUserDefinedProperties under its own id. Offsets are summed in the same order
    /// in which the bytes are appended below.
    /// </summary>
    private byte[] BuildUserDefinedSection()
    {
        System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();

        System.Collections.Generic.List<byte> list2 = BuildDictionary();
        System.Collections.Generic.SortedDictionary<int, byte[]> dictionary = BuildUserDefinedProperties();

        list.AddRange(ToBytes(dictionary.Count + 2, 4)); //add the total number of properties plus MsObsolte _ID_DICTIONARY and Codepage

        // Two extra 8-byte table entries cover the dictionary and the codepage, e.g. three values
        // put the dictionary at 8 + 5 * 8 = 48.
        int offset = 4 + 4 + (dictionary.Count + 2) * 8;
        list.AddRange(ToBytes(0x00, 4)); //MsObsolte _ID_DICTIONARY
        list.AddRange(ToBytes(offset, 4));
        offset += list2.Count;

        list.AddRange(ToBytes(0x01, 4)); //codepage
        list.AddRange(ToBytes(offset, 4));
        offset += 2 + 2 + 2;

        foreach (int i in dictionary.Keys)
        {
            list.AddRange(ToBytes(i, 4)); //property identifier
            list.AddRange(ToBytes(offset, 4)); //property offset
            // Values from BuildUserDefinedProperties already include their type and padding bytes,
            // so only the array length is added.
            offset += dictionary[i].Length;
        }

        list.AddRange(list2.ToArray()); //dictionary

        list.AddRange(ToBytes(0x02, 2)); //codepage marker
        list.AddRange(ToBytes(0x00, 2)); //reserved
        list.AddRange(ToBytes(1252, 2)); //mine value is 1252

        foreach (int i in dictionary.Keys)
            list.AddRange(dictionary[i]); //property value

        list.InsertRange(0, ToBytes(list.Count + 4, 4));

        return list.ToArray();
    }
    /// <summary>
    /// Numbers each property name from 2, the same ids BuildUserDefinedProperties assigns. The
    /// entry count includes names whose values are skipped there. Each entry is a 4-byte id, a
    /// 4-byte length and the padded name bytes.
    /// </summary>
    private System.Collections.Generic.List<byte> BuildDictionary()
    {
        System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
        System.Collections.Generic.IDictionary<string, object> list2 = DocumentInfo.GetProperties();

        int num = 0x02;
        list.AddRange(ToBytes(list2.Count, 4)); //number of entries in the dictionary
        foreach (string text in list2.Keys)
        {
            list.AddRange(ToBytes(num++, 4)); //Property Identifier
            byte[] bytes = ToBytes(text);
            list.AddRange(ToBytes(bytes.Length, 4)); //Property Name Length
            list.AddRange(bytes); //Property Name
        }

        return list;
    }
    private System.Collections.Generic.SortedDictionary<int, byte[]> BuildUserDefinedProperties()
    {
        System.Collections.Generic.SortedDictionary<int, byte[]> sortedDictionary = new System.Collections.Generic.SortedDictionary<int, byte[]>();

        System.Collections.Generic.IDictionary<string, object> list = DocumentInfo.GetProperties();
        // Keys are numbered in the same enumeration order as BuildDictionary; values of an
        // unhandled type are skipped but still take a number, since BuildDictionary still lists
        // their names.
        int num = 0x02;
        foreach (string text in list.Keys)
        {
            System.Collections.Generic.List<byte> list2 = new System.Collections.Generic.List<byte>();

            // Types are matched exactly, so a long, a float or any other boxed type falls to the
            // final branch, and a null value makes GetType throw.
            System.Type type = list[text].GetType();
            if (type == typeof(string))
            {
                list2.AddRange(ToBytes(0x1E, 2)); //type - VT_LPSTR ?
                list2.AddRange(ToBytes(0x00, 2)); //padding
                byte[] array = ToBytes(list[text].ToString());
                list2.AddRange(ToBytes(array.Length, 4)); //string length
                list2.AddRange(array);
            }
            else if (type == typeof(int))
            {
                // 0x03 is the 4-byte signed integer type VT_I4.
                list2.AddRange(ToBytes(0x03, 2)); //type
                list2.AddRange(ToBytes(0x00, 2)); //padding
                list2.AddRange(ToBytes((int)list[text], 4)); //int value
            }
            else if (type == typeof(double))
            {
                // 0x05 is the 8-byte double type VT_R8. Resizing to 8 keeps all of BitConverter's
                // bytes.
                list2.AddRange(ToBytes(0x05, 2)); //type
                list2.AddRange(ToBytes(0x00, 2)); //padding
                list2.AddRange(ToBytes((double)list[text], 8)); //double value
            }
            else if (type == typeof(bool))
            {
                // Type 11 is VT_BOOL. Here true and false are written as 1 and 0 in four bytes.
                list2.AddRange(ToBytes(11, 2)); //type
                list2.AddRange(ToBytes(0, 2)); //padding
                list2.AddRange(ToBytes((bool)list[text] ? 1 : 0, 4)); //bool value
            }
            else if (type == typeof(System.DateTime))
            {
                list2.AddRange(ToBytes(0x40, 2)); //type
                list2.AddRange(ToBytes(0x00, 2)); //padding
                // ToFileTime converts to UTC and counts 100-nanosecond ticks since 1601. The
                // 64-bit count is stored as two 32-bit halves, low half first, under type 0x40
                // (VT_FILETIME).
                long fileTime = ((System.DateTime)list[text]).ToFileTime();
                uint value = (uint)(fileTime & 0xFFFFFFFFL);
                uint value2 = (uint)(fileTime >> 32);
                list2.AddRange(ToBytes(value, 4)); //date and time
                list2.AddRange(ToBytes(value2, 4)); //date and time
            }
            else
            {
                num++;
                continue;
            }

            sortedDictionary.Add(num++, list2.ToArray());
        }

        return sortedDictionary;
    }
}
internal sealed class SectionFactory : RecordHeader4
{
    protected internal SectionFactory(ExtraChunkReader reader) : base(reader)
    {
    }
    /// <summary>
    /// Returns a new instance on each call and hands the reader unchanged to the base constructor.
    /// </summary>
    public static SectionFactory Create(ExtraChunkReader reader)
    {
        return new SectionFactory(reader);
    }
}
/// <summary>
/// A node that contains a string.
/// </summary>
internal sealed class NamedNodeSet : IAxisLike, INode
{
    /// <summary>
    /// The string that becomes the node's only child.
    /// </summary>
    private readonly string text;
    public NamedNodeSet(string text)
    {
        this.text = text;
    }
    public string Name => EasingNames.w;
    /// <summary>
    /// Builds a new one-element array on each read, wrapping the stored text in an IdentifierValue.
    /// </summary>
    public INode[] Children => new INode[] { new IdentifierValue(text) };
    /// <summary>
    /// Combines Name with the joined descriptions of the children, using a separator taken from
    /// EmbeddedStrings.
    /// </summary>
    public string FullName => StringUtil.mol(Name, QueryExtensions.JoinDescriptions(Children, EmbeddedStrings.GetString(-1352013694)));
}
