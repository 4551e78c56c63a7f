/*
 * Holds per-column settings for up to 256 columns in a sparse array, and reads of unset indices
 * fall back to one shared default column. Setters create a column on demand from that default,
 * passing xf indexes to xfList.ChangeIndex, and keep the assigned count and lowest and highest
 * assigned index up to date. Store writes a fixed leading record, then walks columns 0..maxCol and
 * merges adjacent equal columns into one record per run. MaxOutlineLevel is recomputed only while
 * Store runs.
 */
namespace cyvera.Core
{
using System.Runtime.CompilerServices;
	using System;

	public class ColumnList
	{
		/// <summary>
		/// Matches CheckIndex, which accepts indexes 0 to 255.
		/// </summary>
		private const int MaxColumns = 256;

		/// <summary>
		/// A null entry means the column is unset, and getters then report defaultColumn's values.
		/// </summary>
		private ColumnInfo[] columns;

		/// <summary>
		/// Template for new columns and fallback for reads; StandardWidth reads and writes its
		/// Width.
		/// </summary>
		private ColumnInfo defaultColumn;

		/// <summary>
		/// minCol, maxCol and count are all zero when no column is assigned.
		/// </summary>
		private ushort minCol;

		private ushort maxCol;

		private ushort count;

		private byte maxOutlineLevel;

		private XFList xfList;

		private CellsHeap cells;

		private int defaultXFIndex;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColumnList(XFList xflist, CellsHeap cells)
		{
			defaultXFIndex = 15;
			xfList = xflist;
			this.cells = cells;
			columns = new ColumnInfo[MaxColumns];
			// New columns inherit this xf index through defaultColumn.
			defaultColumn = new ColumnInfo();
			defaultColumn.xfindex = defaultXFIndex;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			// Only releases the xf index of each assigned column; the array, count and bounds are
			// left as they are.
			for (int i = 0; i < MaxColumns; i++)
			{
				if (columns[i] != null)
				{
					xfList.DecRefCount(columns[i].xfindex);
				}
			}
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return count;
			}
		}

