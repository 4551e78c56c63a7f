namespace PrivovanSoft.Document
{
    /// <summary>
    /// Options for saving a document as PDF.
    /// </summary>
    internal sealed class PdfSaveOptions : SaveOptions
    {
        public PdfSaveOptions()
        {
            this.Compliance = PdfCompliance.PDF_17;
            this.EncryptionDetails = new PdfEncryptionDetails();
        }

        public override string ContentType
        {
            get { return "application/pdf"; }
        }

        internal override IDocumentWriter Writer
        {
            // A new writer is returned on each access.
            get { return new Pdf.Writer.PdfWriter(); }
        }

        /// <summary>
        /// PDF version or PDF/A profile of the output.
        /// </summary>
        public PdfCompliance Compliance { get; set; }

        /// <summary>
        /// Compresses the content streams of the output.
        /// </summary>
        public bool Compression { get; set; }

        /// <summary>
        /// Passwords the output is encrypted with; none are set by default.
        /// </summary>
        public PdfEncryptionDetails EncryptionDetails { get; set; }
    }
}
