/*
 * Parses a property-set byte array and fills DocumentInfo with its contents. ReadProperties walks
 * the section table at the top of the array. Each section is dispatched by its 16-byte GUID: one
 * kind fills the summary names and another fills the user-defined properties. Both section readers
 * start with ReadSectionHeader, which reads the ID/offset table and the section's code-page
 * encoding. A null encoding marks a bad section, and the matching collection is then cleared. All
 * integers are read with BitConverter at fixed offsets relative to the section start.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class PropertySetReader : PropertySetBase
{
    public PropertySetReader(MetadataBag bag) : base(bag) { }

    public void ReadProperties(byte[] data)
    {
        // A null array leaves DocumentInfo untouched.
        if (data == null)
            return;
        // The section count sits at byte 24. Section entries start at byte 28, and each is 20
        // bytes long: a 16-byte GUID followed by a 4-byte section offset. For example, the second
        // entry starts at 48.
        var sectionCount = BitConverter.ToInt32(data, 24);
        for (var index = 0; index < sectionCount; ++index)
        {
            var startIndex = 28 + index * 20;
            var guidBytes = new byte[16];
            Array.Copy(data, startIndex, guidBytes, 0, 16);
            var guid = new Guid(guidBytes);
            var sectionOffset = BitConverter.ToInt32(data, startIndex + 16);
            // Sections whose GUID matches neither PropertySetBase.Z nor PropertySetBase.u are
            // skipped.
            if (guid.Equals(PropertySetBase.Z))
            {
                if (!ReadSummaryInformation(data, sectionOffset))
                    DocumentInfo.GetNames().Clear();
            }
            else if (guid.Equals(PropertySetBase.u))
            {
                if (!ReadUserDefinedProperties(data, sectionOffset))
                    DocumentInfo.GetProperties().Clear();
            }
        }
    }

    private bool ReadSummaryInformation(byte[] data, int offset)
    {
        ReadSectionHeader(data, offset, out var count, out var propertyIds, out var propertyOffsets, out var encoding);
        if (encoding == null)
            return false;
        var summary = DocumentInfo.GetNames();
        for (var index = 0; index < count; ++index)
        {
            // IDs 2 to 6 map to title, subject, author, keywords and comments, and each of those
            // cases continues the loop. ID 8 breaks out of the switch to reach the LastSavedBy
            // assignment below. Every other ID is ignored.
            switch (propertyIds[index])
            {
                case 2:
                    summary[SummaryKey.Title] = ReadTypedString(data, offset + propertyOffsets[index], encoding);
                    continue;
                case 3:
                    summary[SummaryKey.Subject] = ReadTypedString(data, offset + propertyOffsets[index], encoding);
                    continue;
                case 4:
                    summary[SummaryKey.Author] = ReadTypedString(data, offset + propertyOffsets[index], encoding);
                    continue;
                case 5:
                    summary[SummaryKey.Keywords] = ReadTypedString(data, offset + propertyOffsets[index], encoding);
                    continue;
                case 6:
                    summary[SummaryKey.Comments] = ReadTypedString(data, offset + propertyOffsets[index], encoding);
                    continue;
                case 8:
                    break;
                default:
                    continue;
            }
            summary[SummaryKey.LastSavedBy] = ReadTypedString(data, offset + propertyOffsets[index], encoding);
        }
        return true;
    }

    private bool ReadUserDefinedProperties(byte[] data, int offset)
    {
        ReadSectionHeader(data, offset, out var count, out var propertyIds, out var propertyOffsets, out var encoding);
        if (encoding == null)
            return false;
        var dictionary = new Dictionary<int, string>();
        // ID 0 holds the table that maps property IDs to names, and the section cannot be read
        // without it.
        var dictionaryIndex = Array.IndexOf(propertyIds, 0);
        if (dictionaryIndex == -1)
            throw new Exception(EmbeddedStrings.GetString(-1351993373));
        // The table begins with a 4-byte entry count. Each entry then holds a 4-byte ID, a 4-byte
        // byte length and the name bytes. The fixed +4 below skips that count, and each entry
        // advances the offset by 8 + length.
        var entryCount = BitConverter.ToInt32(data, offset + propertyOffsets[dictionaryIndex]);
        var entryOffset = 0;
        for (var entry = 0; entry < entryCount; ++entry)
        {
            var startIndex = offset + propertyOffsets[dictionaryIndex] + entryOffset;
            var propertyId = BitConverter.ToInt32(data, startIndex + 4);
            var length = BitConverter.ToInt32(data, startIndex + 8);
            var name = ReadString(data, startIndex + 12, length, encoding);
            dictionary.Add(propertyId, name);
            // Worked example: a first name of length 6 puts the second entry's ID at table start +
            // 4 + 14, directly after the first name's bytes. A repeated ID makes Dictionary.Add
            // throw.
            entryOffset += 8 + length;
        }
        // An empty name table ends the section successfully without reading any values.
        if (dictionary.Count == 0)
            return true;
        for (var index = 0; index < count; ++index)
        {
            // IDs 0 and 1 are the name table and the code page, not values. Each remaining value
            // begins with a 16-bit type, and its data starts 4 bytes later.
            if (propertyIds[index] != 0 && propertyIds[index] != 1)
            {
                var valueType = BitConverter.ToInt16(data, offset + propertyOffsets[index]);
                object value;
                switch (valueType)
                {
                    case 3:
                        value = BitConverter.ToInt32(data, offset + propertyOffsets[index] + 4);
                        break;
                    case 5:
                        value = BitConverter.ToDouble(data, offset + propertyOffsets[index] + 4);
                        break;
                    case 11:
                        value = BitConverter.ToBoolean(data, offset + propertyOffsets[index] + 4);
                        break;
                    case 30:
                        var textLength = BitConverter.ToInt32(data, offset + propertyOffsets[index] + 4);
                        value = ReadString(data, offset + propertyOffsets[index] + 8, textLength, encoding);
                        break;
                    case 64:
                        var lowPart = BitConverter.ToUInt32(data, offset + propertyOffsets[index] + 4);
                        // Type 64 stores a 64-bit file time as a low 32-bit half followed by a
                        // high half, and the two are joined as high << 32 | low.
                        // DateTime.FromFileTime returns local time.
                        value = DateTime.FromFileTime((long)BitConverter.ToUInt32(data, offset + propertyOffsets[index] + 8) << 32 | lowPart);
                        break;
                    default:
                        continue;
                }
                // Value types not handled above were skipped by the continue. A value whose ID is
                // missing from the name table makes the dictionary indexer throw.
                DocumentInfo.GetProperties().Add(dictionary[propertyIds[index]], value);
            }
        }
        return true;
    }

    private static void ReadSectionHeader(byte[] data, int offset, out int count, out int[] propertyIds, out int[] propertyOffsets, out Encoding encoding)
    {
        // The count is read from section offset + 4, and the ID/offset pairs follow from offset +
        // 8 in steps of 8 bytes.
        count = BitConverter.ToInt32(data, offset + 4);
        // Rejects a negative count, or a table that would run past the array end; worked example:
        // offset 48 with count 3 needs 48 + 4 × 8 = 80 bytes. Rejection returns empty arrays and a
        // null encoding, which both callers treat as failure.
        if (count < 0 || (long)offset + (count + 1L) * 8 > data.Length)
        {
            count = 0;
            propertyIds = Array.Empty<int>();
            propertyOffsets = Array.Empty<int>();
            encoding = null;
            return;
        }
        propertyIds = new int[count];
        propertyOffsets = new int[count];
        for (var index = 0; index < count; ++index)
        {
            // Entry i is at offset + (i + 1) × 8. The stored offsets are relative to the section
            // start, so callers add the section offset back.
            var position = offset + (index + 1) * 8;
            propertyIds[index] = BitConverter.ToInt32(data, position);
            propertyOffsets[index] = BitConverter.ToInt32(data, position + 4);
        }
        // ID 1 carries the code page, and it is required, because every 8-bit string in the
        // section is decoded with it.
        var codePageIndex = Array.IndexOf(propertyIds, 1);
        if (codePageIndex == -1)
            throw new Exception(EmbeddedStrings.GetString(-1351993810));
        var codePageOffset = offset + propertyOffsets[codePageIndex] + 4;
        // The code page is read as an unsigned 16-bit value placed after the 4-byte type header.
        // Encoding.GetEncoding throws for a code page it does not support.
        int codePage = BitConverter.ToUInt16(data, codePageOffset);
        encoding = codePage >= 0 && codePage <= 65535 ? Encoding.GetEncoding(codePage) : null;
    }

    /// <summary>
    /// Trailing NUL characters are removed from the decoded text.
    /// </summary>
    private static string ReadString(byte[] data, int offset, int length, Encoding encoding) => encoding.GetString(data, offset, length).TrimEnd('\0');

    private static string ReadTypedString(byte[] data, int offset, Encoding encoding)
    {
        var valueType = BitConverter.ToInt16(data, offset);
        // Type 30 stores a byte length and is decoded with the section's code page.
        if (valueType == 30)
        {
            var length = BitConverter.ToInt32(data, offset + 4);
            return ReadString(data, offset + 8, length, encoding);
        }
        if (valueType != 31)
            throw new Exception(EmbeddedStrings.GetString(-1351993729));
        var charCount = BitConverter.ToInt32(data, offset + 4);
        // Type 31 stores a character count, so the byte length is count × 2, decoded as
        // little-endian UTF-16. Any other type throws above.
        return ReadString(data, offset + 8, charCount * 2, Encoding.Unicode);
    }
}
