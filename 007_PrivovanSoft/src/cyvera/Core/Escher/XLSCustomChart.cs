/*
 * Collects chart records in arrival order and writes them back in that same order. AddData wraps
 * each record in an item object, choosing the formula-aware area item for one record ID, and Store
 * appends every item's serialized blob to the output list.
 */
using System;
using System.Collections;
using cyvera.Formula;

namespace cyvera.Core.Escher
{
    /// <summary>
    ///	Custom chart _layout manager
    /// </summary>
    internal class XLSCustomChart
    {
        #region Fields

        private ArrayList _layout;
        private FormulaEngine _engine;
        private UInt16 _wkscid;

        #endregion Fields
        #region Constructors

        public XLSCustomChart(FormulaEngine engine, UInt16 wkscid)
        {
            _layout = new ArrayList();
            _engine = engine;
            _wkscid = wkscid;
        }
        #endregion Constructors
        #region Methods

        public Int32 Store(BlobList datas, XlFileFormat format)
        {
            Int32 i, iCount;
            iCount = _layout.Count;

            if (iCount > 0)
            {
                for (i = 0; i < iCount; i++)
                {
                    XLSChartDataItem item = _layout[i] as XLSChartDataItem;
                    datas.Append(item.GetData(format, _engine));
                }
            }
            // Returns 1 whether or not any items exist.
            return 1;
        }
        public void AddData(UInt16 recid, UInt16 damn, Blob data)
        {
            XLSChartDataItem item;
            // Only this record ID has its payload parsed as a formula; all other records are
            // stored as raw bytes.
            if (recid == 0x1051)
            {
                // area formula
                item = new XLSChartAreaItem(recid, damn, data, _engine, _wkscid);
            }
            else
            {
                item = new XLSChartDataItem(recid, damn, data, _engine, _wkscid);
            }
            _layout.Add(item);
        }
        #endregion Methods
    }
}
