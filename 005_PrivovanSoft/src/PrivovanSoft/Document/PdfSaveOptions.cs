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
            this.DigitalSignature = new PdfDigitalSignatureDetails();
            this.PageCount = int.MaxValue;
            this.SelectedPages = new int[0];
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

        /// <summary>
        /// Certificate the output is signed with; none is set by default.
        /// </summary>
        public PdfDigitalSignatureDetails DigitalSignature { get; set; }

        /// <summary>
        /// Keeps the document's form fields as fillable PDF form fields.
        /// </summary>
        public bool PreserveFormFields { get; set; }

        /// <summary>
        /// Embeds every font, not only those the writer must embed.
        /// </summary>
        public bool EmbedAllFonts { get; set; }

        /// <summary>
        /// Writes fonts the 14 standard PDF fonts can stand for as those, not embedded.
        /// </summary>
        public bool UseCoreFonts { get; set; }

        /// <summary>
        /// Leaves out the map from glyphs to text, so text copied from the PDF is not readable
        /// (PDF/A keeps it).
        /// </summary>
        public bool ClipboardTextProtection { get; set; }

        /// <summary>
        /// Index of the first page to save, from 0.
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// Number of pages to save; all from PageIndex on by default.
        /// </summary>
        public int PageCount { get; set; }

        /// <summary>
        /// Indexes of the pages to save; when set, PageIndex and PageCount are not used.
        /// </summary>
        public int[] SelectedPages { get; set; }
    }
}
