using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Base abstraction for all block level document elements.
    /// </summary>
    public abstract partial class Block : Element
    {
        // the sequence of following blocks, starting with this block unless it is a table of entries
        private IEnumerable<Block> NextStackBlocks(bool includeSelf, bool helpCopyCategory)
        {
            // A TableOfEntries is never its own first element, even when includeSelf is true; the
            // walk then starts from the block that xyc returns.
            Block bl;
            if (includeSelf && !(this is TableOfEntries))
                bl = this;
            else
                bl = this.xyc(helpCopyCategory);

            while (bl != null)
            {
                // Lazy iterator: each block is produced on demand, so stopping early skips the
                // remaining xyc calls.
                yield return bl;
                // The walk ends when xyc returns null; if that happens at once, the sequence is
                // empty.
                bl = bl.xyc(helpCopyCategory);
            }
        }

        // the sequence of preceding blocks, starting with this block unless it is a table of entries
        private IEnumerable<Block> PreviousStackBlocks(bool includeSelf, bool helpCopyCategory)
        {
            Block bl;
            // Same rule as NextStackBlocks, walking backward through xyd.
            if (includeSelf && !(this is TableOfEntries))
                bl = this;
            else
                bl = this.xyd(helpCopyCategory);

            while (bl != null)
            {
                yield return bl;
                bl = bl.xyd(helpCopyCategory);
            }
        }
    }
}
