/*
 * Stores a block of rows plus a vertical span from top to bottom, and keeps each pair in ascending
 * order from the moment it is built. Both constructors go through Set, so a new instance never
 * holds a reversed pair. Offset, ExpandToInclude and WriteTo then change or emit the four fields
 * directly. ContainsRow and Intersects test other bounds against this range, and Intersects reads
 * a negative argument as an open end. Two numbered feature flags can switch off the shift in
 * Offset and the row test in Intersects.
 */
using cyvera.Core;
using System.Runtime.CompilerServices;

namespace Spreadsheet.CellGeometry
{
    internal class CellRange
    {
        #region Fields (4)

        /// <summary>
        /// Set leaves row1 &lt;= row2 and top &lt;= bottom.
        /// </summary>
        private int row1;
        private int top;
        private int row2;
        private int bottom;

        #endregion Fields

        #region Constructors (2)

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal CellRange(int firstRow, int firstTop, int secondRow, int secondBottom)
        {
            this.Set(firstRow, firstTop, secondRow, secondBottom);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal CellRange(CellRange other)
        {
            // Running Set again on values that are already ordered gives the same four values, so
            // this copies the other range field for field.
            this.Set(other.Row1, other.GetTop(), other.Row2, other.GetBottom());
        }

        #endregion Constructors

        #region Properties (4)

        internal int Row1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.row1; }
        }
        internal int Row2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.row2; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int GetTop()
        {
            return this.top;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int GetBottom()
        {
            return this.bottom;
        }

        #endregion Properties

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Set(int firstRow, int firstTop, int secondRow, int secondBottom)
        {
            // Swaps each pair into ascending order, and equal values give the same result through
            // the else branch. Example: Set(5, 10, 2, 3) gives row1 2, row2 5, top 3 and bottom
            // 10.
            if (firstRow < secondRow)
            {
                this.row1 = firstRow;
                this.row2 = secondRow;
            }
            else
            {
                this.row2 = firstRow;
                this.row1 = secondRow;
            }
            // The vertical pair is ordered the same way, and the early return stops the swapped
            // assignments below from running.
            if (firstTop < secondBottom)
            {
                this.top = firstTop;
                this.bottom = secondBottom;
                return;
            }
            this.bottom = firstTop;
            this.top = secondBottom;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ContainsRow(int row)
        {
            // Both ends are inclusive, so a range over rows 2..5 contains both 2 and 5.
            return Row1 <= row && Row2 >= row;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Offset(int rowDelta, int verticalDelta)
        {
            // With feature flag 3888 enabled, the shift and the top clamp are skipped, and only
            // the checks below run on the current values.
            if (!FeatureFlags.Current.IsEnabled(3888))
            {
                this.row1 += rowDelta;
                this.row2 += rowDelta;
                this.top += verticalDelta;
                this.bottom += verticalDelta;
                if (this.top < 0)
                {
                    this.top = 0;
                }
            }
            // A negative row1 is clamped to 0 instead of failing, while a negative row2 or bottom
            // returns false and leaves the fields shifted. Example: rows 2..4 shifted by -3 become
            // 0..1 and return true, but shifted by -5 they become 0..-1 and return false.
            if (this.row1 < 0)
            {
                this.row1 = 0;
            }
            if (this.row2 < 0)
            {
                return false;
            }
            if (this.bottom < 0)
            {
                return false;
            }
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Intersects(int firstRow, int firstTop, int secondRow, int secondBottom)
        {
            // A negative bound among the arguments leaves that side open. Example: with this range
            // on rows 3..6, firstRow -1 and secondRow 4 reduce the row test to 3 <= 4, which is
            // true.
            bool rowsOverlap = false;
            bool verticalOverlap = false;
            // With feature flag 3892 enabled, rowsOverlap stays false, so the method returns false
            // whatever the vertical test gives.
            if (!FeatureFlags.Current.IsEnabled(3892))
            {
                if (firstRow >= 0 && secondRow >= 0)
                {
                    if (this.Row1 <= secondRow && this.Row2 >= firstRow)
                    {
                        rowsOverlap = true;
                    }
                }
                else if (firstRow < 0 && secondRow < 0)
                {
                    rowsOverlap = true;
                }
                else if (firstRow < 0)
                {
                    rowsOverlap = (this.Row1 <= secondRow);
                }
                else
                {
                    rowsOverlap = (this.Row2 >= firstRow);
                }
            }
            // The vertical span uses the same open-end rule as the rows, and both ends are
            // inclusive, so spans that only touch count as overlapping.
            if (firstTop >= 0 && secondBottom >= 0)
            {
                if (this.GetTop() <= secondBottom && this.GetBottom() >= firstTop)
                {
                    verticalOverlap = true;
                }
            }
            else if (firstTop < 0 && secondBottom < 0)
            {
                verticalOverlap = true;
            }
            else if (firstTop < 0)
            {
                verticalOverlap = (this.GetTop() <= secondBottom);
            }
            else
            {
                verticalOverlap = (this.GetBottom() >= firstTop);
            }
            return rowsOverlap && verticalOverlap;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ExpandToInclude(CellRange other)
        {
            // Moves each bound outward to the smaller start and the larger end, which gives the
            // bounding box of both ranges. No bound ever shrinks.
            if (other.Row1 < this.row1)
            {
                this.row1 = other.Row1;
            }
            if (other.Row2 > this.row2)
            {
                this.row2 = other.Row2;
            }
            if (other.GetTop() < this.top)
            {
                this.top = other.GetTop();
            }
            if (other.GetBottom() > this.bottom)
            {
                this.bottom = other.GetBottom();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int WriteTo(Blob blob)
        {
            // Writes four words in the order row1, row2, top, bottom, and the returned 1 does not
            // depend on the range.
            blob.AddWord(this.row1);
            blob.AddWord(this.row2);
            blob.AddWord(this.top);
            blob.AddWord(this.bottom);
            return 1;
        }
    }
}
