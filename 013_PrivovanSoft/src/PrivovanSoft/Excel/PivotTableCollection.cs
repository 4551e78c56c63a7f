using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Pivot tables of a document.
    /// </summary>
    public sealed class PivotTableCollection : IEnumerable
    {
        private ExcelDocument document;
        private ArrayList items = new ArrayList();

        internal PivotTableCollection(ExcelDocument document)
        {
            this.document = document;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
