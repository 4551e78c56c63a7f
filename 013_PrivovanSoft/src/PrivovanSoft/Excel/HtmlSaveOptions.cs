namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Base of the options for saving a workbook as HTML. An empty ImagesDirectoryPath puts the
    /// images beside the output file.
    /// </summary>
    public abstract class HtmlSaveOptions : SaveOptions
    {
        protected HtmlSaveOptions()
        {
            OutputFormat = eOutputFormat.Html;
            ImagesDirectoryPath = string.Empty;
        }

        public bool EmbedImages { get; set; }

        public string ImagesDirectoryPath { get; set; }
    }
}
