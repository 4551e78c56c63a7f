using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Abstract block of document.
    /// </summary>
    public abstract partial class Block : Element
    {
        #region methods

        /// <summary>
        /// Enumerates all following elements for selected element.
        /// </summary>
        /// <param name="includeCell">Whether to include cells of tables (Default false).</param>
        /// <param name="includeTOC">Whether to start with this element itself, unless it is a TOC (Table of contents).</param>
        /// <returns></returns>
        public IEnumerable<Block> EnumerateAllContent(bool includeCell = false, bool includeTOC = true)
        {
            // Iterator method: nothing runs until the first MoveNext, and each enumeration starts
            // a fresh walk from this block.
            Block element;
            // The starting block is yielded only when includeTOC is true and this is not a
            // TableOfEntries; otherwise the walk starts at the next block, so this block is
            // skipped.
            if (includeTOC && !(this is TableOfEntries))
                element = this;
            else
                element = GetNextNode(includeCell);

            // Ends when GetNextNode returns null; an empty sequence results if the start is null.
            while (element != null)
            {
                yield return element;
                // includeCell is passed on every step, so one walk never mixes stepping into table
                // cells with skipping them.
                element = element.GetNextNode(includeCell);
            }
        }

        /// <summary>
        /// Enumerates all preceding elements for selected element.
        /// </summary>
        /// <param name="includeCell">Whether to include cells of tables (Default false).</param>
        /// <param name="includeTOC">Whether to start with this element itself, unless it is a TOC (Table of contents).</param>
        /// <returns></returns>
        public IEnumerable<Block> EnumerateAllContentReverse(bool includeCell = false, bool includeTOC = true)
        {
            Block element;
            // Same start rule as EnumerateAllContent, mirrored: a skipped start begins at the
            // previous block.
            if (includeTOC && !(this is TableOfEntries))
                element = this;
            else
                element = GetPreviousNode(includeCell);

            while (element != null)
            {
                yield return element;
                element = element.GetPreviousNode(includeCell);
            }
        }
    }
        #endregion
}
