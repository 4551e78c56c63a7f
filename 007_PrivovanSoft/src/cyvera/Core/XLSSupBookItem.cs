/*
 * Represents one external-book entry, which is the workbook itself, an add-in function holder, or
 * an external document with its sheet names and the extern names that follow it. The Blob
 * constructor classifies the entry in ParseRecord. XLSSupBook then routes later name records
 * either into _addinfuncname or through ParseExternName. GetData writes the entry back in one of
 * three layouts chosen by the same flags, and DecodeUrl turns the stored document name into a
 * readable path on demand.
 */
using System;
using System.Collections;

namespace cyvera.Core
{
    class XLSSupBookItem
    {
        bool isSelfDoc;
        string documentName;
        /// <summary>
        /// Set by ParseRecord for the add-in marker; XLSSupBook then stores the following name in
        /// _addinfuncname instead of parsing it.
        /// </summary>
        internal bool _addinfunc;
        internal string _addinfuncname;
        ArrayList sheetNames;
        ArrayList externNames;

        /// <summary>
        /// The default entry is the self document with no sheet or extern names.
        /// </summary>
        public XLSSupBookItem()
        {
            sheetNames = new ArrayList();
            externNames = new ArrayList();
            isSelfDoc = true;
        }

        public XLSSupBookItem(Blob data)
        {
            sheetNames = new ArrayList();
            externNames = new ArrayList();
            ParseRecord(data);
        }

