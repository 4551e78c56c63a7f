/*
 * Builds a complete PDF file in memory, from either one page or a range or selection of paginated
 * pages, then copies it to the caller's stream. SaveDocument sets the options, resets the object
 * counter so that numbers 1 to 3 stay reserved for the catalog, page tree and info dictionary, and
 * sets up encryption when a user password is given. Pages render first through PdfPage; the font,
 * form-field and hyperlink collections this writer exposes are written after them. The catalog,
 * page tree, info, encryption dictionary, cross-reference table and trailer come next. Every
 * object starts with BeginObject, which records its byte offset and sets the per-object encryption
 * key.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using PrivovanSoft.Document.Pagination;
using System.ComponentModel;
using System.Resources;
using System.Globalization;
using System.Reflection;

namespace PrivovanSoft.Document.Pdf.Writer
{
    internal class PdfWriter : IDocumentWriter
    {
        /// <summary>
        /// One cross-reference entry: the stream position where an object's header starts, and that
        /// object's number.
        /// </summary>
        private struct XRefEntry
        {
            public long Offset;
            public int ObjectNumber;
        }

        private DocumentCore _document;
        private PdfSaveOptions _options;
        private Reader.PdfEncryption _encryption;

        private Stream _stream;
        /// <summary>
        /// Object numbers of the page objects in the order they were rendered; WritePages lists
        /// them as the page tree's kids.
        /// </summary>
        private List<int> _pages;
        private PdfUsedFonts _usedFonts;
        private List<PdfAnnotation> _acroFields;
        /// <summary>
        /// Maps each font used by form fields to the resource name written under /DR in the
        /// AcroForm dictionary.
        /// </summary>
        private Dictionary<PdfFont, string> _acroFonts;
        private List<PdfAnnotation> _hyperlinks;
        /// <summary>
        /// Filled by BeginObject with one entry per object written; WriteXRefAndTrailer sorts it by
        /// object number.
        /// </summary>
        private List<XRefEntry> _xRefTable;
        /// <summary>
        /// The last object number handed out.
        /// </summary>
        private int _objectNumber;

        public PdfSaveOptions Options
        {
            get { return _options; }
        }

        public Reader.PdfEncryption Encryption
        {
            get { return _encryption; }
        }

        public Stream Stream
        {
            get { return _stream; }
        }

        public List<int> Pages
        {
            get { return _pages; }
        }

        public PdfUsedFonts UsedFonts
        {
            get { return _usedFonts; }
        }

        public List<PdfAnnotation> AcroFields
        {
            get { return _acroFields; }
        }

        public Dictionary<PdfFont, string> AcroFonts
        {
            get { return _acroFonts; }
        }

        public List<PdfAnnotation> Hyperlinks
        {
            get { return _hyperlinks; }
        }

        #region Public members

        /// <summary>
        /// Pre-increment, so after SaveDocument sets the counter to 3 the first call returns 4.
        /// This only reserves a number; exactly one BeginObject must later write it for the xref
        /// table to line up.
        /// </summary>
        public int NextObjectNumber()
        {
            return ++_objectNumber;
        }

        /// <summary>
        /// The invariant culture keeps '.' as the decimal separator, and '#' drops trailing zeros,
        /// e.g. 2.5 gives "2.5" and 3.0 gives "3".
        /// </summary>
        public static string DoubleToString10(double d)
        {
            return d.ToString("0.##########", CultureInfo.InvariantCulture);
        }

        public static string DoubleToString4(double d)
        {
            return d.ToString("0.####", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Rounds to two decimals: 595.2756 gives "595.28" and 0.004 gives "0".
        /// </summary>
        public static string DoubleToString2(double d)
        {
            return d.ToString("0.##", CultureInfo.InvariantCulture);
        }

        public void BeginObject(int objectNumber)
        {
            // Derives the key used by later EncryptByteArray calls from this object number with
            // generation 0. Strings and streams must therefore be encrypted after the BeginObject
            // of the object that holds them.
            if (_encryption != null)
            {
                _encryption.SetHashKey(objectNumber, 0);
            }
            // The offset is taken before the "N 0 obj" header is written, so the xref entry points
            // at the header itself.
            _xRefTable.Add(new XRefEntry { Offset = _stream.Position, ObjectNumber = objectNumber });

            WriteLine(objectNumber.ToString() + " 0 obj");
        }
        public void BeginDict()
        {
            WriteLine("<<");
        }

        public void BeginStream()
        {
            WriteLine("stream");
        }

        public void EndStream()
        {
            // The line break separates the data from the endstream keyword; /Length counts only
            // the data, not this CR LF.
            WriteChar('\r');
            WriteChar('\n');
            WriteLine("endstream");
        }

        public void EndDict()
        {
            WriteLine(">>");
        }

        public void EndObject()
        {
            WriteLine("endobj");
            // Leaves a blank line between objects.
            WriteChar('\r');
            WriteChar('\n');
        }

        public void WriteChar(char c)
        {
            // Only the low 8 bits of the char are written.
            _stream.WriteByte((byte)c);
        }

        public void WriteString(string s)
        {
            // Text is converted with StringUtils.GetISOBytes; PDF keywords and the output of
            // GetPdfString are plain ASCII.
            byte[] data = StringUtils.GetISOBytes(s);
            _stream.Write(data, 0, data.Length);
        }

        public void WriteLine(string s)
        {
            WriteString(s);
            WriteChar('\r');
            WriteChar('\n');
        }

        public string GetPdfString(string text, bool encrypt)
        {
            byte[] encoded;
            // Text that PDFDocEncoding can represent is stored in it; anything else is stored as
            // UTF-16 big-endian bytes.
            if (Reader.PdfEncodings.IsPdfDocEncoding(text))
            {
                encoded = Reader.PdfEncodings.ConvertToBytes(text, "PDF");
            }
            else
            {
                encoded = Reader.PdfEncodings.ConvertToBytes(text, "UnicodeBig");
            }
            return GetPdfString(encoded, encrypt, false);
        }

        public string GetPdfString(string text)
        {
            return GetPdfString(text, true);
        }

        public string GetPdfString(byte[] bytes, bool encrypt, bool hex)
        {
            // Encryption applies only when requested, when an encryptor exists and when that
            // encryptor is not limited to embedded files. Encrypted bytes are forced to hex
            // because they can take any value.
            if (encrypt && _encryption != null && !_encryption.IsEmbeddedFilesOnly())
            {
                bytes = _encryption.EncryptByteArray(bytes);
                hex = true;
            }

            CharBuffer buffer = new CharBuffer();
            if (hex)
            {
                buffer.Append('<');

                // Two uppercase hex digits per byte, e.g. bytes 0x1F 0xA0 give <1FA0>.
                for (int idx = 0; idx < bytes.Length; idx++)
                {
                    buffer.Append(string.Format("{0:X2}", bytes[idx]));
                }

                buffer.Append('>');
            }
            else
            {
                buffer.Append('(');

                for (int idx = 0; idx < bytes.Length; idx++)
                {
                    char ch = (char)bytes[idx];
                    // Parentheses and backslash get a backslash so the literal stays balanced,
                    // e.g. a(b becomes (a\(b).
                    if (ch == '(' || ch == ')' || ch == '\\')
                    {
                        buffer.Append('\\');
                        buffer.Append(ch);
                    }
                    else if (ch < (char)32 || ch > (char)127)
                    {
                        // Bytes below 32 and above 127 become three-digit octal escapes: a line
                        // feed (10) becomes \012 and byte 233 becomes \351.
                        buffer.Append('\\');
                        buffer.Append(Convert.ToString((int)ch, 8).PadLeft(3, '0'));
                    }
                    else
                    {
                        buffer.Append(ch);
                    }
                }

                buffer.Append(')');
            }

            return buffer.ToString();
        }

        public void WriteData(byte[] data, bool encrypt)
        {
            // Stream data is encrypted with the key set by the latest BeginObject, so it must be
            // written inside its own object.
            if (encrypt && _encryption != null)
            {
                data = _encryption.EncryptByteArray(data);
            }

            _stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Deflates the data into zlib format with BouncyCastle's ZOutputStream, where level -1 is
        /// zlib's default compression. Finish flushes the remaining compressed bytes before the
        /// buffer is read.
        /// </summary>
        public static byte[] FlateDecode(byte[] data)
        {
            using (var outputStream = new MemoryStream())
            {
                var stream = new Org.BouncyCastle.Utilities.Zlib.ZOutputStream(outputStream, -1);
                stream.Write(data, 0, data.Length);
                stream.Finish();
                return outputStream.ToArray();
            }
        }

        public void WritePdfStream(int objectNumber, byte[] stream)
        {
            BeginObject(objectNumber);

            // With compression on, /Length is the compressed size and /Length1 the original size,
            // e.g. 1000 content bytes deflated to 300 give /Length 300 /Length1 1000. RC4
            // encryption in WriteData keeps the byte count, so /Length still matches.
            if (Options.Compression)
            {
                byte[] compressed = FlateDecode(stream);

                BeginDict();

                WriteLine("/Filter /FlateDecode");
                WriteLine("/Length " + compressed.Length.ToString() + " /Length1 " + stream.Length.ToString());

                EndDict();
                stream = compressed;
            }
            else
            {
                BeginDict();

                WriteLine("/Length " + stream.Length.ToString());

                EndDict();
            }

            BeginStream();
            WriteData(stream, true);
            EndStream();

            EndObject();
        }

        public void WriteUsedFonts()
        {
            // Runs after all pages have rendered, so the set holds every font requested during
            // rendering; each font renders as its own object.
            foreach (PdfFont font in UsedFonts)
            {
                font.Render(this);
            }
        }

        public string GetCreator()
        {
            // The Author property becomes the creator; a missing or empty value gives an empty
            // string.
            string creator = _document.Properties.BuiltIn[BuiltInDocumentProperty.Author];

            if (!string.IsNullOrEmpty(creator))
            {
                return creator;
            }
            else
            {
                return "";
            }
        }

        public string GetProducer()
        {
            string name = Assembly.GetExecutingAssembly().GetName().Name.ToString();
            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // A custom Producer property takes precedence and is returned as it is, with no
            // version suffix.
            if (_document.Properties.Custom.ContainsKey("Producer"))
            {
                name = _document.Properties.Custom["Producer"].ToString();
                return name;
            }
            else
            {
                if (name.ToLower().IndexOf("document") != -1)
                {
                    name = "Document .Net";
                }
                else if (name.ToLower().IndexOf("metamorphosis") != -1)
                {
                    name = "PDF Metamorphosis .Net";
                }
            }
            return name + " v." + version;
        }

        #endregion

        #region Private methods

        private void WriteHeader()
        {
            // PDF_A and any unlisted value write version 1.7. The second line is a comment holding
            // characters above 127, which by PDF convention tells readers the file contains binary
            // data.
            switch (_options.Compliance)
            {
                case PdfCompliance.PDF_A:
                    WriteLine("%PDF-1.7");
                    WriteLine("%µµµµ");
                    break;
                case PdfCompliance.PDF_12:
                    WriteLine("%PDF-1.2");
                    WriteLine("%µµµµ");
                    break;
                case PdfCompliance.PDF_13:
                    WriteLine("%PDF-1.3");
                    WriteLine("%µµµµ");
                    break;
                case PdfCompliance.PDF_14:
                    WriteLine("%PDF-1.4");
                    WriteLine("%µµµµ");
                    break;
                case PdfCompliance.PDF_15:
                    WriteLine("%PDF-1.5");
                    WriteLine("%µµµµ");
                    break;
                case PdfCompliance.PDF_16:
                    WriteLine("%PDF-1.6");
                    WriteLine("%µµµµ");
                    break;
                default:
                    WriteLine("%PDF-1.7");
                    WriteLine("%µµµµ");
                    break;
            }
        }

        private void WriteAcroForm(int objectNumber)
        {
            BeginObject(objectNumber);
            BeginDict();

            // Lists every collected form field by reference, including a signature field added by
            // CheckInvisibleSignature.
            WriteString("/Fields [ ");
            foreach (var field in _acroFields)
            {
                WriteString(string.Format("{0} 0 R ", field.ObjectNumber));
            }
            WriteLine("]");

            // Per the PDF specification, flag value 3 sets both SignaturesExist and AppendOnly.
            WriteLine("/SigFlags 3");

            // Default resources are written only when _acroFonts has entries, each as a pair such
            // as /F1 12 0 R of resource name and font object.
            if (_acroFonts.Count > 0)
            {
                WriteLine("/DR << ");
                WriteString("/Font << ");
                foreach (var kvp in _acroFonts)
                {
                    WriteString(string.Format("{0} {1} 0 R ", kvp.Value, kvp.Key.ObjectNumber));
                }
                WriteLine(">>");
                WriteLine(">>");
            }

            EndDict();
            EndObject();            
        }

        private void WriteAcroFields()
        {
            foreach (var field in _acroFields)
            {
                field.Render(this);
            }
        }

        private void WriteHyperlinks()
        {
            foreach (var field in _hyperlinks)
            {
                field.Render(this);
            }
        }

        private void WriteCatalog()
        {
            // The catalog always takes object 1, which matches /Root 1 0 R in the trailer; the
            // page tree is always object 2.
            BeginObject(1);

            BeginDict();

            WriteLine("/Type /Catalog");
            WriteLine("/Pages 2 0 R");

            // -1 means not reserved. Numbers for the AcroForm and, under PDF/A, for the structure
            // tree, ICC profile and metadata are taken now so the catalog can reference them. The
            // objects themselves are written after the catalog closes, because objects cannot
            // nest.
            int acroFormNumber = -1;
            if (_acroFields.Count > 0)
            {
                acroFormNumber = NextObjectNumber();

                WriteLine(string.Format("/AcroForm {0} 0 R", acroFormNumber));
            }

            int structTreeNumber = -1;
            int iccNumber = -1;
            int metadataNumber = -1;
            if (_options.Compliance == PdfCompliance.PDF_A)
            {
                structTreeNumber = NextObjectNumber();
                iccNumber = NextObjectNumber();
                metadataNumber = NextObjectNumber();

                // PDF/A output marks the document as tagged and names an sRGB output intent whose
                // profile is the ICC object written below.
                WriteLine("/MarkInfo <</Marked true>>");
                WriteLine(string.Format("/StructTreeRoot {0} 0 R", structTreeNumber));
                WriteLine("/OutputIntents [ <<");
                WriteLine("/Type /OutputIntent");
                WriteLine("/S /GTS_PDFA1");
                WriteLine(string.Format("/OutputConditionIdentifier {0}", GetPdfString("sRGB")));
                WriteLine(string.Format("/RegistryName {0}", GetPdfString("http://www.color.org")));
                WriteLine(string.Format("/Info {0}", GetPdfString("Creator: HP     Manufacturer:IEC    Model:sRGB")));
                WriteLine(string.Format("/DestOutputProfile {0} 0 R", iccNumber));
                WriteLine(">> ]");

                WriteLine(string.Format("/Metadata {0} 0 R", metadataNumber));
            }

            EndDict();
            EndObject();

            if (acroFormNumber > -1)
            {
                WriteAcroForm(acroFormNumber);
            }
            if (structTreeNumber > -1)
            {
                WriteStructTree(structTreeNumber);
            }
            if (iccNumber > -1)
            {
                WriteICCsRGB(iccNumber);
            }
            if (metadataNumber > -1)
            {
                WriteMetadata(metadataNumber);
            }
        }

        private void WritePages()
        {
            // Object 2 is the single page tree node, and every page object written so far is a
            // direct kid.
            BeginObject(2);

            BeginDict();

            WriteLine("/Type /Pages");

            WriteString("/Kids [ ");
            foreach (int pageObjectNnumber in _pages)
            {
                WriteString(pageObjectNnumber.ToString() + " 0 R ");
            }
            WriteLine("]");

            WriteLine("/Count " + _pages.Count.ToString());

            EndDict();

            EndObject();
        }

        private void WriteInfo()
        {
            // Always object 3, referenced as /Info 3 0 R in the trailer.
            BeginObject(3);

            BeginDict();

            string title = _document.Properties.BuiltIn[BuiltInDocumentProperty.Title];
            // A missing title is written as an empty string.
            title = string.IsNullOrEmpty(title) ? "" : title;
            WriteLine(string.Format("/Title {0}", GetPdfString(title)));
            WriteLine(string.Format("/Producer {0}", GetPdfString(GetProducer())));
            WriteLine(string.Format("/Creator {0}", GetPdfString(GetCreator())));

            EndDict();

            EndObject();
        }

        private void WriteMetadata(int objectNumber)
        {
            BeginObject(objectNumber);
            // Escape replaces XML special characters so these values cannot break the XMP packet.
            string producer = System.Security.SecurityElement.Escape(GetProducer());
            string creator = System.Security.SecurityElement.Escape(GetCreator());
            string now = DateTimeOffset.Now.ToString("yyyy-MM-ddTHH:mm:sszzz");
            // new Guid(byte[]) requires exactly 16 bytes. The same UUID fills both DocumentID and
            // InstanceID.
            string documentId = new Guid(GetDocumentID()).ToString();

            //Document.NET metadata:
            string data = string.Join("\n", new string[] {
                "<?xpacket begin=\"ï»¿\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?><x:xmpmeta xmlns:x=\"adobe:ns:meta/\" x:xmptk=\"3.1-701\">",
            "<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">",
            "<rdf:Description rdf:about=\"\"  xmlns:pdf=\"http://ns.adobe.com/pdf/1.3/\">",
                string.Format("<pdf:Producer>{0}</pdf:Producer></rdf:Description>", producer),
            "<rdf:Description rdf:about=\"\"  xmlns:dc=\"http://purl.org/dc/elements/1.1/\">",
                string.Format("<dc:creator><rdf:Seq><rdf:li>{0}</rdf:li></rdf:Seq></dc:creator></rdf:Description>", creator),
            "<rdf:Description rdf:about=\"\"  xmlns:xmp=\"http://ns.adobe.com/xap/1.0/\">",
                string.Format("<xmp:CreatorTool>{0}</xmp:CreatorTool><xmp:CreateDate>{1}</xmp:CreateDate><xmp:ModifyDate>{2}</xmp:ModifyDate></rdf:Description>", producer, now, now),
            "<rdf:Description rdf:about=\"\"  xmlns:xmpMM=\"http://ns.adobe.com/xap/1.0/mm/\">",
                string.Format("<xmpMM:DocumentID>uuid:{0}</xmpMM:DocumentID><xmpMM:InstanceID>uuid:{0}</xmpMM:InstanceID></rdf:Description>", documentId, documentId),
            "<rdf:Description rdf:about=\"\"  xmlns:pdfaid=\"http://www.aiim.org/pdfa/ns/id/\">",
            "<pdfaid:part>3</pdfaid:part><pdfaid:conformance>A</pdfaid:conformance></rdf:Description>",
            "</rdf:RDF></x:xmpmeta><?xpacket end=\"w\"?>"});

            // /Length must be the byte count after ISO conversion, not the character count.
            byte[] rawData = StringUtils.GetISOBytes(data);

            BeginDict();
            WriteLine("/Type /Metadata /Subtype /XML /Length " + rawData.Length.ToString());
            EndDict();

            BeginStream();
            // This path runs only under PDF/A, where SetupEncryptor never creates an encryptor, so
            // the data is written unencrypted.
            WriteData(rawData, true);
            EndStream();

            EndObject();
        }

        private void WriteICCsRGB(int objectNumber)
        {
            BeginObject(objectNumber);

                // write ICCsRGB stream
                using (Stream iccSRgb = Resources.GetStream("sRGB.icc"))
                {
                    // /N 3 declares three colour components. /Length is the resource stream's
                    // length, and its bytes are copied unchanged.
                    BeginDict();
                    WriteLine("/N 3");
                    WriteLine("/Filter /FlateDecode");
                    WriteLine("/Length " + iccSRgb.Length.ToString());
                    EndDict();

                    BeginStream();
                    // CopyTo writes straight into the memory stream and bypasses WriteData, so no
                    // encryption is applied here.
                    iccSRgb.CopyTo(_stream);
                    EndStream();
                }
            EndObject();

        }

        private void WriteStructTree(int objectNumber)
        {
            BeginObject(objectNumber);

            BeginDict();

            WriteLine("/Type /StructTreeRoot");

            EndDict();

            EndObject();
        }

        private void WriteEncryption(int objectNumber)
        {
            BeginObject(objectNumber);

            BeginDict();

            WriteLine("/Filter /Standard");
            // Owner and user keys are written as unencrypted hex strings, because strings inside
            // the encryption dictionary are not encrypted.
            WriteLine(string.Format("/O {0}", GetPdfString(_encryption.ownerKey, false, true)));
            WriteLine(string.Format("/U {0}", GetPdfString(_encryption.userKey, false, true)));
            WriteLine(string.Format("/P {0}", _encryption.permissions));
            

            // RC4_40 maps to revision 2, version 1. Every other algorithm value writes revision 3,
            // version 2 with a 128-bit key length.
            if ((int)_options.EncryptionDetails.EncryptionAlgorithm == (int)PdfEncryptionAlgorithm.RC4_40)
            {
                WriteLine("/R 2");
                WriteLine("/V 1");
            }
            else
            {
                WriteLine("/R 3");
                WriteLine("/V 2");
                WriteLine("/Length 128");
            }
            EndDict();

            EndObject();
        }

        private void CheckInvisibleSignature()
        {
            // When signing is requested and no signature field has been collected, an invisible
            // one is added with a new object number. This must run before WriteAcroFields and
            // WriteCatalog so the field is both rendered and listed.
            if (Options.DigitalSignature.DoDigitalSigning)
            {
                if (!_acroFields.Any(f => f is PdfSignatureField))
                {
                    var field = new PdfSignatureField(NextObjectNumber());
                    _acroFields.Add(field);
                }
            }
        }

        private void RewriteSignature()
        {
            // Only the first signature field is rewritten. It runs after the trailer, when the
            // whole file is already in the memory stream.
            PdfSignatureField signature = _acroFields.Where(f => f is PdfSignatureField).FirstOrDefault() as PdfSignatureField;
            if (signature != null)
            {
                signature.Rewrite(this);
            }
        }

        private void WriteXRefAndTrailer()
        {
            // The encryption dictionary takes the last object number and is written before the
            // xref, so it gets an entry too.
            int encryptObjectNumber = -1;
            if (_encryption != null)
            {
                encryptObjectNumber = NextObjectNumber();
                WriteEncryption(encryptObjectNumber);
            }

            // startxref must hold the byte offset of the xref keyword.
            long startxfref = _stream.Position;
            WriteLine("xref");
            // One subsection starting at object 0, made of the free head entry plus one entry per
            // written object. It is correct only if object numbers run from 1 to the entry count
            // without gaps, because each line's position gives its number.
            WriteLine("0 " + (_xRefTable.Count + 1).ToString());
            WriteLine("0000000000 65535 f");

            foreach (var entry in _xRefTable.OrderBy(e => e.ObjectNumber))
            {
                //write 20 bytes
                WriteLine(entry.Offset.ToString("D10") + " 00000 n");
            }

            WriteLine("trailer");
            BeginDict();

            // /Size counts the free entry too, e.g. 9 written objects give /Size 10.
            WriteLine("/Size " + (_xRefTable.Count + 1).ToString());
            WriteLine("/Root 1 0 R");
            WriteLine("/Info 3 0 R");

            if (encryptObjectNumber > -1)
            {
                WriteLine(string.Format("/Encrypt {0} 0 R", encryptObjectNumber));
            }
            // Both elements of the ID array are the same hex string.
            string id = GetPdfString(GetDocumentID(), false, true);
            WriteLine(string.Format("/ID [{0}{1}]", id, id));

            EndDict();
            WriteLine("startxref");
            WriteLine(startxfref.ToString());
            WriteString("%%EOF");
        }

        private byte[] GetDocumentID()
        {
            // With encryption, the ID held by the encryptor is reused, since the standard security
            // handler derives its keys from it. Without encryption, the ID comes from
            // CreateDocumentId.
            if (_encryption != null)
            {
                return _encryption.documentID;
            }
            else
            {
                return Reader.PdfEncryption.CreateDocumentId();
            }
        }

        private void SetupEncryptor()
        {
            // Encryption is set up only when a user password is given and the output is not PDF/A.
            if (_options.Compliance != PdfCompliance.PDF_A && !string.IsNullOrEmpty(_options.EncryptionDetails.UserPassword))
            {
                PdfEncryptionDetails details = _options.EncryptionDetails;
                _encryption = new Reader.PdfEncryption();
                // Only RC4_128 selects the 128-bit mode; every other algorithm value selects
                // 40-bit.
                int encType = (details.EncryptionAlgorithm == PdfEncryptionAlgorithm.RC4_128) ? Reader.PdfWriter.STANDARD_ENCRYPTION_128 : Reader.PdfWriter.STANDARD_ENCRYPTION_40;
                _encryption.SetCryptoMode(encType, 0);
                byte[] userPassword = StringUtils.GetISOBytes(details.UserPassword);
                byte[] ownerPassword;
                // An empty owner password is passed as null.
                if (!string.IsNullOrEmpty(details.OwnerPassword))
                {
                    ownerPassword = StringUtils.GetISOBytes(details.OwnerPassword);
                }
                else
                {
                    ownerPassword = null;
                }
                _encryption.SetupAllKeys(userPassword, ownerPassword, (int)details.Permissions);

            }
        }
        #endregion

        #region Implementation of IDocumentWriter
        /// <summary>
        /// Saves a page into the specified stream.
        /// </summary>
        public void SaveDocument(Page page, Stream stream, SaveOptions options)
        {
            // Single-page save: the document comes from the page's parent element.
            _document = page.ParentElement.Document;
            _options = (PdfSaveOptions)options;

            // Reserves object numbers 1 to 3, so the first NextObjectNumber call returns 4.
            _objectNumber = 3;

            SetupEncryptor();

            // The file is assembled in a memory stream so that offsets come from Position and the
            // signature can be rewritten before copying.
            using (var memoryStream = _stream = new MemoryStream())
            {
                WriteHeader();

                // The page renders first, so anything it adds to the font, form-field or hyperlink
                // collections is present when those are written below.
                PdfPage pdfPage = new PdfPage(NextObjectNumber(), page);
                pdfPage.Render(this);
                _pages.Add(pdfPage.ObjectNumber);

                // Order matters: the signature field must exist before form fields and the
                // AcroForm are written, and the catalog, page tree and info must precede the xref,
                // which covers only objects already written.
                CheckInvisibleSignature();

                WriteAcroFields();

                WriteHyperlinks();

                WriteUsedFonts();

                WriteCatalog();

                WritePages();

                WriteInfo();

                WriteXRefAndTrailer();

                RewriteSignature();

                // Rewinds so that CopyTo copies the whole file rather than starting at the current
                // end position.
                _stream.Seek(0, SeekOrigin.Begin);

                _stream.CopyTo(stream);
            }
        }

        /// <summary>
        /// Saves a document into the specified stream.
        /// </summary>
        public void SaveDocument(DocumentCore document, Stream stream, SaveOptions options)
        {
            _document = document;
            _options = (PdfSaveOptions)options;

            _objectNumber = 3;

            SetupEncryptor();

            using (var memoryStream = _stream = new MemoryStream())
            {
                int beginPageIndex;
                int endPageIndex;
                // Without a selection the range runs from PageIndex to PageIndex + PageCount, e.g.
                // 0 and 3 give pages 0 to 2. With a selection such as {2, 5} the range is 2 to 6,
                // and the loop below writes only pages 2 and 5.
                if (Options.SelectedPages.Length == 0)
                {
                    beginPageIndex = Options.PageIndex;
                    endPageIndex = Options.PageIndex + Options.PageCount;
                }
                else
                {
                    beginPageIndex = Options.SelectedPages.Min();
                    endPageIndex = Options.SelectedPages.Max() + 1;
                }
                PaginatorOptions paginatorOptions = new PaginatorOptions();
                if (_options.PreserveFormFields)
                    paginatorOptions.CreateFormFields = true;
                // endPageIndex is passed to the paginator, and the loop below then runs up to the
                // paginator's page count.
                DocumentPaginator documentPaginator = new DocumentPaginator(document, paginatorOptions, endPageIndex);

                WriteHeader();

                for (int pageIndex = beginPageIndex; pageIndex < documentPaginator.Pages.Count; pageIndex++)
                {
                    // Any makes a page listed twice in SelectedPages render only once.
                    if (Options.SelectedPages.Length == 0 || Options.SelectedPages.Any(p => p == pageIndex))
                    {
                        PdfPage pdfPage = new PdfPage(NextObjectNumber(), documentPaginator.Pages[pageIndex].Page);
                        pdfPage.Render(this);
                        _pages.Add(pdfPage.ObjectNumber);
                    }
                }

                // Same finishing sequence as the single-page overload.
                CheckInvisibleSignature();

                WriteAcroFields();

                WriteHyperlinks();

                WriteUsedFonts();

                WriteCatalog();

                WritePages();

                WriteInfo();

                WriteXRefAndTrailer();

                RewriteSignature();

                _stream.Seek(0, SeekOrigin.Begin);

                _stream.CopyTo(stream);
            }
        }
        #endregion

        #region Constructors

        public PdfWriter()
        {
            // All collections start empty and encryption starts off. SaveDocument never clears
            // these lists, so each save needs a new writer.
            _pages = new List<int>();
            _usedFonts = new PdfUsedFonts(this);
            _acroFields = new List<PdfAnnotation>();
            _acroFonts = new Dictionary<PdfFont, string>();
            _hyperlinks = new List<PdfAnnotation>();
            _xRefTable = new List<XRefEntry>();
            _encryption = null;
        }

        #endregion
    }
}
