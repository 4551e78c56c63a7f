namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Options for saving a workbook as an RTF document.
    /// </summary>
    public class RtfSaveOptions : SaveOptions
    {
        public RtfSaveOptions()
        {
            OutputFormat = eOutputFormat.Rtf;
        }
    }
}
