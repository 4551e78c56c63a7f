namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Link of a cell: a web address, a file or a place in the workbook.
    /// </summary>
    public sealed class ExcelHyperlink
    {
        public ExcelHyperlink()
        {
        }

        internal ExcelHyperlink(ExcelHyperlink source)
        {
            Location = source.Location;
        }

        public string Location { get; set; }
    }
}
