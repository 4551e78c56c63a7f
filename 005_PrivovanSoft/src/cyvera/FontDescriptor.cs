/*
 * Builds a PDF Type1 font dictionary as text in the inherited buffer s. Both constructors write
 * /Type/Font and /Subtype /Type1, and the Write methods then append /Name, /BaseFont and
 * /Encoding. SetPdfFontNum must run before WriteFontName, because the name is /F followed by npdf;
 * for example, npdf 3 writes /F3.
 */
using System.Collections;
using System.Runtime.CompilerServices;

namespace cyvera {
    public class FontDescriptor : CustomObject {
        public ArrayList nrtf;
        public int npdf;
        public ByteClass fnameRtf;
        public ByteClass fnamePdf;
        public int fsBold;
        public int fsItalic;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FontDescriptor(XRef xref) : base(xref) {
            nrtf = new ArrayList();
            type = ObjectType.FontDescriptor;
            fnamePdf = new ByteClass(200);
            s.Add("/Type/Font\r");
            s.Add("/Subtype /Type1\r");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FontDescriptor(XRef xref, int n, ByteClass name, int b, int i, string File) : base(xref) {
            nrtf = new ArrayList();
            type = ObjectType.FontDescriptor;
            fsBold = b;
            fsItalic = i;
            nrtf.Add(n);
            fnameRtf = name;
            fnamePdf = new ByteClass(200);
            fnamePdf.Add(name);
            s.Add("/Type/Font\r");
            s.Add("/Subtype /Type1\r");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPdfFontNum(int n) {
            npdf = n;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteFontName() {
            s.Add("/Name /F");
            s.Add(npdf.ToString());
            s.Add("\r");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteBaseFont() {
            s.Add("/BaseFont /");
            s.Add(fnamePdf);
            s.Add("\r");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteEncoding() {
            // Every font gets the same WinAnsiEncoding entry, whatever its name.
            s.Add("/Encoding /WinAnsiEncoding\r");
        }
    }
}
