using System;

namespace PrivovanSoft.Document
{
    internal sealed class DocxSaveOptions : SaveOptions
    {
        #region Constructors

        public DocxSaveOptions()
        {
            this.Format = DocxFormat.Docx;
            this.Password = String.Empty;
            // 90 is the default JPEG quality; the setter accepts any int without a range check.
            this.EmbeddedJpegQuality = 90;
            this.EmbeddedImagesFormat = EmbImagesFormat.Auto;
            this.PreserveEmbeddedFonts = true;
        }

        #endregion Constructors

        internal override IDocumentWriter Writer
        {
            get
            {
                // A new writer is returned on each access.
                return new DocX.DocXWriter();
            }
        }

        /// <summary>
        /// Gets the content type used to store the document in a ASP.NET content type format.
        /// </summary>
        public override string ContentType
        {
            get { return "application/vnd.openxmlformats-officedocument.wordprocessingml.document"; }
        }

        #region Format

        private DocxFormat format;

        /// <summary>
        /// Docx format.
        /// </summary>
        public DocxFormat Format
        {
            get { return this.format; }
            set { this.format = value; }
        }

        #endregion Format

        #region Password

        private string password;

        /// <summary>
        /// Encryption password.
        /// </summary>
        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }

        #endregion Password

        #region EmbeddedJpegQuality

        private int jpegQuality;

        /// <summary>
        /// Gets or sets the quality level of the jpeg graphics embedded into the Docx document.
        /// </summary>
        public int EmbeddedJpegQuality
        {
            get { return this.jpegQuality; }
            set { this.jpegQuality = value; }
        }

        #endregion EmbeddedJpegQuality
        
        #region EmbeddedImagesFormat

        /// <summary>
        /// Types of the images embedded into the Word document.
        /// </summary>
        public enum EmbImagesFormat
        {
            /// <summary>
            /// Image will be saved in initial format if any. In other cases - PNG.
            /// </summary>
            Auto,
            /// <summary>
            /// All images will be saved as JPEG.
            /// </summary>
            Jpeg,
            /// <summary>
            /// All images will be saved as the PNG.
            /// </summary>
            Png,
        }

        private EmbImagesFormat embeddedImagesFormat;

        /// <summary>
        /// Images will be saved in a Word document in this format.
        /// </summary>
        public EmbImagesFormat EmbeddedImagesFormat
        {
            get { return this.embeddedImagesFormat; }
            set { this.embeddedImagesFormat = value; }
        }

        #endregion EmbeddedImagesFormat

        #region PreserveEmbeddedFonts

        private bool preserveEmbeddedFonts;

        /// <summary>
        /// Gets or sets a value indicating whether to preserve the fonts embedded into the document.
        /// </summary>
        public bool PreserveEmbeddedFonts
        {
            get { return this.preserveEmbeddedFonts; }
            set { this.preserveEmbeddedFonts = value; }
        }

        #endregion PreserveEmbeddedFonts
    }
}