		public int MinCol
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return minCol;
			}
		}

		public int MaxCol
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return maxCol;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Assigned(int Index)
		{
			CheckIndex(Index);
			return columns[Index] != null;
		}

		public int DefaultXFIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return defaultXFIndex;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateColumn(int ci)
		{
			ColumnInfo columnInfo = new ColumnInfo();
			// Only xfindex and hDbNR6gtJ6 are copied from the default; Hidden and outlinelevel
			// keep ColumnInfo's own initial values.
			xfList.ChangeIndex(columnInfo.xfindex, defaultColumn.xfindex);
			columnInfo.xfindex = defaultColumn.xfindex;
			columnInfo.hDbNR6gtJ6 = defaultColumn.hDbNR6gtJ6;
			columns[ci] = columnInfo;
			// The count == 0 test lets the first column set both bounds: creating 10 on an empty
			// list gives min = max = 10, then creating 3 moves min to 3.
			if (ci < minCol || count == 0)
			{
				minCol = (ushort)ci;
			}
			if (ci > maxCol || count == 0)
			{
				maxCol = (ushort)ci;
			}
			count++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Blob GetColInfoRecord(int ci, XlFileFormat XlFormat, int CurCount)
		{
			ColumnInfo columnInfo = columns[ci];
			if (columnInfo == null)
			{
				// Store only passes the start of a run, which is always assigned.
				return null;
			}
			Blob blob = new Blob(16);
			blob.AddWord(125);
			blob.AddWord(12);
			blob.AddWord(ci);
			// A run of more than one column that ends at column 255 writes 256 as its end; for
			// example ci = 250 with CurCount = 6. A single column at 255 writes 255.
			if (ci + CurCount - 1 == 255 && CurCount > 1)
			{
				blob.AddWord((ushort)MaxColumns);
			}
			else
			{
				blob.AddWord((ushort)(ci + CurCount - 1));
			}
			blob.AddWord(columnInfo.hDbNR6gtJ6);
			blob.AddWord((ushort)xfList.GetSaveIndex(columnInfo.xfindex));
			// Tracks the largest level - 1 over all records written in this Store pass.
			byte level = (byte)columnInfo.outlinelevel;
			if (maxOutlineLevel < level - 1)
			{
				maxOutlineLevel = (byte)(level - 1);
			}
			// Bit 0 is Hidden and bits 8-10 hold level - 1; for example, hidden with outlinelevel
			// 3 gives 1 | 2 << 8 = 0x201.
			ushort value = (ushort)((columnInfo.Hidden ? 1 : 0) | ((level - 1) & 7) << 8);
			blob.AddWord(value);
			blob.AddWord(2);
			return blob;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Blob GetDefColWidthRecord()
		{
			Blob blob = new Blob(6);
			blob.AddWord(85);
			blob.AddWord(2);
			blob.AddWord(8);
			return blob;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CheckIndex(int ci)
		{
			if (ci > 255 || ci < 0)
			{
				throw new Exception(string.Format("Invalid Column Index: {0}, ColumnListSize: {1}", ci, MaxColumns));
			}
		}

		/// <summary>
		/// Reads never create a column, so querying an unset index does not change count or the
		/// bounds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private ColumnInfo GetColumnOrDefault(int ci)
		{
			CheckIndex(ci);
			if (columns[ci] == null)
			{
				return defaultColumn;
			}
			return columns[ci];
		}

		/// <summary>
		/// Every setter goes through here, so setting any value, even a default one, makes the
		/// column assigned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private ColumnInfo GetOrCreateColumn(int ci)
		{
			CheckIndex(ci);
			if (columns[ci] == null)
			{
				CreateColumn(ci);
			}
			return columns[ci];
		}

		/// <summary>
		/// Has no CheckIndex. Deleting the lowest column scans upward for the next assigned one;
		/// deleting the highest scans downward. For example, with columns 2, 5 and 9, deleting 2
		/// gives minCol 5 and count 2.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void DeleteColumn(int ci)
		{
			if (columns[ci] == null)
			{
				return;
			}
			columns[ci] = null;
			if (count > 1)
			{
				if (ci == minCol)
				{
					for (int i = minCol + 1; i <= maxCol; i++)
					{
						if (columns[i] != null)
						{
							minCol = (ushort)i;
							break;
						}
						if (i == maxCol)
						{
							minCol = 0;
							maxCol = 0;
							count = 0;
						}
					}
				}
				else if (ci == maxCol)
				{
					for (int i = maxCol - 1; i >= minCol; i--)
					{
						if (columns[i] != null)
						{
							maxCol = (ushort)i;
							break;
						}
						if (i == minCol)
						{
							minCol = 0;
							maxCol = 0;
							count = 0;
						}
					}
				}
			}
			if (count > 0)
			{
				count--;
				// Removing the last column resets all three fields to zero.
				if (minCol > maxCol || count == 0)
				{
					minCol = 0;
					maxCol = 0;
					count = 0;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ColumnInfo GetColumnInfo(int ci)
		{
			// Returns the raw entry, which may be null, with no range check.
			return columns[ci];
		}

		/// <summary>
		/// Copies fields into the stored instance instead of keeping newColInfo. A null newColInfo
		/// resets an existing column to the default values but leaves it assigned; with no existing
		/// column it does nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetColumnInfo(int ci, ColumnInfo newColInfo)
		{
			if (columns[ci] == null && newColInfo != null)
			{
				CreateColumn(ci);
			}
			ColumnInfo columnInfo = columns[ci];
			if (columnInfo != null)
			{
				if (newColInfo == null)
				{
					newColInfo = defaultColumn;
				}
				xfList.ChangeIndex(columnInfo.xfindex, newColInfo.xfindex);
				columnInfo.xfindex = newColInfo.xfindex;
				columnInfo.Hidden = newColInfo.Hidden;
				columnInfo.hDbNR6gtJ6 = newColInfo.hDbNR6gtJ6;
				columnInfo.outlinelevel = newColInfo.outlinelevel;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetColInfo(int Index, ushort width, bool hidden, int xfindex, byte outlinelevel)
		{
			// Indexes above 255 are ignored without error, but negative ones still reach
			// CheckIndex and throw.
			if (Index <= 255)
			{
				ColumnInfo columnInfo = GetOrCreateColumn(Index);
				columnInfo.Hidden = hidden;
				columnInfo.hDbNR6gtJ6 = width;
				columnInfo.outlinelevel = outlinelevel;
				xfList.ChangeIndex(columnInfo.xfindex, xfindex);
				columnInfo.xfindex = xfindex;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetFirstVisible()
		{
			// If all 256 columns are hidden, the call for index 256 throws and the catch returns
			// 0.
			int index = 0;
			try
			{
				while (GetHidden(index))
				{
					index++;
				}
			}
			catch
			{
				return 0;
			}
			return index;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetHidden(int Index)
		{
			return GetColumnOrDefault(Index).Hidden;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetHidden(int Index, bool Value)
		{
			GetOrCreateColumn(Index).Hidden = Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double GetWidth(int Index)
		{
			return GetColumnOrDefault(Index).Width;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetWidth(int Index, double Value)
		{
			GetOrCreateColumn(Index).Width = Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetXFIndex(int Index)
		{
			return GetColumnOrDefault(Index).xfindex;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetXFIndex(int Index, int Value)
		{
			ColumnInfo columnInfo = GetOrCreateColumn(Index);
			xfList.ChangeIndex(columnInfo.xfindex, Value);
			columnInfo.xfindex = Value;
		}

		public double StandardWidth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return defaultColumn.Width;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				defaultColumn.Width = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetOutlineLevel(int Index)
		{
			return GetColumnOrDefault(Index).outlinelevel;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetOutlineLevel(int Index, int Value)
		{
			GetOrCreateColumn(Index).outlinelevel = Value;
		}

		/// <summary>
		/// Step may be negative; the result is not clamped.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Group(int Index, int Step)
		{
			GetOrCreateColumn(Index).outlinelevel += Step;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StoreStandardWidth(BlobList DataList, XlFileFormat FileFormat)
		{
			Blob buff = DataList.GetBuff(6);
			buff.AddWord(153);
			buff.AddWord(2);
			buff.AddWord(defaultColumn.hDbNR6gtJ6);
			DataList.Append(buff);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Store(BlobList DataList, XlFileFormat FileFormat)
		{
			// Reset so that MaxOutlineLevel reflects only this pass.
			maxOutlineLevel = 0;
			DataList.Append(GetDefColWidthRecord());
			int firstCol = -1;
			int runCount = 0;
			bool flush = false;
			// When the list is empty, maxCol is 0, so only column 0 is checked.
			for (int i = 0; i <= maxCol; i++)
			{
				if (columns[i] != null)
				{
					if (firstCol < 0)
					{
						firstCol = i;
						runCount = 1;
					}
					if (firstCol < i)
					{
						// A run grows while each column Equals the run's first column. For
						// example, with columns 3, 4 and 5 equal, 6 different and 7 unset, one
						// record covers 3..5 and another covers 6.
						if (columns[firstCol].Equals((object)columns[i]))
						{
							runCount++;
						}
						else
						{
							flush = true;
						}
					}
				}
				else if (firstCol < i && firstCol >= 0)
				{
					flush = true;
				}
				if (flush)
				{
					DataList.Append(GetColInfoRecord(firstCol, FileFormat, runCount));
					flush = false;
					// The column that broke the run starts the next run; an unset column leaves no
					// run open.
					if (columns[i] != null)
					{
						runCount = 1;
						firstCol = i;
					}
					else
					{
						runCount = 0;
						firstCol = -1;
					}
				}
			}
			// Writes the run still open when the loop ends, which reaches maxCol.
			if (runCount > 0)
			{
				DataList.Append(GetColInfoRecord(firstCol, FileFormat, runCount));
			}
		}

		/// <summary>
		/// Only updated by GetColInfoRecord, so it is meaningful after Store.
		/// </summary>
		public int MaxOutlineLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return maxOutlineLevel;
			}
		}
	}
}
