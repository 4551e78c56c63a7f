/*
 * Generic chart record that keeps a private copy of its payload and writes it back as a two-word
 * header (ID, payload length) followed by the bytes; XLSChartAreaItem extends it to re-encode a
 * formula.
 */
using System;
using cyvera.Formula;

namespace cyvera.Core.Escher
{
    /// <summary>
    ///	Chart area datas
    /// </summary>
    internal class XLSChartDataItem
    {
        #region Fields

        // ID for the chart data
        protected UInt16 _recid;
        // data blob	
        protected Blob _data = null;

        #endregion Fields
        #region Constructors

        public XLSChartDataItem(UInt16 recid, UInt16 damn, Blob data, FormulaEngine engine, UInt16 wkscid)
        {
            _recid = recid;
            // A zero size stores no payload, and GetData then emits only the 4-byte header with a
            // length of 0.
            if (damn > 0)
            {
                _data = new Blob(data.DataLength);
                _data.CopyData(data);
            }
            else
            {
                _data = null;
            }
        }
        #endregion Constructors
        #region Methods

        public virtual Blob GetData(XlFileFormat format, FormulaEngine engine)
        {
            // data length, not include the record ID
            Int32 dataSize = 4;

            if (_data != null)
            {
                dataSize += (Int32)_data.DataLength;
            }

            Blob datas = new Blob(dataSize);

            datas.AddWord(_recid);
            datas.AddWord(dataSize - 4);
            if (_data != null)
            {
                datas.CopyData(_data);
            }

            return datas;
        }
        #endregion Methods
    }
}
