namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Options for saving a workbook as a PDF document.
    /// </summary>
    public class PdfSaveOptions : SaveOptions
    {
        public PdfSaveOptions()
        {
            OutputFormat = eOutputFormat.Pdf;
        }
    }
}
