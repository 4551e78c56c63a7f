/*
 * Holds one chart record whose payload carries a formula after a six-byte prefix. The constructor
 * parses that formula with the formula engine, and GetData writes the record back as ID, length,
 * the prefix, then the re-encoded formula.
 */
using System;
using System.Linq;
using cyvera.Formula;

namespace cyvera.Core.Escher
{
    /// <summary>
    ///	XLS Chart area datas
    /// </summary>
    internal class XLSChartAreaItem : XLSChartDataItem
    {
        // area formula
        private CompiledFormula _formula;
        #region Constructors

        public XLSChartAreaItem(UInt16 recid, UInt16 formulaSize, Blob data, FormulaEngine engine, UInt16 wkscid) :
            base(recid, formulaSize, data, engine, wkscid)
        {
            // Bytes 0 to 5 are kept as the raw prefix, which GetData copies back unchanged; the
            // formula is read from byte 6 on.
            Int32 offset = 6;	// data area from 6 to the length
            _formula = engine.Load(data, ref offset, -1, wkscid);
        }
        #endregion Constructors
        #region Methods

        public override Blob GetData(XlFileFormat format, FormulaEngine engine)
        {
            Blob formulaBlob = null;
            if (_formula != null)
            {
                formulaBlob = engine.GetFormulaData(XlFileFormat.xlExcel97, _formula, 0, 0, 0, 0);
            }

            // 12 is 2 for the ID, 2 for the length, 6 for the prefix and 2 for an empty formula
            // word. A formula blob takes the place of those last 2 bytes, so a 9-byte blob gives
            // 19 bytes with a length field of 15.
            Int32 blobLength = 12;
            if (formulaBlob != null)
            {
                blobLength += (Int32)formulaBlob.DataLength - 2;
            }

            Blob datas = new Blob(blobLength);
            datas.AddWord(_recid);
            datas.AddWord(blobLength - 4);
            datas.CopyData(_data, 0, 6);

            if (formulaBlob != null)
            {
                datas.CopyData(formulaBlob);
            }
            else
            {
                datas.AddWord(0);
            }
            formulaBlob = null;

            return datas;
        }
        #endregion Methods
    }
}
