/*
 * Parses RTF bytes into a document model by running a hand-written tokenizer over the whole input
 * and sending each token to the destination object at the top of a stack of group states. Each "{"
 * pushes a GroupState derived from the current one, and each "}" pops it. When a group that
 * brought its own destination is popped, that destination gets BeforeRelease before the pop and
 * AfterRelease after it. LoadDocument builds a new DocumentCore from a complete "{\rtf" stream.
 * LoadContent parses a fragment into an existing document and returns sections, blocks or inlines.
 * Nested GroupState helpers turn the per-group formatting state into format objects for
 * characters, paragraphs, frames, tables, cells and borders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using PrivovanSoft.Utils;

namespace PrivovanSoft.Document.Rtf
{
    internal partial class RtfReader : IDocumentReader
    {
        // RTF destination : http://msdn.microsoft.com/en-us/library/ee255716.aspx
        // Document structure : http://msdn.microsoft.com/en-us/library/aa140283%28office.10%29.aspx

        private static Dictionary<int, int> _charset2codepage;
        /// <summary>
        /// Created per load call over the full input bytes; Parse and SkipGroup drive it.
        /// </summary>
        private Tokenizer _tokenizer;
        /// <summary>
        /// Target of the current load: a fresh DocumentCore in LoadDocument, or the caller's
        /// document in LoadContent.
        /// </summary>
        private DocumentCore _document;
        /// <summary>
        /// Root destination that collects body content; it sits at the bottom of every group stack
        /// and turns collected blocks into sections.
        /// </summary>
        private BlockCollector _mainCollector;
        private int _ansicpg;               // defaulted
        private int _deff;                  // defaulted
        private int _adeff;                 // defaulted
        private int _stshfdbch;             // defaulted
        private int _stshfloch;             // defaulted
        private int _stshfhich;             // defaulted
        private int _stshfbi;               // defaulted
        private CultureInfo _deflang;       // defaulted
        private CultureInfo _deflangfe;     // defaulted
        private CultureInfo _adeflang;      // defaulted
        private Font _defaultASCIIFont;           // defaulted
        private Font _defaultHighANSIFont;        // defaulted
        private Font _defaultEastAsianFont;       // defaulted
        private Font _defaultComplexScriptFont;   // defaulted
        private Color _defaultColor;        // defaulted
        /// <summary>
        /// Tables keyed by the integer index that RTF keywords use to refer to fonts, colors,
        /// styles, lists and list overrides.
        /// </summary>
        private Dictionary<int, Font> _fontTable;
        private Dictionary<int, Color> _colorTable;
        private Dictionary<int, Style> _styles;
        private Dictionary<int, ListStyle> _listTable;
        private Dictionary<int, ListFormat> _listOverrideTable;
        private Dictionary<ParagraphStyle, ListLevelFormat> _numberingInParagraphStyles;
        private ListStyle _word95MultilevelNumbering;
        private List<ListStyle> _word95SimpleNumbering;
        /// <summary>
        /// Maps an LCID to its culture, so language keywords carrying a numeric id can be resolved
        /// without exceptions.
        /// </summary>
        private Dictionary<int, CultureInfo> _cultures;
        /// <summary>
        /// Code page number to installed encoding, used to check whether a charset's code page can
        /// actually be decoded.
        /// </summary>
        private Dictionary<int, EncodingInfo> _supportedCodePages;
        private PageSetup _pageSetup;
        private IList<Section> _sections;
        /// <summary>
        /// One entry per open "{" group; the top entry (GS) holds the current destination and
        /// formatting. The stack is empty only before Parse and after the outermost group closes.
        /// </summary>
        private Stack<GroupState> _state = new Stack<GroupState>();

        /// <summary>
        /// Fills the RTF \fcharset-to-code-page map once per type; Add would throw on a repeated
        /// key, so each charset number appears once.
        /// </summary>
        static RtfReader()
        {
            _charset2codepage = new Dictionary<int, int>();
            _charset2codepage.Add(0, 1252); // ANSI
            _charset2codepage.Add(1, 0);    // Default
            _charset2codepage.Add(2, 42);   // Symbol
            _charset2codepage.Add(77, 10000);   // Mac Roman
            _charset2codepage.Add(78, 10001);   // Mac Shift Jis
            _charset2codepage.Add(79, 10003);   // Mac Hangul
            _charset2codepage.Add(80, 10008);   // Mac GB2312
            _charset2codepage.Add(81, 10002);   // Mac Big5
            _charset2codepage.Add(82, 10002);   // Mac Big5
            _charset2codepage.Add(83, 10005);   // Mac Hebrew
            _charset2codepage.Add(84, 10004);   // Mac Arabic 
            _charset2codepage.Add(85, 10006);   // Mac Greek      
            _charset2codepage.Add(86, 10081);   // Mac Turkish    
            _charset2codepage.Add(87, 10021);   // Mac Thai       
            _charset2codepage.Add(88, 10029);   // Mac East Europe    
            _charset2codepage.Add(89, 10007);   // Mac Russian
            _charset2codepage.Add(128, 932); // Shift JIS
            _charset2codepage.Add(129, 949); // Hangul
            _charset2codepage.Add(130, 1361);   // Johan
            _charset2codepage.Add(134, 936);   // Gb2312
            _charset2codepage.Add(136, 950);   // Big5
            _charset2codepage.Add(161, 1253);   // Greek
            _charset2codepage.Add(162, 1254);   // Turkish
            _charset2codepage.Add(163, 1258);   // Vietnamese
            _charset2codepage.Add(177, 1255);   // Hebrew
            _charset2codepage.Add(178, 1256);   // Arabic
            _charset2codepage.Add(179, 1256);   // Arabic Traditional
            _charset2codepage.Add(180, 1256);   // Arabic User
            _charset2codepage.Add(181, 1255);   // Hebrew User
            _charset2codepage.Add(186, 1257);   // Baltic
            _charset2codepage.Add(204, 1251);   // Russian
            _charset2codepage.Add(222, 874);   // Thai
            _charset2codepage.Add(238, 1250); // Eastern European
            _charset2codepage.Add(254, 437);   // PC 437
            _charset2codepage.Add(255, 850);   // OEM
        }

        /// <summary>
        /// Sets every reader-wide default before any RTF is seen, so lookups during parsing never
        /// hit null tables.
        /// </summary>
        public RtfReader()
            : base()
        {
            _deff = 0;
            _adeff = 0;
            _ansicpg = 0;
            _deflang = null;
            _deflangfe = null;
            _adeflang = null;
            // Placeholder default fonts with empty name and code page 0 stay in use until a font
            // table or default-font keyword replaces them.
            _defaultASCIIFont = new Font() { Name = "", CodePage = 0 };
            _defaultHighANSIFont = new Font() { Name = "", CodePage = 0 };
            _defaultEastAsianFont = new Font() { Name = "", CodePage = 0 };
            _defaultComplexScriptFont = new Font() { Name = "", CodePage = 0 };
            _defaultColor = Color.Black;
            _fontTable = new Dictionary<int, Font>();
            _colorTable = new Dictionary<int, Color>();
            _styles = new Dictionary<int, Style>();
            _listTable = new Dictionary<int, ListStyle>();
            _listOverrideTable = new Dictionary<int, ListFormat>();
            _numberingInParagraphStyles = new Dictionary<ParagraphStyle, ListLevelFormat>();
            _word95MultilevelNumbering = null;
            _word95SimpleNumbering = new List<ListStyle>();
            _cultures = new Dictionary<int, CultureInfo>();
            // Indexer assignment rather than Add, so cultures that share an LCID overwrite each
            // other instead of throwing; the last one enumerated wins.
            foreach (CultureInfo cultureInfo in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                _cultures[cultureInfo.LCID] = cultureInfo;
            }
            _supportedCodePages = new Dictionary<int, EncodingInfo>();
            // The code pages provider makes the ANSI and OEM code pages show up in GetEncodings;
            // the reader is created before any DocumentCore registers it.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // Same overwrite-on-duplicate indexing for code pages; this must run after
            // RegisterProvider so the provider's pages are included.
            foreach (EncodingInfo encodingInfo in Encoding.GetEncodings())
            {
                _supportedCodePages[encodingInfo.CodePage] = encodingInfo;
            }
            // Page setup defaults that apply before any document keywords are read.
            _pageSetup = new PageSetup();
            _pageSetup.PaperType = PaperType.Letter;
            _pageSetup.PageMargins.Left = 85.05;
            _pageSetup.PageMargins.Right = 42.5;
            _pageSetup.PageMargins.Top = 56.7;
            _pageSetup.PageMargins.Bottom = 56.7;
            _pageSetup.PageMargins.Header = 0;
            _pageSetup.PageMargins.Footer = 0;
            _pageSetup.PageMargins.Gutter = 0;

            // Built last and given the reader itself, so it can reach the tables initialized
            // above.
            _mainCollector = new BlockCollector(this);
        }

        /// <summary>
        /// Tokenizes the whole stream up front, checks the "{\rtf" header, parses into a new
        /// document, then closes any groups left open by truncated input.
        /// </summary>
        public DocumentCore LoadDocument(Stream stream, LoadOptions options)
        {
            using (BinaryReader reader = new BinaryReader(stream, (options as RtfLoadOptions).Encoding))
            {
                // The entire stream is read into memory, so the stream must report its Length.
                // ReadBytes returns raw bytes, so no text decoding happens here; destinations
                // decode the bytes they receive.
                _tokenizer = new Tokenizer(reader.ReadBytes((int)stream.Length));
            }
            // The header consumes the outer "{" and the \rtf keyword. Parse's root state therefore
            // stands for the outer group, and its closing "}" empties the stack and ends the loop.
            if ((_tokenizer.GetNextToken() != Token.GroupBegin) ||
                (_tokenizer.GetNextToken() != Token.Keyword) ||
                (_tokenizer.Keyword != "rtf"))
            {
                throw new IOException("Invalid RTF content.");
            }

            _document = new DocumentCore();
            _document.Settings.CompatibilityMode = CompatibilityMode.Word2007;
            // Sections created while parsing are appended directly to the document.
            _sections = _document.Sections;

            Parse();

            // Unbalanced input leaves groups open at EOS; popping them all runs every pending
            // release, including the root's final NewSection.
            if (_state.Count > 0)
            {
                while (_state.Count > 0)
                {
                    StatePop();
                }
            }
            return _document;
        }

        /// <summary>
        /// Parses an RTF fragment into an existing document without requiring the "{\rtf" header.
        /// The result depends on what the fragment produced: whole sections if it contained section
        /// breaks, else blocks, else bare inlines. Empty or null text returns an empty list.
        /// </summary>
        public IEnumerable<Element> LoadContent(DocumentCore document, string text, LoadOptions loadOptions)
        {
            List<Element> result = new List<Element>();
            if (string.IsNullOrEmpty(text))
            {
                return result;
            }

            // The text is re-encoded to bytes with the option's encoding, because the tokenizer
            // works only on bytes.
            _tokenizer = new Tokenizer((loadOptions as RtfLoadOptions).Encoding.GetBytes(text));
            _document = document;
            // Sections go to a local list instead of the document, so they can be returned to the
            // caller rather than inserted.
            List<Section> sections = new List<Section>();
            _sections = sections;

            Parse();
            // Pops down to one state, not zero. Popping the root would run StatePop's root branch,
            // which wraps collected blocks in a new section, and that would stop blocks-only
            // fragments from being returned as bare blocks.
            if (_state.Count > 1)
            {
                while (_state.Count > 1)
                {
                    StatePop();
                }
            }
            // If any section break occurred, trailing blocks are closed into one more section so
            // no content is lost, and all sections are returned.
            if (_sections.Count > 0)
            {
                _mainCollector.BeforeRelease();
                if (_mainCollector.GetBlocks().Count() > 0)
                {
                    _mainCollector.NewSection(false);
                }
                result.AddRange(sections);
            }
            else if (_mainCollector.GetBlocks().Count() > 0)
            {
                // With no sections, pending content is flushed into blocks first. Only when no
                // block exists at all are the collector's inlines returned, for example for a
                // fragment with plain text but no paragraph end.
                _mainCollector.BeforeRelease();
                result.AddRange(_mainCollector.GetBlocks());
            }
            else
            {
                result.AddRange(_mainCollector.GetInlines());
            }
            return result;
        }

        /// <summary>
        /// Current group state; Stack.Peek throws InvalidOperationException if called after the
        /// stack has emptied.
        /// </summary>
        private GroupState GS
        {
            get
            {
                return _state.Peek();
            }
        }
        
        /// <summary>
        /// Index 0 is the automatic color. An index missing from the color table yields Color.Empty
        /// instead of throwing, so callers must treat Empty as "no color".
        /// </summary>
        private Color GetColor(int index)
        {
            if (index == 0)
            {
                return Color.Auto;
            }
            Color result;
            if (_colorTable.TryGetValue(index, out result))
            {
                return result;
            }
            return Color.Empty;
        }

        /// <summary>
        /// Closes the current group. When a group introduced its own destination, that destination
        /// is finalized around the pop: BeforeRelease while its state is still on top, then
        /// AfterRelease once the parent state is current again.
        /// </summary>
        private void StatePop()
        {
            DestinationBase dest = GS.Destination;

            // The root group closing means the document body ends. Any foreign destination is
            // released first, then the main collector flushes and wraps leftover blocks into a
            // final section.
            if (_state.Count == 1)
            {
                if (dest != _mainCollector)
                {
                    dest.BeforeRelease();
                }
                _mainCollector.BeforeRelease();
                if (_mainCollector.GetBlocks().Count() > 0)
                {
                    _mainCollector.NewSection(false);
                }
                _state.Pop();
            }
            else
            {
                // A group that only changed formatting shares its parent's destination; popping
                // alone discards its formatting. A group that changed destination must be released
                // so its collected content is handed back.
                if (GS.Parent.Destination != dest)
                {
                    dest.BeforeRelease();
                    _state.Pop();
                    dest.AfterRelease();
                }
                else
                {
                    _state.Pop();
                }
            }
        }

        /// <summary>
        /// The new state is built from the current top state, so formatting inside a group starts
        /// from the enclosing group's values.
        /// </summary>
        private void StatePush()
        {
            _state.Push(new GroupState(_document, GS));
        }

        /// <summary>
        /// Pushes the root state, applies section and document defaults, then runs the token loop
        /// until the stack empties or input ends. Because the defaults are written here, both
        /// LoadDocument and LoadContent reset them at the start of every parse.
        /// </summary>
        private void Parse()
        {
            _state.Push(new GroupState(_document, _mainCollector));
            // Calls the section-defaults handler directly, as if \sectd had been read, so the
            // first section starts from default section formatting.
            BlockCollector.kw_sectd(_mainCollector, null);
            _document.Settings.CharacterSpacingControl = CharacterSpacingControl.CompressPunctuation;
            _document.Settings.UseHtmlParagraphAutoSpacing = false;
            _document.DefaultCharacterFormat.Size = 12;
            _document.DefaultCharacterFormat.FontName = "Times New Roman";
            _document.DefaultParagraphFormat.SpaceBefore = 0;
            _document.DefaultParagraphFormat.SpaceAfter = 0;
            _document.DefaultParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _document.DefaultParagraphFormat.LineSpacing = 1.0;
            GS.CharacterState._uc = 1;
            GS.CharacterData.Size = 12.0;
            // Reusable byte buffer that gathers consecutive character tokens so a destination gets
            // one run of data per call.
            MemoryStream bf = new MemoryStream();
            bool star = false;

            // Stops at end of input or when the outermost group has been popped; bytes after the
            // closing "}" are ignored.
            for (Token tok = _tokenizer.GetNextToken(); _state.Count > 0 && tok != Token.EOS; tok = _tokenizer.GetNextToken())
            {
                switch (tok)
                {
                    case Token.Keyword:
                        // Every keyword is offered to the current destination. Only an
                        // unrecognized keyword that follows \* causes the rest of its group to be
                        // skipped.
                        if (!GS.Destination.HandleKeyword(_tokenizer.Keyword, _tokenizer.Parameter))
                        {
                            // SkipGroup consumes tokens up to and including the matching "}", so
                            // the state pushed for that group's "{" is popped here directly,
                            // without release calls, because nothing was sent to it.
                            if (star)
                            {
                                _tokenizer.SkipGroup();
                                _state.Pop();
                            }
                        }
                        // \* applies only to the keyword right after it.
                        star = false;
                        break;
                    // Collects raw bytes, including decoded \'hh escapes and escaped braces and
                    // backslashes, until a non-character token appears. For example, "ab\'e9"
                    // becomes one three-byte run.
                    case Token.Char:
                        do
                        {
                            bf.WriteByte((byte)_tokenizer.Parameter);
                        } while ((tok = _tokenizer.GetNextToken()) == Token.Char);
                        // The token that ended the run has already been read, so it is pushed back
                        // to be handled by the next loop iteration.
                        _tokenizer.PushBack();
                        // GetBuffer returns the stream's internal array, which can be longer than
                        // the data, so the real length is passed along.
                        GS.Destination.HandleData(bf.GetBuffer(), (int)bf.Length);
                        bf.SetLength(0);
                        break;
                    // A group boundary between \* and its keyword cancels the star.
                    case Token.GroupBegin:
                        star = false;
                        StatePush();
                        break;
                    case Token.GroupEnd:
                        star = false;
                        StatePop();
                        break;
                    case Token.Star:
                        star = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Byte-level RTF lexer over an in-memory array. It yields group braces, keywords with an
        /// optional signed integer parameter, \* markers, and single data bytes, and it supports
        /// one token of pushback.
        /// </summary>
        private class Tokenizer
        {
            private byte[] _stream;
            private StringBuilder _textBuffer;
            /// <summary>
            /// Index of the last byte consumed; it starts at -1, so the first ReadChar returns byte
            /// 0.
            /// </summary>
            private int _offs;
            private bool _pushBack;
            private Token _token;
            private string _keyword;
            /// <summary>
            /// Null when the last keyword carried no numeric parameter; for Char tokens it holds
            /// the byte value.
            /// </summary>
            private int? _parameter;

            public string Keyword
            {
                get
                {
                    return _keyword;
                }
            }

            public int? Parameter
            {
                get
                {
                    return _parameter;
                }
            }

            private bool IsAlpha(int ch)
            {
                return (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z');
            }
            private bool IsDigit(int ch)
            {
                return (ch >= '0' && ch <= '9');
            }

            /// <summary>
            /// Converts one hex digit to its value: digits subtract '0', upper-case letters
            /// subtract '7' (55) and lower-case letters subtract 'W' (87). For example, 'F' (70)
            /// gives 15 and 'a' (97) gives 10.
            /// </summary>
            public static int FromHex(int ch)
            {
                return ch - (ch < ':' ? '0' : ch < 'a' ? '7' : 'W');
            }

            /// <summary>
            /// Returns -1 once past the end. Since _offs still advances, stepping back by one after
            /// reading past the end remains consistent.
            /// </summary>
            private int ReadChar()
            {
                ++_offs;
                return _offs < _stream.Length ? _stream[_offs] : -1;
            }

            /// <summary>
            /// Returns the next length raw bytes for \bin data, clamped to what remains. It leaves
            /// _offs on the last byte copied so tokenizing continues right after the payload; for
            /// example, with _offs at 9, Read(4) copies bytes 10 to 13 and ends with _offs at 13.
            /// </summary>
            public byte[] Read(int length)
            {
                ++_offs;
                if (_offs + length > _stream.Length)
                {
                    length = _stream.Length - _offs;
                }
                byte[] result = new byte[length];
                Array.Copy(_stream, _offs, result, 0, length);
                _offs += length - 1;
                return result;
            }

            /// <summary>
            /// Consumes tokens until the group already opened by the caller closes, which is why
            /// level starts at 1. \bin payloads are skipped as raw bytes so braces inside binary
            /// data are not counted, and end of input ends the skip early.
            /// </summary>
            public void SkipGroup()
            {
                int level = 1;
                do
                {
                    switch (GetNextToken())
                    {
                        case Token.GroupBegin:
                            ++level;
                            break;
                        case Token.GroupEnd:
                            --level;
                            break;
                        case Token.EOS:
                            return;
                        case Token.Keyword:
                            if (_keyword == "bin")
                            {
                                Read(_parameter.GetValueOrDefault(0));
                            }
                            break;
                    }
                }
                while (level > 0);
            }

            /// <summary>
            /// Makes the next GetNextToken return the current token again. Keyword and Parameter
            /// also stay as they were, because the early return does not reset them.
            /// </summary>
            public void PushBack()
            {
                _pushBack = true;
            }

            /// <summary>
            /// Reads one token. Line breaks outside keywords are not data in RTF and are dropped
            /// before the token is classified.
            /// </summary>
            public Token GetNextToken()
            {
                if (_pushBack)
                {
                    _pushBack = false;
                    return _token;
                }
                _parameter = null;
                int ch;

                do
                {
                    ch = ReadChar();
                }
                while (ch == '\n' || ch == '\r');

                switch (ch)
                {
                    case -1: _token = Token.EOS; break;
                    case '\\':
                        _keyword = "";
                        ch = ReadChar();
                        // A control word: letters, an optional "-" and digits, then a delimiter.
                        // For example, "\li-360" gives keyword "li" with parameter -360, and "\b "
                        // gives keyword "b" with no parameter.
                        if (IsAlpha(ch))
                        {
                            while (IsAlpha(ch))
                            {
                                _textBuffer.Append((char)ch);
                                ch = ReadChar();
                            }
                            _keyword = _textBuffer.ToString();
                            _textBuffer.Clear();
                            // The sign is applied after the digits are accumulated, so n grows as
                            // a positive number throughout.
                            int sign = 1;
                            if (ch == '-')
                            {
                                sign = -1;
                                ch = ReadChar();
                            }
                            if (IsDigit(ch))
                            {
                                int n = 0;
                                while (IsDigit(ch))
                                {
                                    n = n * 10 + ch - '0';
                                    ch = ReadChar();
                                }
                                _parameter = n * sign;
                            }
                            // A single space delimiter belongs to the control word and is
                            // consumed. Any other delimiter is un-read so it becomes the next
                            // token.
                            if (ch != ' ')
                            {
                                --_offs;
                            }
                            _token = Token.Keyword;
                        }
                        else
                        {
                            switch (ch)
                            {
                                case -1: _token = Token.EOS; break;
                                case '*': _token = Token.Star; break;
                                // \'hh encodes one byte as two hex digits; for example, \'e9 gives
                                // (14 << 4) + 9 = 233.
                                case '\'':
                                    var hi = ReadChar();
                                    var lo = ReadChar();
                                    _parameter = (byte)((FromHex(hi) << 4) + FromHex(lo));
                                    _token = Token.Char;
                                    break;
                                // Escaped backslash and braces become literal data bytes rather
                                // than structure.
                                case '\\':
                                case '{':
                                case '}':
                                    _parameter = ch;
                                    _token = Token.Char;
                                    break;
                                // Other control symbols, such as \~ or \-, are reported as
                                // one-character keywords.
                                default:
                                    _keyword = ((char)ch).ToString();
                                    _token = Token.Keyword;
                                    break;
                            }
                        }
                        break;
                    case '{': _token = Token.GroupBegin; break;
                    case '}': _token = Token.GroupEnd; break;
                    // Any other byte, including spaces, is text data passed through unchanged.
                    default:
                        _parameter = ch;
                        _token = Token.Char;
                        break;
                }
                return _token;
            }

            public Tokenizer(byte[] stream)
            {
                _stream = stream;
                _offs = -1;
                _token = Token.EOS;
                _pushBack = false;
                _textBuffer = new StringBuilder();
            }
        }

        /// <summary>
        /// Font table entry: face name and the code page used to decode text set in that font.
        /// </summary>
        private class Font
        {
            public string Name;
            public int CodePage;
        }

        private partial class GroupState
        {
            /// <summary>
            /// Enclosing group's state. StatePop compares destinations through it to tell whether
            /// this group opened a new destination.
            /// </summary>
            public GroupState Parent;
            public DestinationBase Destination;
            public CharacterFormatState CharacterState;
            public CharacterFormatData CharacterData;
            public ParagraphFormatState ParagraphState;
            public ParagraphFormatData ParagraphData;
            public MultipleBorders ParagraphBorders;
            public TabStopCollection ParagraphTabs;
            public ListFormat ListFormat;
            public int? ListLevelNumber;
            public TableFormatState TableState;
            public Tables.TableRowFormatData RowData;
            public Tables.TableFormatData TableData;
            public PageSetup PageSetup;
            public NoteSettings FootnoteSettings;
            public NoteSettings EndnoteSettings;
            public HeaderFooterCollection HeadersFooters;
            public CellXItem CellX;
            public List<CellXItem> Cells;
            public BorderState Border;
            public TabStopState TabStop;
            public SectionState Section;
            public StyleState Style;

            /// <summary>
            /// Snapshots the group's direct character formatting as a clone, so keywords read later
            /// in the group do not change content already emitted. The style is attached only when
            /// requested.
            /// </summary>
            public CharacterFormat GetCharacterFormat(bool style)
            {
                CharacterFormat result = new CharacterFormat();
                result.SetDirectData(CharacterData.Clone());
                if (style)
                {
                    result.Style = CharacterState.Style;
                }
                return result;
            }

            /// <summary>
            /// Same snapshot for paragraph formatting. Tabs and borders are cloned as well, because
            /// they are held outside ParagraphData.
            /// </summary>
            public ParagraphFormat GetParagraphFormat(bool style)
            {
                ParagraphFormat result = new ParagraphFormat();
                result.SetDirectData(ParagraphData.Clone());
                if (style)
                {
                    result.Style = ParagraphState.Style;
                }
                result.Tabs = ParagraphTabs.Clone();
                result.Borders = ParagraphBorders.Clone();
                return result;
            }

            /// <summary>
            /// Creates a text frame only if at least one position or drop-cap keyword was set.
            /// Keyword-based positions (_hpt, _vpt) take priority over numeric twip offsets, and
            /// the default anchors are column horizontally and margin vertically.
            /// </summary>
            public void SetTextFramePositioning(Paragraph par)
            {
                if (ParagraphState._posx != 0 ||
                    ParagraphState._hpt != null ||
                    ParagraphState._hpa != null ||
                    ParagraphState._posy != 0 ||
                    ParagraphState._vpt != null ||
                    ParagraphState._vpa != null ||
                    ParagraphState._dropcapt != null)
                {
                    Padding padding = new Padding(ParagraphState._dfrmtxtx, ParagraphState._dfrmtxty, LengthUnit.Twip);
                    HorizontalPosition hp = ParagraphState._hpt != null ?
                        new HorizontalPosition(ParagraphState._hpt.Value, ParagraphState._hpa.GetValueOrDefault(HorizontalPositionAnchor.Column)) :
                        new HorizontalPosition(ParagraphState._posx, LengthUnit.Twip, ParagraphState._hpa.GetValueOrDefault(HorizontalPositionAnchor.Column));
                    VerticalPosition vp = ParagraphState._vpt != null ?
                        new VerticalPosition(ParagraphState._vpt.Value, ParagraphState._vpa.GetValueOrDefault(VerticalPositionAnchor.Margin)) :
                        new VerticalPosition(ParagraphState._posy, LengthUnit.Twip, ParagraphState._vpa.GetValueOrDefault(VerticalPositionAnchor.Margin));
                    // The sign of the frame height selects the rule and the magnitude gives the
                    // size: -720 means exactly 720 twips, 720 means at least 720 twips, and 0
                    // means automatic height.
                    if (ParagraphState._absh < 0)
                    {
                        par.FrameFormat.HeightRule = HeightRule.Exact;
                    }
                    else if (ParagraphState._absh > 0)
                    {
                        par.FrameFormat.HeightRule = HeightRule.AtLeast;
                    }
                    else
                    {
                        par.FrameFormat.HeightRule = HeightRule.Auto;
                    }
                    par.FrameFormat.Size = new Drawing.Size(ParagraphState._absw, Math.Abs(ParagraphState._absh), LengthUnit.Twip);
                    par.FrameFormat.DistanceFromText = padding;
                    par.FrameFormat.HorizontalPosition = hp;
                    par.FrameFormat.VerticalPosition = vp;
                    // Without \dropcapli the drop cap spans one line.
                    par.FrameFormat.LinesToDrop = ParagraphState._dropcapli.GetValueOrDefault(1);
                    par.FrameFormat.DropCapPosition = ParagraphState._dropcapt.GetValueOrDefault(DropCapPosition.None);
                }
            }

            public Tables.TableRowFormat GetRowFormat()
            {
                Tables.TableRowFormat result = new Tables.TableRowFormat();
                result.SetDirectData(RowData.Clone());
                return result;
            }

            /// <summary>
            /// Same rule as frames: positioning is applied only if some table position keyword was
            /// set, with keyword positions preferred over twip offsets.
            /// </summary>
            public void SetTablePositioning(Tables.Table table)
            {
                if (TableState._tposx != 0 ||
                    TableState._hpt != null ||
                    TableState._hpa != null ||
                    TableState._tposy != 0 ||
                    TableState._vpt != null ||
                    TableState._vpa != null)
                {
                    // Distances from surrounding text are stored in twips and converted to points
                    // here.
                    Padding padding = new Padding(LengthUnitConverter.ToPoint(TableState._tdfrmtxtLeft, LengthUnit.Twip),
                        LengthUnitConverter.ToPoint(TableState._tdfrmtxtTop, LengthUnit.Twip),
                        LengthUnitConverter.ToPoint(TableState._tdfrmtxtRight, LengthUnit.Twip),
                        LengthUnitConverter.ToPoint(TableState._tdfrmtxtBottom, LengthUnit.Twip));
                    HorizontalPosition hp = TableState._hpt != null ?
                        new HorizontalPosition(TableState._hpt.Value, TableState._hpa.GetValueOrDefault(HorizontalPositionAnchor.Column)) :
                        new HorizontalPosition(TableState._tposx, LengthUnit.Twip, TableState._hpa.GetValueOrDefault(HorizontalPositionAnchor.Column));
                    VerticalPosition vp = TableState._vpt != null ?
                        new VerticalPosition(TableState._vpt.Value, TableState._vpa.GetValueOrDefault(VerticalPositionAnchor.Margin)) :
                        new VerticalPosition(TableState._tposy, LengthUnit.Twip, TableState._vpa.GetValueOrDefault(VerticalPositionAnchor.Margin));
                    table.Positioning.DistanceFromText = padding;
                    table.Positioning.HorizontalPosition = hp;
                    table.Positioning.VerticalPosition = vp;
                }
            }

            /// <summary>
            /// Builds the table format from the row keywords. It writes indent, width, padding and
            /// spacing into this group's TableData and then returns a clone.
            /// </summary>
            public Tables.TableFormat GetTableFormat(bool style)
            {
                Tables.TableFormat result = new Tables.TableFormat();
                // Indent type 3 means an explicit twip value from _tblind; otherwise the row's
                // left edge _trleft is used.
                if (TableState._tblindtype != null && TableState._tblindtype.Value == 3)
                {
                    TableData.IndentFromLeft = LengthUnitConverter.ToPoint(TableState._tblind, LengthUnit.Twip);
                }
                else
                {
                    TableData.IndentFromLeft = LengthUnitConverter.ToPoint(TableState._trleft, LengthUnit.Twip);
                }
                switch (TableState._trftsWidth.GetValueOrDefault())
                {
                    case 1: //Auto.
                        TableData.PreferredWidth = new Tables.TableWidth(0, Tables.TableWidthUnit.Auto);
                        break;
                    case 2: //Pct. 
                        // Percentage widths are stored in fiftieths of a percent; for example,
                        // 5000 / 50.0 gives 100%.
                        double percentage = TableState._trwWidth / 50.0;
                        TableData.PreferredWidth = new Tables.TableWidth(percentage, Tables.TableWidthUnit.Percentage);
                        break;
                    case 3: //Twips.
                        // One point is 20 twips, so 7200 twips becomes 360 points.
                        double width = (double)LengthUnitConverter.ToPoint(TableState._trwWidth, LengthUnit.Twip);
                        TableData.PreferredWidth = new Tables.TableWidth(width, Tables.TableWidthUnit.Point);
                        break;
                    // Without a width unit, the width is the last cell's right boundary minus the
                    // indent. For example, a cellx of 9360 with a trleft of 108 gives 9252 twips,
                    // which is 462.6 points. With no cells, the width is left unchanged.
                    default: // Any other value - we need to calculate it, based on the last CellX value.
                        CellXItem lastCell = Cells.LastOrDefault();
                        if (lastCell != null)
                        {
                            int indent = 0;
                            if (TableState._tblindtype != null && TableState._tblindtype.Value == 3)
                            {
                                indent = TableState._tblind;
                            }
                            else
                            {
                                indent = TableState._trleft;
                            }

                            double _width = LengthUnitConverter.ToPoint(lastCell.CellState._cellx - indent, LengthUnit.Twip);
                            TableData.PreferredWidth = new Tables.TableWidth(_width, Tables.TableWidthUnit.Point);
                        }
                        break;
                }
                // For each side, a padding unit of 3 selects the explicit twip value. Otherwise
                // left and right fall back to the half-gap _trgaph, and top and bottom fall back
                // to 0.
                int defaultLeft = (TableState._trpaddfl == 3) ? TableState._trpaddl : TableState._trgaph;
                int defaultTop = (TableState._trpaddft == 3) ? TableState._trpaddt : 0;
                int defaultRight = (TableState._trpaddfr == 3) ? TableState._trpaddr : TableState._trgaph;
                int defaultBottom = (TableState._trpaddfb == 3) ? TableState._trpaddb : 0;
                TableData.DefaultCellPadding = new Padding(defaultLeft, defaultTop, defaultRight, defaultBottom, LengthUnit.Twip);
                // Cell spacing is set only if a side carries the twip unit; when both do, the
                // larger value wins.
                if (TableState._trspdfl == 3 || TableState._trspdfr == 3)
                {
                    var spacing = Math.Max(TableState._trspdfl == 3 ? TableState._trspdl : 0, TableState._trspdfr == 3 ? TableState._trspdr : 0);
                    TableData.DefaultCellSpacing = LengthUnitConverter.ToPoint(spacing, LengthUnit.Twip);
                }
                result.SetDirectData(TableData.Clone());
                if (style)
                {
                    result.Style = TableState.Style;
                }
                return result;
            }

            /// <summary>
            /// Finalizes the cell that \cellx closes: it records its right boundary and derives
            /// padding, shading and preferred width from the cell keywords gathered so far.
            /// </summary>
            public void EnsureCellFormat(int cellx)
            {
                CellX.CellState._cellx = cellx;
                var padLeft = (CellX.CellState._clpadfl == 3) ? CellX.CellState._clpadl : (int?)null;
                var padTop = (CellX.CellState._clpadft == 3) ? CellX.CellState._clpadt : (int?)null;
                var padRight = (CellX.CellState._clpadfr == 3) ? CellX.CellState._clpadr : (int?)null;
                var padBottom = (CellX.CellState._clpadfb == 3) ? CellX.CellState._clpadb : (int?)null;
                // Padding is set only when at least one side carries the twip unit 3; the other
                // sides use the fallbacks shown.
                if (padTop != null || padLeft != null || padRight != null || padBottom != null)
                {
                    CellX.CellData.Padding = new Padding(padTop ?? TableState._trgaph, padLeft ?? 0, padRight ?? TableState._trgaph, padBottom ?? 0, LengthUnit.Twip);
                }
                // Shading applies only to a cell that already has a real background color.
                if (CellX.CellState._clshdng != 0 && CellX.CellData.BackgroundColor != null && !CellX.CellData.BackgroundColor.Value.IsEmpty)
                {
                    // \clshdng is in hundredths of a percent and is clamped to 0 to 1; for
                    // example, 2500 gives 0.25, so brightness is scaled by 0.75.
                    var modifyFactor = Math.Max(0.0, Math.Min(CellX.CellState._clshdng / 10000.0, 1.0));
                    CellX.CellData.BackgroundColor = CellX.CellData.BackgroundColor.Value.ModifyBrightness(1.0 - modifyFactor);
                }
                // Units 1, 2 and 3 mean auto, fiftieths of a percent and twips; any other value
                // leaves the preferred width unchanged.
                switch (CellX.CellState._clftsWidth)
                {
                    case 1:// auto 
                        CellX.CellData.PreferredWidth = Tables.TableWidth.Auto;
                        break;
                    case 2:// pct
                        CellX.CellData.PreferredWidth = new Tables.TableWidth(CellX.CellState._clwWidth / 50.0, Tables.TableWidthUnit.Percentage);
                        break;
                    case 3:// twip
                        CellX.CellData.PreferredWidth = new Tables.TableWidth(LengthUnitConverter.Convert(CellX.CellState._clwWidth, LengthUnit.Twip, LengthUnit.Point), Tables.TableWidthUnit.Point);
                        break;
                }
            }

            /// <summary>
            /// Applies one border property to whichever object the current border keywords target.
            /// Each argument left null keeps the existing value, and an empty existing color
            /// becomes Auto. Nothing happens while no border target is active.
            /// </summary>
            public void SetBorder(BorderStyle? bs = null, Color? color = null, double? width = null, double? space = null)
            {
                if (Border.Border == BorderState.BorderObjects.None)
                {
                    return;
                }
                switch (Border.Border)
                {
                    case BorderState.BorderObjects.Character:
                        var currentBrdrChar = CharacterData.Border.GetValueOrDefault();
                        CharacterData.Border = new SingleBorder(bs ?? currentBrdrChar.Style,
                            color ?? (currentBrdrChar.Color.IsEmpty ? Color.Auto : currentBrdrChar.Color),
                            width ?? currentBrdrChar.Width,
                            space ?? currentBrdrChar.Spacing);
                        break;
                    case BorderState.BorderObjects.Paragraph:
                        var currentBrdrPar = ParagraphBorders.GetCustomBorder(Border.BorderType).GetValueOrDefault();
                        // Border type index n becomes the single flag 1 << n; for example, index 2
                        // gives flag 4, so only that side is updated.
                        ParagraphBorders.SetBorders((MultipleBorderTypes)(1 << (int)Border.BorderType),
                            bs ?? currentBrdrPar.Style,
                            color ?? (currentBrdrPar.Color.IsEmpty ? Color.Auto : currentBrdrPar.Color),
                            width ?? currentBrdrPar.Width,
                            space ?? currentBrdrPar.Spacing);
                        break;
                    case BorderState.BorderObjects.Cell:
                        var currentBrdrCell = CellX.CellBorders.GetCustomBorder(Border.BorderType).GetValueOrDefault();
                        CellX.CellBorders.SetBorders((MultipleBorderTypes)(1 << (int)Border.BorderType),
                            bs ?? currentBrdrCell.Style,
                            color ?? (currentBrdrCell.Color.IsEmpty ? Color.Auto : currentBrdrCell.Color),
                            width ?? currentBrdrCell.Width,
                            space ?? currentBrdrCell.Spacing);
                        break;
                    case BorderState.BorderObjects.Page:
                        var currentBrdrPage = PageSetup.Borders.GetCustomBorder(Border.BorderType).GetValueOrDefault();
                        PageSetup.Borders.SetBorders((MultipleBorderTypes)(1 << (int)Border.BorderType),
                            bs ?? currentBrdrPage.Style,
                            color ?? (currentBrdrPage.Color.IsEmpty ? Color.Auto : currentBrdrPage.Color),
                            width ?? currentBrdrPage.Width,
                            space ?? currentBrdrPage.Spacing);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
