namespace PrivovanSoft.Document.Html
{
    /// <summary>
    /// A table is stored as a cell, so it can sit inside another table's cell grid.
    /// </summary>
    class HtmlTable : HtmlCell
    {
        #region Public fields
        /// <summary>
        /// Holds HTML cell info.
        /// </summary>
        internal HtmlCell[,] cells;
        /// <summary>
        /// Shows if HTML table have border-collapse.
        /// </summary>
        internal bool borderCollapse;
        /// <summary>
        /// All borders are hidden, and rendered correctly only as shadows.
        /// </summary>
        internal bool allBordersHidden;

        /// <summary>
        /// Level of table nesting,
        /// first/root table is level 0.
        /// </summary>
        internal int nestLevel;
        /// <summary>
        /// Qty of HTMLCells row & col.
        /// </summary>
        internal int cols;
        internal int rows;
        #endregion

        internal bool repeatTrowdForWordPad;
        internal int repeatForWordPadRow;

        #region Public interface
        /// <summary>
        /// Creates an HTMLtable.
        /// </summary>
        internal HtmlTable()
        {
            nestLevel = 0;
            cols = 0;
            rows = 0;
            borderCollapse = false;
            allBordersHidden = false;
            repeatTrowdForWordPad = false;
            // -1 is the initial value, and Clear restores it.
            repeatForWordPadRow = -1;
            trleft = 0;
        }

        internal int trleft;




        /// <summary>
        /// Clear/initialize the table.
        /// </summary>
        internal void Clear()
        {
            // Resets counts and flags to the constructor values but leaves nestLevel and cells as
            // they are. This method hides HtmlCell.Clear, so a call through an HtmlCell reference
            // runs only the base reset.
            base.Clear();
            cols = 0;
            rows = 0;
            borderCollapse = false;
            allBordersHidden = false;
            repeatTrowdForWordPad = false;
            repeatForWordPadRow = -1;
            trleft = 0;
        }
        #endregion
    }
}
