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
            this.Permissions = PdfPermissions.AllowAll;
        }

        /// <summary>
        /// Password needed to open the PDF; empty means none.
        /// </summary>
        public string UserPassword { get; set; }

        /// <summary>
        /// Password needed to change the permissions of the PDF; empty means none.
        /// </summary>
        public string OwnerPassword { get; set; }

        /// <summary>
        /// RC4 with 40 or 128 bits; 40 unless set.
        /// </summary>
        public PdfEncryptionAlgorithm EncryptionAlgorithm { get; set; }

        /// <summary>
        /// What a user who opens the PDF with the user password may do; everything by default.
        /// </summary>
        public PdfPermissions Permissions { get; set; }
    }
}
