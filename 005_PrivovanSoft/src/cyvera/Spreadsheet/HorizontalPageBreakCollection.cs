using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace cyvera.Spreadsheet
{
    /// <summary>
    /// Represents a collection with horizontal page breaks.
    /// </summary>
    public class HorizontalPageBreakCollection : PageBreakCollection
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal HorizontalPageBreakCollection() : base()
        {
        }

        /// <summary>
        /// Internal copy constructor.
        /// </summary>
        /// <param name="source">The collection to copy from.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal HorizontalPageBreakCollection(HorizontalPageBreakCollection source) : base()
        {
            // Creates new break objects so edits to the copy do not change the source collection.
            foreach (HorizontalPageBreak pgb in source.m_Breaks)
                m_Breaks.Add(new HorizontalPageBreak(pgb.Row, pgb.FirstColumn, pgb.LastColumn));
        }

        /// <summary>
        /// Creates a new instance of the corresponding page break type.
        /// </summary>
        /// <remarks>
        /// This is required by the PageBreakCollection abstract class.
        /// </remarks>
        /// <param name="breakIndex">The break index.</param>
        /// <param name="firstLimit">The first limit.</param>
        /// <param name="lastLimit">The last limit.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override PageBreak InstanceCreator(int breakIndex, int firstLimit, int lastLimit)
        {
            // Called during deserialization so that restored entries are horizontal breaks.
            return (PageBreak)(new HorizontalPageBreak(breakIndex, firstLimit, lastLimit));
        }

        /// <summary>
        /// Adds a new horizontal page break for the given row.
        /// </summary>
        /// <param name="row">The row for the page break.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(int row)
        {
            // The default column span runs from 0 to 16383, which covers every column.
            this.InternalAdd(new HorizontalPageBreak(row, 0, 16383));
        }

        /// <summary>
        /// Adds a new horizontal page break for the given row.
        /// </summary>
        /// <param name="row">The row for the page break.</param>
        /// <param name="firstColumn">The first column.</param>
        /// <param name="lastColumn">The last column.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(int row, int firstColumn,int lastColumn)
        {
            this.InternalAdd(new HorizontalPageBreak(row, firstColumn, lastColumn));
        }

        /// <summary>
        /// Gets or sets the element at the specified index. 
        /// </summary>
        /// <value></value>
        public HorizontalPageBreak this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (HorizontalPageBreak)(this.m_Breaks[index]); }
            // Replaces the stored break without checking its position or whether it duplicates
            // another.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.m_Breaks[index] = value; }
        }
    }
}
