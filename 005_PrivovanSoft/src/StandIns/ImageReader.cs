// Stand-in for the picture reader that ImageLoadOptions and OCROptions hand loading to: it would
// place a picture (or its recognised text) on a page; no part holds it. Every picture load throws.
using System;
using System.IO;

namespace PrivovanSoft.Document
{
    internal sealed class ImageReader : IDocumentReader
    {
        public DocumentCore LoadDocument(Stream stream, LoadOptions options)
        {
            throw new NotSupportedException("The picture reader is not in the build.");
        }
    }
}
