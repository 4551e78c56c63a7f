using PrivovanSoft.Document;

namespace PrivovanSoft.Document.Pdf.Writer
{
    /// <summary>
    /// The 'PdfFont' class is a base class for all font types.
    /// </summary>
    internal abstract class PdfFont : PdfObject
    {
        private DocumentFont _documentFont;
        private bool _allowSubset;

        /// <summary>
        /// Gets the document font.
        /// </summary>
        public DocumentFont DocumentFont
        {
            get { return _documentFont; }

        }

        /// <summary>
        /// Starts true in the constructor. Callers can clear it to ask for the whole font instead
        /// of a subset.
        /// </summary>
        public bool AllowSubset
        {
            get { return _allowSubset; }
            set { _allowSubset = value; }
        }

        /// <summary>
        /// Encodes a character code.
        /// </summary>
        public virtual int Encode(int charCode)
        {
            return charCode;
        }

        /// <summary>
        /// Encodes an array of character codes.
        /// </summary>
        public virtual byte[] Encode(int[] charCodes)
        {
            byte[] encoded = new byte[charCodes.Length];
            for (int idx = 0; idx < encoded.Length; idx++)
            {
                encoded[idx] = (byte)charCodes[idx];
            }
            return encoded;
        }

        /// <summary>
        /// Initializes a new instance of PdfFont class.
        /// </summary>
        protected PdfFont(int objectNumber, DocumentFont documentFont)
            : base(objectNumber)
        {
            _documentFont = documentFont;            
            _allowSubset = true;
        }
    }
}
