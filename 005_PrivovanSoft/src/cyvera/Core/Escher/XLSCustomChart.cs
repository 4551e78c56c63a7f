/*
 * Collects chart records as they are read and writes them back out in the same order. AddData
 * wraps each record, using XLSChartAreaItem for record id 0x1051 and XLSChartDataItem for every
 * other id. Store then appends each item's GetData output, for the requested file format, to a
 * BlobList.
 */
using System.Collections;
using cyvera.Formula;

namespace cyvera.Core.Escher
{
    public class XLSCustomChart
    {
        private ArrayList chartdata;
        private FormulaEngine formulaengine;
        private ushort BIFFVersion;

        public XLSCustomChart(FormulaEngine formulaengine, ushort biffversion)
        {
            chartdata = new ArrayList();
            this.formulaengine = formulaengine;
            this.BIFFVersion = biffversion;
        }

        /// <summary>
        /// Returns 1 whether or not any records were stored; an empty list appends nothing.
        /// </summary>
        public int Store(BlobList datalist, XlFileFormat FileFormat)
        {
            int n = chartdata.Count;
            if (n > 0)
            {
                for (int i = 0; i < n; i++)
                {
                    datalist.Append(((XLSChartDataItem)chartdata[i]).GetData(FileFormat, formulaengine));
                }
            }
            return 1;
        }

        public void AddData(ushort recid, ushort reclen, Blob data)
        {
            XLSChartDataItem cd;
            if (recid == 0x1051)//plot14
            {
                cd = new XLSChartAreaItem(recid, reclen, data, formulaengine, BIFFVersion);
            }
            else
            {
                cd = new XLSChartDataItem(recid, reclen, data, formulaengine, BIFFVersion);
            }
            chartdata.Add(cd);
        }
    }
}
