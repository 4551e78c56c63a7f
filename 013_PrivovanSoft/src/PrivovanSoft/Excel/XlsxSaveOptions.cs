namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Options for saving a workbook as XLSX.
    /// </summary>
    public class XlsxSaveOptions : SaveOptions
    {
        public XlsxSaveOptions()
        {
            OutputFormat = eOutputFormat.Xlsx;
        }
    }
}
