using System.IO;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Arguments of IHtmlImageSavingCallback.ImageSaving: the picture a writer is about to save.
    /// </summary>
    internal class HtmlImageSavingArgs
    {
        internal HtmlImageSavingArgs(DocumentCore document, ShapeBase shape)
        {
            this.Document = document;
            this.Shape = shape;
        }

        /// <summary>The document being saved.</summary>
        public DocumentCore Document { get; }

        /// <summary>The shape or picture the image belongs to; null for an embedded image.</summary>
        public ShapeBase Shape { get; }

        /// <summary>File name the image is saved under and referred to by.</summary>
        public string ImageFileName { get; set; }

        /// <summary>Stream the image is written to; the writer's own file when left as given.</summary>
        public Stream ImageStream { get; set; }

        /// <summary>Format of the image.</summary>
        public PictureFormat ImageFormat { get; set; }

        /// <summary>Leaves ImageStream open after the image is written; closed by default.</summary>
        public bool KeepImageStreamOpen { get; set; }
    }
}
