/*
 * Holds one supporting-book entry: this workbook itself, an add-in, or an external document with
 * its path and sheet names. It is built either by default as the self entry or by parsing record
 * data. GetData writes the entry back as record bytes, with the layout chosen by the same three
 * cases and any OLE items appended after the external form. DocURL turns the stored encoded path
 * into a readable Windows-style path.
 */
using System;
using System.Collections;
using cyvera.Core;
using System.Runtime.CompilerServices;

namespace cyvera.Core
{
	public class XLSSupBookItem
	{
		private bool _SelfDoc;
		private string _DocURL;
		/// <summary>
		/// Set by Parse on the add-in marker; GetData then needs AddinName to be non-null.
		/// </summary>
		internal bool IsAddin;
		internal string AddinName;
		private  ArrayList _SheetNames;
		private  ArrayList _OLEData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public XLSSupBookItem()
			{
				_SheetNames = new ArrayList();
				_OLEData = new ArrayList();
				_SelfDoc = true;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public XLSSupBookItem(Blob data)
			{
				_SheetNames = new ArrayList();
				_OLEData = new ArrayList();
				Parse(data);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int Parse(Blob record)
			{
				uint pos,
				stop;
				pos = 0;
				stop = record.DataLength;
				while (pos < stop)
				{
					// Each pass reads a count word and peeks at the following word. Count 1 with
					// 0x3A01 marks an add-in, 0x0401 marks the self book, and anything else is
					// read as a path string starting at that word followed by count sheet names.
					ushort count = record.GetWord(pos);
					pos += 2;
					ushort type = record.GetWord(pos);
					if (count == 1 && type == 0x3A01)
					{
						IsAddin = true;
						break;
					}
					else if (type == 0x0401)
					{
						_SelfDoc = true;
						pos += 2;
					}
					else
					{
						_DocURL = record.GetBiffString(ref pos, false, true);
						_SelfDoc = false;
						for (int i = 0;
								i < count; i++)
						{
							_SheetNames.Add(record.GetBiffString(ref pos, false, true));
						}
					}
				}

				return 1;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int AddOLEData(Blob record)
			{
				// Items that fail to parse are dropped silently; the result is 1 either way.
				try
				{
					XLSOLEItem olei = new XLSOLEItem(record);
					_OLEData.Add(olei);
				}
				catch
				{
				}
				return 1;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetOLEDataLength()
			{
				int n = _OLEData.Count;
				int total = 0;
				if (n > 0)
				{
					for (int i = 0;
							i < n; i++)
					{
						XLSOLEItem olei = (XLSOLEItem)_OLEData[i];
						if (olei != null)
							total  +=  4 + olei.GetSectionLength();
					}
				}
				return total;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Blob GetData(int count)
			{
				int len,
				n;
				if (IsAddin)
				{
					int blen = 20 + AddinName.Length * 2 + 4;
					Blob bl = new Blob(blen);
					bl.AddBiffHeader(0x01AE, 4);
					bl.AddWord(1);
					bl.AddWord(0x3A01);
					bl.AddBiffHeader(0x23, 8 + AddinName.Length * 2 + 4);
					bl.AddWord(0);
					bl.AddWord(0);
					bl.AddWord(0);
					bl.AddByte((byte)(AddinName.Length));
					bl.AddByte(1);
					bl.AddWideString(AddinName);
					bl.AddByte(2);
					bl.AddByte(0);
					bl.AddByte(28);
					bl.AddByte(23);
					return bl;
				}
				else if (_SelfDoc)
				{
					Blob bl = new Blob(8);
					bl.AddBiffHeader(0x01AE, 4);
					bl.AddWord(count);
					bl.AddWord(0x0401);
					return bl;
				}
				// Compute necessary length
				len = 9 + _DocURL.Length * 2;
				n = _SheetNames.Count;
				if (n > 0)
				{
					for (int i = 0;
							i < n; i++)
					{
						len += 3 + ((string)(_SheetNames[i])).Length * 2;
					}
				}
				// Fill data
				Blob bl2 = new Blob(len + GetOLEDataLength());
				bl2.AddBiffHeader(0x01AE, len - 4);
				bl2.AddWord(n);
				bl2.AddWord(_DocURL.Length);
				bl2.AddByte(1);
				bl2.AddWideString(_DocURL);
				if (n > 0)
				{
					for (int i = 0;
							i < n; i++)
					{
						string name = (string)(_SheetNames[i]);
						bl2.AddWord(name.Length);
						bl2.AddByte(1);
						bl2.AddWideString(name);
					}
				}
				n = _OLEData.Count;
				if (n > 0)
				{
					for (int i = 0;
							i < n; i++)
					{
						XLSOLEItem olei = (XLSOLEItem)_OLEData[i];
						if (olei != null)
							olei.AppendData(bl2);
					}
				}
				return bl2;
			}

		public bool IsSelfDoc
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
					return _SelfDoc;
				}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string MakeFileURL()
			{
				string url,
				relUrl;
				int len,
				pos;
				url = "";
				relUrl = "";
				len = _DocURL.Length;
				pos = 0;
				while (pos < len)
				{
					char c = _DocURL[pos];
					switch ((int)c)
					{
							// volume
						case 0x01:
							// A volume code at position 0 is skipped; otherwise the next char is a
							// drive letter giving "C:\", or '@' giving "\\".
							if (pos > 0)
							{
								pos++;
								c = _DocURL[pos];
								if (c != '@')
									url = url + c + @":\";
								else
									url  +=  @"\\";
							}
							pos++;
							break;

							// same volume
						case 0x02:
							url  +=  @"\";
							pos++;
							break;

							// sub dir
						case 0x03:
							// Pending text becomes a directory.
							url = url + relUrl + @"\";
							relUrl = "";
							pos++;
							break;

							// parent
						case 0x04:
							url = url + relUrl + @"..\";
							relUrl = "";
							pos++;
							break;

							// long name
						case 0x05:
							// The char after the code gives the count of chars copied straight
							// into the path.
							pos++;
							int n = _DocURL[pos];
							pos++;
							for (int i = 0;
									i < n; i++)
							{
								url  +=  _DocURL[pos + i];
							}
							pos  +=  n;
							break;

							// not used
						case 0x06:
						case 0x08:
						case 0x09:
							// DocURL callers such as Externs.GetExtSheetNames catch this.
							throw new Exception();

						default:
							relUrl = relUrl + c;
							pos++;
							break;
					}
				}
				// Trailing text is the file name, put in brackets. Example: 0x02 "docs" 0x03
				// "Book.xls" gives "\docs\[Book.xls]".
				if (relUrl != "")
					url = url + "[" + relUrl + "]";
				return url;
			}

		public string DocURL
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
					return MakeFileURL();
				}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string SheetName(int index)
			{
				// Indexes are 1-based; out of range, ArrayList throws.
				return (string)_SheetNames[index - 1];
			}
	}
}
