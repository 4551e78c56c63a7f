/*
 * Models a table as an ordered list of rows; each row holds its cells and a row format with one
 * cell format per cell. Tables are created with a nesting level: 1 at the top and one more inside
 * each cell. Rows and cells use that level to choose plain or nested RTF keywords. Callers build
 * the table through AddRow and the rows' AddCell and mark merges by setting flags on cell formats.
 * GetCellXSet turns the cell boundaries of all rows into one shared set of x positions.
 */
using System;
using System.Text;

namespace PrivovanSoft.Document.Html
{
	//###############################################
	//##          Table
	//###############################################
	
	internal class RtfTable : RtfContent
	{
		//==============================================
		//	friendly members
		//==============================================
		
		private int nestedlevel;
		
		
		//==============================================
		//! Gets the nested level of this table.
		//==============================================
		
		public int NestedLevel
		{
			get
			{
				return nestedlevel;
			}
		}
		
		/// <summary>
		/// The most recently added row, or null while the table is empty.
		/// </summary>
		internal RtfTableRow LastRow
		{
			get
			{
                if (ItemCount > 0)
                    return this[ItemCount - 1];
					return null;
			}
		}
		
		//==============================================
		//	indexer
		//==============================================
		
		public RtfTableRow this[int r]
		{
			get
			{
				return GetRow(r);
			}
		}
		
		public RtfTableCell this[int r, int c]
		{
			get
			{
				return GetCell(r, c);
			}
		}
		
		//==============================================
		//! Gets a table row by the row index.
		//==============================================
		
		public RtfTableRow GetRow(int r)
		{
            return GetItem(r) as RtfTableRow;
		}
		
		//==============================================
		//! Gets a table cell by the row and cell indices
		//==============================================
		
		public RtfTableCell GetCell(int r, int c)
		{
			// Returns null when the row does not exist; a missing cell is left to the row's
			// indexer.
			RtfTableRow row = this[r];
			if (row == null)
				return null;
			return row[c];
		}

		//==============================================
		//! Vertically merges the specified range of table cells.
		//==============================================
		
		public void VMerge(int c, int r1, int r2)
		{
			// Marks cells in column c from r1 to r2 inclusive: r1 starts the vertical merge and
			// each row below continues it. Example: VMerge(0, 1, 3) flags row 1 as first and rows
			// 2 and 3 as merged. A one-row or reversed range does nothing, and every addressed
			// cell must exist.
			if (r1 >= r2) return;
			this[r1, c].Format._clvmgf = true;
			for (r1 = r1 + 1; r1 <= r2; r1++)
				this[r1, c].Format._clvmrg = true;
		}

		//==============================================
		//! Horizontaly merges the specified range of table cells.
		//==============================================
		
		public void HMerge(int r, int c1, int c2)
		{
			// Same scheme along row r, from column c1 to c2 inclusive.
			if (c1 >= c2) return;
			this[r, c1].Format._clmgf = true;
			for (c1 = c1 + 1; c1 <= c2; c1++)
				this[r, c1].Format._clmrg = true;
		}

		//==============================================
		//! Adds a new row to the end of this table.
		//==============================================
		
		public RtfTableRow AddRow(bool copyLast)
		{
			// The row index is the current count, so it matches the row's position once the row is
			// added.
			RtfTableRow row = new RtfTableRow(this, ItemCount);
			RtfRowFormat rowFormat = new RtfRowFormat();
			// With copyLast, the new row takes the last row's format and gets as many cells as
			// that row has. Otherwise, or on an empty table, it starts with a default format and
			// no cells.
			if (copyLast && LastRow != null)
			{
				rowFormat.CopyFrom(LastRow.Format);
				for (int n = 0; n < LastRow.ItemCount; n++)
					row.AddCell(false);
			}
			// The format is assigned after the cells are added, so the row ends up holding
			// rowFormat in place of the one it was constructed with.
			row.format = rowFormat;
			AddItem(row);
			return row;
		}
		
