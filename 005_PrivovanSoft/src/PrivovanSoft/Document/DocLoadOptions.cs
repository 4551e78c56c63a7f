using System.IO;
using PrivovanSoft.Document.Doc;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents options that control how *.doc file is loaded into a document.
    /// </summary>
    internal sealed class DocLoadOptions : LoadOptions
    {
        /// <summary>
        /// Initializes options with default parameters.
        /// </summary>
        public DocLoadOptions()
        {
            // Path is private and only set here.
            this.Path = string.Empty;
        }

        private string Path { get; set; }

        /// <summary>
        /// Each access creates a new reader.
        /// </summary>
        internal override IDocumentReader Reader { get { return new DocReader(); } }
    }
}
