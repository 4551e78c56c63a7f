using System.Collections;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Base of the worksheet's row, column and cell lists: items kept in index order.
    /// </summary>
    public abstract class ExcelCollectionBase : IEnumerable
    {
        private ExcelWorksheet worksheet;

        internal ArrayList Items = new ArrayList();

        internal ExcelCollectionBase(ExcelWorksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        /// <summary>
        /// Number of items created so far.
        /// </summary>
        public int Count
        {
            get { return Items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        internal ExcelWorksheet GetWorksheet()
        {
            return worksheet;
        }
    }
}
