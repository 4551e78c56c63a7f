using System;
using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Worksheets of the document in tab order. The first sheet added is the active one until
    /// another is chosen.
    /// </summary>
    public sealed class ExcelWorksheetCollection : IEnumerable<ExcelWorksheet>
    {
        private ExcelDocument document;
        private List<ExcelWorksheet> items = new List<ExcelWorksheet>();
        private ExcelWorksheet active;

        internal ExcelWorksheetCollection(ExcelDocument document)
        {
            this.document = document;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public ExcelWorksheet this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>
        /// The sheet shown when the document opens; null for a document without sheets.
        /// </summary>
        public ExcelWorksheet ActiveWorksheet
        {
            get
            {
                return active;
            }
            set
            {
                if (value == null || !items.Contains(value))
                {
                    throw new ArgumentException("The worksheet does not belong to this document.");
                }
                active = value;
            }
        }

        /// <summary>
        /// Adds an empty sheet at the end. A workbook holds one sheet of a name (in any case), so
        /// a name the document already holds gives that sheet.
        /// </summary>
        public ExcelWorksheet Add(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("A worksheet needs a name.", "name");
            }
            ExcelWorksheet held = items.Find(item => string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase));
            if (held != null)
            {
                return held;
            }
            ExcelWorksheet sheet = new ExcelWorksheet(this, name);
            items.Add(sheet);
            if (active == null)
            {
                active = sheet;
            }
            return sheet;
        }

        public IEnumerator<ExcelWorksheet> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        internal ExcelDocument GetDocument()
        {
            return document;
        }
    }
}
