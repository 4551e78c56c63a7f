/*
 * Holds the settings for reading plain text: the encoding, UTF-8 by default and never null, and
 * AllowLineBreaks. Reader returns a new TxtReader with a new default CharacterFormat on every get.
 */
using System;
using System.Text;

namespace PrivovanSoft.Document
{
    internal sealed class TxtLoadOptions : LoadOptions
    {
        Encoding _encoding;
        private bool allowLineBreaks;

        public TxtLoadOptions()
        {
            this._encoding = Encoding.UTF8;
            this.AllowLineBreaks = false;
        }

        internal override IDocumentReader Reader
        {
            get { return new Txt.TxtReader(new CharacterFormat()); }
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

        /// <summary>
        /// False makes each '\n' start a new paragraph; true keeps one flow and inserts a
        /// line-break character instead.
        /// </summary>
        public bool AllowLineBreaks { get => allowLineBreaks; set => allowLineBreaks = value; }
    }
}
