using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// The certificate a PDF is signed with and what the signature shows. Signing happens when a
    /// certificate is given, as a file path or as bytes of a PKCS#12 store.
    /// </summary>
    internal sealed class PdfDigitalSignatureDetails
    {
        public string CertificatePath { get; set; }

        public byte[] CertificateBytes { get; set; }

        public string CertificatePassword { get; set; }

        public string ContactInfo { get; set; }

        public string Location { get; set; }

        public string Reason { get; set; }

        /// <summary>
        /// The element (a signature line shape) the signature's appearance takes the place of.
        /// </summary>
        public Element SignatureLine { get; set; }

        /// <summary>
        /// The shape drawn as the signature's appearance.
        /// </summary>
        public ShapeBase Signature { get; set; }

        public bool DoDigitalSigning
        {
            get { return !string.IsNullOrWhiteSpace(CertificatePath) || CertificateBytes != null; }
        }
    }
}
