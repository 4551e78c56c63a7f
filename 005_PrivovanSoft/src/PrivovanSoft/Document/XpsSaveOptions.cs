/*
 * Save options for XPS that cannot be used: reading ContentType or Writer throws
 * NotSupportedException.
 */
using System;

namespace PrivovanSoft.Document
{
    internal sealed class XpsSaveOptions : SaveOptions
    {
        public XpsSaveOptions()
            : base()
        {
        }

        public override string ContentType
        {
            get { throw new NotSupportedException(); }
        }

        internal override IDocumentWriter Writer
        {
            get { throw new NotSupportedException(); }
        }

    }
}
