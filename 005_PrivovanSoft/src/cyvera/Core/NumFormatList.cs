/*
 * Maps number-format indices to format strings, using a fixed table of built-in formats and a
 * custom table created with 0xA4 (164) as its starting index. Lookups prefer a custom entry and
 * fall back to the built-in table only below 164. Add returns an existing index from either table
 * before it appends a new custom format. StoreData writes each custom entry as a binary record
 * into a BlobList. Entries 0x0E and 0x16 come from the current culture's short date and time
 * patterns when the list is constructed.
 */
using System;
using System.Globalization;
using cyvera.Collections;

namespace cyvera.Core
{
	/// <summary>
	/// Represents list, containing custom number formats
	/// </summary>
	public class NumFormatList
	{
		private const int OFFSET_CUSTOM_NUM_FORMAT = 0xA4;

		private IndexedHash m_BuitInFmtList;
		private IndexedHash m_CustomFmtList;

		/// <summary>
		/// Initializes a new class instance.
		/// </summary>
		public NumFormatList()
		{
			m_BuitInFmtList = new IndexedHash(0);
			m_CustomFmtList = new IndexedHash(OFFSET_CUSTOM_NUM_FORMAT);
            buildBuiltInFormats(m_BuitInFmtList);
		}

		private void buildBuiltInFormats(IndexedHash formats)
		{
			formats[0X00] = "General";

			formats[0X01] = "0";
			formats[0X02] = "0.00";
			formats[0X03] = "#,##0";
			formats[0X04] = "#,##0.00";
			formats[0X05] = @"""$""#,##0_);(""$""#,##0)";
			formats[0X06] = @"""$""#,##0_);[Red](""$""#,##0)";
			formats[0X07] = @"""$""#,##0.00_);(""$""#,##0.00)";
			formats[0X08] = @"""$""#,##0.00_);[Red](""$""#,##0.00)";
			formats[0X09] = "0%";
			formats[0X0A] = "0.00%";
			formats[0X0B] = "0.00E+00";
			formats[0X0C] = "# ?/?";
			formats[0X0D] = "# ??/??";
            formats[0X0E] = this.GetDefaultDateFormat();
			formats[0X0F] = "D-MM-YY";
			formats[0X10] = "D-MMM";
			formats[0X11] = "MMM-YY";
			formats[0X12] = "h:mm AM/PM";
			formats[0X13] = "h:mm:ss AM/PM";
			formats[0X14] = "h:mm";
			formats[0X15] = "h:mm:ss";

			// Date and time patterns are joined with a space; "M/d/yyyy" and "h:mm tt" give
			// "M/d/yyyy h:mm AM/PM".
			formats[0X16] = String.Format("{0} {1}", GetDefaultDateFormat(), GetDefaultTimeFormat());

			formats[0X25] = @"_(#,##0_);(#,##0)";
			formats[0X26] = @"_(#,##0_);[Red](#,##0)";
			formats[0X27] = @"_(#,##0.00_);(#,##0.00)";
			formats[0X28] = @"_(#,##0.00_);[Red](#,##0.00)";
			formats[0X29] = @"_(""$""* #,##0_);_(""$""* (#,##0);_(""$""* ""-""_);_(@_)";
			formats[0X2A] = @"_(""$""* #,##0_);_(""$""* (#,##0);_(""$""* ""-""_);_(@_)";
			formats[0X2B] = @"_(""$""* #,##0.00_);_(""$""* (#,##0.00);_(""$""* ""-""??_);_(@_)";
			formats[0X2C] = @"_(* #,##0.00_);_(* (#,##0.00);_(* ""-""??_);_(@_)";
			formats[0X2D] = "mm:ss";
			formats[0X2E] = "[h]:mm:ss";
			formats[0X2F] = "mm:ss.0";
			formats[0X30] = "##0.0E+0";

			formats[0x31] = "@";
		} //BuildBuiltInFormats

		public string this[int Index]
		{
			get
			{
				// A custom entry is checked first, so a custom format set at a built-in index
				// replaces the built-in one.
				string Result = m_CustomFmtList[Index] as string;
				if ((Result == null) || (Result == String.Empty))
				{
					// Indices of 164 and above never fall back, so an unset custom index there
					// gives null.
					if (Index < OFFSET_CUSTOM_NUM_FORMAT)
					{
						Result = m_BuitInFmtList[Index] as string;
					}
				}

				return Result;
			}
			set
			{
				// Null or empty values are ignored, so this setter cannot clear an entry.
				if ((value != null) && (value != ""))
				{
					m_CustomFmtList[Index] = value;
				}
			}
		}

