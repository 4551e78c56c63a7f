namespace PrivovanSoft.Document
{
    /// <summary>
    /// Specifies any compliance that should be used during Saving in PDF.
    /// </summary>
    internal enum PdfCompliance
    {
        /// <summary>
        /// Generate PDF of version 1.0
        /// </summary>
        PDF_10,

        /// <summary>
        /// Generate PDF of version 1.1
        /// </summary>
        PDF_11,

        /// <summary>
        /// Generate PDF of version 1.2
        /// </summary>
        PDF_12,

        /// <summary>
        /// Generate PDF of version 1.3
        /// </summary>
        PDF_13,

        /// <summary>
        /// Generate PDF of version 1.4
        /// </summary>
        PDF_14,

        /// <summary>
        /// Generate PDF of version 1.5
        /// </summary>
        PDF_15,

        /// <summary>
        /// Generate PDF of version 1.6
        /// </summary>
        PDF_16,

        /// <summary>
        /// Generate PDF of version 1.7
        /// </summary>
        PDF_17,

        /// <summary>
        /// Generate PDF of version 2.0
        /// </summary>
        PDF_20,

        /// <summary>
        /// Generate PDF as exact copy of each page, preventing changes to the whole content and save the same PDF/A-1a conformance
        /// </summary>
        PDF_A1a,

        /// <summary>
        /// Generate PDF as exact copy of each page, preventing changes to the whole content and save the same PDF/A-1b conformance
        /// </summary>
        PDF_A1b,

        /// <summary>
        /// Generate PDF as exact copy of each page, preventing all changes to the whole content and save the same PDF/A-2a conformance (FLexible workflow)
        /// </summary>
        PDF_A2a,

        /// <summary>
        /// Generate PDF as exact copy of each page, preventing changes to the visual appearance and save the same PDF/A-2b conformance (Basic workflow)
        /// </summary>
        PDF_A2b,

        /// <summary>
        /// Generate PDF as exact copy of each page, preventing changes to the visual appearance and save the same PDF/A-2u conformance (unicode workflow)
        /// </summary>
        PDF_A2u,

        /// <summary>
        /// Generate PDF as exact copy of each page, preventing all changes to the whole content and save the same PDF/A-3a conformance
        /// </summary>
        PDF_A3a,

        /// <summary>
        /// Generate PDF as exact copy of each page, preventing changes to the visual appearance and save the same PDF/A-3b conformance
        /// </summary>
        PDF_A3b,

        /// <summary>
        /// Generate PDF as exact copy of each page, preventing changes to the visual appearance and save the same PDF/A-3u conformance
        /// </summary>
        PDF_A3u,

        /// <summary>
        /// Generate PDF as exact copy of each page, preventing all changes to the whole content and save the same PDF/A-4e conformance (Engineering workflow)
        /// </summary>
        PDF_A4e,

        /// <summary>
        /// Generate PDF as exact copy of each page and save the conformance PDF/A-4f (the preferred workflow that presents the complete visual appearance in a continuous manner)
        /// </summary>
        PDF_A4f,

        /// <summary>
        /// The PDF/A the Document PDF writer makes (its metadata says part 3, conformance A).
        /// </summary>
        PDF_A = PDF_A3a,
    }
}
