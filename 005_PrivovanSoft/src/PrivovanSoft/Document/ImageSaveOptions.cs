namespace PrivovanSoft.Document
{
    using ImageFormat = System.Drawing.Imaging.ImageFormat;

    /// <summary>
    /// Options for saving the pages of a document as pictures: a TIFF holds the chosen pages, any
    /// other format the first of them.
    /// </summary>
    internal sealed class ImageSaveOptions : SaveOptions
    {
        public ImageSaveOptions()
        {
            this.ImageFormat = ImageFormat.Png;
        }

        public override string ContentType
        {
            get { return "image/" + this.ImageFormat.ToString().ToLowerInvariant(); }
        }

        internal override IDocumentWriter Writer
        {
            get { return new ImageWriter(); }
        }

        public ImageFormat ImageFormat { get; set; }

        /// <summary>
        /// Index of the first page to save, from 0.
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// Number of pages to save; 0 means all from PageIndex on.
        /// </summary>
        public int PageCount { get; set; }

        /// <summary>
        /// Indexes of the pages to save; when set, PageIndex and PageCount are not used.
        /// </summary>
        public int[] SelectedPages { get; set; }
    }
}