        /// <summary>
        /// Checks, whether The built-in or user defined number format is Date/Time format. 
        /// 
        /// For example, a user can apply dynamically any number to cells and change its format to date.
        /// </summary>
        /// <param name="Index">index of the number format</param>
        public bool isDateFormat(int Index)
        {
            // The format is matched by substring only, so any format containing "MM" or "SS",
            // including minute-only ones such as "mm:ss", counts as a date format. An index with
            // no format gives false.
            String fmt = this[Index];
            if (fmt == null)
            {
                return false;
            }
            // Upper-casing makes the check ignore case, so "d-mmm" and "D-MMM" both match through
            // "MM".
            fmt = fmt.ToUpper();
            return fmt.IndexOf("DD") >= 0 || fmt.IndexOf("MM") >= 0 || fmt.IndexOf("YY") >= 0 || fmt.IndexOf("HH") >= 0 || (fmt.IndexOf("SS") >= 0) ;
        }
        /// <summary>
        /// The localizable date format
        /// </summary>
        public string GetDefaultDateFormat()
        {
            System.Globalization.DateTimeFormatInfo culture = CultureInfo.CurrentCulture.DateTimeFormat;
            return culture.ShortDatePattern;
        }
        /// <summary>
        /// The localizable time format
        /// </summary>
        public string GetDefaultTimeFormat()
        {
            System.Globalization.DateTimeFormatInfo culture = CultureInfo.CurrentCulture.DateTimeFormat;
            String time = culture.ShortTimePattern;
            // .NET writes the AM/PM marker as "tt", and it becomes the spreadsheet token, so "h:mm
            // tt" turns into "h:mm AM/PM".
            time = time.Replace("tt", "AM/PM");
            return time; 
        }

		public int Add(string Value)
		{
			// An empty or null format maps to index 0, the "General" built-in.
			if ((Value == null) || (Value == ""))
			{
				return 0;
			}

			// Duplicates are not added again: the custom table is searched first, then the
			// built-in table.
			int r = m_CustomFmtList.GetIndex(Value);
			if (r != -1)
			{
				return r;
			}

			r = m_BuitInFmtList.GetIndex(Value);
			if (r != -1)
			{
				return r;
			}

			return m_CustomFmtList.AddValue(Value);
		}


		/// <summary>
		/// Returns null when the index has no custom format. Otherwise it builds a record made of a
		/// fixed word, a length word that is filled in last, the index word and the string.
		/// </summary>
		private Blob CreateNumberFormat(int AIndex, XlFileFormat AFileFormat)
		{
			Blob result;
			string fmt_str;

			result = null;
			fmt_str = m_CustomFmtList[AIndex] as string;
			if ((fmt_str == null) || (fmt_str == ""))
			{
				return result;
			}
			
			if (AFileFormat == XlFileFormat.xlExcel5)
			{
				// Excel 5 form: a 6-byte header, a 1-byte length and one byte per character, so
				// "0.000" takes 12 bytes.
				result = new Blob(7 + fmt_str.Length);
			}
			else
			{
				// Other formats: a 6-byte header, a 2-byte length, a flag byte of 1 and two bytes
				// per character, so "0.000" takes 19 bytes.
				result = new Blob(8 + fmt_str.Length * 2 + 1);
			}

			result.AddWord(0x41E);
			result.AddWord(0);

			result.AddWord((UInt16)AIndex);

			if (AFileFormat == XlFileFormat.xlExcel5)
			{
				result.AddByte((byte)fmt_str.Length);
				result.AddAnsiString(fmt_str);
			}
			else
			{
				result.AddWord((UInt16)fmt_str.Length);
				result.AddByte(1);
				result.AddWideString(fmt_str);
			}

			// The length at byte offset 2 excludes the first 4 bytes; for "0.000" it is 8 in Excel
			// 5 form and 15 otherwise.
			result.SetWord((UInt16)(result.DataLength - 4), 2);

			return result;
		} //CreateNumberFormat


		public void StoreData(BlobList DataList, XlFileFormat FileFormat)
		{
			// Every index from LowerBound to UpperBound is passed on, including any that
			// CreateNumberFormat returns as null.
			for(int i=m_CustomFmtList.LowerBound; i <= m_CustomFmtList.UpperBound; ++i)
			{
				DataList.Append(CreateNumberFormat(i, FileFormat));
			}
		}
	} //NumFormatList
}
