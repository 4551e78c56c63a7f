/*
 * Keeps a worksheet's split and frozen-pane state: split positions as row and column counts that
 * may be fractional, a top row and left column, and the active pane. Turning Split on picks a
 * default position from the selection, SplitRow and SplitColumn move it, and FreezePanes rounds it
 * up to whole rows and columns. StorePanes turns this state into one record of type 65, converting
 * a fractional split into a size from row heights and column widths, and keeps the chosen pane for
 * GetActivePane.
 */
using System;

using cyvera.Core;
using cyvera.Core.Escher;
using System.Runtime.CompilerServices;

namespace cyvera.Core
{
    public class SheetPane
    {
        private Worksheet sheet;
        private bool split;
        /// <summary>
        /// Only true while split is true: SetSplit clears both together and FreezePanes turns split
        /// on first.
        /// </summary>
        private bool freeze;
        /// <summary>
        /// Split position in columns (vertical) and rows (horizontal), whole numbers while frozen.
        /// </summary>
        private double splitvertical;
        private double splithorizontal;
        private int rowtop;
        private int colleft;
        /// <summary>
        /// Starts at 3, the value GetActivePane also gives when there is no split.
        /// </summary>
        private int activePane;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SheetPane(Worksheet sheet) 
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            this.activePane = 3;
            this.sheet = sheet;
        }

        public bool Split 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return split; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetSplit(value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetSplitWindow(double splitColumn, double splitRow) 
        {
            if (FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(48))
            {
                // Both values zero removes the split.
                if (splitRow == 0.0 && splitColumn == 0.0)
                {
                    Split = false;
                    return;
                }
                // When not yet split, SetSplit first places a default split that the given values
                // replace; rowtop and colleft take the whole part, so 2.6 rows gives rowtop 2.
                if (!Split)
                {
                    Split = true;
                    splithorizontal = splitRow;
                    splitvertical = splitColumn;
                    rowtop = (int)Math.Floor(splitRow);
                    colleft = (int)Math.Floor(splitColumn);
                    return;
                }
                // Frozen panes keep whole rows and columns: 2.3 becomes 3, and rowtop and colleft
                // follow.
                if (FreezePanes)
                {
                    splithorizontal = Math.Ceiling(splitRow);
                    splitvertical = Math.Ceiling(splitColumn);
                    rowtop = (int)splithorizontal;
                    colleft = (int)splitvertical;
                    return;
                }
                splithorizontal = splitRow;
                splitvertical = splitColumn;
                rowtop = (int)Math.Floor(splitRow);
                colleft = (int)Math.Floor(splitColumn);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetSplit(bool aSplit) 
        {
            if (FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(52))
            {
                // Turning off clears positions and freeze but leaves rowtop and colleft; turning
                // on an existing split does nothing.
                if (split && !aSplit)
                {
                    splithorizontal = 0.0;
                    splitvertical = 0.0;
                    split = false;
                    freeze = false;
                    return;
                }
                if (!split)
                {
                    if (aSplit)
                    {
                        // The default split sits at the selection's offset from the scroll
                        // position, kept only within 0 to 20 rows and 0 to 10 columns; selection
                        // row 15 with scroll row 10 gives 5, selection column 3 with scroll column
                        // 5 gives -2, hence 0. If both end up 0, one row and one column are used.
                        int rowOffset = sheet.Selection.Row - sheet.ScrollRow;
                        if (rowOffset < 0 || rowOffset > 20)
                        {
                            rowOffset = 0;
                        }
                        int columnOffset = sheet.Selection.Column - sheet.ScrollColumn;
                        if (columnOffset < 0 || columnOffset > 10)
                        {
                            columnOffset = 0;
                        }
                        if (rowOffset == 0 && columnOffset == 0)
                        {
                            rowOffset = 1;
                            columnOffset = 1;
                        }
                        splitvertical = columnOffset;
                        splithorizontal = rowOffset;
                        rowtop = (int)splithorizontal;
                        colleft = (int)splitvertical;
                        split = true;
                    }
                }
            }
        }

        public bool FreezePanes 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return freeze; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Unfreezing keeps the split where it is.
                if (freeze && !value)
                {
                    freeze = false;
                    return;
                }
                if (!freeze)
                {
                    if (value)
                    {
                        // Freezing needs a split, so one is placed at the default position if
                        // missing, then rounded up, e.g. 1.4 rows to 2.
                        if (!Split)
                        {
                            Split = true;
                        }
                        if (Split)
                        {
                            freeze = true;
                            splithorizontal = Math.Ceiling(splithorizontal);
                            splitvertical = Math.Ceiling(splitvertical);
                            rowtop = (int)splithorizontal;
                            colleft = (int)splitvertical;
                        }
                    }
                }
            }
        }

        public double SplitColumn 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return splitvertical; }
            