        /// <summary>
        /// Reads a sheet-count word and then a marker word. A count of 1 with marker 14849 marks an
        /// add-in entry and stops, and marker 1025 marks the self document. Otherwise the marker
        /// position starts the document name string, followed by sheetCount sheet-name strings,
        /// each advancing offset by reference. The loop repeats while bytes remain.
        /// </summary>
        private int ParseRecord(Blob data)
        {
            uint offset = 0U;
            uint dataLength = data.DataLength;
            while (offset < dataLength)
            {
                UInt16 sheetCount = data.GetWord(offset);
                offset += 2U;
                UInt16 word = data.GetWord(offset);
                if ((int)sheetCount == 1 && (int)word == 14849)
                {
                    _addinfunc = true;
                    int result = 1;
                    return result;
                }
                if ((int)word == 1025)
                {
                    isSelfDoc = true;
                    offset += 2U;
                }
                else
                {
                    documentName = data.GetBiffString(ref offset, false, true);
                    isSelfDoc = false;
                    for (int i = 0; i < (int)sheetCount; i++)
                    {
                        sheetNames.Add(data.GetBiffString(ref offset, false, true));
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Exceptions from SBExternName are swallowed, so an unreadable name is skipped rather than
        /// failing the load.
        /// </summary>
        internal int ParseExternName(Blob data)
        {
            try
            {
                SBExternName value = new SBExternName(data);
                externNames.Add(value);
            }
            catch
            {
            }
            return 1;
        }

        /// <summary>
        /// Sums 4 plus DataSize for each non-null name; GetData adds this to the buffer size
        /// because the names are stored into the same blob after the entry.
        /// </summary>
        private int GetExternNamesSize()
        {
            int count = externNames.Count;
            int size = 0;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    SBExternName sbexternName = (SBExternName)externNames[i];
                    if (sbexternName != null)
                    {
                        size += 4 + sbexternName.DataSize;
                    }
                }
            }
            return size;
        }

        /// <summary>
        /// sheetCount is used only in the self layout; external documents write their own stored
        /// sheet-name count.
        /// </summary>
        internal Blob GetData(int sheetCount)
        {
            Blob blob;
            bool addinfunc = _addinfunc;
            if (addinfunc)
            {
                // Add-in layout: one record with count 1 and the add-in marker, then a second
                // record whose body is 8 bytes, the name as flagged UTF-16, and 4 trailing bytes.
                // For a 3-character name the buffer is 20 + 6 + 4 = 30 bytes.
                blob = new Blob(20 + this._addinfuncname.Length * 2 + 4);
                blob.AddBiffHeader(430, 4);
                blob.AddWord(1);
                blob.AddWord(14849);
                blob.AddBiffHeader(35, 8 + this._addinfuncname.Length * 2 + 4);
                blob.AddWord(0);
                blob.AddWord(0);
                blob.AddWord(0);
                blob.AddByte((byte)this._addinfuncname.Length);
                blob.AddByte(1);
                blob.AddWideString(this._addinfuncname);
                blob.AddByte(2);
                blob.AddByte(0);
                blob.AddByte(28);
                blob.AddByte(23);
            }
            else
            {
                if (isSelfDoc)
                {
                    blob = new Blob(8);
                    blob.AddBiffHeader(430, 4);
                    blob.AddWord(sheetCount);
                    blob.AddWord(1025);
                }
                else
                {
                    // size includes the 4-byte header: 2 count, 2 length, 1 flag and 2 per
                    // document-name character, plus for each sheet 2 length, 1 flag and 2 per
                    // character. For document "ab" with sheet "S1", size is 9 + 4 + 3 + 4 = 20,
                    // and the header declares 16.
                    int size = 9 + documentName.Length * 2;
                    int count = sheetNames.Count;
                    if (count > 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            size += 3 + ((string)sheetNames[i]).Length * 2;
                        }
                    }
                    blob = new Blob(size + GetExternNamesSize());
                    blob.AddBiffHeader(430, size - 4);
                    blob.AddWord(count);
                    blob.AddWord(documentName.Length);
                    blob.AddByte(1);
                    blob.AddWideString(documentName);
                    if (count > 0)
                    {
                        for (int j = 0; j < count; j++)
                        {
                            string s = (string)sheetNames[j];
                            blob.AddWord(s.Length);
                            blob.AddByte(1);
                            blob.AddWideString(s);
                        }
                    }
                    // Extern names are appended after the entry in the same blob, in parse order.
                    count = externNames.Count;
                    if (count > 0)
                    {
                        for (int k = 0; k < count; k++)
                        {
                            SBExternName sbexternName = (SBExternName)externNames[k];
                            if (sbexternName != null)
                            {
                                sbexternName.Store(blob);
                            }
                        }
                    }
                }
            }
            return blob;
        }

        public bool IsSelfDoc
        {
            get
            {
                return isSelfDoc;
            }
        }

        string DecodeUrl()
        {
            int index;

            string path = string.Empty;
            string fileName = string.Empty;
            int length = documentName.Length;
            index = 0;
            while (index < length)
            {
                char c = documentName[index];
                if (c != '\u0001')
                {
                    if (c != '\u0002')
                    {
                        if (c != '\u0003')
                        {
                            if (c != '\u0004')
                            {
                                if (c != '\u0005')
                                {
                                    if (c != '\u0006' && c != '\b' && c != '\t')
                                    {
                                        fileName += c.ToString();
                                        index++;
                                    }
                                    else
                                    {
                                        throw new Exception();
                                    }
                                }
                                else
                                {
                                    index++;
                                    // The count is the character's numeric code, clamped to the
                                    // characters remaining so the copy stops at the end of the
                                    // string.
                                    int count = index < length ? (int)documentName[index] : 0;
                                    index++;
                                    count = Math.Min(count, Math.Max(length - index, 0));
                                    for (int j = 0; j < count; j++)
                                    {
                                        path += documentName[index + j].ToString();
                                    }
                                    index += count;
                                }
                            }
                            else
                            {
                                path = path + fileName + "/";
                                fileName = string.Empty;
                                index++;
                            }
                        }
                        else
                        {
                            path = path + fileName + "\\";
                            fileName = string.Empty;
                            index++;
                        }
                    }
                    else
                    {
                        path += "\\";
                        index++;
                    }
                }
                else
                {
                    if (index > 0 && index + 1 < length)
                    {
                        index++;
                        char drive = documentName[index];
                        if (drive != '@')
                        {
                            path = path + drive.ToString() + "\\";
                        }
                        else
                        {
                            path += "\\";
                        }
                    }
                    index++;
                }
            }
            if (fileName != string.Empty)
            {
                path = path + "[" + fileName + "]";
            }
            return path;
        }

        public string DocURL
        {
            get
            {
                return DecodeUrl();
            }
        }

        /// <summary>
        /// index is one-based: 1 returns the first stored sheet name.
        /// </summary>
        public string SheetName(int index)
        {
            return (string)sheetNames[index - 1];
        }
    }
}
