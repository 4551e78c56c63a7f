// Stand-in for the reader of TrueType/OpenType font files (003's Document/PrivateFont.cs), which
// rests on a byte-reading engine (RandomAccessFileOrArray) that stands in no part. It reads no
// font: every load throws, which InstalledFonts catches file by file, so no font file is loaded
// and text measuring (the paginator) has no fonts.
using System;
using System.Collections.Generic;
using System.IO;

namespace PrivovanSoft.Document
{
    internal static class PrivateFont
    {
        public static DocumentFont Load(Stream stream, string fontFamily)
        {
            throw new NotSupportedException("The font file reader is not in the build.");
        }

        public static DocumentFont Load(string fileName, bool fastLoad, bool excludeFromThemeDependentInformation, string fontFamily)
        {
            throw new NotSupportedException("The font file reader is not in the build.");
        }

        public static IEnumerable<DocumentFont> LoadCollection(string fileName, bool fastLoad, bool excludeFromThemeDependentInformation, string fontFamily)
        {
            throw new NotSupportedException("The font file reader is not in the build.");
        }
    }
}
