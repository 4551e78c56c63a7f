using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace cyvera.Spreadsheet
{
    /// <summary>
    /// Represents a page break in the vertical direction.
    /// </summary>
    public class VerticalPageBreak : PageBreak
    {
        /// <summary>
        /// The column is stored as the base break index and the rows as the first and last limits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal VerticalPageBreak(int column, int firstRow, int lastRow)
            : base(column, firstRow, lastRow)
        {
        }

        /// <summary>
        /// Gets or sets a page break column.
        /// </summary>
        public int Column
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.m_breakIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.m_breakIndex = value; }
        }

        /// <summary>
        /// Gets or sets the first row included in the page break.
        /// </summary>
        public int FirstRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.dependsOnFirstLimit; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.dependsOnFirstLimit = value; }
        }

        /// <summary>
        /// Gets or sets the last row included in the page break.
        /// </summary>
        public int LastRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.dependsOnLastLimit; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.dependsOnLastLimit = value; }
        }

        /// <summary>
        /// Helper to adjust the page break after inserting or removing columns.
        /// </summary>
        /// <param name="newColumnIndex">The new inserted column index.</param>
        /// <param name="difference">The offset.</param>
        /// <returns>false if the page break ended up before the given column index.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool UpdatePosition(int newColumnIndex, int difference)
        {
            // Breaks left of the inserted column keep their position and count as still valid.
            if (this.m_breakIndex >= newColumnIndex)
            {
                // Shifts the break by the offset, then clamps it so it never moves left of the
                // inserted column nor past column 16383. For example, a break at 10 with a new
                // column at 8 and difference 3 moves to 13; with difference -5 it would reach 5
                // but is held at 8.
                this.m_breakIndex = Math.Min(Math.Max(this.m_breakIndex + difference, newColumnIndex), 16383);
                // After the clamp above this can never be true, so the method only returns false
                // if that clamp is changed.
                if (this.m_breakIndex < newColumnIndex)
                    return false;
            }
            return true;
        }
    }
}
