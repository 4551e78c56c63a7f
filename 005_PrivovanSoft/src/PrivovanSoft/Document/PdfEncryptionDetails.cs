namespace PrivovanSoft.Document
{
    /// <summary>
    /// Passwords of a PDF that is saved encrypted.
    /// </summary>
    internal sealed class PdfEncryptionDetails
    {
        public PdfEncryptionDetails()
        {
            this.UserPassword = string.Empty;
            this.OwnerPassword = string.Empty;
        }

        /// <summary>
        /// Password needed to open the PDF; empty means none.
        /// </summary>
        public string UserPassword { get; set; }

        /// <summary>
        /// Password needed to change the permissions of the PDF; empty means none.
        /// </summary>
        public string OwnerPassword { get; set; }
    }
}
