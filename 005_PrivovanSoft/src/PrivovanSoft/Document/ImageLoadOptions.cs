namespace PrivovanSoft.Document
{
    /// <summary>
    /// Options for loading a picture (PNG, JPEG, BMP, ...) as a document.
    /// </summary>
    internal sealed class ImageLoadOptions : LoadOptions
    {
        public ImageLoadOptions()
        {
        }

        internal override IDocumentReader Reader
        {
            // A new reader is created on each access.
            get { return new ImageReader(); }
        }

        /// <summary>
        /// How text in the picture is recognised; null reads the picture as a picture.
        /// </summary>
        public OCROptions OCROptions { get; set; }
    }
}
