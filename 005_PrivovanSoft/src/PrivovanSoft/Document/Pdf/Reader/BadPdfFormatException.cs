/*
 * A plain Exception subtype whose two constructors forward an optional message to the base.
 */
using System;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal class BadPdfFormatException : System.Exception
    {
        public BadPdfFormatException()
            : base()
        { }

        public BadPdfFormatException(string message)
            : base(message)
        { }
    }
}
