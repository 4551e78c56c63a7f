using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;


namespace PrivovanSoft.Document
{
    
/// <summary>
/// Rebuilds an sfnt file from the source font: cmap (for a subset), OS/2, name, post and head are
/// regenerated, and the other tables are copied as they are.
/// </summary>
internal class TrueTypeFontRestorer
{
    private PrivateFont fontToRestore;

    private IntHashtable glyphSubset;

    private int[] cmap_backup;

    private byte[] fileContent;

    private int currentPointer;


    public TrueTypeFontRestorer(PrivateFont font, IntHashtable glyphSubset, int[] cmap_backup)
    {
        fontToRestore = font;
        this.glyphSubset = glyphSubset;
        this.cmap_backup = cmap_backup;
    }

    private static int _CHECKSUM = 0, _POS = 1, _LENGTH = 2;
    /// <summary>
    /// Writes the low 16 bits big-endian; higher bits are dropped, e.g. 0x12345 writes 23 45.
    /// </summary>
    private void write(int value)
    {
        fileContent[currentPointer++] = (byte) (value >> 8); fileContent[currentPointer++] = (byte) value;
    }

    private void write(uint value)
    {
        fileContent[currentPointer++] = (byte) (value >> 24); fileContent[currentPointer++] = (byte) (value >> 16); fileContent[currentPointer++] = (byte) (value >> 8); fileContent[currentPointer++] = (byte) value;
    }

    private void write(string value)
    {
        byte[] _buff = Encoding.ASCII.GetBytes(value.ToCharArray()); _buff.CopyTo(fileContent, currentPointer);
        currentPointer += _buff.Length;
    }

    /// <summary>
    /// Sums the data as big-endian 32-bit words with wrap-around; trailing bytes past a multiple of
    /// 4 are ignored, which is why tables are padded. Example: 00 01 00 02 00 00 00 03 gives
    /// 0x00010005.
    /// </summary>
    private int CheckSum(byte[] data)
    {
        int cntL = data.Length / 4; int sum = 0; int offset = 0; int sum0 = 0; int sum1 = 0; int sum2 = 0; int sum3 = 0;

        for (int n = 0; n < cntL; n++)

        {
            sum3 += data[offset++] & 255; sum2 += data[offset++] & 255; sum1 += data[offset++] & 255; sum0 += data[offset++] & 255;
        }

        sum = sum0 + (sum1 << 8) + (sum2 << 16) + (sum3 << 24);

        return sum;
    }

