using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Pictures of a worksheet.
    /// </summary>
    public sealed class ExcelPictureCollection : IEnumerable<ExcelPicture>
    {
        private ExcelWorksheet worksheet;
        private List<ExcelPicture> items = new List<ExcelPicture>();

        internal ExcelPictureCollection(ExcelWorksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public ExcelPicture this[int index]
        {
            get { return items[index]; }
        }

        internal void Add(ExcelPicture picture)
        {
            items.Add(picture);
        }

        public IEnumerator<ExcelPicture> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
