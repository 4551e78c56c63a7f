namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Note attached to a cell.
    /// </summary>
    public sealed class ExcelComment
    {
        internal string _text;
        private CellBase anchor;

        internal ExcelComment(string text)
        {
            _text = text;
        }

        internal CellBase GetAnchor()
        {
            return anchor;
        }

        internal void SetAnchor(CellBase anchor)
        {
            this.anchor = anchor;
        }
    }
}
