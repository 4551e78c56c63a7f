/*
 * Collects external-book entries, one XLSSupBookItem per parsed record, and remembers which entry
 * describes the workbook itself. ParseExternName attaches each following name record to the most
 * recently parsed entry, so it must be called after the Parse of the record it belongs to. Store
 * writes all entries in order; when none were read, it first adds a self entry so the output has
 * at least one.
 */
using System;
using System.Collections;

namespace cyvera.Core
{
    class XLSSupBook
    {
        int selfBookIndex;
        ArrayList items;

        public XLSSupBook()
        {
            selfBookIndex = -1;
            items = new ArrayList();
        }

        void AddSelfBook()
        {
            selfBookIndex = items.Add(new XLSSupBookItem());
        }

        /// <summary>
        /// A record that throws while parsing is dropped, and 1 is still returned.
        /// </summary>
        public int Parse(Blob data)
        {
            int result = 1;
            try
            {
                XLSSupBookItem xLSSupBookItem = new XLSSupBookItem(data);
                int index = items.Add(xLSSupBookItem);
                if (xLSSupBookItem.IsSelfDoc)
                {
                    selfBookIndex = index;
                }
                result = 1;
            }
            catch
            {
            }
            return result;
        }

        public int ParseExternName(Blob data)
        {
            if (items.Count > 0)
            {
                XLSSupBookItem xLSSupBookItem = (XLSSupBookItem)items[items.Count - 1];
                if (xLSSupBookItem._addinfunc)
                {
                    xLSSupBookItem._addinfuncname = data.GetBiffString(6u, true, true);
                }
                else
                {
                    xLSSupBookItem.ParseExternName(data);
                }
            }
            return 1;
        }

        public int Store(BlobList list, XlFileFormat format, int sheetCount)
        {
            if (items.Count < 1)
            {
                this.AddSelfBook();
            }
            for (int i = 0; i < items.Count; i++)
            {
                Blob blob = ((XLSSupBookItem)items[i]).GetData(sheetCount);
                list.Append(blob);
            }
            return 1;
        }

        /// <summary>
        /// Returns 0 when no self entry has been parsed or added.
        /// </summary>
        public int SelfBookIndex
        {
            get
            {
                if (selfBookIndex >= 0)
                {
                    return selfBookIndex;
                }
                return 0;
            }
        }

        /// <summary>
        /// index is a zero-based position in items and is not range-checked here.
        /// </summary>
        public XLSSupBookItem SupBookItem(int index)
        {
            return (XLSSupBookItem)items[index];
        }
    }
}
