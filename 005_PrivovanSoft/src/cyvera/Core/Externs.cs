/*
 * Maps extern IDs to sheet ranges (ExternValue) held in the inherited hashed list, and answers the
 * formula engine's sheet, name and cell queries through IExternalAccessor. References into this
 * workbook (supbook index equal to SelfBookIndex) store sheet IDs ordered low to high. References
 * into other books store that book's sheet indexes as given. Lookups by name or index resolve to
 * sheet IDs, then find or append a matching entry. Before saving, BuildReferred numbers the
 * entries to write and fills their store indexes, which StoreExterns then reads, so it must run
 * first.
 */
using System;
using cyvera.Formula;
using System.Runtime.CompilerServices;
using cyvera.Collections;

namespace cyvera.Core
{
	////////////////////////////////////////////////////////////////
	// ExternValue
	// 

	public class ExternValue
	{
		/// <summary>
		/// For references into this workbook these hold sheet IDs; for other books, that book's
		/// 1-based sheet indexes.
		/// </summary>
		private int _Sheet1ID;
		private int _Sheet2ID;
		/// <summary>
		/// Save-time sheet indexes, set by Externs.ReplaceIDWithIndex; Equals and GetHashCode
		/// ignore them, so changing them does not move the entry in a hash.
		/// </summary>
		private int _Sheet1Index;
		private int _Sheet2Index;
		private int _SupBookIndex;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExternValue(int Sheet1ID,
					int Sheet2ID,
					int SupBookIndex)
			{
				_Sheet1ID = Sheet1ID;
				_Sheet2ID = Sheet2ID;
				_SupBookIndex = SupBookIndex;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object Value)
			{
				ExternValue v = Value as ExternValue;

				if (v == null)
					return false;
				return (v.Sheet1ID == _Sheet1ID &&
						v.Sheet2ID == _Sheet2ID &&
						v.SupBookIndex == _SupBookIndex);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
			{
				// Mixes the same three fields Equals compares. Example: IDs 1 and 2, supbook 0
				// gives 1, then 35+1=36, then 1188+37=1225.
				int h = _Sheet1ID;
				h += h>>5;
				h = 33 * h + _Sheet2ID;
				h += h>>5;
				h = 33 * h + _SupBookIndex;
				h += h>>5;
				return h;
			}

		public int Sheet1ID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
					return _Sheet1ID;
				}
		}

