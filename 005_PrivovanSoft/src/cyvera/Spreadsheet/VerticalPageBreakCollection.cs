using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace cyvera.Spreadsheet
{
    /// <summary>
    /// Represents a collection with vertical page breaks.
    /// </summary>
    public class VerticalPageBreakCollection : PageBreakCollection
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal VerticalPageBreakCollection()
            : base()
        {
        }

        /// <summary>
        /// Internal copy constructor.
        /// </summary>
        /// <param name="source">The collection to copy from.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal VerticalPageBreakCollection(VerticalPageBreakCollection source) : base()
        {
            // Builds fresh VerticalPageBreak objects instead of sharing references with the
            // source.
            foreach (VerticalPageBreak pgb in source.m_Breaks)
                m_Breaks.Add(new VerticalPageBreak(pgb.Column, pgb.FirstRow, pgb.LastRow));
        }

        /// <summary>
        /// Internal creator for the pagebreak.
        /// </summary>
        /// <remarks>
        /// This is required by the PageBreakCollection abstract class.
        /// </remarks>
        /// <param name="breakIndex">The break index.</param>
        /// <param name="firstLimit">The first limit.</param>
        /// <param name="lastLimit">The last limits.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override PageBreak InstanceCreator(int breakIndex, int firstLimit, int lastLimit)
        {
            // Lets the base class rebuild vertical breaks when it restores stored values.
            return new VerticalPageBreak(breakIndex, firstLimit, lastLimit);
        }

        /// <summary>
        /// Adds a new vertical page break for the given column.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(int column)
        {
            // The default row span runs from 0 to 1048575, which covers every row.
            this.InternalAdd(new VerticalPageBreak(column, 0, 1048575));
        }

        /// <summary>
        /// Adds a new vertical page break for the given column.
        /// </summary>
        /// <param name="column">The column to make the break at(zero index based).</param>
        /// <param name="firstRow">The first row to include break in.</param>
        /// <param name="lastRow">The last row to include break in.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(int column, int firstRow, int lastRow)
        {
            this.InternalAdd(new VerticalPageBreak(column, firstRow, lastRow));
        }

        /// <summary>
        /// Gets or sets the element at the specified index. 
        /// </summary>
        /// <value></value>
        public VerticalPageBreak this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (VerticalPageBreak)(this.m_Breaks[index]); }
            // No validation is done; the caller decides the column and row range.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.m_Breaks[index] = value; }
        }
    }

   
}
