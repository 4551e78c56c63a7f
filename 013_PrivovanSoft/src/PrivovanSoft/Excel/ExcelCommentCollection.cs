using System.Collections.Generic;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Comments of a worksheet.
    /// </summary>
    internal sealed class ExcelCommentCollection
    {
        private List<ExcelComment> items = new List<ExcelComment>();

        internal int Count
        {
            get { return items.Count; }
        }

        internal void Add(ExcelComment comment)
        {
            items.Add(comment);
        }

        internal void Add(ExcelComment comment, CellBase anchor)
        {
            comment.SetAnchor(anchor);
            if (!items.Contains(comment))
            {
                items.Add(comment);
            }
        }

        /// <summary>
        /// Removes the comments anchored at anchor.
        /// </summary>
        internal void Remove(CellBase anchor)
        {
            items.RemoveAll(comment => comment.GetAnchor() == anchor);
        }
    }
}
