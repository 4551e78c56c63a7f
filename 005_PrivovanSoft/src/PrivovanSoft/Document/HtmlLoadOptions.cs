using System.Text;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Options for loading an HTML document: the page the HTML is laid out on, and how tables,
    /// links and relative addresses are taken.
    /// </summary>
    internal sealed class HtmlLoadOptions : LoadOptions
    {
        public HtmlLoadOptions()
        {
            this.PageSetup = new PageSetup();
            this.Encoding = Encoding.UTF8;
            this.BaseAddress = string.Empty;
            this.PreserveHyperlinks = true;
        }

        internal override IDocumentReader Reader
        {
            // A new reader is created on each access, as for the other formats.
            get { return new Html.HtmlReader(); }
        }

        /// <summary>
        /// Page size, orientation and margins of the pages the HTML is laid out on.
        /// </summary>
        public PageSetup PageSetup { get; set; }

        /// <summary>
        /// Encoding the HTML bytes are read with.
        /// </summary>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// Folder or URL that relative image and link addresses are resolved against.
        /// DocumentCore.Load(fileName, options) fills it from the file name when it is empty.
        /// </summary>
        public string BaseAddress { get; set; }

        /// <summary>
        /// Shrinks tables wider than the page to the page width.
        /// </summary>
        public bool TableFitWidthByPage { get; set; }

        /// <summary>
        /// Lays tables out in one pass without measuring every cell.
        /// </summary>
        public bool TableFastProcessing { get; set; }

        /// <summary>
        /// Keeps hyperlinks as links.
        /// </summary>
        public bool PreserveHyperlinks { get; set; }
    }
}
