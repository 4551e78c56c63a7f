/*
 * Xref.ReadXref takes the file bytes and a start offset and returns 0 without reading them.
 */
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace cyvera
{  
    public class Xref
    {
        public Xref()
        {
            
        }

        public int ReadXref(ByteClass pdfFile, int posStart) 
        {
            var result = 0;
            
            return result;
        }
    }
}
