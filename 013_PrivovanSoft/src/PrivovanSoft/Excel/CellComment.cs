namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Anchor of a comment that was copied from another comment's anchor.
    /// </summary>
    internal sealed class CellComment : CellBase
    {
        private CellBase source;

        internal CellComment(CellBase source)
        {
            this.source = source;
        }

        internal CellBase GetSource()
        {
            return source;
        }
    }
}
