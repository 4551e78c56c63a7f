/*
 * Reads the summary-information and user-defined sections of an OLE property-set stream held in a
 * byte array and stores their values in properties.BuiltIn and properties.Custom. Parse walks the
 * section table and sends each known section to its parser. Each parser gets the property count,
 * the (id, offset) pairs and the text encoding from GetHeader, then reads values through the
 * ParseString overloads. Property offsets are relative to their section, so every read adds the
 * section's start. A section that yields no encoding has its collection cleared, while a bad
 * property count or a missing codepage or dictionary throws.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace Spreadsheet.DocumentSummary
{
	/// <summary>
	/// Fills the properties collections held by DocumentPropertiesBase, and compares sections
	/// against the format ids that base class defines.
	/// </summary>
	class DocumentInfoParser : DocumentPropertiesBase
	{
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DocumentInfoParser(cyvera.Spreadsheet.DocumentProperties documentProperties)
            : base(documentProperties)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Parse(byte[] source)
		{
		    if (!FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(3344)) return;
			// A null buffer leaves both collections unchanged and raises no error.
			if (source == null) 
			{
				return;
			}

			// The section count sits at byte 24, and the section table starts at 28 with 20-byte
			// entries: a 16-byte format GUID, then a 4-byte absolute offset of the section. For
			// section 1 the GUID is bytes 48-63 and its offset is read at 64.
			int sectionCount = BitConverter.ToInt32(source, 24);
			for (int i = 0; i < sectionCount; i++)
			{
				int index = 28 + i * 20;
				byte[] formatIDBytes = new byte[16];
				Array.Copy(source, index, formatIDBytes, 0, 16);
				Guid formatID = new Guid(formatIDBytes);
				// index is reused: from here on it holds the section's start within source, not
				// the table entry.
				index = BitConverter.ToInt32(source, index + 16);
				// Sections with any other format id are skipped.
				if (formatID.Equals(DocumentPropertiesBase.SummaryInformationFormatId))
				{
					// On failure only this section's collection is emptied, and values parsed from
					// other sections stay.
					if (!ParseBuiltInDocumentProperties(source, index))
					{
						properties.BuiltIn.Clear();
					}
				}
				else if (formatID.Equals(DocumentPropertiesBase.UserDefinedFormatId))
				{
					if (!ParseCustomDocumentProperties(source, index))
					{
						properties.Custom.Clear();
					}
				}
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool ParseBuiltInDocumentProperties(byte[] source, int offset)
		{
            if (FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(3348)) return true;
            int num;
            int[] array;
            int[] array2;
            Encoding encoding;
            GetHeader(source, offset, out num, out array, out array2, out encoding);
            // A null encoding means GetHeader returned without reading the section, so false makes
            // Parse clear BuiltIn.
            if (encoding == null)
            {
                return false;
            }
            var builtIn = properties.BuiltIn;
            // Only ids 2-6 and 8 are stored, and every other id, the codepage id 1 included, falls
            // through the switch unread.
            for (int i = 0; i < num; i++)
            {
                switch (array[i])
                {
                    case 2:
                        // The property offset is relative to the section, so offset is added. The
                        // three-argument ParseString reads the type tag to choose between the code
                        // page and UTF-16.
                        builtIn[cyvera.Spreadsheet.BuiltInDocumentProperties.Title] = ParseString(source, offset + array2[i], encoding);
                        break;
                    case 3:
                        builtIn[cyvera.Spreadsheet.BuiltInDocumentProperties.Subject] = ParseString(source, offset + array2[i], encoding);
                        break;
                    case 4:
                        builtIn[cyvera.Spreadsheet.BuiltInDocumentProperties.Author] = ParseString(source, offset + array2[i], encoding);
                        break;
                    case 5:
                        builtIn[cyvera.Spreadsheet.BuiltInDocumentProperties.Keywords] = ParseString(source, offset + array2[i], encoding);
                        break;
                    case 6:
                        builtIn[cyvera.Spreadsheet.BuiltInDocumentProperties.Comments] = ParseString(source, offset + array2[i], encoding);
                        break;
                    case 8:
                        builtIn[cyvera.Spreadsheet.BuiltInDocumentProperties.LastSavedBy] = ParseString(source, offset + array2[i], encoding);
                        break;
                }
            }
            return true;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool ParseCustomDocumentProperties(byte[] source, int offset)
		{
            if (FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(3352)) return true;
            int num;
            int[] propertyType;
            int[] propertyOffset;
            Encoding encoding;
            GetHeader(source, offset, out num, out propertyType, out propertyOffset, out encoding);
            if (encoding == null)
            {
                return false;
            }
            // Maps each property id to its name from the dictionary property. Add throws if the
            // dictionary repeats an id.
            var customMap = new Dictionary<int, string>();
            // Property id 0 holds the dictionary of names, and without it no custom value could be
            // named, so the stream is rejected.
            int indexOf = Array.IndexOf<int>(propertyType, 0);
            if (indexOf == -1)
            {
                throw new Exception("Invalid summary stream. No dictionary found.");
            }
            // The dictionary begins with its entry count. Each entry then holds a 4-byte id, a
            // 4-byte byte length and the name bytes.
            int @int = BitConverter.ToInt32(source, offset + propertyOffset[indexOf]);
            int num2 = 0;
            for (int i = 0; i < @int; i++)
            {
                // num2 is the size of the entries read so far, and the +4 skips the count. For the
                // first entry the id is at +4, the length at +8 and the name at +12. A length of 6
                // moves num2 to 14, so the next id is read at +18.
                int num3 = offset + propertyOffset[indexOf] + num2;
                int int2 = BitConverter.ToInt32(source, num3 + 4);
                int int3 = BitConverter.ToInt32(source, num3 + 8);
                // The name length counts bytes, decoded with the section's code page, and trailing
                // NULs are trimmed.
                string value = ParseString(source, num3 + 12, int3, encoding);
                customMap.Add(int2, value);
                num2 += 8 + int3;
            }
            // With no names no custom value can be stored, so the value loop is skipped.
            if (customMap.Count == 0)
            {
                return true;
            }
            for (int j = 0; j < num; j++)
            {
                // Ids 0 and 1 are the dictionary and the codepage, not user values.
                if (propertyType[j] == 0 || propertyType[j] == 1)
                {
                    continue;
                }
                // Each value starts with a 2-byte type tag, and its payload begins 4 bytes in.
                short valueType = BitConverter.ToInt16(source, offset + propertyOffset[j]);
                object obj;
                switch (valueType)
                {
                    case 3:
                        obj = BitConverter.ToInt32(source, offset + propertyOffset[j] + 4);
                        break;
                    case 5:
                        obj = BitConverter.ToDouble(source, offset + propertyOffset[j] + 4);
                        break;
                    case 11:
                        obj = BitConverter.ToBoolean(source, offset + propertyOffset[j] + 4);
                        break;
                    // Code-page string: the byte count is at +4 and the bytes start at +8.
                    case 30:
                        {
                            int int4 = BitConverter.ToInt32(source, offset + propertyOffset[j] + 4);
                            obj = ParseString(source, offset + propertyOffset[j] + 8, int4, encoding);
                            break;
                        }
                    // A FILETIME stored as the low 32-bit half, then the high half. High 1 with
                    // low 0 gives 4294967296 ticks of 100 ns, which FromFileTime turns into local
                    // time.
                    case 64:
                        {
                            uint uint32 = BitConverter.ToUInt32(source, offset + propertyOffset[j] + 4);
                            uint uint33 = BitConverter.ToUInt32(source, offset + propertyOffset[j] + 8);
                            long fileTime = (long)((ulong)uint33 << 32 | (ulong)uint32);
                            DateTime dateTime = DateTime.FromFileTime(fileTime);
                            obj = dateTime;
                            break;
                        }
                    // For other type tags, continue moves on to the next property, so nothing is
                    // added.
                    default:
                        continue;
                }
                // The name comes from the dictionary map by property id, and an id missing from it
                // makes the indexer throw KeyNotFoundException.
                properties.Custom.Add(customMap[propertyType[j]], obj);
            }
            return true;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void GetHeader(byte[] source, int offset, out int numProperties, out int[] propertyType, out int[] propertyOffset, out Encoding encoding)
		{
		    if (!FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(3356))
            {
                numProperties = 0;
                propertyType = null;
                propertyOffset = null;
                encoding = null;
                return;
            }
            // A section begins with a 4-byte size, then the count at +4, then count pairs of (id,
            // offset) from +8.
            numProperties = BitConverter.ToInt32(source, offset + 4);
            // The sum is computed in long so a large count cannot overflow. A negative count or a
            // table running past the end of source is rejected.
            if (numProperties < 0 || (long)offset + 8 + (long)numProperties * 8 > source.Length)
            {
                throw new Exception("Invalid summary stream. Property count out of range.");
            }
            propertyType = new int[numProperties];
            propertyOffset = new int[numProperties];
            for (int i = 0; i < numProperties; i++)
            {
                // Pair i lies at offset + 8 + 8i, which is (i + 1) * 8.
                int num2 = offset + (i + 1) * 8;
                propertyType[i] = BitConverter.ToInt32(source, num2);
                propertyOffset[i] = BitConverter.ToInt32(source, num2 + 4);
            }
            // Id 1 is the codepage property. Its 2-byte value after the 4-byte type tag chooses
            // the Encoding for code-page strings.
            int indexOf = Array.IndexOf<int>(propertyType, 1);
            if (indexOf == -1)
            {
                throw new Exception("Invalid summary stream. No codepage found.");
            }
            int num3 = offset + propertyOffset[indexOf] + 4;
            int @int = BitConverter.ToUInt16(source, num3);
            // Encoding.GetEncoding throws for a code page the runtime does not support.
            encoding = ((@int >= 0 && @int <= 65535) ? Encoding.GetEncoding(@int) : null);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string ParseString(byte[] source, int offset, int count, Encoding encoding)
		{
			// count is in bytes. new char[1] holds a single NUL, so TrimEnd strips the terminator
			// and any NUL padding.
			string result = encoding.GetString(source, offset, count);
			char[] c = new char[1];
			return result.TrimEnd(c);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string ParseString(byte[] source, int offset, Encoding encoding)
		{
			// Type 30 is a code-page string whose length counts bytes. Type 31 is UTF-16, and its
			// length counts characters, so it is doubled: 5 characters read 10 bytes. Any other
			// tag throws.
			short @int = BitConverter.ToInt16(source, offset);
			if (@int == 30)
			{
				int int2 = BitConverter.ToInt32(source, offset + 4);
				return ParseString(source, offset + 8, int2, encoding);
			}
			if (@int != 31)
			{
				throw new Exception("Unexpected property type.");
			}
			int int3 = BitConverter.ToInt32(source, offset + 4);
			return ParseString(source, offset + 8, int3 * 2, Encoding.Unicode);
		}
	}
}