		//==============================================
		//! Returns cell x coordinates set.
		//==============================================
		
		internal void GetCellXSet(int columnWidth, out int[] cellxset, out int[] cellxoffset, out int marginLeft)
		{
			// Expects at least one row, and at least one cell in every row, because it reads each
			// row's last cell and the first element of the result.
			IntHashtable hash = new IntHashtable();
			cellxoffset = new int[ItemCount];
			marginLeft = 0;
			bool autoWidth = false;
			// A negative width means auto: the width spans from the leftmost row start to the
			// rightmost last boundary. Example: rows starting at 100 and 300 and ending at 5100
			// and 4300 give width 5000 and margin 100.
			if (columnWidth < 0)
			{
				autoWidth = true;
				int mincellx = int.MaxValue;
				int maxcellx = int.MinValue;
				foreach (RtfTableRow r in content)
				{
					mincellx = Math.Min(mincellx, r.Format.Left);
					maxcellx = Math.Max(maxcellx, r[r.ItemCount - 1].Format._cellx);
				}
				columnWidth = maxcellx - mincellx;
				marginLeft = mincellx;
			}
			for (int r = 0; r < ItemCount; r++)
			{
				RtfTableRow row = this[r];
				//=============================
				//	common row offset (centered or right).
				//=============================
				int offset = 0;
                // Left-justified rows keep offset 0; other rows are shifted so their span sits
                // centered or at the right edge. Example: width 6000, row Left 0 and last boundary
                // 4000 give span 4000 and offset 1000 when centered, or 2000 when right-justified.
                if (row.Format.RowJust != RowJust.Left)
				{
					int rowlen = row[row.ItemCount - 1].Format._cellx - row.Format.Left;
                    if (row.Format.RowJust == RowJust.Center)
                        offset = (columnWidth - rowlen) / 2;
					else
						offset = columnWidth - rowlen;
					// Subtracting Left places the row's start exactly at the computed position.
					// With auto width, that position is measured from the shared left margin
					// instead of from 0.
					if (!autoWidth)
						offset -= row.Format.Left;
					else
						offset += marginLeft - row.Format.Left;
				}
				cellxoffset[r] = offset;
				// Keys act as a set: each row's start and every cell boundary, shifted by the
				// row's offset, is recorded once, so boundaries shared by several rows appear a
				// single time.
				hash[row.Format.Left + offset] = row.Format.Left + offset;
				foreach (RtfCellFormat c in row.Format.cells)
					hash[c._cellx + offset] = c._cellx + offset;
			}
			cellxset = hash.ToOrderedKeys();
			// The reported margin is the first of the ordered keys, which replaces the auto margin
			// set above.
			marginLeft = cellxset[0];
		}
		
		internal override void Render(RtfState state, StringBuilder sb)
		{
			base.Render(state, sb);
            // After the rows, pard resets paragraph formatting so in-table properties do not carry
            // over to the content that follows.
            RtfKeyword.kw_pard.Render(sb);
		}

		//==============================================
		//	Constructors
		//==============================================
		
		internal RtfTable(int nestedlevel) : base()
		{
			objectType = RtfObjectType.Table;
			this.nestedlevel = nestedlevel;
		}

		/// <summary>
		/// Row count comes from rowHeights.Length and column count from colWidths.Length, and
		/// rowHeights needs at least one element. Every later row copies the first row's format and
		/// cell count. Example: widths {1000, 2000} give boundaries 1000 and 3000.
		/// </summary>
		internal RtfTable(int nestedlevel, int rowCount, int colCount, int[] rowHeights, int[] colWidths) : this(nestedlevel)
		{
			RtfTableRow row = AddRow(false);
			row.Format._trrh = rowHeights[0];
			for (int c = 0; c < colWidths.Length; c++)
				row.AddCell(colWidths[c]);
			for (int r = 1; r < rowHeights.Length; r++)
				AddRow(true).Format._trrh = rowHeights[r];
		}
	}
}
