using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Style table of a workbook: the default record and the shared records that cell styles fold
    /// into. Unshared styles wait in a queue of at most queueCapacity entries before they are folded in.
    /// </summary>
    internal class WorkbookStyles
    {
        private CellFormatInfo defaultRecord;
        private List<CellFormatInfo> records = new List<CellFormatInfo>();
        private Queue queue = new Queue();

        internal int queueCapacity;

        internal WorkbookStyles(string fontName, int fontSizeTwips, int capacity)
        {
            defaultRecord = new CellFormatInfo(this, true, fontName, fontSizeTwips);
            records.Add(defaultRecord);
            queueCapacity = capacity;
        }

        /// <summary>
        /// The default record.
        /// </summary>
        internal CellFormatInfo GetDefaultRecord()
        {
            return defaultRecord;
        }

        internal Queue GetQueue()
        {
            return queue;
        }

        internal int Count
        {
            get { return records.Count; }
        }

        /// <summary>
        /// The shared record equal to record, added to the table when there is none yet.
        /// </summary>
        internal CellFormatInfo Intern(CellFormatInfo record)
        {
            foreach (CellFormatInfo shared in records)
            {
                if (shared.SameAs(record))
                {
                    return shared;
                }
            }
            CellFormatInfo added = record.MakeShared();
            records.Add(added);
            return added;
        }
    }
}
