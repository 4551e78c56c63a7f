/*
 * Load settings for RTF input: every read of Reader returns a new RtfReader. The encoding used for
 * loading starts as ASCII, and its setter rejects null, so the options always hold an Encoding.
 */
using System;
using System.Text;
using PrivovanSoft.Document.Rtf;

namespace PrivovanSoft.Document
{
    internal sealed class RtfLoadOptions : LoadOptions
    {
        private Encoding encoding;

        public RtfLoadOptions()
        {
            this.encoding = Encoding.ASCII;
        }

        internal override IDocumentReader Reader
        {
            get { return new RtfReader(); }
        }

        /// <summary>
        /// Encoding used when loading an RTF document.
        /// </summary>
        public Encoding Encoding
        {
            get { return this.encoding; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                this.encoding = value;
            }
        }
    }
}
