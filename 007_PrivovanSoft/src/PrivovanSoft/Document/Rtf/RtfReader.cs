/*
 * Turns RTF bytes into document content, either a whole new DocumentCore or a list of elements for
 * an existing one. TokenReader splits the bytes into tokens, and ReadGroups walks them, pushing a
 * GroupInfo on each opening brace and closing it on each closing brace. Control words and binary
 * runs go to the handler of the current group. Each child GroupInfo copies its parent's
 * formatting, cloning mutable format objects so changes made inside a group disappear when it
 * closes. When a group whose handler differs from its parent's closes, that handler is flushed and
 * told it has closed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SkiaSharp;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.Rtf
{
    /// <summary>
    /// Provides RTF specific functionality for reading <see cref="DocumentCore"/> content.
    /// </summary>
    internal partial class RtfReader : IDocumentReader
    {
        #region Groups info

        private partial class GroupInfo
        {
            /// <summary>
            /// Builds the root group's state from fresh defaults. The parent is null, which is how
            /// CloseGroup and other code can tell the root apart from nested groups. The
            /// groupHandler passed in becomes the handler that every descendant group inherits
            /// until a destination replaces it.
            /// </summary>
            public GroupInfo(DocumentCore dc, RtfReader.TextContainerBase groupHandler)
            {
                this.parent = null;
                this.handler = groupHandler;
                this.Revision = null;
                // sectionInfo is a struct field already holding its default value, so only the
                // style reference needs clearing here.
                this.sectionInfo.characterStyle = null;
                this.characterInfo = new CharacterFormatData();
                this.paraInfo.paragraphStyle = null;
                this.paragraphInfo = new ParagraphFormatData();
                // The border set covers the four outer sides plus both inside directions, so
                // inside borders of a table can be set through the same object.
                this.multipleBorders = new MultipleBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical);
                this.tabStops = new TabStopCollection();
                // TabStop is a struct, so each group's current tab stop is an independent copy
                // that starts left-aligned with default leaders.
                this.currentTabStop = new TabStop() { Alignment = TabStopAlignment.Left };
                this.listFormat = null;
                this.listIndex = null;
                this.rowFormat = new TableRowFormatData();
                this.tableInfo = new TableFormatData();
                this.pageSetup = new PageSetup();
                // The document's note settings are cloned, so changes made while parsing a group
                // never write back into dc.Settings directly.
                this.footnoteSettings = dc.Settings.Footnote.Clone();
                this.endnoteSettings = dc.Settings.Endnote.Clone();
                this.headerFooterCollection = new HeaderFooterCollection(dc);
                cellInfos = new List<CellInfo>();
                cellInfo = new CellInfo();
            }

            /// <summary>
            /// Builds a child group from its parent when StartGroup runs on an opening brace. There
            /// are three copy modes. Struct fields (sectionInfo, paraInfo, rowInfo, line format,
            /// tab stop, pic format, shading) are copied by value on assignment. Format objects are
            /// cloned, so edits in the child vanish on close. handler, Revision, listFormat and
            /// headerFooterCollection are shared by reference, so changes made through them stay
            /// visible to the parent.
            /// </summary>
            public GroupInfo(DocumentCore dc, RtfReader.GroupInfo copiedGroupInfo)
            {
                this.handler = copiedGroupInfo.handler;
                // The parent link is what CloseGroup compares against to decide whether this group
                // opened a new destination.
                this.parent = copiedGroupInfo;
                this.Revision = copiedGroupInfo.Revision;
                this.sectionInfo = copiedGroupInfo.sectionInfo;
                this.characterInfo = copiedGroupInfo.characterInfo.Clone();
                this.paraInfo = copiedGroupInfo.paraInfo;
                this.paragraphInfo = copiedGroupInfo.paragraphInfo.Clone();
                this.multipleBorders = copiedGroupInfo.multipleBorders.Clone();
                this.tabStops = copiedGroupInfo.tabStops.Clone();
                // listFormat is shared, not cloned: a child that changes its properties changes
                // the parent's list format too, while a child that assigns a different object
                // affects only itself.
                this.listFormat = copiedGroupInfo.listFormat;
                this.listIndex = copiedGroupInfo.listIndex;
                this.rowInfo = copiedGroupInfo.rowInfo;
                this.rowFormat = copiedGroupInfo.rowFormat.Clone();
                this.tableInfo = copiedGroupInfo.tableInfo.Clone();
                this.pageSetup = copiedGroupInfo.pageSetup.Clone();
                this.footnoteSettings = copiedGroupInfo.footnoteSettings.Clone();
                this.endnoteSettings = copiedGroupInfo.endnoteSettings.Clone();
                // A single header and footer collection is shared down the whole group tree, so
                // headers and footers read in nested groups all land in the same collection.
                this.headerFooterCollection = copiedGroupInfo.headerFooterCollection;
                this.currentLineFormat = copiedGroupInfo.currentLineFormat;
                this.currentTabStop = copiedGroupInfo.currentTabStop;
                this.picFormat = copiedGroupInfo.picFormat;
                this.shadingInfo = copiedGroupInfo.shadingInfo;
                // Strings are immutable, so plain assignment gives the child independent word
                // buffers: reassigning them in the child leaves the parent's values untouched.
                this.buffCurrentWord = copiedGroupInfo.buffCurrentWord;
                this.destinationWord = copiedGroupInfo.destinationWord;
                this.cellInfo = copiedGroupInfo.cellInfo.Clone();
                // Each cell definition is cloned into a new list. For example, a parent holding
                // three cell definitions gives the child three copies, and edits or additions made
                // in the child never reach the parent's row.
                this.cellInfos = new List<CellInfo>();
                foreach (var item in copiedGroupInfo.cellInfos)
                {
                    this.cellInfos.Add(item.Clone());
                }
            }

            public partial class CellInfo
            {
                /// <summary>
                /// infoStruct is a value type, so assigning it copies all of its numeric cell
                /// settings at once.
                /// </summary>
                public CellInfoStruct infoStruct;
                public TableCellFormatData cellFormat;
                public MultipleBorders multipleBorders;

                /// <summary>
                /// A new cell starts with every border set to Nil, an empty color and zero width,
                /// so a cell shows no border until control words assign one.
                /// </summary>
                public CellInfo()
                {
                    this.cellFormat = new TableCellFormatData();
                    this.multipleBorders = new MultipleBorders(MultipleBorderTypes.All);
                    this.multipleBorders.SetBorders(MultipleBorderTypes.All, BorderStyle.Nil, Color.Empty, 0);
                }
                /// <summary>
                /// Numeric cell settings held by value; zero is the starting value for every field,
                /// including index and width.
                /// </summary>
                public struct CellInfoStruct
                {
                    public bool noWrap;
                    public bool fitContent;
                    public bool useAbsSize;
                    public bool vmergeFirst;
                    public int index;
                    public int width;
                    public int cellSpacingLeft;
                    public int paddingTop;
                    public int paddingRight;
                    public int paddingBottom;
                    public int paddingLeft;
                    public int vertAlign;
                    public int preferredWidthType;
                    public int borderIndex;
                    public int shadeBackColor;
                    public int shadeForeColor;
                    public int shadingIndex;
                }
            }

            /// <summary>
            /// Row and table settings for the current row. The struct is copied by value into each
            /// child group, so a child edits only its own copy. Nullable members distinguish "never
            /// set" from an explicit zero.
            /// </summary>
            public struct RowInfo
            {
                public int rowHeight;
                public int rowLeftMargin;
                public int tableLeftIndent;
                public int? tableWidthType;
                public bool isRow;
                public int tableJustification;
                public int tableWidth;
                public int tableWrapSize;
                public int tableBorderIndex;
                public int tableHBandSize;
                public int rowSpaceCompress;
                public int rowIDText;
                public int rowHeightType;
                public int cellSpacingLeft;
                public int cellSpacingTop;
                public int cellSpacingRight;
                public int cellSpacingBottom;
                public int paddingLeft;
                public int paddingTop;
                public int paddingRight;
                public int paddingBottom;
                public int distanceFromText;
                public int? preferredWidthType;
                public int frameDistanceFromLeftSide;
                public int frameDistanceFromRightSide;
                public int frameDistanceFromTop;
                public int frameDistanceFromBottom;
                public HorizontalPositionAnchor? horizFrameAlignment;
                public VerticalPositionAnchor? vertFrameAlignment;
                public int XAlign;
                public int YAlign;
                public HorizontalPositionType? XPosType;
                public VerticalPositionType? YPosType;
                public TableStyle tableStyle;
                public TableStyleFormatType? tableStyleFormatType;
            }

            /// <summary>
            /// Picture type code for the group, copied by value into child groups.
            /// </summary>
            public struct PicFormat
            {
                public int Type;
            }

            /// <summary>
            /// Alignment plus primary and secondary leaders of the tab stop being defined; the
            /// finished stop is held separately in tabStops.
            /// </summary>
            public struct TabStop
            {
                public TabStopAlignment Alignment;
                public TabCharacterLeader Leader;
                public TabCharacterLeader SecondaryLeader;
            }

            /// <summary>
            /// Paragraph settings outside ParagraphFormatData: style index, table membership, drop
            /// cap and frame geometry and outline level. Nullable members stay null until a control
            /// word sets them.
            /// </summary>
            public struct ParaInfo
            {
                public int? styleIndex;
                public bool inTable;
                public int dropCapLines;
                public int dropCapDistanceFromText;
                public int frameWidth;
                public int frameHeight;
                public int frameDistanceFromText;
                public int? frameWidthContentType;
                public DropCapPosition? dropCapPosition;
                public HorizontalPositionAnchor? horizFrameAlignment;
                public VerticalPositionAnchor? vertFrameAlignment;
                public int XAlign;
                public int YAlign;
                public HorizontalPositionType? XPosType;
                public VerticalPositionType? YPosType;
                public int? outlineLevel;
                public ParagraphStyle paragraphStyle;
            }

            /// <summary>
            /// Section settings gathered while reading. Nullable counts and starts stay null when
            /// the input never specifies them, except lineNumRestart, which ReadGroups sets to 1 on
            /// the root group.
            /// </summary>
            public struct SectionInfo
            {
                public int charFmtIndex;
                public int? columnCount;
                public int columnSpacing;
                public int lineNumberDistance;
                public int verticalAlign;
                public int? pageNumberStart;
                public int? lineNumberCountBy;
                public int? lineNumRestart;
                public int? lineNumberStart;
                public CharacterStyle characterStyle;
            }

            /// <summary>
            /// Background and foreground are color indexes; foregroundTint is nullable, so an
            /// absent tint is distinct from zero.
            /// </summary>
            public struct ShadingInfo
            {
                public int background;
                public int foreground;
                public System.Nullable<int> foregroundTint;
            }

            /// <summary>
            /// Border line being defined: its width index and its single-border type.
            /// </summary>
            public struct LineFormat
            {
                public int WidthIndex; // Width of line not in dpi, have twips unit, need convert
                public SingleBorderType Type;
            }

            /// <summary>
            /// Null only for the root group built by the first constructor; every other group
            /// points at the group it was copied from.
            /// </summary>
            public RtfReader.GroupInfo parent;
            /// <summary>
            /// Receives the control words, text and binary data of this group; ReadGroups always
            /// dispatches to the handler of the group on top of the stack.
            /// </summary>
            public RtfReader.TextContainerBase handler;
            public Revision Revision;
            public RtfReader.GroupInfo.SectionInfo sectionInfo;
            public CharacterFormatData characterInfo;
            public RtfReader.GroupInfo.ParaInfo paraInfo;
            public ParagraphFormatData paragraphInfo;
            public MultipleBorders multipleBorders;
            public TabStopCollection tabStops;
            public ListFormat listFormat;
            public System.Nullable<int> listIndex;
            public RtfReader.GroupInfo.RowInfo rowInfo;
            public TableRowFormatData rowFormat;
            public TableFormatData tableInfo;
            public PageSetup pageSetup;
            public NoteSettings footnoteSettings;
            public NoteSettings endnoteSettings;
            public RtfReader.GroupInfo.CellInfo cellInfo;
            /// <summary>
            /// Cell definitions collected for the current row, each cloned when a child group is
            /// created.
            /// </summary>
            public List<RtfReader.GroupInfo.CellInfo> cellInfos;
            public RtfReader.GroupInfo.LineFormat currentLineFormat;
            public RtfReader.GroupInfo.TabStop currentTabStop;
            public RtfReader.GroupInfo.PicFormat picFormat;
            public RtfReader.GroupInfo.ShadingInfo shadingInfo;
            public string buffCurrentWord;
            public string destinationWord;
        }
        #endregion

        /// <summary>
        /// Static map from RTF font charset numbers to code page numbers, filled once by the static
        /// constructor and shared by every reader instance. It must not be modified per document.
        /// </summary>
        private static Dictionary<int, int> encodings;
        private RtfReader.TokenReader Input;
        private DocumentCore _dc;
        private RtfReader.GroupHandler _handler;
        /// <summary>
        /// Shared static name set to "CurrentStyle" by the static constructor.
        /// </summary>
        private static string undefinedStyleName;
        private int pardIndex;
        private int pardInParIndex;
        private int cantSplitIndex;
        private int followedLinkStyleIndex;
        private int defaultStyleIndex;
        private int linkStyleIndex;
        private int hyperlinkStyleIndex;
        private CultureInfo defaultCulture;
        private CultureInfo defaultEastAsianCulture;
        private CultureInfo defaultBidiCulture;
        private RtfReader.StyleEntry defaultCharacterStyle;
        private RtfReader.StyleEntry characterStyleLink;
        private RtfReader.StyleEntry characterStyleFollowedLink;
        private RtfReader.StyleEntry characterStyleHyperlink;
        private Color autoColor;
        /// <summary>
        /// Character style entries keyed by style index. StyleSheetDestination looks the four
        /// special style indexes up here.
        /// </summary>
        private Dictionary<int, RtfReader.StyleEntry> characterStylesBookmarks;
        /// <summary>
        /// Color table keyed by RTF color index; GetColorByIndex reads it, and index 0 never
        /// reaches this table.
        /// </summary>
        private Dictionary<int, Color> colorTable;
        private Dictionary<int, Style> stylesheet;
        private Dictionary<int, ListStyle> listTable;
        private Dictionary<int, ListFormat> listOverrideTable;
        private Dictionary<ParagraphStyle, ListLevelFormat> styleListLevels;
        private ListStyle currentListStyle;
        private List<ListStyle> listTableNumberingProcessor;
        /// <summary>
        /// Culture lookup by LCID, built in every constructor from all cultures the runtime knows.
        /// </summary>
        private Dictionary<int, System.Globalization.CultureInfo> lcidTable;
        /// <summary>
        /// Encoding info keyed by code page number, built after the code pages provider is
        /// registered.
        /// </summary>
        private Dictionary<int, System.Text.EncodingInfo> ansicpgTable;
        public RevisionGroup _movingRevisionGroup;
        private List<string> allMovedRevisions;
        private Dictionary<string, RevisionGroup> revisionGroupes;
        private Dictionary<int, Comment> commentsInfo;
        private PageSetup defaultPageSetup;
        private IList<Section> currentSection;
        /// <summary>
        /// Stack of group states. The top is the group being parsed, and the bottom is the root
        /// pushed by ReadGroups. The reference is readonly, but its contents change with every
        /// brace.
        /// </summary>
        private readonly Stack<GroupInfo> ginfo;

        /// <summary>
        /// Runs once before the type is first used and fills the charset map; the comments on each
        /// entry name the charset each key denotes.
        /// </summary>
        static RtfReader()
        {
            undefinedStyleName = "CurrentStyle";
            encodings = new Dictionary<int, int>();
            encodings.Add(0, 1252); // ANSI
            encodings.Add(1, 0); // Default
            encodings.Add(2, 42); // Symbol
            encodings.Add(77, 10000); // MAC Roman
            encodings.Add(78, 10001); // Japanese
            encodings.Add(79, 10003); // Hangul
            encodings.Add(80, 10008); // MAC Simplified Chinese
            encodings.Add(81, 10002); // Traditional Chinese Big5
            encodings.Add(82, 10002); // MAC Traditional Chinese (Big 5)
            encodings.Add(83, 10005); // Hebrew
            encodings.Add(84, 10004); // Arabic
            encodings.Add(85, 10006); // Greek
            encodings.Add(86, 10081); // Turkish
            encodings.Add(87, 10021); // Thai
            encodings.Add(88, 10029); // Eastern european
            encodings.Add(89, 10007); // Russian MAC Cyrillic
            encodings.Add(128, 932); // Japanese
            encodings.Add(129, 949); // Korean (Hangul Korean)
            encodings.Add(130, 1361); // Johab (Korean (Johab))
            encodings.Add(134, 936); //Simplified Chinese
            encodings.Add(136, 950); //Traditional Chinese
            encodings.Add(161, 1253); //Greek
            encodings.Add(162, 1254); //Turkish
            encodings.Add(163, 1258); //Vietnamese
            encodings.Add(177, 1255); //Hebrew
            encodings.Add(178, 1256); //Arabic
            encodings.Add(179, 1256); //Arabic Traditional
            encodings.Add(180, 1256); //Arabic user
            encodings.Add(181, 1255); //Hebrew user
            encodings.Add(186, 1257); //Baltic
            encodings.Add(204, 1251); //Russian
            encodings.Add(222, 874); //Thai
            encodings.Add(238, 1250); //Eastern European
            encodings.Add(254, 437); // PC 437
            encodings.Add(255, 850); // OEM
        }

        /// <summary>
        /// Builds the lookup tables and default state for one reader. Document-specific state such
        /// as Input and _dc is set later by LoadDocument or LoadContent. The group stack starts
        /// empty, and ReadGroups pushes the root.
        /// </summary>
        public RtfReader()
        {
            this.ginfo = new Stack<GroupInfo>();

            this.pardIndex = 0;
            this.pardInParIndex = 0;
            this.cantSplitIndex = 0;

            this.defaultCulture = null;
            this.defaultEastAsianCulture = null;
            this.defaultBidiCulture = null;

            // The four style entries start with an empty name and index 0 so they are never null
            // before a stylesheet is read. StyleSheetDestination may replace them.
            this.defaultCharacterStyle = new RtfReader.StyleEntry()
            {
                Name = String.Empty,
                StyleIndex = 0
            };

            this.characterStyleLink = new RtfReader.StyleEntry()
            {
                Name = String.Empty,
                StyleIndex = 0
            };

            this.characterStyleFollowedLink = new RtfReader.StyleEntry()
            {
                Name = String.Empty,
                StyleIndex = 0
            };

            this.characterStyleHyperlink = new RtfReader.StyleEntry()
            {
                Name = String.Empty,
                StyleIndex = 0
            };

            this.autoColor = Color.Black;
            this.characterStylesBookmarks = new Dictionary<int, RtfReader.StyleEntry>();
            this.colorTable = new Dictionary<int, Color>();
            this.stylesheet = new Dictionary<int, Style>();
            this.listTable = new Dictionary<int, ListStyle>();
            this.listOverrideTable = new Dictionary<int, ListFormat>();
            this.styleListLevels = new Dictionary<ParagraphStyle, ListLevelFormat>();
            this.currentListStyle = null;
            this.listTableNumberingProcessor = new List<ListStyle>();

            this.allMovedRevisions = new List<string>();
            this._movingRevisionGroup = null;
            this.revisionGroupes = new Dictionary<string, RevisionGroup>();
            this.commentsInfo = new Dictionary<int, Comment>();
            this.lcidTable = new Dictionary<int, System.Globalization.CultureInfo>();

            // Several cultures can report the same LCID. The indexer keeps the last one seen,
            // whereas Add would throw on the duplicate.
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                lcidTable[culture.LCID] = culture;
            }
            
            this.ansicpgTable = new Dictionary<int, System.Text.EncodingInfo>();
            // Registering the code pages provider before listing encodings makes the legacy
            // Windows and Mac code pages resolvable on runtimes that ship only a small built-in
            // set. Duplicate code pages are resolved by the indexer keeping the last entry.
            System.Text.Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            foreach (EncodingInfo item in System.Text.Encoding.GetEncodings())
            {
                ansicpgTable[item.CodePage] = item;
            }
            // Default page setup with Letter paper and fixed side, top and bottom margins; header,
            // footer and gutter distances start at zero.
            this.defaultPageSetup = new PageSetup();
            this.defaultPageSetup.PaperType = PaperType.Letter;
            this.defaultPageSetup.PageMargins.Left = 85.05;
            this.defaultPageSetup.PageMargins.Right = 42.5;
            this.defaultPageSetup.PageMargins.Top = 56.7;
            this.defaultPageSetup.PageMargins.Bottom = 56.7;
            this.defaultPageSetup.PageMargins.Header = 0; 
            this.defaultPageSetup.PageMargins.Footer = 0;
            this.defaultPageSetup.PageMargins.Gutter = 0;
            // The root GroupHandler is created last, after all tables exist, and keeps a reference
            // to this reader. It collects body content and creates sections.
            this._handler = new GroupHandler(this);
        }

        #region read methods

        /// <summary>
        /// Peek throws InvalidOperationException on an empty stack, so this may only be used while
        /// at least one group is open. The ReadGroups loop condition guarantees that during
        /// parsing.
        /// </summary>
        private GroupInfo CurrentGroup
        {
            get { return this.ginfo.Peek(); }
        }

        /// <summary>
        /// Index 0 always maps to Color.Auto without consulting the table. Other indexes return the
        /// stored color, or Color.Empty when absent. For example, with a table holding only index
        /// 1, i = 1 returns that color and i = 5 returns Color.Empty.
        /// </summary>
        private Color GetColorByIndex(int i)
        {
            if (i == 0)
                return Color.Auto;
            Color res;
            if (this.colorTable.TryGetValue(i, out res))
                return res;
            return Color.Empty;
        }

        /// <summary>
        /// Ends the group on top of the stack and has two paths. For the root group, content still
        /// pending is flushed and the root's blocks are wrapped into a section. For a nested group,
        /// its handler is flushed and closed only if it differs from the parent's, which means the
        /// group had opened a destination. Otherwise the pop alone restores the parent's
        /// formatting.
        /// </summary>
        private void CloseGroup()
        {
            RtfReader.TextContainerBase savedGroupTextContainer = this.CurrentGroup.handler;

            // Root path: a destination still active in the root group is flushed first, then the
            // root handler, so its content is in place before the section is created.
            if (this.ginfo.Count == 1)
            {
                if (savedGroupTextContainer != _handler)
                    savedGroupTextContainer.Flush();

                _handler.Flush();
                // A section is created only when blocks remain, so an empty document gets no
                // trailing empty section.
                if (_handler.GetBlocks().Count() > 0)
                {
                    _handler.CreateSection(false);
                }

                this.ginfo.Pop();
            }
            else
            {
                // Different handlers mean this group opened a destination. It is flushed while
                // still current, popped, and only then notified, so CurrentGroup refers to the
                // parent while OnClosed runs.
                if (this.CurrentGroup.parent.handler != savedGroupTextContainer)
                {
                    savedGroupTextContainer.Flush();
                    this.ginfo.Pop();
                    savedGroupTextContainer.OnClosed();
                }
                else
                {
                    // Same handler as the parent: only formatting changed, and popping discards
                    // the child's copy.
                    this.ginfo.Pop();
                }
            }
        }

        /// <summary>
        /// Pushes a copy of the current group's state as the new current group; the stack must
        /// already hold the root.
        /// </summary>
        private void StartGroup()
        {
            this.ginfo.Push(new RtfReader.GroupInfo(this._dc, this.CurrentGroup));
        }

        /// <summary>
        /// Main parse loop. It pushes the root group, resets formatting, and writes base defaults
        /// into _dc: 12 point Times New Roman, no paragraph spacing, single multiple line spacing.
        /// It then dispatches tokens until the input ends or the root group is closed. The defaults
        /// are written to whichever document _dc holds, including one passed to LoadContent.
        /// </summary>
        private void ReadGroups()
        {
            this.ginfo.Push(new RtfReader.GroupInfo(this._dc, (RtfReader.TextContainerBase)this._handler));
            RtfReader.GroupHandler.ResetFormatting(this._handler, null);
            this._dc.Settings.CharacterSpacingControl = CharacterSpacingControl.CompressPunctuation;
            this._dc.Settings.UseHtmlParagraphAutoSpacing = false;
            this._dc.DefaultCharacterFormat.Size = 12;
            this._dc.DefaultCharacterFormat.FontName = "Times New Roman";
            this._dc.DefaultParagraphFormat.SpaceBefore = 0;
            this._dc.DefaultParagraphFormat.SpaceAfter = 0;
            this._dc.DefaultParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            this._dc.DefaultParagraphFormat.LineSpacing = 1;
            // Line numbering restart is set on the root, so every group inherits the value 1
            // unless a control word changes it.
            this.CurrentGroup.sectionInfo.lineNumRestart = 1;
            // The root character size is cleared to null rather than left at whatever the new
            // CharacterFormatData holds.
            this.CurrentGroup.characterInfo.Size = null;

            // A single stream is reused for every binary run; it is emptied after each run.
            var binaryData = new MemoryStream();
            bool ignorableDestination = false;

            // The loop stops at end of input or when the stack empties, which happens when the
            // closing brace of the outermost group pops the root.
            for (RtfReader.TokenType token = this.Input.Read(); this.ginfo.Count > 0 && token != RtfReader.TokenType.Eof; token = this.Input.Read())
            {
                switch (token)
                {
                    case RtfReader.TokenType.Control:
                        // When the handler does not recognize the word and the previous token was
                        // the ignorable marker, the rest of the group is skipped. Its GroupInfo is
                        // popped here directly, without CloseGroup, so no handler flush or
                        // OnClosed happens for it. For example, a group starting with an ignorable
                        // marker and an unknown word pushes on the brace, sets the flag, then is
                        // skipped and popped.
                        if (!this.CurrentGroup.handler.HandleControlWord(this.Input.GetControlWord(), this.Input.GetParameter()))
                        {
                            if (ignorableDestination)
                            {
                                this.Input.SkipGroup();
                                this.ginfo.Pop();
                            }
                        }
                        // The ignorable marker applies only to the control word right after it, so
                        // the flag is cleared after every control word whether or not it was
                        // handled.
                        ignorableDestination = false;
                        break;
                    case RtfReader.TokenType.Binary:
                        {
                            // Each binary token carries one byte in its parameter; the cast keeps
                            // its low 8 bits. Consecutive binary tokens are gathered into one
                            // buffer so the handler gets a single run.
                            do
                            {
                                binaryData.WriteByte((byte)this.Input.GetParameter().Value);
                                token = this.Input.Read();
                            }
                            while (token == RtfReader.TokenType.Binary);
                            // The token that ended the run is pushed back, so the next Read in the
                            // for loop returns it instead of losing it.
                            this.Input.UnRead();

                            // Contains pack hex data, It may be image
                            ArraySegment<byte> buffer;
                            // A MemoryStream created with the parameterless constructor exposes
                            // its buffer, so TryGetBuffer succeeds. The array can be longer than
                            // the data, which is why the true length is passed alongside it.
                            binaryData.TryGetBuffer(out buffer);
                            this.CurrentGroup.handler.HandleBinary(buffer.Array, (int)binaryData.Length);
                            // Emptying the stream keeps its capacity for the next run, and bytes
                            // from an earlier run never leak into the next one.
                            binaryData.SetLength(0);
                        }
                        break;
                    case RtfReader.TokenType.BeginGroup:
                        // Braces cancel any pending ignorable marker before the new group starts
                        // or the current one closes.
                        ignorableDestination = false;
                        this.StartGroup();
                        break;
                    case RtfReader.TokenType.EndGroup:
                        ignorableDestination = false;
                        this.CloseGroup();
                        break;
                    case RtfReader.TokenType.IgnorableDestination:
                        // Only marks the next control word; the group itself was already pushed by
                        // the preceding BeginGroup.
                        ignorableDestination = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Parses a complete RTF stream into a new DocumentCore. The whole stream is read into
        /// memory first, so stream.Length must be available. Disposing the BinaryReader also
        /// disposes the caller's stream. The encoding given to BinaryReader does not affect
        /// ReadBytes, which returns raw bytes.
        /// </summary>
        public DocumentCore LoadDocument(Stream stream, LoadOptions loadOptions)
        {
            byte[] byteArray;
            using (var reader = new BinaryReader(stream, ((RtfLoadOptions)loadOptions).Encoding))
                byteArray = reader.ReadBytes((int)stream.Length);
            
            this.Input = new RtfReader.TokenReader(byteArray);

            // The header check consumes the opening brace and the rtf word, so ReadGroups never
            // sees them; its own root push stands for that outer brace. The matching final brace
            // then pops the root through the Count == 1 path of CloseGroup.
            RtfReader.TokenType beginToken = this.Input.Read();
            RtfReader.TokenType rtfToken = this.Input.Read();

            string rtf;
            if (beginToken != TokenType.BeginGroup ||
                rtfToken != TokenType.Control ||
                (rtf = Input.GetControlWord()) != "rtf")
            {
                // Any input not starting with an opening brace followed by the rtf control word is
                // rejected before a document is created.
                throw new IOException("Invalid RTF file.");
            }

            _dc = new DocumentCore();
            // CompatibilityMode is set to 12 before parsing.
            _dc.Settings.CompatibilityMode = 12;

            // New sections go straight into the document's own section list.
            this.currentSection = _dc.Sections;

            this.ReadGroups();

            // If the input ends before all braces are closed, the remaining groups are closed
            // innermost first, so pending content is flushed and the root still creates its final
            // section.
            while (this.ginfo.Count > 0)
            {
                this.CloseGroup();
            }

            return _dc;
        }

        /// <summary>
        /// Parses an RTF fragment for an existing document and returns elements instead of a
        /// document. Null or empty content returns an empty list before any reader state changes.
        /// Unlike LoadDocument, no header check is made, so the fragment's first opening brace
        /// becomes a child of the root group. The root is never popped here, and its content is
        /// collected by hand.
        /// </summary>
        public IEnumerable<Element> LoadContent(DocumentCore dc, string content, LoadOptions loadOptions)
        {
            var result = new List<Element>();
            if (string.IsNullOrEmpty(content))
                return result;
            
            // Bytes come from encoding the string with the encoding in the load options, so the
            // TokenReader sees the same byte form a file would give.
            this.Input = new RtfReader.TokenReader(((RtfLoadOptions)loadOptions).Encoding.GetBytes(content));

            this._dc = dc;

            List<Section> sections = new List<Section>();

            // Sections created while parsing go to this local list, so the target document's own
            // sections are not touched.
            this.currentSection = sections;

            this.ReadGroups();

            // Closing stops at one group, leaving the root, so CloseGroup's root path, which would
            // create a section unconditionally, does not run. The choice between sections, blocks
            // and inlines is made below instead.
            while (ginfo.Count > 1)
            {
                this.CloseGroup();
            }

            // Result order of preference is sections, then blocks, then inlines. If any section
            // was created, the root's leftover blocks become one more section and the whole list
            // is returned. Text with no paragraph end returns only inlines.
            if (sections.Count > 0)
            {
                _handler.Flush();
                if (_handler.GetBlocks().Count() > 0)
                {
                    _handler.CreateSection(false);
                }
                result.AddRange(sections);
            }
            else if (_handler.GetBlocks().Count() > 0)
            {
                _handler.Flush();
                result.AddRange(_handler.GetBlocks());
            }
            else
            {
                // With neither sections nor blocks, the loose inlines are returned without
                // flushing, so they are not wrapped into a paragraph.
                result.AddRange(_handler.GetInlines());
            }
            return result;
        }
        #endregion

        #region Destinations

        /// <summary>
        /// GroupHandler subclass; its constructor only forwards the reader, so it starts with the
        /// same empty block, inline and table stacks as the root handler.
        /// </summary>
        private sealed class HeaderGroupHandler : RtfReader.GroupHandler
        {
            public HeaderGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// TextDestination subclass; starts with an empty text buffer and adds no state.
        /// </summary>
        private sealed class TitleDestination : RtfReader.TextDestination
        {
            public TitleDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Shares author, initials and date fields with the other annotation info destinations
        /// through AuthorInfoDestination.
        /// </summary>
        private sealed class AnnotationAuthorDestination : RtfReader.AuthorInfoDestination
        {
            public AnnotationAuthorDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class SubjectDestination : RtfReader.TextDestination
        {
            public SubjectDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class AuthorDestination : RtfReader.TextDestination
        {
            public AuthorDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Stylesheet destination that swaps the reader's four special character style entries
        /// while it is open.
        /// </summary>
        private sealed class StyleSheetDestination : RtfReader.TextDestination
        {
            /// <summary>
            /// Hold the entries the reader had when this destination was created.
            /// </summary>
            private RtfReader.StyleEntry savedDefaultCharacterStyle;
            private RtfReader.StyleEntry savedCharacterStyleLink;
            private RtfReader.StyleEntry savedCharacterStyleFollowedLink;
            private RtfReader.StyleEntry savedCharacterStyleHyperlink;

            /// <summary>
            /// Saves the reader's current four style entries, then replaces each with the entry
            /// found in characterStylesBookmarks under the matching index field. An entry whose
            /// index has no bookmark keeps its previous value. For example, if only linkStyleIndex
            /// is found, only characterStyleLink changes.
            /// </summary>
            public StyleSheetDestination(RtfReader reader) : base(reader)
            {
                this.savedDefaultCharacterStyle = reader.defaultCharacterStyle;
                this.savedCharacterStyleLink = reader.characterStyleLink;
                this.savedCharacterStyleFollowedLink = reader.characterStyleFollowedLink;
                this.savedCharacterStyleHyperlink = reader.characterStyleHyperlink;
                RtfReader.StyleEntry entry;
                if (this.reader.characterStylesBookmarks.TryGetValue(this.reader.defaultStyleIndex, out entry))
                {
                    this.reader.defaultCharacterStyle = entry;
                }
                if (this.reader.characterStylesBookmarks.TryGetValue(this.reader.linkStyleIndex, out entry))
                {
                    this.reader.characterStyleLink = entry;
                }
                if (this.reader.characterStylesBookmarks.TryGetValue(this.reader.followedLinkStyleIndex, out entry))
                {
                    this.reader.characterStyleFollowedLink = entry;
                }
                if (this.reader.characterStylesBookmarks.TryGetValue(this.reader.hyperlinkStyleIndex, out entry))
                {
                    this.reader.characterStyleHyperlink = entry;
                }
            }
        }

        private sealed class FooterGroupHandler : RtfReader.GroupHandler
        {
            public FooterGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Annotation handler that collects annotation content like body text plus an id, author
        /// index and date.
        /// </summary>
        private sealed class AnnotationGroupHandler : RtfReader.GroupHandler
        {
            private int annotationId;
            private int authorIndex;
            private DateTime date;

            public AnnotationGroupHandler(RtfReader reader) : base(reader)
            {
                // annotationId starts at -1 instead of the default 0; authorIndex and date keep
                // their default values.
                this.annotationId = -1;
            }
        }

        /// <summary>
        /// Derives straight from TextContainerBase with no state of its own.
        /// </summary>
        private sealed class UnknownDestination : RtfReader.TextContainerBase
        {
            public UnknownDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class FieldResultGroupHandler : RtfReader.GroupHandler
        {
            public FieldResultGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Font table entry. Charset, code page and pitch stay null until the entry's control words
        /// supply them, so an absent value differs from zero.
        /// </summary>
        private sealed class FontEntryDestination : RtfReader.TextContainerBase
        {
            private int? charset;
            private int? codePage;
            private int? pitch;

            public FontEntryDestination(RtfReader reader) : base(reader)
            {
                this.pitch = this.codePage = this.charset = null;
            }
        }

        private sealed class ManagerDestination : RtfReader.TextDestination
        {
            public ManagerDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Common state for shape destinations: the bounds start at zero, while relation, wrap and
        /// anchor settings stay null until set. Each instance gets its own CharacterFormat and
        /// ShapeProperties. properties is protected so subclasses can replace it.
        /// </summary>
        private class ShapeDestinationBase : RtfReader.TextContainerBase
        {
            private int left;
            private int top;
            private int right;
            private int bottom;
            private int? horizontalRelation;
            private int? verticalRelation;
            private int? wrapType;
            private int? wrapSide;
            private bool behindText;
            private bool locked;
            private HorizontalPositionAnchor? horizontalAnchor;
            private VerticalPositionAnchor? verticalAnchor;
            private CharacterFormat characterFormat;
            protected RtfReader.ShapeProperties properties;

            public ShapeDestinationBase(RtfReader reader) : base(reader)
            {
                this.characterFormat = new CharacterFormat();
                this.properties = new RtfReader.ShapeProperties();
            }
        }

        /// <summary>
        /// Base for destinations whose content is plain text; each instance collects its text in
        /// its own StringBuilder.
        /// </summary>
        private class TextDestination : RtfReader.TextContainerBase
        {
            private StringBuilder text;

            public TextDestination(RtfReader reader) : base(reader)
            {
                this.text = new StringBuilder();
            }
        }

        private sealed class FirstPageHeaderGroupHandler : RtfReader.GroupHandler
        {
            public FirstPageHeaderGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Field destination. It starts with type Unknown, an empty instruction, no revision and an
        /// empty result block list; the boolean flags start false.
        /// </summary>
        private sealed class FieldDestination : RtfReader.TextContainerBase
        {
            private bool isLocked;
            private bool isDirty;
            private CharacterFormat characterFormat;
            private FormFieldData formFieldData;
            private Revision revision;
            private string instruction;
            private bool hasResult;
            private List<Block> resultBlocks;
            private FieldType fieldType;

            public FieldDestination(RtfReader reader) : base(reader)
            {
                this.characterFormat = new CharacterFormat();
                this.fieldType = FieldType.Unknown;
                this.instruction = string.Empty;
                this.revision = null;
                this.resultBlocks = new List<Block>();
            }
        }

        private sealed class AnnotationInitialsDestination : RtfReader.AuthorInfoDestination
        {
            public AnnotationInitialsDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// One level override of a list override entry. startOverride is a nullable flag, so "not
        /// stated" differs from false. levelFormat stays null and hasLevelFormat false until a
        /// level format is read; levelIndex starts at 0.
        /// </summary>
        private sealed class ListOverrideLevelDestination : RtfReader.TextContainerBase
        {
            public ListLevelFormat levelFormat;
            public bool? startOverride;
            private int levelIndex;
            private bool hasLevelFormat;
            private int? startAt;

            public ListOverrideLevelDestination(RtfReader reader) : base(reader)
            {
                this.levelIndex = 0;
                this.hasLevelFormat = false;
                this.startAt = null;
                this.startOverride = null;
                this.levelFormat = null;
            }
        }

        private sealed class BookmarkStartDestination : RtfReader.TextDestination
        {
            public BookmarkStartDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Holds the embedded object's data as a plain object, null until set.
        /// </summary>
        private sealed class ObjectDataDestination : RtfReader.TextDestination
        {
            public object data;

            public ObjectDataDestination(RtfReader reader) : base(reader)
            {
                this.data = null;
            }
        }

        private sealed class FirstPageFooterGroupHandler : RtfReader.GroupHandler
        {
            public FirstPageFooterGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class CompanyDestination : RtfReader.TextDestination
        {
            public CompanyDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class TextBoxGroupHandler : RtfReader.GroupHandler
        {
            public TextBoxGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class OperatorDestination : RtfReader.TextDestination
        {
            public OperatorDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class CategoryDestination : RtfReader.TextDestination
        {
            public CategoryDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class KeywordsDestination : RtfReader.TextDestination
        {
            public KeywordsDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Picture shape destination with zero scale factors and its own list of shapes.
        /// </summary>
        private sealed class ImageShapeDestination : RtfReader.ShapeDestinationBase
        {
            private double scaleX;
            private double scaleY;
            private List<ShapeBase> shapes;

            public ImageShapeDestination(RtfReader reader) : base(reader)
            {
                this.scaleX = this.scaleY = 0;
                // The base constructor already created a ShapeProperties; this assigns a new one
                // in its place.
                this.properties = new RtfReader.ShapeProperties();
                this.shapes = new List<ShapeBase>();
            }
        }

        /// <summary>
        /// Pairs a style name with its index. The four special style entries start as an empty name
        /// with index 0.
        /// </summary>
        private sealed class StyleEntry
        {
            public string Name;
            public int StyleIndex;
        }

        private sealed class LeftHeaderGroupHandler : RtfReader.GroupHandler
        {
            public LeftHeaderGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class CommentsDestination : RtfReader.TextDestination
        {
            public CommentsDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class AnnotationIdDestination : RtfReader.AuthorInfoDestination
        {
            public AnnotationIdDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class DocumentCommentDestination : RtfReader.TextDestination
        {
            public DocumentCommentDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class BookmarkEndDestination : RtfReader.TextDestination
        {
            public BookmarkEndDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class HyperlinkBaseDestination : RtfReader.TextDestination
        {
            public HyperlinkBaseDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class LeftFooterGroupHandler : RtfReader.GroupHandler
        {
            public LeftFooterGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class RightHeaderGroupHandler : RtfReader.GroupHandler
        {
            public RightHeaderGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// List table entry. It holds a nullable list id, a new ListFormat and a fixed array of
        /// nine level slots addressed by levelIndex, which starts at 0. Slots stay null until a
        /// level is stored.
        /// </summary>
        private sealed class ListDestination : RtfReader.TextContainerBase
        {
            public int? listId;
            public ListFormat listFormat;
            private ListLevelFormat[] levels;
            private int levelIndex;
            private int templateId;

            public ListDestination(RtfReader reader) : base(reader)
            {
                this.levelIndex = 0;
                this.templateId = 0;
                this.levels = new ListLevelFormat[9];
                this.listFormat = new ListFormat();
            }
        }

        /// <summary>
        /// Container for font entries; adds no state of its own.
        /// </summary>
        private sealed class FontTableDestination : RtfReader.TextContainerBase
        {
            public FontTableDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class FontNameDestination : RtfReader.TextDestination
        {
            public FontNameDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class AlternateFontNameDestination : RtfReader.TextDestination
        {
            public AlternateFontNameDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class CreationTimeDestination : RtfReader.DateTimeDestination
        {
            public CreationTimeDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Collects binary content into a MemoryStream. isHex starts true, so data is taken as hex
        /// text until a control word changes it.
        /// </summary>
        private class BinaryDataDestination : RtfReader.TextContainerBase
        {
            private bool isHex;
            private MemoryStream data;

            public BinaryDataDestination(RtfReader reader) : base(reader)
            {
                this.isHex = true;
                this.data = new MemoryStream();
            }
        }

        private sealed class RightFooterGroupHandler : RtfReader.GroupHandler
        {
            public RightFooterGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class StyleNameDestination : RtfReader.TextDestination
        {
            public StyleNameDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Base for annotation author, initials, id and date destinations. The strings start empty
        /// rather than null, and the date starts at DateTime.MinValue.
        /// </summary>
        private class AuthorInfoDestination : RtfReader.TextDestination
        {
            private string author;
            private string initials;
            private DateTime date;

            public AuthorInfoDestination(RtfReader reader) : base(reader)
            {
                this.author = string.Empty;
                this.initials = string.Empty;
                this.date = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Color table container; colors land in the reader's colorTable, where index 0 is never
        /// looked up.
        /// </summary>
        private sealed class ColorTableDestination : RtfReader.TextContainerBase
        {
            public ColorTableDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class ListNameDestination : RtfReader.TextDestination
        {
            public ListNameDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Document property with a name and an untyped value, both null until read.
        /// </summary>
        private sealed class PropertyDestination : RtfReader.TextContainerBase
        {
            public string name;
            public object value;

            public PropertyDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class ListTemplateNameDestination : RtfReader.TextDestination
        {
            public ListTemplateNameDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class ShapeTextGroupHandler : RtfReader.GroupHandler
        {
            public ShapeTextGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class LevelTextDestination : RtfReader.TextDestination
        {
            public LevelTextDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// One list level definition. It starts with NumberStyle.None, numbering restart on, empty
        /// level text and numbers, not legal, and fresh character and paragraph format data.
        /// startAt stays null until given.
        /// </summary>
        private sealed class ListLevelDestination : RtfReader.TextContainerBase
        {
            private int? startAt;
            private bool restartNumbering;
            private string levelText;
            private string levelNumbers;
            private bool isLegal;
            private ListLevelFormatData levelData;
            private CharacterFormatData characterData;
            private ParagraphFormatData paragraphData;

            public ListLevelDestination(RtfReader reader) : base(reader)
            {
                this.restartNumbering = true;
                this.levelText = string.Empty;
                this.levelNumbers = string.Empty;
                this.isLegal = false;
                this.levelData = new ListLevelFormatData();
                this.levelData.NumberStyle = NumberStyle.None;
                this.characterData = new CharacterFormatData();
                this.paragraphData = new ParagraphFormatData();
            }
        }

        private sealed class RevisionTimeDestination : RtfReader.DateTimeDestination
        {
            public RevisionTimeDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class ListOverrideTableDestination : RtfReader.TextContainerBase
        {
            public ListOverrideTableDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class LevelNumbersDestination : RtfReader.TextDestination
        {
            public LevelNumbersDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private partial class GroupHandler : RtfReader.TextContainerBase
        {
            /// <summary>
            /// Links to neighbouring handlers, both null at construction.
            /// </summary>
            private RtfReader.GroupHandler previousHandler;
            private RtfReader.GroupHandler nextHandler;
            protected List<Inline> inlines;
            private List<Block> blocks;
            /// <summary>
            /// Stack of block lists. The bottom entry is this handler's own blocks list.
            /// </summary>
            private Stack<List<Block>> blockContainers;
            private Stack<Dictionary<int, TableCell>> mergedCells;
            private Stack<HashSet<int>> mergedColumns;
            private Stack<List<TableCell>> rowCells;

            /// <summary>
            /// Sets up content collection for one handler. blocks is pushed as the bottom block
            /// container, so content goes there until another container is pushed. mergedCells and
            /// mergedColumns each start with one empty level, so their tops can be read at once.
            /// rowCells starts empty, so peeking it before a push throws.
            /// </summary>
            public GroupHandler(RtfReader reader) : base(reader)
            {
                this.blockContainers = new Stack<List<Block>>();
                this.previousHandler = null;
                this.nextHandler = null;
                this.inlines = new List<Inline>();
                this.blocks = new List<Block>();
                this.blockContainers.Push(this.blocks);
                this.mergedCells = new Stack<Dictionary<int, TableCell>>();
                this.mergedCells.Push(new Dictionary<int, TableCell>());
                this.mergedColumns = new Stack<HashSet<int>>();
                this.mergedColumns.Push(new HashSet<int>());
                this.rowCells = new Stack<List<TableCell>>();
            }

            /// <summary>
            /// Signature for applying a control word to a GroupHandler; the parameter is nullable
            /// because a control word need not carry a number.
            /// </summary>
            internal delegate void ControlWordHandler(RtfReader.GroupHandler handler, int? parameter);
            /// <summary>
            /// Signature for handing a finished destination to a GroupHandler.
            /// </summary>
            internal delegate void DestinationHandler(RtfReader.GroupHandler handler, RtfReader.TextContainerBase destination);
        }

        /// <summary>
        /// Form field settings. The item list starts empty, calculate-on-exit and disabled start
        /// false, and maxLength, checkBoxSize and selectedIndex stay null until set. defaultIndex
        /// starts at 0.
        /// </summary>
        private sealed class FormFieldDestination : RtfReader.TextContainerBase
        {
            private int fieldKind;
            private FormTextType textType;
            private string defaultText;
            private bool isChecked;
            private string name;
            private string format;
            private bool calculateOnExit;
            private bool isDisabled;
            private string entryMacro;
            private string exitMacro;
            private bool ownHelp;
            private string helpText;
            private string statusText;
            private int? maxLength;
            private double? checkBoxSize;
            private int defaultIndex;
            private int? selectedIndex;
            private List<string> items;

            public FormFieldDestination(RtfReader reader) : base(reader)
            {
                this.items = new List<string>();
                this.calculateOnExit = this.isDisabled = false;
                this.maxLength = null;
                this.checkBoxSize = null;
            }
        }

        private sealed class FormFieldNameDestination : RtfReader.TextDestination
        {
            public FormFieldNameDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class PropertyTypeDestination : RtfReader.TextDestination
        {
            private string propertyType;

            public PropertyTypeDestination(RtfReader reader) : base(reader)
            {
                this.propertyType = string.Empty;
            }
        }

        private sealed class DefaultTextDestination : RtfReader.TextDestination
        {
            public DefaultTextDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class HelpTextDestination : RtfReader.TextDestination
        {
            public HelpTextDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Text holder with a length limit; maxLength starts at 30 and text starts empty rather
        /// than null.
        /// </summary>
        private sealed class LimitedTextDestination : RtfReader.TextContainerBase
        {
            private string text;
            private int maxLength;

            public LimitedTextDestination(RtfReader reader) : base(reader)
            {
                this.maxLength = 30;
                this.text = string.Empty;
            }
        }

        private sealed class StatusTextDestination : RtfReader.TextDestination
        {
            public StatusTextDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Handler for nested table content; isFirstParagraph starts true for the first paragraph
        /// it receives.
        /// </summary>
        private sealed class NestedTableGroupHandler : RtfReader.GroupHandler
        {
            private bool isFirstParagraph;

            public NestedTableGroupHandler(RtfReader reader) : base(reader)
            {
                this.isFirstParagraph = true;
            }
        }

        private sealed partial class TokenReader
        {
            /// <summary>
            /// Raw input bytes. ReadGroups drives this reader through Read, GetControlWord,
            /// GetParameter, UnRead and SkipGroup.
            /// </summary>
            private byte[] data;
            private StringBuilder buffer;
            private int position;
            private bool unread;
            private RtfReader.TokenType lastToken;
            private string controlWord;
            private int? parameter;

            /// <summary>
            /// Wraps the byte array without copying it. position starts at -1, before the first
            /// byte; lastToken starts as Eof and no token is pending for UnRead.
            /// </summary>
            public TokenReader(byte[] data)
            {
                this.data = data;
                this.position = -1;
                this.lastToken = RtfReader.TokenType.Eof;
                this.unread = false;
                this.buffer = new StringBuilder();
            }
        }

        /// <summary>
        /// Paragraph style entry. It starts with a level-0 list level format, numbering unknown
        /// (null) and no style object yet.
        /// </summary>
        private sealed class ParagraphStyleDestination : RtfReader.TextContainerBase
        {
            public ListLevelFormat levelFormat;
            public bool? hasNumbering;
            public ParagraphStyle paragraphStyle;
            private string styleName;
            private string nextStyleName;

            public ParagraphStyleDestination(RtfReader reader) : base(reader)
            {
                this.levelFormat = new ListLevelFormat(0);
                this.hasNumbering = null;
                this.paragraphStyle = null;
            }

            /// <summary>
            /// Signature for applying a style control word and its optional parameter to this
            /// destination.
            /// </summary>
            internal delegate void StyleControlWordHandler(RtfReader.ParagraphStyleDestination destination, int? parameter);
        }

        /// <summary>
        /// Picture destination that reuses BinaryDataDestination's hex flag and data stream for the
        /// image bytes. Sizes, goal sizes, scales and crops are nullable and stay null when not
        /// given. It has its own ShapeProperties and CharacterFormat.
        /// </summary>
        private sealed class PictureDestination : RtfReader.BinaryDataDestination
        {
            private RtfReader.ShapeProperties properties;
            private PictureFormat pictureFormat;
            private CharacterFormat characterFormat;
            private int? pictureWidth;
            private int? pictureHeight;
            private int? goalWidth;
            private int? goalHeight;
            private int? scaleX;
            private int? scaleY;
            private int? cropLeft;
            private int? cropTop;

            public PictureDestination(RtfReader reader) : base(reader)
            {
                this.properties = new RtfReader.ShapeProperties();
                this.characterFormat = new CharacterFormat();
            }
        }

        /// <summary>
        /// Base for the creation, revision, print and backup time destinations; the six date and
        /// time parts start at zero.
        /// </summary>
        private class DateTimeDestination : RtfReader.TextContainerBase
        {
            private int year;
            private int month;
            private int day;
            private int hour;
            private int minute;
            private int second;

            public DateTimeDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class RevisionTableDestination : RtfReader.TextContainerBase
        {
            public RevisionTableDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class EntryMacroDestination : RtfReader.TextDestination
        {
            public EntryMacroDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Shape properties stored by name with untyped values; each instance has its own
        /// dictionary.
        /// </summary>
        private sealed class ShapeProperties
        {
            private Dictionary<string, object> values;

            public ShapeProperties()
            {
                this.values = new Dictionary<string, object>();
            }
        }

        private sealed class FrameGroupHandler : RtfReader.GroupHandler
        {
            public FrameGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class ExitMacroDestination : RtfReader.TextDestination
        {
            public ExitMacroDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class AnnotationDateDestination : RtfReader.AuthorInfoDestination
        {
            public AnnotationDateDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class DropDownItemDestination : RtfReader.TextDestination
        {
            public DropDownItemDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class UserPropertyNameDestination : RtfReader.TextDestination
        {
            public UserPropertyNameDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class UserPropertyValueDestination : RtfReader.TextDestination
        {
            public UserPropertyValueDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class ObjectResultGroupHandler : RtfReader.GroupHandler
        {
            public ObjectResultGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class FieldInstructionDestination : RtfReader.TextDestination
        {
            public FieldInstructionDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class InfoDestination : RtfReader.TextContainerBase
        {
            public InfoDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class ShapePropertyNameDestination : RtfReader.TextDestination
        {
            public ShapePropertyNameDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class ShapePropertyValueDestination : RtfReader.TextDestination
        {
            public ShapePropertyValueDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class DataFieldDestination : RtfReader.TextDestination
        {
            public DataFieldDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Text box shape. It replaces the base ShapeProperties with a new instance and collects
        /// the box content in its own block list.
        /// </summary>
        private sealed class TextBoxShapeDestination : RtfReader.ShapeDestinationBase
        {
            private List<Block> blocks;

            public TextBoxShapeDestination(RtfReader reader) : base(reader)
            {
                this.properties = new RtfReader.ShapeProperties();
                this.blocks = new List<Block>();
            }
        }

        private abstract partial class TextContainerBase
        {
            /// <summary>
            /// Back reference to the reader, giving containers access to its group stack and lookup
            /// tables.
            /// </summary>
            public RtfReader reader;
            public RtfReader.TextContainerBase parent;

            /// <summary>
            /// parent starts null and is not set by this constructor.
            /// </summary>
            protected TextContainerBase(RtfReader reader)
            {
                this.reader = reader;
                this.parent = null;
            }
        }

        /// <summary>
        /// Footnote or endnote content handler; it starts as a footnote with a fresh
        /// CharacterFormat.
        /// </summary>
        private sealed class NoteGroupHandler : RtfReader.GroupHandler
        {
            private NoteType noteType;
            private CharacterFormat characterFormat;

            public NoteGroupHandler(RtfReader reader) : base(reader)
            {
                this.noteType = NoteType.Footnote;
                this.characterFormat = new CharacterFormat();
            }
        }

        private sealed class ObjectClassDestination : RtfReader.TextDestination
        {
            public ObjectClassDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class ObjectNameDestination : RtfReader.TextDestination
        {
            public ObjectNameDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class PictureResultGroupHandler : RtfReader.GroupHandler
        {
            public PictureResultGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class GeneratorDestination : RtfReader.TextDestination
        {
            public GeneratorDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class ThemeDataDestination : RtfReader.TextDestination
        {
            public ThemeDataDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class DropCapGroupHandler : RtfReader.GroupHandler
        {
            public DropCapGroupHandler(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Revised text destination. It starts with a fresh CharacterFormat and no revision.
        /// </summary>
        private sealed class RevisedTextDestination : RtfReader.TextDestination
        {
            private CharacterFormat characterFormat;
            private Revision revision;

            public RevisedTextDestination(RtfReader reader) : base(reader)
            {
                this.characterFormat = new CharacterFormat();
                this.revision = null;
            }
        }

        private sealed partial class ListTableEntryDestination : RtfReader.TextContainerBase
        {
            /// <summary>
            /// One entry of the list table: its list id, list style and the index of the level
            /// being read.
            /// </summary>
            private int levelIndex;
            public int listId;
            public ListStyle listStyle;
        }

        private sealed class ColorSchemeDestination : RtfReader.TextDestination
        {
            public ColorSchemeDestination(RtfReader reader) : base(reader)
            {
            }
        }

        private sealed class HiddenTextDestination : RtfReader.TextDestination
        {
            public HiddenTextDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Shares the six date part fields of DateTimeDestination.
        /// </summary>
        private sealed class PrintTimeDestination : RtfReader.DateTimeDestination
        {
            public PrintTimeDestination(RtfReader reader) : base(reader)
            {
            }
        }

        /// <summary>
        /// Shares the six date part fields of DateTimeDestination.
        /// </summary>
        private sealed class BackupTimeDestination : RtfReader.DateTimeDestination
        {
            public BackupTimeDestination(RtfReader reader) : base(reader)
            {
            }
        }

        #endregion
    }
}
