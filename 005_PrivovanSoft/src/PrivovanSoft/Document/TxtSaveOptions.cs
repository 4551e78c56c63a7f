/*
 * Holds the settings for writing plain text: the output encoding, UTF-8 by default, and the string
 * placed between paragraphs, Environment.NewLine by default. Writer returns a new TxtWriter on
 * every get.
 */
using System;
using System.Text;

namespace PrivovanSoft.Document
{
    internal sealed class TxtSaveOptions : SaveOptions
    {
        Encoding _encoding;
        string _paragraphBreak;

        public TxtSaveOptions()
        {
            this._encoding = Encoding.UTF8;
            this.ParagraphBreak = Environment.NewLine;
        }

        internal override IDocumentWriter Writer
        {
            get { return new Txt.TxtWriter(); }
        }

        public override string ContentType
        {
            // The charset comes from Encoding.WebName, so the UTF-8 default yields "text/plain;
            // charset=utf-8".
            get { return "text/plain; charset=" + Encoding.WebName; }
        }

        /// <summary>
        /// Gets or sets the encoding of the text document (default: UTF8)
        /// </summary>
        public Encoding Encoding
        {
            get { return _encoding; }
            set
            {
                if (value == null) throw new ArgumentNullException();
                _encoding = value;
            }
        }

        public string ParagraphBreak
        {
            get { return _paragraphBreak; }
            set
            {
                // Null is stored as an empty string, so paragraphs are then written with nothing
                // between them.
                if (value == null) value = string.Empty;
                _paragraphBreak = value;
            }
        }
    }
}
