/*
 * Collects the decoded content streams of a PDF page from the raw file bytes held by ByteClass.
 * StuObject records an indirect object's number, generation, byte range and type, and arObj is the
 * table CreateStreamPage searches by object number. When more than one reference is read at the
 * page object's start, it recurses into those objects. It then scans the object's bytes,
 * remembering the latest filter name or filter array. At each stream keyword it copies the
 * referenced streams' bytes, RC4-decrypts them when the document is encrypted and decodes them
 * through a CompFilter. DoIt hands one decoded buffer to StreamText for parsing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ICSharpCode.SharpZipLib.Zip.Compression;

using System.Drawing.Text;
using System.IO;

namespace cyvera
{
    public class StuObject
    {
        public int numObj;
        public int numGen;
        /// <summary>
        /// posStart and posEnd bound the object's bytes in pdfFile.b; a stream copy takes posEnd -
        /// posStart bytes starting at posStart.
        /// </summary>
        public int posStart;
        public int posEnd;
        public eTypeObjectPdf typeObj;

        /// <summary>
        /// numObj -1 marks an entry with no object number assigned.
        /// </summary>
        public StuObject()
        {
            numObj = -1;
            typeObj = eTypeObjectPdf.None;
        }
    }

    public class StreamPage : StuObject
    {
        /// <summary>
        /// Only StreamPage(Page) creates this list, so DoIt needs an instance made with that
        /// constructor.
        /// </summary>
        public System.Collections.ArrayList arStreamText;

        public Page _page;
        public System.Collections.Stack __tParams;

        public StreamPage(Page page)
        {
            arStreamText = new System.Collections.ArrayList();
            _page = page;
        }
        public StreamPage()
        {
        }

        /// <summary>
        /// System.IO.Compression.DeflateStream reads raw deflate data without the zlib header that
        /// InflaterInputStream in FlateDecode expects. Reads go in 4096-byte chunks, and exceptions
        /// propagate after the stream is disposed.
        /// </summary>
        public byte[] FlateDecode2(byte[] inp, bool strict)
        {
            MemoryStream ms = new MemoryStream(inp);
            MemoryStream outp = new MemoryStream();
            byte[] b = new byte[4096];
            int r;
            System.IO.Stream stm = new System.IO.Compression.DeflateStream(ms, System.IO.Compression.CompressionMode.Decompress);

            try
            {
                while ((r = stm.Read(b, 0, b.Length)) != 0)
                {
                    outp.Write(b, 0, r);
                }
            }
            finally
            {
                if (stm != null) ((IDisposable)stm).Dispose();
            }

            return outp.ToArray();
        }

        /// <summary>
        /// Returns a list of byte arrays, one per decoded stream, with results from recursion
        /// placed before this object's own. numObj is set to numArObj, an index into arObj rather
        /// than a PDF object number.
        /// </summary>
        public System.Collections.ArrayList CreateStreamPage(ByteClass pdfFile, System.Collections.ArrayList arObj, int numArObj, System.Collections.Stack _tParams, RC4Engine RC4Engine)
        {
            numObj = numArObj;
            __tParams = __tParams;

            System.Collections.ArrayList tArStream = new System.Collections.ArrayList();
            StreamWord w_tStreamWord = new StreamWord();
            CompFilter COMPpress = null;

            // tN is the scan cursor, starting at the object's first byte.
            int tN = ((StuObject)arObj[numArObj]).posStart;
            System.Collections.ArrayList arParent = pdfFile.ReadArrayRef(tN, arObj);
            // References are followed only when ReadArrayRef yields more than one. Each is matched
            // against arObj from the end, so the last entry with that number wins, and it is
            // decoded by recursion with the same arguments.
            if (arParent.Count > 1)
            {
                for (int i = 0; i < arParent.Count; i++)
                {
                    for (int j = (arObj.Count) - 1; j >= 0; j--)
                    {
                        if (((StuObject)arObj[j]).numObj == (int)arParent[i])
                        {
                            tArStream.AddRange(this.CreateStreamPage(pdfFile, arObj, j, _tParams, RC4Engine));
                            break;
                        }
                    }
                }
            }

            // CurrDecoder and COMPpress hold the filter found most recently in the scan. Filter
            // names in the dictionary come before the stream keyword, so the scan applies them to
            // the stream that follows. one records that a filter array has been seen.
            eDecoder CurrDecoder = eDecoder.None;
            bool one = false;
            for (; tN <= ((StuObject)arObj[numArObj]).posEnd; tN++)
            {
                if (tN + 5 < pdfFile.b.Length && (pdfFile.b[tN] == 's') && (pdfFile.b[tN + 1] == 't') && (pdfFile.b[tN + 2] == 'r') && (pdfFile.b[tN + 3] == 'e') && (pdfFile.b[tN + 4] == 'a') && (pdfFile.b[tN + 5] == 'm'))
                {
                    tN = tN + 6;
                    // The result is treated as a list of object numbers, each matched against
                    // arObj below.
                    System.Collections.ArrayList arParentStream = pdfFile.ReadStream(tN, arObj);
                    
                    for (int i = 0; i < arParentStream.Count; i++)
                    {
                        // There is no break, so every arObj entry carrying a matching number is
                        // decoded and appended.
                        for (int j = (arObj.Count) - 1; j >= 0; j--)
                        {
                            if (((StuObject)arObj[j]).numObj == (int)arParentStream[i])
                            {
                                if (((StuObject)arObj[j]).typeObj != eTypeObjectPdf.Stream)
                                {
                                    ((StuObject)arObj[j]).typeObj = eTypeObjectPdf.Stream;
                                }
                                ((StuObject)arObj[j]).posStart = ((StuObject)arObj[j]).posStart;
                                ((StuObject)arObj[j]).posEnd = ((StuObject)arObj[j]).posEnd;
                                // Entries whose range is negative, reversed or past the end of the
                                // file are skipped without copying any bytes.
                                if (((StuObject)arObj[j]).posStart < 0 || ((StuObject)arObj[j]).posEnd < ((StuObject)arObj[j]).posStart || ((StuObject)arObj[j]).posEnd > pdfFile.b.Length)
                                {
                                    continue;
                                }
                                byte[] arStream = new byte[((StuObject)arObj[j]).posEnd - ((StuObject)arObj[j]).posStart];                                
                                // The scan resumes 8 bytes past the stream's end. When that lies
                                // beyond the page object's posEnd, the outer loop ends after this
                                // stream.
                                tN = (((StuObject)arObj[j]).posEnd + 8);
                                for (int k = 0; k < arStream.Length; k++)
                                {
                                    arStream[k] = pdfFile.b[((StuObject)arObj[j]).posStart + k];
                                }

                                // Walks back to the nearest "endobj" at or before tN and reads the
                                // two integers after it. They overwrite this entry's numObj and
                                // numGen, which are then used as the RC4 object and generation
                                // numbers.
                                if (RC4Engine.RC4Crypted)
                                {
                                    //obtaine numObj and generations
                                    int nn = tN;
                                    while (tN >= 0 && (tN + 6 > pdfFile.b.Length || XObject.ArraySubString(pdfFile.b, tN, 6) != "endobj"))
                                    {
                                        tN--;
                                    }
                                    if (tN >= 0)
                                    {
                                        // +7 skips "endobj" and one separator byte. The ref call
                                        // advances tN past the object number, and tN++ skips the
                                        // single byte before the generation number.
                                        tN = tN + 7;
                                        ((StuObject)arObj[j]).numObj = XObject.ReadIntFwd(pdfFile.b, ref tN);
                                        tN++;
                                        ((StuObject)arObj[j]).numGen = XObject.ReadIntFwd(pdfFile.b, tN);
                                    }
                                    // Restores the cursor so scanning continues past the stream.
                                    tN = nn;
                                }

                                if (RC4Engine.RC4Crypted)
                                {
                                    RC4Engine.pdfid.ObjectNumber = ((StuObject)arObj[j]).numObj;
                                    RC4Engine.pdfid.GenerationNumber = (ushort)((StuObject)arObj[j]).numGen;
                                    // The buffer is decrypted in place through the ref parameter.
                                    RC4Engine.DoIt(ref arStream);
                                }

                                byte[] resultRC4 = null;

                                // Composit runs every name from the array in order. FlateDecoder
                                // and LZWDecode run only FNames[0], so the name stored in
                                // COMPpress picks the codec. An unrecognised name yields null,
                                // which is still added to the result list.
                                switch (CurrDecoder)
                                {
                                    case eDecoder.Composit:
                                        resultRC4 = COMPpress.Decode(arStream, COMPpress.FNames, COMPpress.CodecCount, false);
                                        Errors.ToFile(resultRC4);
                                        break;

                                    case eDecoder.FlateDecoder:
                                        Errors.ToFile(System.Text.Encoding.Default.GetBytes($"\n<<<[Deflate]\n"));
                                        resultRC4 = COMPpress.Decode(arStream, COMPpress.FNames, COMPpress.CodecCount, true);
                                        Errors.ToFile(resultRC4);
                                        break;

                                    case eDecoder.LZWDecode:
                                        resultRC4 = COMPpress.Decode(arStream, COMPpress.FNames, COMPpress.CodecCount, true);
                                        break;

                                    case eDecoder.None:
                                        resultRC4 = arStream;
                                        break;
                                }

                                Errors.ToFile(resultRC4);
                                tArStream.Add(resultRC4);
                            }
                        }

                    }
                }//stream

                // After a filter array has been seen, single names are skipped with continue.
                // Otherwise the names inside the array would match here and replace the composite
                // decoder. The continue also skips the '[' check at this position.
                if (tN + 11 < pdfFile.b.Length && (pdfFile.b[tN + 0] == '/' && pdfFile.b[tN + 1] == 'F' && pdfFile.b[tN + 2] == 'l' && pdfFile.b[tN + 3] == 'a' && pdfFile.b[tN + 4] == 't' && pdfFile.b[tN + 5] == 'e' && pdfFile.b[tN + 6] == 'D' && pdfFile.b[tN + 7] == 'e' && pdfFile.b[tN + 8] == 'c' && pdfFile.b[tN + 9] == 'o' && pdfFile.b[tN + 10] == 'd' && pdfFile.b[tN + 11] == 'e'))
                {
                    if (one)
                    {
                        continue;
                    }
                    else
                    {
                        CurrDecoder = eDecoder.FlateDecoder;
                        COMPpress = new CompFilter("FlateDecode", true);
                    }
                }

                if (tN + 9 < pdfFile.b.Length && (pdfFile.b[tN + 0] == '/' && pdfFile.b[tN + 1] == 'L' && pdfFile.b[tN + 2] == 'Z' && pdfFile.b[tN + 3] == 'W' && pdfFile.b[tN + 4] == 'D' && pdfFile.b[tN + 5] == 'e' && pdfFile.b[tN + 6] == 'c' && pdfFile.b[tN + 7] == 'o' && pdfFile.b[tN + 8] == 'd' && pdfFile.b[tN + 9] == 'e'))
                {
                    if (one)
                    {
                        continue;
                    }
                    else
                    {
                        CurrDecoder = eDecoder.LZWDecode;
                        COMPpress = new CompFilter("LZWDecode", true);
                    }
                }

                // ASCII85Decode shares the LZWDecode case, which decodes by the name held in
                // COMPpress, so the ASCII85 decoder is the one that runs.
                if (tN + 13 < pdfFile.b.Length && (pdfFile.b[tN + 00] == '/' && pdfFile.b[tN + 01] == 'A' && pdfFile.b[tN + 02] == 'S' && pdfFile.b[tN + 03] == 'C' && pdfFile.b[tN + 04] == 'I' && pdfFile.b[tN + 05] == 'I' && pdfFile.b[tN + 06] == '8' && pdfFile.b[tN + 07] == '5' && pdfFile.b[tN + 08] == 'D' && pdfFile.b[tN + 09] == 'e' && pdfFile.b[tN + 10] == 'c' && pdfFile.b[tN + 11] == 'o' && pdfFile.b[tN + 12] == 'd' && pdfFile.b[tN + 13] == 'e'))
                {
                    if (one)
                    {
                        continue;
                    }
                    else
                    {
                        CurrDecoder = eDecoder.LZWDecode;
                        COMPpress = new CompFilter("ASCII85Decode", true);
                    }
                }

                // Any '[' in the scanned range starts a filter array. The text up to ']' is split
                // on '/' by CompFilter(string), and one stays true for the rest of this call. The
                // cursor moves only one byte, so the array's contents are still scanned.
                if (tN < pdfFile.b.Length && (pdfFile.b[tN] == '['))
                {
                    tN = tN + 1;
                    string Nar = "";
                    for (int i = tN; i < pdfFile.b.Length && pdfFile.b[i] != ']'; i++)
                    {
                        Nar = Nar + (char)pdfFile.b[i];
                    }
                    CurrDecoder = eDecoder.Composit;
                    COMPpress = new CompFilter(Nar);
                    one = true;
                }
            }//while
            return tArStream;
        }

        /// <summary>
        /// Parses one decoded buffer into a StreamText tied to this page and appends it to
        /// arStreamText. __tP is passed by ref, so whatever the parse leaves on the stack carries
        /// into the next call.
        /// </summary>
        public void DoIt(byte[] arStream, ref System.Collections.Stack __tP, RC4Engine RC4Engine)
        {
            StreamText thisStreamText = new StreamText(this);
            
            thisStreamText.CreateStreamText(arStream, ref __tP, RC4Engine);
            arStreamText.Add(thisStreamText);
            return;
        }

        /// <summary>
        /// In strict mode, reads 4092-byte chunks and returns null on failure. Otherwise it reads
        /// one byte at a time and returns whatever was inflated before the failure.
        /// </summary>
        public byte[] FlateDecode(byte[] inp, bool strict)
        {
            MemoryStream ms = new MemoryStream(inp);
            InflaterInputStream stm = new InflaterInputStream(ms);
            MemoryStream outp = new MemoryStream();
            byte[] b = new byte[strict ? 4092 : 1];
            try
            {
                int r;
                while ((r = stm.Read(b, 0, b.Length)) > 0)
                {
                    outp.Write(b, 0, r);
                }
                stm.Close();
                outp.Close();
                return outp.ToArray();
            }
            catch
            {
                if (strict)
                    return null;
                return outp.ToArray();
            }
        }

    }

}