            // Passing the other dimension's current value changes only this one, except that both
            // ending at 0 removes the split.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetSplitWindow(value, this.splithorizontal); }
        }

        public double SplitRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return splithorizontal; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetSplitWindow(this.splitvertical, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StorePanes(BlobList DataList, XlFileFormat FileFormat) 
        {
            if (FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(56))
            {
                return;
            }
            // Nothing is written without a split.
            if (!Split)
            {
                return;
            }
            int splitY;
            int splitX;
            int topRow;
            int leftColumn;
            int pane;
            if (FreezePanes)
            {
                // Frozen panes store row and column counts, and a negative rowtop or colleft falls
                // back to those counts.
                splitY = (int)Math.Round(SplitRow);
                splitX = (int)Math.Round(SplitColumn);
                topRow = (rowtop >= 0) ? rowtop : splitY;
                leftColumn = (colleft >= 0) ? colleft : splitX;
            }
            else
            {
                // The first row and column used for measuring are the sheet's first visible ones,
                // but never before one less than the scroll position.
                int firstRow = sheet.RPPpujfdyU().V2y7lOcSGP();
                if (firstRow < sheet.ScrollRow - 1)
                {
                    firstRow = sheet.ScrollRow - 1;
                }
                int firstColumn = sheet.columnlist.GetFirstVisible();
                if (firstColumn < sheet.ScrollColumn - 1)
                {
                    firstColumn = sheet.ScrollColumn - 1;
                }
                // Whole rows give the height of their range and the fraction adds that share of
                // the next row: SplitRow 2.5 where the two rows report 30 and the next 15 gives 30
                // + 0.5*15 = 37.5.
                int wholeRows = (int)Math.Floor(SplitRow);
                int wholeColumns = (int)Math.Floor(SplitColumn);
                double height = 0.0;
                if (wholeRows > 0)
                {
                    height = sheet.Cells[firstRow + 1, 1, firstRow + wholeRows, 1].Height;
                }
                double fraction = SplitRow - wholeRows;
                if (fraction > 0.0)
                {
                    height += fraction * sheet.Cells[firstRow + wholeRows + 1, 1].Height;
                }
                double width = 0.0;
                if (wholeColumns > 0)
                {
                    width = sheet.Cells[1, firstColumn + 1, 1, firstColumn + wholeColumns].Width;
                }
                fraction = SplitColumn - wholeColumns;
                if (fraction > 0.0)
                {
                    width += fraction * sheet.Cells[1, firstColumn + wholeColumns + 1].Width;
                }
                // Sizes convert linearly and a zero size stays 0: height 37.5 gives
                // round(20*37.5+255) = 1005, width 8.43 gives round(113.879*8.43+390) = 1350.
                splitY = (height > 0.0) ? (int)Math.Round(20.0 * height + 255.0) : 0;
                splitX = (width > 0.0) ? (int)Math.Round(113.879 * width + 390.0) : 0;
                // Here a negative rowtop or colleft falls back to 0.
                topRow = (rowtop >= 0) ? rowtop : 0;
                leftColumn = (colleft >= 0) ? colleft : 0;
            }
            // Pane 0 for a split both ways, 1 for a column split only, 2 for a row split only, 3
            // when both sizes are 0.
            if (splitX > 0 && splitY > 0)
            {
                pane = 0;
            }
            else if (splitX > 0 && splitY == 0)
            {
                pane = 1;
            }
            else if (splitX == 0 && splitY != 0)
            {
                pane = 2;
            }
            else
            {
                pane = 3;
            }
            activePane = pane;
            // 14 bytes hold the 4-byte record start and a 10-byte body of five words.
            Blob blob = DataList.GetBuff(14);
            blob.AddBiffHeader(65, 10);
            blob.AddWord(splitX);
            blob.AddWord(splitY);
            blob.AddWord(topRow);
            blob.AddWord(leftColumn);
            blob.AddWord(pane);
            DataList.Append(blob);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte GetActivePane()
        {
            // Gives the pane picked by the last StorePanes while split, else 3; before any
            // StorePanes it is the starting 3.
            if (Split)
            {
                return (byte)activePane;
            }
            return 3;
        }

        /// <summary>
        /// Set without checks; StorePanes treats a negative value as unset.
        /// </summary>
        public int RowTop 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return rowtop; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { rowtop = value; }
        }

        public int ColLeft 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return colleft;}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { colleft = value; }
        }
    }
}
