/*
 * Wraps raw chart records so they can be written back out. The base item keeps a copy of the
 * record body and re-emits it behind a 2-byte record id and a 2-byte length. The area item also
 * parses a formula from the body at offset 6. On output it keeps the first six body bytes and puts
 * the formula, re-encoded by the formula engine, after them.
 */
using cyvera.Formula;
using cyvera.Core.Escher.ChartEnum;

using System.Runtime.CompilerServices;


namespace cyvera.Core.Escher
{
    public class XLSChartDataItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XLSChartDataItem(ushort recid, ushort reclen, Blob data, FormulaEngine formulaengine, ushort biffversion)
        {
            _recid = recid;
            // A zero length leaves _data null, so GetData later emits only the 4-byte header with
            // a length word of 0.
            if (reclen > 0)
            {
                _data = new Blob(data.DataLength);
                _data.CopyData(data);
            }
            else
                _data = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Blob GetData(XlFileFormat fileformat, FormulaEngine formulaengine)
        {
            // The result length is 4 header bytes plus the stored body; for example, a 10-byte
            // body gives a 14-byte blob whose length word is 10.
            int bytelength = 4;

            if (_data != null)
                bytelength += (int)_data.DataLength;

            Blob result = new Blob(bytelength);
            result.AddWord(_recid);
            result.AddWord((ushort)(bytelength - 4));
            if (_data != null)
                result.CopyData(_data);

            return result;
        }

        protected ushort _recid;
        protected Blob _data;
    }

    public class XLSChartAreaItem : XLSChartDataItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XLSChartAreaItem(ushort recid, ushort reclen, Blob data, FormulaEngine formulaengine, ushort biffversion)
            : base(recid, reclen, data, formulaengine, biffversion)
        {
            // The formula is read from byte 6 of the incoming record data, not from the copy held
            // in _data.
            int offset = 6;
            _formula = formulaengine.Load(data, ref offset, -1, biffversion);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Blob GetData(XlFileFormat fileformat, FormulaEngine formulaengine)
        {
            Blob blob = null;
            if (_formula != null)
                blob = formulaengine.GetFormulaData(XlFileFormat.xlExcel97, _formula, 0, 0, 0, 0);

            // The 12 is the 4-byte header, 6 copied body bytes and 2 bytes for the zero word
            // written when there is no formula. With a formula, bytelen is 10 plus the formula
            // blob length, so a 9-byte formula blob gives bytelen 19 and a length word of 15.
            int bytelen = 12;
            if (blob != null)
                bytelen += (int)blob.DataLength - 2;

            Blob result = new Blob(bytelen);

            result.AddWord(_recid);
            result.AddWord((ushort)(bytelen - 4));
            result.CopyData(_data, 0u, 6u);
            if (blob != null)
                result.CopyData(blob);
            else
                result.AddWord(0);
            blob = null;

            return result;
        }

        private CompiledFormula _formula;
    }
}
