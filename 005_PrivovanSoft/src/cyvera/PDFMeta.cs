/*
 * Builds a complete PDF file in memory from RTF input. One XRef is shared by the Info, Catalog and
 * Trailer objects. RTFtoPDF writes the header, lets the catalog build the page tree into that
 * XRef, then appends all objects, the cross-reference table, the trailer, the startxref offset and
 * the end marker, in that order. The string overload converts between chars and bytes one to one
 * around the byte overload.
 */
namespace cyvera
{
    public class PDFMeta
    {
        ByteClass pdfCont;
        XRef xRef;
        Info info;
        Catalog catl;
        Trailer trailer;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PDFMeta(PdfMetamorphosis.CPageStyle ps)
        {
            // xRef is created first because the other three objects are built against it.
            xRef = new XRef();
            info = new Info(xRef);
            catl = new Catalog(xRef, ps);
            trailer = new Trailer(xRef);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] RTFtoPDF(byte[] rtfByte, PdfMetamorphosis.CTextStyle ts, PdfMetamorphosis.CPageStyle ps, PdfMetamorphosis.CTraceOptions trcOpt, PdfMetamorphosis.CUnicodeOptions uncOpt, string note)
        {
            // The caller's page-number format is saved and then put back before returning, so
            // ps.PageNumFormat is unchanged after the call whatever the page-tree step does with
            // it.
            string memPageNum = null;
            if (!FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(3372))
            {
                if (rtfByte == null)
                {
                    return null;
                }
                memPageNum = ps.PageNumFormat;
                // A negative font size is clamped to 0.
                if (ts.FontSize < 0)
                {
                    ts.FontSize = 0;
                }

                ts.ulUFa5gSJN = trcOpt;
                ts.DOjFuI0ho3 = uncOpt;

                //program's trace system. Create file, if settings is trace to file
                if (ts.ulUFa5gSJN.CreateTraceFile && ts.ulUFa5gSJN.TraceType == PdfMetamorphosis.TraceType.ToFile)
                {
                    // When tracing to a file, the raw RTF is written between "RTF =" and "EndRTF"
                    // markers.
                    ByteClass tmpByteVr = new ByteClass(1);
                    tmpByteVr.b = rtfByte;
                    tmpByteVr.len = rtfByte.Length;
                    ByteClass.MyTrace("\r\nRTF = " + tmpByteVr.ByteToString() + " EndRTF\r\n\r\n", ts.ulUFa5gSJN.TraceFilePath);
                }
                //program's trace system end


                pdfCont = new ByteClass();
                pdfCont.Add(CreateHeader()); //put header
            }

            // rtfByte is passed by reference, and the catalog adds its objects to the shared xRef
            // that the next steps write out.
            catl.CreatePageTree(xRef, ref rtfByte, ts, ps, note);

            // The order follows the PDF file layout: body objects, cross-reference table, trailer
            // entries for size, root and info, the startxref offset, then the end marker.
            pdfCont.Add(xRef.WriteAllObj());
            pdfCont.Add(xRef.WriteXref(0));
            trailer.WriteSize(xRef);
            trailer.WriteRoot(xRef);
            trailer.WriteInfo(xRef);
            pdfCont.Add(trailer.ToBytes());
            pdfCont.Add("startxref\r");
            // The number after startxref is the byte offset of the cross-reference section, here
            // taken from xRef.ofs.
            pdfCont.Add(xRef.ofs.ToString());
            pdfCont.Add("\r");
            pdfCont.Add(CreateEndOfFile());

            ps.PageNumFormat = memPageNum;
            return pdfCont.byteEndClear(pdfCont);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string RTFtoPDF(string sRtf, PdfMetamorphosis.CTextStyle ts, PdfMetamorphosis.CPageStyle ps, PdfMetamorphosis.CTraceOptions trcOpt, PdfMetamorphosis.CUnicodeOptions uncOpt, string note)
        {
            int len;
            byte[] rtfByte;
            int i;
            byte[] b = null;
            if (!FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(3376))
            {
                len = sRtf.Length;
                rtfByte = new byte[len];
                for (i = 0; i < len; i++)
                {
                    // Each char is narrowed to its low 8 bits, so character codes above 255 do not
                    // survive this conversion.
                    rtfByte[i] = (byte)sRtf[i];
                }
                b = RTFtoPDF(rtfByte, ts, ps, trcOpt, uncOpt, note);
            }
            // A null result becomes an empty string.
            if (b == null)
            {
                return "";
            }
            // Each byte maps back to the char with the same code.
            char[] c = new char[pdfCont.len]; for (int o = 0; o < b.Length; o++)
            {
                c[o] = (char)b[o];
            }
            return (new string(c));
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ByteClass CreateHeader()
        {
            ByteClass pdfH = new ByteClass(20);

            // Writes the %PDF-1.4 version line, then a comment of four characters above 127, the
            // usual PDF mark that the file holds binary data.
            pdfH.Add("%PDF");
            pdfH.Add("-");
            pdfH.Add("1.4\r");
            pdfH.Add("%");
            pdfH.Add("â");
            pdfH.Add("ã");
            pdfH.Add("Ï");
            pdfH.Add("Ó");
            pdfH.Add("\r");

            return pdfH;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ByteClass CreateEndOfFile()
        {
            ByteClass ch = new ByteClass(10);
            // %%EOF closes the file after the startxref offset.
            ch.Add("%%EOF");
            return ch;
        }
    }
}
