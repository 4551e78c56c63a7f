/*
 * Exception for errors met while reading PDF content; it adds only constructors that pass an
 * optional message on.
 */
namespace PrivovanSoft.Document.Pdf.Reader
{

    internal class PdfException: DocumentException
    {

        #region ================================== Constructors ==================================

        public PdfException()
        {
        }

        public PdfException(string message)
            : base(message)
        {
        }
        #endregion
    }
}