		public int Sheet2ID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
					return _Sheet2ID;
				}
		}

		public int SupBookIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
					return _SupBookIndex;
				}
		}

		public int StoreSheet1Index
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
					return _Sheet1Index;
				}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
				{
					_Sheet1Index = value;
				}
		}

		public int StoreSheet2Index
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
					return _Sheet2Index;
				}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
				{
					_Sheet2Index = value;
				}
		}
	}

	////////////////////////////////////////////////////////////////
	// Externs
	// 

	public class Externs: HashedList, IExternalAccessor
	{
		private Worksheets _Sheets;
		private XLSSupBook _SupBook;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Externs(Worksheets sheets)
			{
				_Sheets = sheets;
				_SupBook = new XLSSupBook();
			}

		public XLSSupBook SupBook
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
					return _SupBook;
				}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int AddExtern(int ExternID,
						int SupBookIndex,
						int Sheet1Index,
						int Sheet2Index)
			{
				int id;

				// If internal
				if (SupBookIndex == _SupBook.SelfBookIndex)
				{
					// Internal references are stored by sheet ID rather than index so they follow
					// sheets that are moved later.
					id = SetExternID(ExternID,
							Sheet1Index,
							Sheet2Index);
				}
				else
				{
					ExternValue v = new ExternValue(Sheet1Index,
								Sheet2Index,
								SupBookIndex);

					// A positive ExternID means the caller dictates the slot, so the lookup is
					// skipped and the value is written there; otherwise an equal entry is reused
					// or a new one appended. A result below 1 counts as not found.
					if (ExternID > 0)
						id = -1;
					else
						id = GetIndex(v);
					if (id < 1)
					{
						if (ExternID > 0)
						{
							SetValue(ExternID, v);
							id = ExternID;
						}
						else
							id = AddValue(v);
					}
				}
				return id;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int SetExternID(int ExternID,
						int Sheet1Index,
						int Sheet2Index)
			{
				int id1,
				id2;
				id1 = _Sheets.GetSheetIDByIndex(Sheet1Index);
				id2 = id1;
				// Equal indexes need only one lookup.
				if (Sheet1Index != Sheet2Index)
				{
					id2 = _Sheets.GetSheetIDByIndex(Sheet2Index);
				}
				// Ordering the IDs makes ranges given in either direction compare equal.
				if (id2 < id1)
				{
					int t;
					t = id2;
					id2 = id1;
					id1 = t;
				}
				ExternValue v = new ExternValue(id1,
								id2,
								_SupBook.SelfBookIndex);
				SetValue(ExternID, v);
				return ExternID;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetExternID(string SheetName)
			{
				return GetExternID(SheetName, SheetName);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetExternID(string Sheet1Name, string Sheet2Name)
			{
				int id1,
				id2;
				id1 = _Sheets.GetSheetIDByName(Sheet1Name);
				id2 = id1;
				// Either unknown name yields -1 and adds nothing.
				if (id1 < 0)
					return -1;
				if (Sheet1Name != Sheet2Name)
				{
					id2 = _Sheets.GetSheetIDByName(Sheet2Name);
				}
				if (id2 < 0)
					return -1;
				// Every successful lookup ends here, so asking for a range creates its entry if
				// none exists.
				return GetExternIDBySheetID(id1, id2);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetExternIDBySheetID(int Sheet1ID,
						int Sheet2ID)
			{
				int r;
				if (Sheet2ID < Sheet1ID)
				{
					r = Sheet2ID;
					Sheet2ID = Sheet1ID;
					Sheet1ID = r;
				}
				ExternValue v = new ExternValue(Sheet1ID,
								Sheet2ID,
								_SupBook.SelfBookIndex);
				int id = GetIndex(v);
				if (id > 0)
					return id;
				return AddValue(v);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetExternIDBySheetID(int SheetID)
			{
				return GetExternIDBySheetID(SheetID, SheetID);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetExternID(int SheetIndex)
			{
				return GetExternID(SheetIndex, SheetIndex);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetExternID(int Sheet1Index,
						int Sheet2Index)
			{
				// Indexes go through names to reach sheet IDs.
				return GetExternID(_Sheets.GetSheetNameByIndex(Sheet1Index),
							_Sheets.GetSheetNameByIndex(Sheet2Index));
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetExternIndex(int ExternID)
			{
				return GetSaveIndex(ExternID);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetSheetIndexes(int ExternID,
							out int SupBookIndex,
							out int Sheet1Index,
							out int Sheet2Index)
			{
				ExternValue v;
				v = (ExternValue)GetValue(ExternID);
				if (v == null)
				{
					Sheet1Index = -1;
					Sheet2Index = -1;
					SupBookIndex = -1;
					return false;
				}
				SupBookIndex = v.SupBookIndex;
				if (SupBookIndex == _SupBook.SelfBookIndex)
				{
					// Converts stored IDs to current positions. Success needs both positive, or
					// both stored IDs equal to -1.
					Sheet1Index = _Sheets.GetSheetIndexByID(v.Sheet1ID);
					Sheet2Index = _Sheets.GetSheetIndexByID(v.Sheet2ID);
					if (Sheet1Index > 0 && Sheet2Index > 0)
					{
						return true;
					}
					return (v.Sheet1ID == -1 && v.Sheet2ID == -1);
				}
				// External entries already hold the other book's indexes.
				Sheet1Index = v.Sheet1ID;
				Sheet2Index = v.Sheet2ID;
				return true;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetSheetIDs(int ExternID,
						out int SupBookIndex,
						out int Sheet1ID,
						out int Sheet2ID)
			{
				ExternValue v;
				v = (ExternValue)GetValue(ExternID);
				if (v == null)
				{
					Sheet1ID = -1;
					Sheet2ID = -1;
					SupBookIndex = -1;
					return false;
				}
				SupBookIndex = v.SupBookIndex;
				Sheet1ID = v.Sheet1ID;
				Sheet2ID = v.Sheet2ID;
				// Unlike GetSheetIndexes, a -1/-1 entry reports false here.
				return (Sheet1ID > 0 && Sheet2ID > 0);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetExtSheetNames(int SupBookIndex,
					int Sheet1Index,
					int Sheet2Index,
					out string SheetNames)
			{
				// Any failure, including an empty sheet name or an exception from the supbook,
				// gives an empty string and false.
				try
				{
					XLSSupBookItem rec = _SupBook.SupBookItem(SupBookIndex);
					string url = rec.DocURL;
					string s = rec.SheetName(Sheet1Index);
					if (s == "")
						throw new Exception();
					// Example: path "\docs\[Book.xls]" with sheets 1 and 3 named "A" and "B's"
					// gives '\docs\[Book.xls]A:B''s', with the whole text quoted once and inner
					// quotes doubled.
					SheetNames = url + s;
					if (Sheet1Index != Sheet2Index)
					{
						s = rec.SheetName(Sheet2Index);
						if (s == "")
							throw new Exception();
						SheetNames = SheetNames + ":" + s;
					}
					SheetNames = "'" + SheetNames.Replace("'", "''") + "'";
					return true;
				}
				catch
				{
					SheetNames = "";
					return false;
				}
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetSheetNames(int ExternID,
					out string SheetNames)
			{
				try
				{
					int id1,
					id2,
					svId;
					if (!GetSheetIndexes(ExternID,
								out svId,
								out id1,
								out id2))
					{
						throw new Exception();
					}
					// If internal
					if (svId != _SupBook.SelfBookIndex)
					{
						// Other books take the single-quoted path form; this workbook's sheets are
						// quoted one by one, as 'A':'B'.
						return GetExtSheetNames(svId, id1, id2, out SheetNames);
					}
					string s;
					s = _Sheets.GetSheetNameByIndex(id1);
					if (s == "")
						throw new Exception();
					SheetNames = "'" + s.Replace("'", "''") + "'";
					if (id1 != id2)
					{
						s = _Sheets.GetSheetNameByIndex(id2);
						if (s == "")
							throw new Exception();
						SheetNames = SheetNames + ":'" + s.Replace("'", "''") + "'";
					}
					return true;
				}
				catch
				{
					SheetNames = "";
					return false;
				}
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Name2ID(string SheetName)
			{
				return _Sheets.GetSheetIDByName(SheetName);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ID2Index(int SheetID)
			{
				return _Sheets.GetSheetIndexByID(SheetID);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string Index2Name(int SheetIndex)
			{
				return _Sheets.GetSheetNameByIndex(SheetIndex);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetNameStoreIndexByID(int NameID)
			{
				return _Sheets.GetNameStoreIndexByID(NameID);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetNameIDByName(string Name, int SheetID)
			{
				return _Sheets.GetNameIDByName(Name, SheetID);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetNameByID(int NameID)
			{
				return _Sheets.GetNameByID(NameID);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetExcel5BookExternID()
			{
				// One past the sheet count; with 3 sheets it returns 4.
				return _Sheets.Count + 1;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetSheetIDByNameID(int NameID)
			{
				return _Sheets.GetSheetIDByNameID(NameID);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetExternIDByNameID(int NameID)
			{
				int sheetID = GetSheetIDByNameID(NameID);
				// A name whose sheet ID is not positive gets -1 and no entry.
				if (sheetID > 0)
				{
					return GetExternIDBySheetID(sheetID);
				}
				return -1;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool ReplaceIDWithIndex(ExternValue val)
			{
				if (val == null)
					return false;
				
				// If internal
				if (val.SupBookIndex == _SupBook.SelfBookIndex)
				{
					val.StoreSheet1Index = ID2Index(val.Sheet1ID);
					val.StoreSheet2Index = ID2Index(val.Sheet2ID);
				}
				else
				{
					val.StoreSheet1Index = val.Sheet1ID;
					val.StoreSheet2Index = val.Sheet2ID;
				}
				// Fails only when an index did not resolve while at least one stored ID is
				// positive.
				if (val.StoreSheet1Index < 0 || val.StoreSheet2Index < 0)
				{
					if (val.Sheet1ID > 0 || val.Sheet2ID > 0)
						return false;
				}
				// IDs were ordered, but sheets may have been reordered since, so the indexes are
				// ordered again.
				if (val.StoreSheet1Index > val.StoreSheet2Index)
				{
					int t = val.StoreSheet1Index;
					val.StoreSheet1Index = val.StoreSheet2Index;
					val.StoreSheet2Index = t;
				}
				return true;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsTheSameWorkbook(int ExternID)
			{
				// ID 0 or an empty list counts as this workbook.
				if (ExternID == 0 || this.Count == 0)
					return true;
				ExternValue v = (ExternValue)GetValue(ExternID);
				return v.SupBookIndex == _SupBook.SelfBookIndex;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BuildReferred()
			{
				HashedListEntry e;
				int i,
				j;
				int n = this.Count;
				j = 0;
				for (i = 0; i < n; i++)
				{
					e = this.List[i] as HashedListEntry;
					if (e != null)
					{
						// Entries that are referenced or lie within the first _DefaultCount are
						// given consecutive save positions from 0 if their sheets resolve; all
						// others get -1. Example: ref counts 2, 0, 1 with no defaults give 0, -1,
						// 1 and a referred count of 2.
						if (e.RefCount > 0 || i < _DefaultCount)
						{
							if (ReplaceIDWithIndex(e.Value as ExternValue))
							{
								e.Index = j;
								j++;
							}
							else
								e.Index = -1;
						}
						else
							e.Index = -1;
					}
				}
				_ReferredCount = j;
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StoreExterns(BlobList DataList,
					XlFileFormat FileFormat)
			{
				int[] arr = this.Referred;
				int count = 0;
				if (arr != null)
					count = arr.Length;
				// The buffer holds the 4-byte header, a 2-byte count and 6 bytes per entry; the
				// header length excludes the header itself.
				Blob bSup = DataList.GetBuff(6 + 6 * count);
				bSup.AddBiffHeader(0x0017, 2 + 6 * count);
				bSup.AddWord(count);
				for (int i = 0; i < count; i++)
				{
					int svId,
					start,
					end;
					// Supplies svId; start and end are then replaced by the store indexes
					// BuildReferred set.
					this.GetSheetIndexes(arr[i], out svId, out start, out end);
					ExternValue v = (ExternValue)GetValue(arr[i]);
					if (v != null)
					{
						start = v.StoreSheet1Index;
						end = v.StoreSheet2Index;
					}
					bSup.AddWord(svId);
					// Store indexes are 1-based and written 0-based; -1 stays -1. Example: sheets
					// 1 to 3 are written as 0 and 2.
					if (start != -1)
						start--;
					if (end != -1)
						end--;
					bSup.AddWord(start);
					bSup.AddWord(end);
				}
				DataList.Append(bSup);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CalcRetCode GetCellValue(int SheetIndex,
						int row,
						int col,
						out object Value)
			{
				// Sheets are 1-based; rows 0 to 65535 and columns 0 to 255 are accepted, anything
				// else gives a reference error.
				if (SheetIndex < 1 || SheetIndex > _Sheets.Count
						|| row < 0 || row > 65535
						|| col < 0 || col > 255)
				{
					Value = null;
					return CalcRetCode.xlsErrorRef;
				}
				return _Sheets[SheetIndex].GetCellValue(row, col, out Value);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetSheetUsedRange(int SheetIndex,
						out int row1,
						out int col1,
						out int row2,
						out int col2)
			{
				if (SheetIndex < 1 || SheetIndex > _Sheets.Count)
				{
					row1 = 0;
					col1 = 0;
					row2 = 0;
					col2 = 0;
					return false;
				}
				return _Sheets[SheetIndex].GetUsedRange(out row1,
							out col1,
							out row2,
							out col2);
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Date1904Mode()
			{
				return _Sheets.Date1904Mode();
			}
	}
}
