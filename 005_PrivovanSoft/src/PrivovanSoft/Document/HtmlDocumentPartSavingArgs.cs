using System.IO;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Arguments of IHtmlDocumentPartSavingCallback.PartSaving: one part of a split HTML document.
    /// </summary>
    internal class HtmlDocumentPartSavingArgs
    {
        internal HtmlDocumentPartSavingArgs(DocumentCore document)
        {
            this.Document = document;
        }

        /// <summary>The document being saved.</summary>
        public DocumentCore Document { get; }

        /// <summary>File name the part is saved under and linked by.</summary>
        public string PartFileName { get; set; }

        /// <summary>Stream the part is written to; a file beside the output when null.</summary>
        public Stream PartStream { get; set; }

        /// <summary>Leaves PartStream open after the part is written; closed by default.</summary>
        public bool KeepPartStreamOpen { get; set; }
    }
}