    public byte[] Restore()
    {
        RandomAccessFileOrArray font = new RandomAccessFileOrArray(fontToRestore.GetFontStream());

        font.ReOpen();

        Dictionary<string, int?[]> tables_list = new Dictionary<string, int?[]>();

        font.Seek(fontToRestore.DirectoryOffset);

        font.ReadInt();

        int numTables = font.ReadUnsignedShort(); // Количество таблиц

        font.SkipBytes(6);

        int?[] arrTemp;

        for (int counter = 0; counter < numTables; counter++)

        {
            // Читаем информацию о таблице

            byte[] tag = new byte[4]; font.ReadFully(tag);

            string tableName = Encoding.GetEncoding(Encoding.ASCII.EncodingName).GetString(tag);

            arrTemp = new int?[3]; arrTemp[_CHECKSUM] = font.ReadInt(); arrTemp[_POS] = font.ReadInt(); arrTemp[_LENGTH] = font.ReadInt();

            tables_list[tableName] = arrTemp;
        }
        byte[] glyph_table = null;
        // Builds a format 4 cmap from code to glyph pairs: a run of consecutive codes with
        // consecutive glyphs becomes one segment. Example: 65→3, 66→4 make one segment 65..66 with
        // delta −62.
        if (glyphSubset != null && glyphSubset.Size > 0) // учтем, что импортируем только часть шрифта, не все глифы
        {
            List<int> rangeStart = new List<int>();

            List<int> rangeEnd = new List<int>();

            List<int> rangeDelta = new List<int>();

            int start = -1; int code; int lastGlyph = -1;

            // Codes above 0xFFFF are kept only when LoadFont.isLittleEndian() returns true; glyph
            // ids outside 1..0xFFFF are skipped.
            foreach (int cc in glyphSubset.ToOrderedKeys().Where(q => LoadFont.isLittleEndian() ? true : q <= 0xFFFF))
            {
                code = glyphSubset[cc];

                if (code < 1 || code > 0xffff) continue;

                if (code != lastGlyph + 1 || cc != start + 1)

                {
                    if (start > -1) { rangeEnd.Add(start); }

                    rangeStart.Add(cc); rangeDelta.Add(code - cc);
                }

                start = cc; lastGlyph = code;
            }
            if (start > -1) { rangeEnd.Add(start); }

            // Format 4 requires a final segment ending at 0xFFFF.
            rangeStart.Add(0xffff); rangeEnd.Add(0xffff); rangeDelta.Add(1);

            // One identical subtable is written for each platform/encoding pair of the source
            // cmap, with the pair packed as high and low 16 bits.
            int subTableCount = cmap_backup.Length;//приводим к длине, указанной в оригинале

            // 16 bytes = 14-byte subtable header plus the 2-byte reserved pad; each segment adds
            // four 2-byte entries.
            int length = 16 + rangeStart.Count * 2 * 4;

            glyph_table = new byte[4 + 8 * subTableCount + subTableCount * length];

            fileContent = glyph_table; currentPointer = 0;

            // формируем необходимый кусок таблицы, который содержит отображение кода в глиф
            write(0); write(subTableCount);

            // Subtable offsets are counted from the start of the cmap table, after the 4-byte
            // header and 8-byte encoding records.
            int dataOffset = 4 + 8 * subTableCount;
            for (int k = 0; k < subTableCount; k++)

            {
                write((cmap_backup[k] >> 16) & 0xffff); write(cmap_backup[k] & 0xffff); write((uint) dataOffset);

                dataOffset += length;
            }
            for (int k = 0; k < subTableCount; k++)

            {
                write(4); write(length); write(0); write(2 * rangeStart.Count);

                // searchRange = 2 × largest power of two ≤ segCount; e.g. 5 segments give 8,
                // entrySelector 2, rangeShift 2.
                int q = 2 * (1 << (int)System.Math.Floor(System.Math.Log(rangeStart.Count) / System.Math.Log(2)));

                write(q); write((int)(System.Math.Log(q / 2) / System.Math.Log(2))); write(2 * rangeStart.Count - q);

                for (int cnt = 0; cnt < rangeEnd.Count; ++cnt) write(rangeEnd[cnt]);

                write(0);

                for (int cnt = 0; cnt < rangeStart.Count; ++cnt) write(rangeStart[cnt]);

                for (int cnt = 0; cnt < rangeDelta.Count; ++cnt) write(rangeDelta[cnt]);

                for (int cnt = 0; cnt < rangeDelta.Count; ++cnt) write(0);
            }
            // добавляем к общему коду
            arrTemp = new int?[3]; arrTemp[_CHECKSUM] = CheckSum(glyph_table); arrTemp[_LENGTH] = glyph_table.Length;
            tables_list["cmap"] = arrTemp;
        }

        /* OS_2 table */

        byte[] os2_table = null;

        // A 96-byte version 3 OS/2 table is generated from the Windows metrics only when the font
        // has none.
        if (!tables_list.ContainsKey("OS/2"))

        {
            /* create table if it does not exist */

            os2_table = new byte[96]; fileContent = os2_table; currentPointer = 0;

            PrivateFont.FontWindowsMetrics fm = fontToRestore.GetWindowsMetrics();

            write(3); write((int)fm.xAvgCharWidth); write(fm.usWeightClass); write(fm.usWidthClass);

            write(0x08); write((int)fm.ySubscriptXSize); write((int)fm.ySubscriptYSize);

            write((int)fm.ySubscriptXOffset); write((int)fm.ySubscriptYOffset); write((int)fm.ySuperscriptXSize);

            write((int)fm.ySuperscriptYSize); write((int)fm.ySuperscriptXOffset); write((int)fm.ySuperscriptYOffset);

            write((int)fm.yStrikeoutSize); write((int)fm.yStrikeoutPosition);

            write((int)fm.sFamilyClass); Array.Copy(fm.panose, 0, fileContent, currentPointer, fm.panose.Length);
            currentPointer += fm.panose.Length; write((uint) fm.ulUnicodeRange1); write((uint) fm.ulUnicodeRange2);

            write((uint) fm.ulUnicodeRange3); write((uint) fm.ulUnicodeRange4);

            Array.Copy(fm.achVendID, 0, fileContent, currentPointer, fm.achVendID.Length);

            currentPointer += fm.achVendID.Length;

            // An fsSelection of 0 is written as 0x40, so the table never claims no style.
            write(fm.fsSelection == 0 ? 0x40 : fm.fsSelection);

            if ((fm.usFirstCharIndex < 32) || (fm.usLastCharIndex < 32))

            {
                write(32); write(System.Math.Max(32, glyphSubset.ToOrderedKeys().Max()));
            }
            else

            {
                write(fm.usFirstCharIndex); write(fm.usLastCharIndex);
            }

            // The typo descender is stored as a negative value whatever sign the metrics give.
            write((int)fm.sTypoAscender); write((fm.sTypoDescender > 0) ? -fm.sTypoDescender : fm.sTypoDescender); write((int)fm.sTypoLineGap);

            write(fm.usWinAscent); write(System.Math.Abs(fm.usWinDescent));

            write((uint) fm.ulCodePageRange1);

            write((uint) fm.ulCodePageRange2); write(fm.sxHeight); write(fm.sCapHeight); write(fm.usDefaultChar);

            write(fm.usBreakChar); write(fm.usMaxContext);

            arrTemp = new int?[3]; arrTemp[_CHECKSUM] = CheckSum(os2_table); arrTemp[_LENGTH] = os2_table.Length;

            tables_list["OS/2"] = arrTemp;

        }
        /* Name и Post table*/

        byte[] nameTable = null;

        string? family_name = fontToRestore.FontFamily;

        // The array index is the name ID; null or empty entries get no record.
        string?[] strings = { null, family_name, "Book", family_name, family_name, "1.0", family_name, null, null, null, family_name };

        // Two records per string: one Macintosh (1,0,0) in ASCII and one Windows (3,1,0x409) in
        // UTF-16BE.
        int nameCount = strings.Where(q => !string.IsNullOrEmpty(q)).Count() * 2;

        fileContent = new byte[6 + nameCount * 12]; currentPointer = 0;

        write(0);write(nameCount);write(fileContent.Length);

        // The header and records are first written as a placeholder so strings land after them;
        // the filled-in block is written again at the end.
        MemoryStream memoryStrings = new MemoryStream(); memoryStrings.Write(fileContent, 0, fileContent.Length);

        for (int i = 0; i < strings.Length; i++)

        {
            if (!string.IsNullOrEmpty(strings[i]))

            {
                write(1); write(0); write(0); write(i);

                // String offsets are relative to the string storage, which starts right after the
                // records.
                byte[] name = Encoding.ASCII.GetBytes(strings[i]); write(name.Length); write((ushort)(memoryStrings.Position - fileContent.Length));

                memoryStrings.Write(name, 0, name.Length);

            }

        }
        for (int i = 0; i < strings.Length; i++)

        {
            if (!string.IsNullOrEmpty(strings[i]))

            {   // шрифт с использованием юникода 3

                write(3);write(1);write(0x409);write(i);

                byte[] name = Encoding.BigEndianUnicode.GetBytes(strings[i]); write(name.Length); write((ushort)(memoryStrings.Position - fileContent.Length));

                memoryStrings.Write(name, 0, name.Length);

            }
        }
        memoryStrings.Seek(0, SeekOrigin.Begin);memoryStrings.Write(fileContent, 0, fileContent.Length);

        nameTable = memoryStrings.ToArray();

        arrTemp = new int?[3]; arrTemp[_CHECKSUM] = CheckSum(nameTable); arrTemp[_LENGTH] = nameTable.Length;

        tables_list["name"] = arrTemp;byte[] post_table = null; // post table

        // The post table is always 32 bytes: the fixed header only.
        post_table = new byte[32];byte[] tempPost = post_table; fileContent = tempPost; currentPointer = 0;

        if (tables_list.TryGetValue("post", out int?[] temp)) // postscript table

        {
            font.Seek(temp[_POS] ?? 0);

            font.ReadFully(post_table, 0, 32);

            fileContent = tempPost; currentPointer = 0;

            // Version 3.0 carries no glyph names, so a copied header stays consistent without the
            // name data after it.
            write((uint)0x00030000); // version 3.0

        }
        else

        {
            // получаем минимум информации, не учитывая данные другой таблицы

            PrivateFont.FontWindowsMetrics fm = fontToRestore.GetWindowsMetrics();

            fileContent = tempPost; currentPointer = 0;

            write((uint)0x00030000); write((uint)0x00000000);write(0);write((int) fm.yStrikeoutSize);

            write((uint)(fontToRestore.IsFixedPitch ? 1 : 0));
        }

        temp = new int?[3]; temp[_CHECKSUM] = CheckSum(post_table); temp[_LENGTH] = 32;

        tables_list["post"] = temp;
        byte[] hhea_table = null;

        // The first 54 bytes of head are read so checksumAdjustment can be zeroed before summing;
        // the magic number is rewritten at offset 12.
        if (tables_list.TryGetValue("head", out int?[] data))

        {
            hhea_table = new byte[54];

            font.Seek(data[_POS] ?? 0);

            font.ReadFully(hhea_table, 0, hhea_table.Length);

            fileContent = hhea_table; currentPointer = 8;

            write((uint)0);write((uint)0x5f0f3cf5);

            data = new int?[3]; data[_CHECKSUM] = CheckSum(hhea_table); data[_LENGTH] = hhea_table.Length;

            tables_list["head"] = data;

        }
        int directoryLength = 0; int index = 0; //table directory

        foreach (KeyValuePair<string, int?[]> kvp in tables_list)

        {
            ++index;

            // Each table is padded to 4 bytes, e.g. 13 becomes 16.
            directoryLength += ((kvp.Value[_LENGTH] ?? 0) + 3 & ~3);
        }

        // 12-byte file header plus 16 bytes per directory entry.
        int directoryOffset = 16 * index + 12;

        directoryLength += directoryOffset;

        fileContent = new byte[directoryLength]; currentPointer = 0;

        write((uint)0x00010000);

        write(index);

        // E.g. 9 tables give entrySelector 3, searchRange 128 and rangeShift 16.
        byte maxExp = (byte)System.Math.Floor(System.Math.Log(index) / System.Math.Log(2)); int originalSearchRange = (1 << maxExp) * 16;

        write(originalSearchRange);

        write(maxExp); write(((index - (1 << maxExp)) * 16));


        // Directory and data are written in the same key order so each offset matches its table.
        foreach (KeyValuePair<string, int?[]> kvp in tables_list.OrderBy(q => q.Key))

        {
            write(kvp.Key);write((uint) kvp.Value[_CHECKSUM]);

            int len = kvp.Value[_LENGTH] ?? 0;

            if (kvp.Key.Equals("head") && hhea_table != null)

            {
                // The new head offset is stored so the final checksum pass can find the table in
                // the output.
                kvp.Value[_POS] = directoryOffset;

            }
            write((uint)directoryOffset);

            write((uint)len);

            directoryOffset += (len + 3) & ~3;

        }

        foreach (KeyValuePair<string, int?[]> kvp in tables_list.OrderBy(q => q.Key))

        {
            if (kvp.Key.Equals("cmap") && glyph_table != null)

            {
                Array.Copy(glyph_table, 0, fileContent, currentPointer, glyph_table.Length);
            }
            else if (kvp.Key.Equals("post") && post_table != null)

            {
                Array.Copy(post_table, 0, fileContent, currentPointer, post_table.Length);

            }
            else if (kvp.Key.Equals("name") && nameTable != null)

            {
                Array.Copy(nameTable, 0, fileContent, currentPointer, nameTable.Length);

            }
            else if (kvp.Key.Equals("OS/2") && os2_table != null)

            {
                Array.Copy(os2_table, 0, fileContent, currentPointer, os2_table.Length);
            }
            else if (kvp.Key.Equals("head") && hhea_table != null)

            {
                Array.Copy(hhea_table, 0, fileContent, currentPointer, hhea_table.Length);
            }

            else

            {
                font.Seek(kvp.Value[_POS] ?? 0);

                font.ReadFully(fileContent, currentPointer, kvp.Value[_LENGTH] ?? 0);

                // A copied OS/2 table gets fsType 8 (editable embedding) at offset 8.
                if (kvp.Key.Equals("OS/2"))

                {
                    int tableLocation = currentPointer;

                    currentPointer += 8; write(8);

                    currentPointer = tableLocation;
                }
            }
            currentPointer += ((kvp.Value[_LENGTH] ?? 0) + 3 & ~3);
        }

        if (tables_list.TryGetValue("head", out temp)) // head перезапись head таблицы

        {
            currentPointer = (temp[_POS] ?? 0) + 8;

            // The whole-file checksum is taken while checksumAdjustment is still zero, then
            // subtracted from 0xB1B0AFBA as sfnt requires.
            var checksumAdjustment = unchecked((int)0xB1B0AFBA - CheckSum(fileContent));

            write((uint)checksumAdjustment);

        }
        return fileContent;
    }
}
}
