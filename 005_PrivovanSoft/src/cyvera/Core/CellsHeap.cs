/*
 * Keeps every cell object of one worksheet in a sparse, lazily allocated four-level array, and
 * keeps a cached bounding box of used rows and columns in step with it. CellsHeap is the entry
 * point and reaches cells through the nested CellsTable. Each path that creates or places a cell
 * goes through PrepareCell, which widens the per-row column bounds and the sheet-wide
 * row1/row2/col1/col2 box. DeleteValue and ReleaseValue go through DirtyCell to shrink that box
 * again. Format indexes resolve from the cell, then the row, then the column, and each change to a
 * cell's index here is reported through xflist.ChangeIndex. StoreCells writes all cells in 32-row
 * blocks, with bookmarks collected in DBCell objects and registered in a DBCellIndex.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using cyvera.Core.Utils;
using cyvera.Formula;


namespace cyvera.Core
{
   /**
   Provides cells heap for a single worksheet
  */
   public class CellsHeap
   {
    // row[8] -> col[6] -> col[6]
      class CellsTable
      {
        /// <summary>
        /// A cell's row is split into a high part row&gt;&gt;8, which indexes tRow, and a low part
        /// row&amp;255. Its column is split into a 64-cell block col&gt;&gt;6 and an offset
        /// col&amp;63. Inner arrays are allocated only when first written, so an empty region costs
        /// one null slot. With 256 outer slots, 256 rows per slot, 4 blocks and 64 cells per block,
        /// the table covers rows 0 to 65535 and columns 0 to 255; other indexes make the array
        /// access throw IndexOutOfRangeException. Example: row 1000, col 100 lives at
        /// tRow[3][232][1][36].
        /// </summary>
        public CellsTable()
        {
           tRow = new CellRef[256][][][];
        }

       /// <summary>
       /// Returns null as soon as any level on the path is unallocated, so reading never allocates.
       /// </summary>
       public CellRef GetValue( int row, int col )
       {
         CellRef [][][] rowlist = tRow[row>>8];
         if( rowlist == null ) return null;

         CellRef [][] hicell = rowlist[ row & 255];
         if( hicell == null ) return null;

         CellRef [] locell = hicell[col>>6];
         if( locell == null ) return null;

         return locell[col&63];
       }

        /// <summary>
        /// Allocates each missing level on the way down before writing, so even storing null builds
        /// the path; the callers here store null only where GetValue has just found a cell.
        /// </summary>
        public void StoreValue(int row, int col, CellRef value)
        {
            int ind = row >> 8;
            CellRef[][][] rowlist = tRow[ind];
            if (rowlist == null)
            {
                tRow[ind] = new CellRef[256][][];
                rowlist = tRow[ind];
            }

            ind = row & 255;
            CellRef[][] hicell = rowlist[ind];
            if (hicell == null)
            {
                rowlist[ind] = new CellRef[4][];
                hicell = rowlist[ind];
            }

            ind = col >> 6;
            CellRef[] locell = hicell[ind];
            if (locell == null)
            {
                hicell[ind] = new CellRef[64];
                locell = hicell[ind];
            }

            ind = col & 63;
            locell[ind] = value;
        }

        /// <summary>
        /// Unlike ReleaseValue, this calls ClearValue on the cell with the worksheet before
        /// dropping it, so the contents are discarded. It returns false when nothing was stored,
        /// which lets the caller skip the bound repair.
        /// </summary>
        public bool DeleteValue( int row, int col, Worksheet book )
        {
          CellRef [][][] rowlist = tRow[row>>8];
          if( rowlist == null ) return false;

          CellRef [][] hicell = rowlist[ row & 255];
          if( hicell == null ) return false;

          CellRef [] locell = hicell[col>>6];
          if( locell == null ) return false;

          CellRef value = locell[col&63];
          if( value == null ) return false;

          value.ClearValue(book);
          value = null;
          locell[col&63] = value;

          return true;
      }

      /// <summary>
      /// Empties the slot without clearing the cell object, for the case where the same object is
      /// already installed at another address and must keep its contents.
      /// </summary>
      public bool ReleaseValue(int row, int col )
      {
          CellRef [][][] rowlist = tRow[row>>8];
          if( rowlist == null ) return false;

          CellRef [][] hicell = rowlist[ row & 255];
          if( hicell == null ) return false;

          CellRef [] locell = hicell[col>>6];
          if( locell == null ) return false;

          CellRef value = locell[col&63];
          if( value == null ) return false;
          locell[col&63] = null;

          return true;
      }

      /// <summary>
      /// Calls Clear on every stored cell but leaves the slots and arrays in place; CellsHeap.Clear
      /// replaces the whole table right afterwards.
      /// </summary>
      public void ClearAll(Worksheet book)
      {
          for (int hi = 0; hi < RowCount; hi++)
          {
              CellRef[][][] rowlist = tRow[hi];
              if (rowlist == null) continue;

              for (int lo = 0; lo < 256; lo++)
              {
                  CellRef[][] hicell = rowlist[lo];
                  if (hicell == null) continue;

                  for (int block = 0; block < 4; block++)
                  {
                      CellRef[] locell = hicell[block];
                      if (locell == null) continue;

                      for (int ind = 0; ind < 64; ind++)
                      {
                          if (locell[ind] != null)
                              locell[ind].Clear(book);
                      }
                  }
              }
          }
      }

      /// <summary>
      /// Writes the master cell at the area's top-left address and an empty record for every other
      /// address in the area. Each empty record uses the format index of the cell object at that
      /// address, or the master's index when no object exists there. The merge record is written
      /// last. Example: a 2 by 2 area gives one master record, three empty records and one merge
      /// record.
      /// </summary>
      private void StoreMergedArea(BlobList blob, XlFileFormat format, Worksheet sheet, CellRef master)
      {
          int mr1 = master.MergedAreaRow1;
          int mr2 = master.MergedAreaRow2;
          int mc1 = master.MergedAreaCol1;
          int mc2 = master.MergedAreaCol2;

          for (int i = mr1; i <= mr2; i++)
          {
              for (int j = mc1; j <= mc2; j++)
              {
                  if (i == mr1 && j == mc1)
                  {
                      master.Store(blob, format, sheet);
                  }
                  else
                  {
                      CellRef other = GetValue(i, j);
                      int xf = other == null ? master.XFIndex : other.XFIndex;
                      CellRef.StoreEmpty(blob, format, sheet, i, j, xf);
                  }
              }
          }

          master.StoreMergedRec(blob, format, sheet);
      }

      /// <summary>
      /// Accessible merged cells are written like ordinary cells; the others are written through
      /// x0YsQQd6nIw.
      /// </summary>
      private void StoreMergedCell(BlobList blob, XlFileFormat format, Worksheet sheet, CellRef cell)
      {
          if (cell.Accessible)
          {
              cell.Store(blob, format, sheet);
              return;
          }
          cell.x0YsQQd6nIw(blob, format, sheet);
      }

      /// <summary>
      /// FinalRowBlock and RegisterRowBlock both receive the blob size taken before this block's
      /// data is appended, so the registered position is the offset where the DBCell data starts.
      /// </summary>
      private void FinishRowBlock(BlobList blob, XlFileFormat format, DBCell dbcell, int lastrow, DBCellIndex index)
      {
          dbcell.FinalRowBlock(lastrow, blob.TotalSize);
          Blob data = dbcell.GetData(format);
          index.RegisterRowBlock(dbcell.BookmarkFirstRow, dbcell.BookmarkLastRow, blob.TotalSize);
          blob.Append(data);
      }

      /// <summary>
      /// Walks whole 256-row outer slots, from the one holding firstrow to the one holding lastrow.
      /// Inside the used range, rows are grouped into blocks of 32 counted from firstrow. At each
      /// block start a new DBCell is opened and rows.aWk7mNpsLY is called for the next 32 rows; row
      /// bookmarks and cell records follow, and the block is finished at its 32nd row or at
      /// lastrow. Merge records of accessible merged cells are held back and written after all
      /// blocks.
      /// </summary>
      public void Store(BlobList blob, XlFileFormat format, Worksheet sheet, DBCellIndex index, tAKtskPYkeK4xcTpx4H.s7MogFPccfi4a8IQkCs rows)
      {
          // The row range comes from the rows object, not from this heap's row1 and row2.
          int firstrow = rows.nEZ7FPhcri();
          int lastrow = rows.fTu7oAjphx();
          int firstblock = firstrow >> 8;
          int lastblock = lastrow >> 8;
          List<CellRef> merged = new List<CellRef>();
          DBCell dbcell = null;

          rows.iqI7pSf1Z5();

          for (int hi = firstblock; hi <= lastblock; hi++)
          {
              CellRef[][][] rowlist = tRow[hi];
              for (int lo = 0; lo < 256; lo++)
              {
                  // Block example: with firstrow 5 and lastrow 70, blocks start at rows 5, 37 and
                  // 69 (offsets 0, 32 and 64) and finish at rows 36, 68 and 70.
                  int row = (hi << 8) | lo;
                  CellRef[][] hicell = rowlist != null ? rowlist[lo] : null;

                  bool inrange = row >= firstrow && row <= lastrow;
                  // Rows below firstrow in the first outer slot give negative differences whose
                  // low five bits can still be zero. For example, firstrow 40 and row 8 give -32,
                  // and -32 & 31 is 0. The inrange test keeps such rows from opening a block.
                  if (((row - firstrow) & 31) == 0 && inrange)
                  {
                      dbcell = new DBCell(row, blob.TotalSize);
                      rows.aWk7mNpsLY(blob, format, row, row + 31);
                  }

                  // The bookmark goes into the currently open DBCell, at the blob offset reached
                  // before this row's cells are written.
                  if (rows.irc7v5JFfV(row))
                  {
                      dbcell.AddRowBookmark(row, blob.TotalSize);
                  }

                  if (hicell != null)
                  {
                      for (int block = 0; block < 4; block++)
                      {
                          CellRef[] locell = hicell[block];
                          if (locell == null) continue;

                          for (int ind = 0; ind < 64; ind++)
                          {
                              CellRef cell = locell[ind];
                              if (cell == null) continue;

                              // Merged cells are written through StoreMergedCell, and only the
                              // accessible ones are remembered, so that their merge records can be
                              // written once after all cell data.
                              if (cell.Merged)
                              {
                                  StoreMergedCell(blob, format, sheet, cell);
                                  if (cell.Accessible)
                                      merged.Add(cell);
                              }
                              else
                              {
                                  cell.Store(blob, format, sheet);
                              }
                          }
                      }
                  }

                  // A block closes at lastrow even when it holds fewer than 32 rows. dbcell then
                  // stays null until the next block start creates a new one.
                  if (row == lastrow || (((row - firstrow) & 31) == 31 && inrange))
                  {
                      FinishRowBlock(blob, format, dbcell, row, index);
                      dbcell = null;
                  }
              }
          }

          // Merge records follow all cell and DBCell data in the blob.
          foreach (CellRef cell in merged)
          {
              cell.StoreMergedRec(blob, format, sheet);
          }
      }

      /// <summary>
      /// RowCount is the number of outer slots in tRow, each covering 256 rows; ClearAll uses it as
      /// its outer bound.
      /// </summary>
      const int RowCount = 256;
      const int ColBlockCount = 256;
      const int ColBlockRowBits = 2;
      const int ColBlockColBits = 128;

      /// <summary>
      /// The indexes are row&gt;&gt;8, then row&amp;255, then col&gt;&gt;6, then col&amp;63, and
      /// each level stays null until first written.
      /// </summary>
      CellRef[][][][] tRow;
    };

    /// <summary>
    /// The owning worksheet, passed to the cell operations that clear, store or compute values.
    /// </summary>
    Worksheet sheet;
    CellsTable table;
    /// <summary>
    /// row1 to row2 and col1 to col2 form the inclusive bounding box of used cells. When rowcnt is
    /// 0 the box is empty and these bounds hold zeros.
    /// </summary>
    int row1;
    int row2;
    int col1;
    int col2;
    /// <summary>
    /// rowcnt and colcnt are the box height and width. NewRowCreated and NewColumnCreated treat a
    /// zero count as no box yet and start the box at the first address they see.
    /// </summary>
    int rowcnt;
    int colcnt;
    /// <summary>
    /// Row-level data, handed to CellsTable.Store and consulted for row format indexes and for
    /// per-row column bounds.
    /// </summary>
    internal tAKtskPYkeK4xcTpx4H.s7MogFPccfi4a8IQkCs Rows;
    internal ColumnList Columns;
    /// <summary>
    /// The format list, told through ChangeIndex whenever a cell's format index is replaced here.
    /// </summary>
    XFList xflist;
   /**
   Creates CellsHeap object
  */
      [MethodImpl(MethodImplOptions.NoInlining)]
      public CellsHeap( Worksheet Sheet, XFList xflist )
    {
            // Rows and Columns receive this heap and the same xflist, so rows, columns and cells
            // share one format list. The bounds start at zero with zero counts, meaning no cells
            // yet.
            sheet = Sheet;
            table = new CellsTable();
            this.xflist = xflist;
            this.Rows = new tAKtskPYkeK4xcTpx4H.s7MogFPccfi4a8IQkCs(this.xflist, this);
            this.Columns = new ColumnList(this.xflist, this); 

            row1 = 0;
            row2 = 0;
            col1 = 0;
            col2 = 0;
            rowcnt = 0;
            colcnt = 0;
	}

        [MethodImpl(MethodImplOptions.NoInlining)]
      public CellRef GetValue( int row, int col )
      {
        return table.GetValue(row,col);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void NewColumnCreated(int col)
      {
          // Example: with no columns yet, col 5 gives col1 = col2 = 5 and colcnt 1. A later col 2
          // lowers col1 to 2 and makes colcnt 4, and a col inside the box changes nothing. The box
          // only grows here; shrinking happens in DirtyCell.
          if (colcnt == 0)
          {
              col2 = col;
              col1 = col;
              colcnt = col2 - col1 + 1;
          }
          else
          {
              if (col2 < col)
              {
                  col2 = col;
                  colcnt = col2 - col1 + 1;
              }
              if (col1 > col)
              {
                  col1 = col;
                  colcnt = col2 - col1 + 1;
              }
          }
      }

      /// <summary>
      /// Returns the cached bound kept by NewRowCreated and DirtyCell rather than scanning the
      /// table.
      /// </summary>
      public int Row1
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
          get { return row1; }
      }

      public int Row2
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
          get { return row2; }
      }

      public int Col1
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
          get { return col1; }
      }

      public int Col2
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
          get { return col2; }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void NewRowCreated(int row)
      {
          // Same growth rule as NewColumnCreated, applied to rows. Example: rows 10, then 3, then
          // 7 give row1 3, row2 10 and rowcnt 8.
          if (rowcnt == 0)
          {
              row2 = row;
              row1 = row;
              rowcnt = row2 - row1 + 1;
          }
          else
          {
              if (row2 < row)
              {
                  row2 = row;
                  rowcnt = row2 - row1 + 1;
              }
              if (row1 > row)
              {
                  row1 = row;
                  rowcnt = row2 - row1 + 1;
              }
          }
    }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void PrepareCell( int row, int col, ref CellRef cell)
      {
        // A new cell takes the effective format index of its address (cell, then row, then
        // column), and xflist is told of the change from the cell's initial index. An existing
        // cell moved here only gets its address updated and keeps its own format.
        if (cell == null)
        {
          cell = new CellRef(row, col);
          int newind = GetXFIndex(row, col);
          xflist.ChangeIndex(cell.XFIndex, newind);
          cell.XFIndex = newind;
        }
        else
        {
          cell.SetRowCol(row, col);
        }

        // A MinCol below zero means the row has no cells yet, so the first cell sets it. Example:
        // MinCol -1 and MaxCol -1 with col 7 give 7 and 7; a later col 3 lowers MinCol to 3.
        RowInfo info = this.Rows.mON74sAn9N(row);
        if (info != null)
        {
          if (info.MinCol < 0 || info.MinCol > col)
            info.MinCol = col;

          if (info.MaxCol < col)
            info.MaxCol = col;
        }
         
        NewRowCreated(row);
        NewColumnCreated(col);
      }

     /**
      Checks CellRef in given row:col pair if it is assigned and not empty
     */
      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool Assigned(int row, int col )
      {
        // Only the presence of a stored cell object is checked, so a cell created just to hold a
        // format or a merge mark also counts.
        return (table.GetValue(row,col) != null);
      }

  /**
   Always returns not null
   Adjusts values of row1, col1, row2, col2 if new CellRef is created
  */
      [MethodImpl(MethodImplOptions.NoInlining)]
      public CellRef GetOrCreateValue(int row, int col )
      {
        // Only the creation path updates the bounds. When StoreValue throws, the new cell is
        // cleared and the exception is rethrown, so the caller never receives the unstored object.
        CellRef cell = table.GetValue(row,col);
        if( cell == null ) 
        {
          PrepareCell( row, col, ref cell);
          try 
          {
            table.StoreValue( row, col, cell );
          }
          catch 
          {
            cell.Clear(sheet);
            cell = null;
            throw;
          }
        }
        return cell;
      }

      /**
       Clear cell for given row and col
       Free memory thats used by the contents of this cell
     */
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void ClearCell( int row, int col )
      {
        // Clears the cell's contents and empties its slot. Unlike DeleteValue, it does not call
        // DirtyCell, so row1 to col2 and the row's MinCol and MaxCol still cover this address.
        CellRef cell = table.GetValue( row, col );
        if( cell != null ) 
        {
          cell.Clear(sheet);
          table.StoreValue( row, col, null );
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void DeleteValue(int row, int col)
      {
        // DirtyCell runs only when a cell was actually removed.
        if (table.DeleteValue(row, col, sheet))
        {
          DirtyCell( row, col);
        }
      }

      // Checks cached values of [Row|Col][1|2]
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void DirtyCell( int row, int col)
      {
          // Repairs the cached bounds after the cell at row, col is removed, starting with the
          // row. If it was the row's only column, the row counts as emptied: S3h7X6Sx2l is called
          // for the row when RdT7dsMPyU(rinfo) is true, and otherwise MinCol and MaxCol are reset
          // to -1. If it was the row's first or last column, the nearest occupied column inward
          // becomes the new bound. Example: MinCol 2, MaxCol 9 and cells at 2, 5 and 9; removing
          // column 2 scans columns 3, 4 and 5 and sets MinCol to 5.
          bool isfound = false;
          RowInfo rinfo = this.sheet.RPPpujfdyU().kHQ7CIHZKA(row);
          // searh in row
          if (rinfo != null)
          {
              int minc = rinfo.MinCol;
              int maxc = rinfo.MaxCol;
              if (minc == col && maxc == col)
              {
                  if (this.sheet.RPPpujfdyU().RdT7dsMPyU(rinfo))
                  {
                      this.sheet.RPPpujfdyU().S3h7X6Sx2l(row);
                  }
                  else
                  {
                      rinfo.MinCol = -1;
                      rinfo.MaxCol = -1;
                  }

                  isfound = true;
              }
              else if (minc < maxc && minc == col)
              {
                  for (int i = minc + 1; i <= maxc; i++)
                  {
                      if (table.GetValue(row, i) != null)
                      {
                          rinfo.MinCol = i;
                          break;
                      }
                  }
              }
              else if (minc < maxc && maxc == col)
              {
                  for (int i = maxc - 1; i >= minc; i--)
                  {
                      if (table.GetValue(row, i) != null)
                      {
                          rinfo.MaxCol = i;
                          break;
                      }
                  }
              }
          }

          // check Row1 & Row2
          if (isfound && rowcnt > 0)
          {
              if (row == row1 && row == row2)
              {
                  rowcnt = 0;
                  row1 = 0;
                  row2 = 0;
                  col1 = 0;
                  col2 = 0;
                  colcnt = 0;
              }
              else if (row == row1)
              {
                  for (int i = row1 + 1; i <= row2; i++)
                  {
                      rinfo = this.sheet.RPPpujfdyU().kHQ7CIHZKA(i);
                      if (rinfo != null && rinfo.MinCol >= 0)
                      {
                          row1 = i;
                          rowcnt = row2 - row1 + 1;
                          break;
                      }
                  }
              }
              else if (row == row2)
              {
                  for (int i = row2 - 1; i >= row1; i--)
                  {
                      rinfo = this.sheet.RPPpujfdyU().kHQ7CIHZKA(i);
                      if (rinfo != null && rinfo.MinCol >= 0)
                      {
                          row2 = i;
                          rowcnt = row2 - row1 + 1;
                          break;
                      }
                  }
              }
          }

          // check Col1 & Col2
          if (col == col1 && rowcnt > 0)
          {
              int minc = col2;
              for (int i = row1; i <= row2; i++)
              {
                  rinfo = this.sheet.RPPpujfdyU().kHQ7CIHZKA(i);
                  if (rinfo != null && rinfo.MinCol >= 0 && rinfo.MinCol < minc)
                  {
                      minc = rinfo.MinCol;
                      if (minc == col1)
                          break;
                  }
              }
              if (minc > col1)
              {
                  col1 = minc;
                  colcnt = col2 - col1 + 1;
              }
          }
          else if (col == col2 && rowcnt > 0)
          {
              int maxc = col1;
              for (int i = row1; i <= row2; i++)
              {
                  rinfo = this.sheet.RPPpujfdyU().kHQ7CIHZKA(i);
                  if (rinfo != null && rinfo.MaxCol >= 0 && rinfo.MaxCol > maxc)
                  {
                      maxc = rinfo.MaxCol;
                      if (maxc == col2)
                          break;
                  }
              }
              if (maxc < col2)
              {
                  col2 = maxc;
                  colcnt = col2 - col1 + 1;
              }
          }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void MoveCell( int srcrow, int srccol, int dstrow, int dstcol, bool keepformat, int row1, int col1, int row2, int col2, int drow, int dcol )
      {
        // Moving a cell onto itself does nothing. Otherwise the destination is emptied first,
        // through DeleteValue, which discards what was there and repairs the bounds.
        if (dstrow == srcrow && dstcol == srccol) return;

        // clear destination value
        DeleteValue( dstrow, dstcol );

        CellRef value = GetValue( srcrow, srccol );
        if( value != null ) 
        {
        // copy cell
          if( keepformat && value.XFIndex == 0 ) 
          {
            int newxf = sheet.guh2yjssoF( srcrow, srccol );
            xflist.ChangeIndex( value.XFIndex, newxf );
            value.XFIndex = newxf;
          }

          // The compiled formula is replaced by the copy that GetCopy builds from row1, col1,
          // row2, col2, drow and dcol, on the same cell object.
          if( value.isFormula ) 
          {
            CompiledFormula oldformula = value.GetCompiledFormula();
            if( oldformula != null ) 
              value.SetCompiledFormula( sheet, oldformula.GetCopy( row1, col1, row2, col2, drow, dcol ) );
          }
        }
        else
        {
            // With no source cell and keepformat set, only the format travels: the destination
            // gets the source's index from sheet.guh2yjssoF, through sheet.SetXFIndex, when the
            // two differ.
            if (keepformat)
            {
                int a = this.sheet.guh2yjssoF(srcrow, srccol);
                int b = this.sheet.guh2yjssoF(dstrow, dstcol);
                if (a != b)
                {
                    this.sheet.SetXFIndex(dstrow, dstcol, a);
                }
            }
        }

        // A source cell with no content, not merged, and with the same format index the
        // destination already reports adds nothing, so it is deleted rather than moved. Otherwise
        // the same object is installed at the destination and the source slot is released without
        // clearing, because DeleteValue would call ClearValue on the object now living at the
        // destination.
        if( value != null ) 
        {
          if( value.isEmpty && !value.Merged && sheet.guh2yjssoF( dstrow, dstcol ) == value.XFIndex ) 
          {
            DeleteValue( srcrow, srccol );
          }
          else 
          {
            InstallValue( dstrow, dstcol, value );
            ReleaseValue( srcrow, srccol );
          }
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void InstallValue( int row, int col, CellRef value )
      {
        // This DeleteValue does nothing after MoveCell has already emptied the address.
        // PrepareCell then gives the existing object its new row and column and widens the bounds.
        DeleteValue( row, col );
        this.PrepareCell( row, col, ref value);
        table.StoreValue( row, col, value );
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void ReleaseValue( int row, int col )
      {
        // DirtyCell runs only when the slot actually held a cell.
        if( table.ReleaseValue(row, col) )
          DirtyCell(row, col);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Merge( int row1, int col1, int row2, int col2 )
      {
        // A one-cell range returns unchanged. Example: row1 2, col1 1, row2 3, col2 3 covers 2 by
        // 3 = 6 cells. Each is created if missing and handed the master at (2,1) with 2 rows and 3
        // columns, the master included.
        if( (row2-row1+1)*(col2-col1+1) <= 1 )
          return;

        CellRef mregionmaster = GetOrCreateValue( row1, col1 );
        for (int i = row1; i <= row2; i++)
        {
          for (int j = col1; j <= col2; j++)
          {
            CellRef mte = GetOrCreateValue( i, j );
            mte.SetMerged( mregionmaster, row2-row1+1, col2-col1+1 );
          }
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool isMergeCells( int row1, int col1, int row2, int col2 )
      {
        // Only the cell at row1, col1 is checked; the result is true when that cell belongs to a
        // merged area fully containing the rectangle. Example: with the area (2,2) to (4,5), the
        // query (3,3) to (4,4) gives true, while (3,3) to (5,4) gives false.
        bool retval = false;

        CellRef mte = GetValue(row1, col1);
        if (mte != null && mte.Merged)
        {
          int mr1 = mte.MergedAreaRow1;
          int mr2 = mte.MergedAreaRow2;
          int mc1 = mte.MergedAreaCol1;
          int mc2 = mte.MergedAreaCol2;

          retval = (mr1 <= row1 && mr2 >= row2 && mc1 <= col1 && mc2 >= col2);
        }
        return retval;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool GetMergeArea( ref int row1, ref int col1, ref int row2, ref int col2 )
      {
        // When the cell at row1, col1 is merged, all four references are replaced by its merged
        // area, so a one-cell query returns the whole region; otherwise they are left unchanged
        // and false is returned.
        bool retval = false;

        CellRef mte = GetValue(row1, col1);
        if (mte != null && mte.Merged)
        {
          {
            // Set the area to the master cell's relative area
            row1 = mte.MergedAreaRow1;
            row2 = mte.MergedAreaRow2;
            col1 = mte.MergedAreaCol1;
            col2 = mte.MergedAreaCol2;
          }
          retval = true;
        }
        return retval;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void ClearMergedArea( CellRef mte )
      {
        // The area is read from the given cell, so one member is enough to clear the merge mark
        // across its whole region. After the bounds are read, mte is reused as the loop variable.
        int mr1 = mte.MergedAreaRow1;
        int mr2 = mte.MergedAreaRow2;
        int mc1 = mte.MergedAreaCol1;
        int mc2 = mte.MergedAreaCol2;

        for (int i = mr1; i <= mr2; i++)
        {
          for (int j = mc1; j <= mc2; j++)
          {
            mte = GetValue(i, j);
            if (mte != null)
              mte.ClearMerged();
          }
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void UnMerge( int row1, int col1, int row2, int col2 )
      {
        // Any merged area touching the rectangle is cleared in full, including parts outside it. A
        // cell already cleared through an earlier area is no longer Merged and is skipped.
        for (int i = row1; i <= row2; i++)
        {
          for (int j = col1; j <= col2; j++)
          {
            CellRef mte = GetValue(i, j);
            if (mte != null && mte.Merged)
              ClearMergedArea( mte );
          }
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private bool ExtendOnce( ref int row1, ref int col1, ref int row2, ref int col2 )
      {
              // Grows the rectangle to include the merged area of the first edge cell found that
              // extends it, and returns true right after that growth. The left and right columns
              // are scanned row by row, then the top and bottom rows column by column. Checking
              // edge cells is enough, because a merged area that crosses the rectangle's border
              // must contain one of its edge cells.
              bool retval = false;
              for (int i = row1; i <= row2; i++)
              {
                  foreach (int idx in new int[] { col1, col2 })
                  {
                      CellRef mte = GetValue(i, idx);
                      if (mte != null && mte.Merged)
                      {
                          if (row1 > mte.MergedAreaRow1)
                          {
                              row1 = mte.MergedAreaRow1;
                              retval = true;
                          }
                          if (row2 < mte.MergedAreaRow2)
                          {
                              row2 = mte.MergedAreaRow2;
                              retval = true;
                          }
                          if (col1 > mte.MergedAreaCol1)
                          {
                              col1 = mte.MergedAreaCol1;
                              retval = true;
                          }
                          if (col2 < mte.MergedAreaCol2)
                          {
                              col2 = mte.MergedAreaCol2;
                              retval = true;
                          }
                          if (retval)
                              break;
                      }
                  }
                  if (retval)
                      break;
              }
              if (retval)
                  return retval;
              // This second scan is reached only when no cell in the edge columns caused growth.
              for (int j = col1; j <= col2; j++)
              {
                  foreach (int idx in new int[] { row1, row2 })
                  {
                      CellRef mte = GetValue(idx, j);
                      if (mte != null && mte.Merged)
                      {
                          if (row1 > mte.MergedAreaRow1)
                          {
                              row1 = mte.MergedAreaRow1;
                              retval = true;
                          }
                          if (row2 < mte.MergedAreaRow2)
                          {
                              row2 = mte.MergedAreaRow2;
                              retval = true;
                          }
                          if (col1 > mte.MergedAreaCol1)
                          {
                              col1 = mte.MergedAreaCol1;
                              retval = true;
                          }
                          if (col2 < mte.MergedAreaCol2)
                          {
                              col2 = mte.MergedAreaCol2;
                              retval = true;
                          }
                          if (retval)
                              break;
                      }
                  }
                  if (retval)
                      break;


              }
              return retval;
      }


      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool Extend( ref int row1, ref int col1, ref int row2, ref int col2 )
      {
        // Repeats ExtendOnce until a pass grows nothing, since each growth exposes new edges.
        // Example: starting from (2,2) to (3,3), where (3,3) belongs to the area (3,3) to (5,4),
        // the first pass gives (2,2) to (5,4) and later passes check the new edges at row 5 and
        // column 4.
        bool retval = false;
        while( ExtendOnce( ref row1, ref col1, ref row2, ref col2 ) )
          retval = true;

        return retval;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool isDateFormat( int row, int col )
      {
        // Uses the effective format index, so a date format on the row or column counts for a cell
        // without its own index.
        return xflist.isDateFormat( GetXFIndex( row, col ) );
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetDefaultDateFormat( int row, int col )
      {
        // xflist derives a new index from the current effective one, and SetXFIndex stores it on
        // the cell, creating the cell if needed.
        int newind = xflist.SetDefaultDateFormat( GetXFIndex( row, col ) );
        SetXFIndex( row, col, newind );
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetCellSSTLabel( int row, int col, int Value )
      {
          // Creates the cell when missing and hands Value to SetSSTLabel unchanged.
          CellRef cell = GetOrCreateValue(row, col);
        if( cell != null ) 
          cell.SetSSTLabel( sheet, Value );
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetCellValue( int row, int col, object Value )
      {
          CellRef cell;
        // A null value never creates a cell; it only reaches an existing one, so nulling an empty
        // address does nothing. A DateTime value at an address whose effective format is not a
        // date also gets the default date format.
        if( Value != null ) 
          cell = GetOrCreateValue( row, col );
        else 
          cell = GetValue( row, col );

        if( cell != null ) 
        {
          cell.SetValue( sheet, Value );
          if( Value is System.DateTime && !isDateFormat( row, col ) ) 
            SetDefaultDateFormat( row, col );
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public CalcRetCode GetCellValue( int row, int col, out object Value )
      {
        CellRef cell = GetValue( row, col );
        if( cell != null ) 
        {
          // A Double result under a date format is converted by xlsConverter.FromOADate, with the
          // flag sheet.fdmpdQ3ZgA.vlEss6PQ06v != 0. Other results and non-Ok codes pass through
          // unchanged, and a missing cell reads as null with CalcRetCode.Ok.
          CalcRetCode calc = cell.axesQR7dp1N( sheet, out Value );
          if( calc == CalcRetCode.Ok && Value is Double && isDateFormat( row, col ) ) 
            Value = xlsConverter.FromOADate( (double) Value, sheet.fdmpdQ3ZgA.vlEss6PQ06v != 0 );

          return calc;
        }

        Value = null;
        return CalcRetCode.Ok;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public CalcRetCode GetCellValueInternal( int row, int col, out object Value )
      {
        // Same lookup as GetCellValue, but the raw result is returned with no date conversion.
        CellRef cell = GetValue( row, col );
        if( cell != null ) 
        {
          CalcRetCode calc = cell.axesQR7dp1N( sheet, out Value );
          return calc;
        }

        Value = null;
        return CalcRetCode.Ok;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public object GetCellValue( int row, int col )
      {
        object val;
        // Every non-Ok calculation code collapses to null here, which looks the same as an empty
        // address.
        if( GetCellValue( row, col, out val ) == CalcRetCode.Ok ) 
          return val;
        return null;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public object GetCellFormula( int row, int col )
      {
        // A formula cell gives the result of GetFormula, any other cell gives its value through
        // GetCellValue (date conversion included), and a missing cell gives null.
        CellRef cell = GetValue( row, col );
        if( cell != null ) 
          if (cell.isFormula) 
            return cell.GetFormula( sheet ); 
          else 
            return this.GetCellValue( row, col );

        return null;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool GetCellHasFormula( int row, int col )
      {
        CellRef cell = GetValue( row, col );
        return (cell != null && cell.isFormula);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public string GetDisplayValue( int row, int col )
      {
        object val;
        CalcRetCode calc = GetCellValue( row, col, out val );
        if( calc == CalcRetCode.Ok ) 
        {
          // The value, after date conversion, is formatted with the number format of the effective
          // format index; a non-Ok code becomes text through Formater.ErrorToString instead.
          string fmt = xflist.GetNumberFormat( GetXFIndex( row, col ) );
          return Formater.FormatValue( val, fmt, sheet.fdmpdQ3ZgA.vlEss6PQ06v != 0 );
        }
        return Formater.ErrorToString( calc );
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void CopyCellValue( int dstrow, int dstcol, int srcrow, int srccol, Worksheet srcsheet, bool ChangeFormula )
      {
              // When srcsheet.A6B2MxFZoS is false for the source, the destination is only emptied,
              // and only if a cell exists there. Otherwise the destination value is reset first,
              // without creating a cell.
              if (!srcsheet.A6B2MxFZoS(srcrow, srccol))
              {
                  if (Assigned(dstrow, dstcol))
                  {
                      SetCellValue(dstrow, dstcol, null);
                  }
                  return;
              }

              SetCellValue(dstrow, dstcol, null);

              CellRef value = srcsheet.CF8pRvEVyn().GetValue(srcrow, srccol);
              // Formula cells copy the compiled formula. With ChangeFormula set, GetCopy receives
              // the offset from source to destination; otherwise it receives zero offsets.
              // Example: source (2,3) to destination (5,3) gives GetCopy(3, 0). A compiled formula
              // of null leaves the destination as reset above. Other values go through
              // srcsheet.CF8pRvEVyn().GetCellValue, date conversion included, and then through
              // SetCellValue here.
              if (value.isFormula)
              {
                  CompiledFormula cFormula = value.GetCompiledFormula();
                  if (cFormula != null)
                  {
                      CellRef curCell = this.GetOrCreateValue(dstrow, dstcol);

                      if (ChangeFormula)
                      {
                          curCell.SetCompiledFormula(this.sheet, cFormula.GetCopy(dstrow - srcrow, dstcol - srccol));
                      }
                      else
                      {
                          curCell.SetCompiledFormula(this.sheet, cFormula.GetCopy(0, 0));
                      }
                  }
              }
              else
              {
                  this.SetCellValue(dstrow, dstcol, srcsheet.CF8pRvEVyn().GetCellValue(srcrow, srccol));
              }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public CompiledFormula GetCompiledFormula( int row, int col )
      {
        CellRef cell = GetValue( row, col );
        if( cell != null ) 
          return cell.GetCompiledFormula();
        return null;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetCompiledFormula( int row, int col, CompiledFormula cFormula )
      {
        // Creates the cell when missing before attaching the formula.
        CellRef cell = GetOrCreateValue( row, col );
        if( cell != null ) 
          cell.SetCompiledFormula( sheet, cFormula );
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public int GetXFIndex( int row, int col )
      {
        // Resolution order: the cell's own index when positive, else Rows.rgX7cAB1Xc(row) when
        // positive, else Columns.GetXFIndex(col), and a negative result becomes 0. Example: with
        // no cell, a row index of -1 and a column index of 15, the result is 15; when all three
        // are -1, the result is 0.
        CellRef cell = GetValue( row, col );
        int XFIndex = 0;
        if( cell != null ) 
          XFIndex = cell.XFIndex;

        if( XFIndex <= 0 ) 
        {
            XFIndex = this.Rows.rgX7cAB1Xc(row);
          if( XFIndex <= 0 ) 
            XFIndex = this.Columns.GetXFIndex( col );
        }

        if( XFIndex < 0 ) 
          XFIndex = 0;

        return XFIndex;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetXFIndex( int row, int col, int value )
      {
        // Always creates the cell, so setting a format makes the address count as assigned and
        // widens the bounds; xflist is told only when the index actually changes.
        CellRef cell = GetOrCreateValue( row, col );
        if( cell != null && cell.XFIndex != value ) 
        {
          xflist.ChangeIndex( cell.XFIndex, value );
          cell.XFIndex = value;
        }
      }

		/**
		Mark that object is destroyed
		Destroy all children
	*/
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
            // Cells are cleared through the old table, then a fresh empty table replaces it; row1
            // to col2 and the counts are left as they are.
            table.ClearAll(sheet);
            this.table = new CellsTable();
		}

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void StoreCells(BlobList DataList, XlFileFormat FileFormat, Worksheet Sheet, DBCellIndex dbCellIndex)
      {
        // The row range and the per-block row calls come from Rows, so the output covers the rows
        // Rows reports rather than row1 to row2.
        table.Store(DataList, FileFormat, Sheet, dbCellIndex, this.Rows);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public int GetCellCharactersFontIndex(CellRef cell, int defaultfontindex, int startpos)
      {
          // For string cells, the font index comes from pjv4SiChO(startpos, defaultfontindex) on
          // the container that sheet.fdmpdQ3ZgA.SIlssfA6hRS returns for cell.jEXsQrfHtOL(); other
          // cells give defaultfontindex. Unlike CellIsRTF, this method reads cell.isString without
          // a null check, so cell must not be null.
          if (cell.isString)
          {
              var rtfcontainer = sheet.fdmpdQ3ZgA.SIlssfA6hRS.VhQsRmOhrB(cell.jEXsQrfHtOL());
              return rtfcontainer.pjv4SiChO(startpos, defaultfontindex);
          }
          return defaultfontindex;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool CellIsRTF(CellRef cell)
      {
          // True only for a string cell whose container reports hPNL6SK0F() above zero; null and
          // non-string cells give false.
          if (cell == null)
              return false;
          if (!cell.isString)
          {
              return false;
          }
          var rtfcontainer = sheet.fdmpdQ3ZgA.SIlssfA6hRS.VhQsRmOhrB(cell.jEXsQrfHtOL());
          return rtfcontainer.hPNL6SK0F() > 0;
      }
    };
}
