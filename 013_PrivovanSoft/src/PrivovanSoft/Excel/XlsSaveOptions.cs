namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Options for saving a workbook as XLS (Excel 97-2003), with the limits of that format.
    /// </summary>
    public class XlsSaveOptions : SaveOptions
    {
        public XlsSaveOptions()
        {
            OutputFormat = eOutputFormat.Xls;
            MaxColumns = 256;
            MaxRows = 65536;
            MaxCellStyles = 4000;
            MaxColors = 56;
        }

        public int MaxColumns { get; set; }

        public int MaxRows { get; set; }

        public int MaxCellStyles { get; set; }

        public int MaxColors { get; set; }
    }
}
