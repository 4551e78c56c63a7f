using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Linq;

using PrivovanSoft.Document.Tables;

using System.Drawing;


namespace PrivovanSoft.Document.Rtf
{
    internal partial class RtfReader : IDocumentReader
    {
        #region GroupState

        private partial class GroupState
        {           
            #region Constructors

            /// <summary>
            /// Builds the state for a group with no parent: no character or paragraph style, empty
            /// format data, a new PageSetup and an empty cell list. The footnote and endnote
            /// settings are cloned from the document, so section-level note keywords edit this copy
            /// and not document.Settings. Because the clone is taken here, document-level note
            /// keywords handled after this constructor runs change document.Settings but not this
            /// copy.
            /// </summary>
            public GroupState(DocumentCore document, DestinationBase dest)
            {
                this.Parent = null;
                this.Destination = dest;
                this.CharacterState.Style = null;
                this.CharacterData = new CharacterFormatData();
                this.ParagraphState.Style = null;
                this.ParagraphData = new ParagraphFormatData();
                // Paragraph borders cover the four outer sides and both inside edges, so any of
                // these can be set later without adding a border type.
                this.ParagraphBorders = new MultipleBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical);
                this.ParagraphTabs = new TabStopCollection();
                this.TabStop.Alignment = TabStopAlignment.Left;
                this.ListFormat = null;
                this.ListLevelNumber = null;
                this.RowData = new TableRowFormatData();
                this.TableData = new PrivovanSoft.Document.Tables.TableFormatData();
                this.PageSetup = new PageSetup();
                // A clone, not a reference, so the GS-level note handlers below never alter the
                // document's own settings.
                this.FootnoteSettings = document.Settings.Footnote.Clone();
                this.EndnoteSettings = document.Settings.Endnote.Clone();
                this.HeadersFooters = new HeaderFooterCollection(document);
                this.Cells = new List<CellXItem>();
                this.CellX = new CellXItem();
            }

            /// <summary>
            /// Builds the state for a nested group from its parent. Format data, borders, tabs, row
            /// and table data, page setup, note settings and cell definitions are cloned, so edits
            /// inside the nested group do not reach the parent's objects. Destination, the state
            /// values, ListFormat, ListLevelNumber and HeadersFooters are assigned as they stand,
            /// without cloning.
            /// </summary>
            public GroupState(DocumentCore document, GroupState parent)
            {
                this.Destination = parent.Destination;
                this.Parent = parent;
                this.CharacterState = parent.CharacterState;
                this.CharacterData = parent.CharacterData.Clone();
                this.ParagraphState = parent.ParagraphState;
                this.ParagraphData = parent.ParagraphData.Clone();
                this.ParagraphBorders = parent.ParagraphBorders.Clone();
                this.ParagraphTabs = parent.ParagraphTabs.Clone();
                this.ListFormat = parent.ListFormat;
                this.ListLevelNumber = parent.ListLevelNumber;
                this.TableState = parent.TableState;
                this.RowData = parent.RowData.Clone();
                this.TableData = parent.TableData.Clone();
                this.PageSetup = parent.PageSetup.Clone();
                this.FootnoteSettings = parent.FootnoteSettings.Clone();
                this.EndnoteSettings = parent.EndnoteSettings.Clone();
                // Not cloned, unlike the page setup and note settings, so the nested group holds
                // whatever HeadersFooters value its parent holds.
                this.HeadersFooters = parent.HeadersFooters;
                this.Border = parent.Border;
                this.TabStop = parent.TabStop;
                this.Section = parent.Section;
                this.Style = parent.Style;
                // The current cell definition and the list of finished definitions are both copied
                // item by item. Cell definitions made inside the nested group therefore leave the
                // parent's list and items unchanged, and a parent with no cells yields an empty
                // list.
                this.CellX = parent.CellX.Clone();
                this.Cells = new List<CellXItem>();
                foreach (CellXItem cx in parent.Cells)
                    this.Cells.Add(cx.Clone());
            }
            #endregion

            /// <summary>
            /// One cell definition gathered while a row is read: the raw keyword values in
            /// CellState, plus the format data and borders built from them.
            /// </summary>
            public class CellXItem
            {
                #region constructor

                public CellXItem()
                {
                    this.CellData = new PrivovanSoft.Document.Tables.TableCellFormatData();
                    // Borders are first created for every side and then set to Nil style, an empty
                    // colour and zero width, so a new cell has no visible border until border
                    // keywords change it.
                    this.CellBorders = new MultipleBorders(MultipleBorderTypes.All);
                    this.CellBorders.SetBorders(MultipleBorderTypes.All, BorderStyle.Nil, Color.Empty, 0.0);
                }

                #endregion

                

                /// <summary>
                /// Holds only plain values, so assigning a CellFormatState copies every field;
                /// Clone relies on this to duplicate the state without further work.
                /// </summary>
                public struct CellFormatState
                {
                    public bool _clmgf; // Horizontal merging property of the cell (first merged)
                    public bool _clmrg; // Horizontal merging property of the cell (merged)
                    public bool _clvmgf; // Vertical merging property of the cell (first merged)
                    public bool _clvmrg; // Vertical merging property of the cell (merged)
                    public int _clpadfl; // Left cell padding type
                    public int _clpadft; // Top cell padding type
                    public int _clpadfb; // Bottom cell padding type
                    public int _clpadfr; // Right cell padding type             
                    public int _clpadl; // Left cell padding
                    public int _clpadt; // Top cell padding
                    public int _clpadb; // Bottom cell padding
                    public int _clpadr; // Right cell padding
                    public int _clshdng; // Cell shading
                    public int _clftsWidth;
                    public int _clwWidth;
                    public int _cellx; // Cell x-coordinate
                }

                /// <summary>
                /// Raw values as read, kept apart from CellData, which holds the converted format.
                /// </summary>
                public CellFormatState CellState;
                public PrivovanSoft.Document.Tables.TableCellFormatData CellData;
                public MultipleBorders CellBorders;

                /// <summary>
                /// Wraps clones of the data and borders in a new TableCellFormat. The returned
                /// format therefore shares no mutable object with this item, and the same item can
                /// produce several independent formats.
                /// </summary>
                public PrivovanSoft.Document.Tables.TableCellFormat GetCellFormat()
                {
                    TableCellFormat format = new TableCellFormat();
                    format.SetDirectData(this.CellData.Clone());
                    format.Borders = this.CellBorders.Clone();
                    return format;
                }

                /// <summary>
                /// The object initializer runs after the constructor, so the Nil borders that the
                /// constructor sets are replaced by a clone of this item's borders. CellState is a
                /// struct, so assigning it copies the values.
                /// </summary>
                public CellXItem Clone()
                {
                    return new CellXItem() { CellState = this.CellState, CellData = this.CellData.Clone(), CellBorders = this.CellBorders.Clone() };
                }
            }

            /// <summary>
            /// Border holds one of the BorderObjects constants and tells which object the border
            /// keywords that follow apply to. A default BorderState has Border 0, which is None.
            /// </summary>
            public struct BorderState
            {
                public int Border;
                /// <summary>
                /// Which side or kind of border the following border keywords modify.
                /// </summary>
                public SingleBorderType BorderType;

                /// <summary>
                /// Values of Border: what the border keywords that follow apply to.
                /// </summary>
                public static class BorderObjects
                {
                    public const int None = 0;
                    public const int Character = 1;
                    public const int Paragraph = 2;
                    public const int Cell = 3;
                    public const int Page = 4;
                }
            }


            /// <summary>
            /// The nullable fields distinguish "keyword not seen" from an explicit value; for
            /// example, TextCollector treats a null _uc as 1.
            /// </summary>
            public struct CharacterFormatState
            {
                public int _f; // Current font number
                public int? _cpg; // ANSI code page
                public int _lochcpg; // Character set for low ANSI (default)
                public int _hichcpg; // Character set for high ANSI (more than 128)
                public int _dbchcpg; // Character set for double-byte (Asian)
                public int? _chrun; // Character style
                public int? _fcs; // Complex language script font info
                public int? _uc; // Number of bytes replaced after a Unicode character
                public int? _chshdng; // Shading
                /// <summary>
                /// Set to null for the root group; a nested group receives the parent's value with
                /// the rest of the struct.
                /// </summary>
                public CharacterStyle Style;
            }

            /// <summary>
            /// Nullable members keep a keyword's absence distinct from a zero value, so code
            /// reading them can apply its own default.
            /// </summary>
            public struct ParagraphFormatState
            {
                public int? _itap; // Table nesting depth           
                public bool _intbl; // Cell/Row Definition word
                public int _sl; // Line height spacing
                public int _absw;
                public int _absh;
                public int _dfrmtxtx;
                public int _dfrmtxty;
                public int? _dropcapli; // Dropped Lines Height
                public DropCapPosition? _dropcapt; // Dropped Cap Style
                public HorizontalPositionAnchor? _hpa;
                public VerticalPositionAnchor? _vpa;
                public int _posx;
                public int _posy;
                public HorizontalPositionType? _hpt;
                public VerticalPositionType? _vpt;                 
                public int? _shading;
                public ParagraphStyle Style;
            }

            /// <summary>
            /// Only the current column number, which kw_colsr and kw_colw read to choose the column
            /// they change.
            /// </summary>
            public struct SectionState
            {
                public int _colno;
            }

            public struct StyleState
            {
                public int _style;
                public int _id;
                public int? _sbasedon;
            }

            public struct TabStopState
            {
                public TabStopAlignment Alignment;
                public TabCharacterLeader Leader;
                public TabCharacterLeader AbsTabLeader;
            }

            /// <summary>
            /// Row and table keyword values gathered while a table row is read. Nullable members
            /// stay null until their keyword appears.
            /// </summary>
            public struct TableFormatState
            {
                public int _trgaph; // Half the space between cells
                public int _trleft; // Left boundary minus margin                        
                public int _trwWidth; // Width of the preferred table width.
                public int? _trftsWidth;// Table width strategy

                public bool _lastrow;

                #region default props
                public int _trpaddfb;
                public int _trpaddfl;
                public int _trpaddfr;
                public int _trpaddft;

                public int _trpaddb;
                public int _trpaddl;
                public int _trpaddr;
                public int _trpaddt;

                public int _trspdfb;
                public int _trspdfl;
                public int _trspdfr;
                public int _trspdft;

                public int _trspdb;
                public int _trspdl;
                public int _trspdr;
                public int _trspdt;
                #endregion

                public int _tblind; // Table indent from the left margin
                public int? _tblindtype; // Table indent units

                // *Distance from Floating Table to Text
                public int _tdfrmtxtLeft;
                public int _tdfrmtxtRight;
                public int _tdfrmtxtTop;
                public int _tdfrmtxtBottom;
                public HorizontalPositionAnchor? _hpa;
                public VerticalPositionAnchor? _vpa;
                public int _tposx;
                public int _tposy;
                public HorizontalPositionType? _hpt;
                public VerticalPositionType? _vpt;

                public TableStyle Style;
                public TableStyleFormatType? FormatType;
            }
        }
        #endregion

        #region DestinationBase

        /// <summary>
        /// Receives the keywords and data of one RTF destination. Anything a subclass does not
        /// handle is passed to Parent, so a chain of destinations can share handling.
        /// </summary>
        private abstract class DestinationBase
        {
            public RtfReader Reader;
            public DestinationBase Parent;

            /// <summary>
            /// Read through the reader on every access, so every destination of one reader sees the
            /// same document.
            /// </summary>
            public DocumentCore Document
            {
                get { return this.Reader._document; }
            }

            /// <summary>
            /// Returns true when the keyword was handled. The base implementation walks up the
            /// Parent chain; at a destination without a parent it returns false, so false means no
            /// destination in the chain took the keyword.
            /// </summary>
            public virtual bool HandleKeyword(string keyword, int? parameter)
            {
                if (this.Parent != null)
                    return this.Parent.HandleKeyword(keyword, parameter);
                return false;
            }

            /// <summary>
            /// Data that a subclass does not consume goes to the parent; at a destination without a
            /// parent it is dropped.
            /// </summary>
            public virtual void HandleData(byte[] data, int length)
            {
                if (this.Parent != null)
                    this.Parent.HandleData(data, length);
            }

            /// <summary>
            /// Ignores the released child by default, so only destinations that override this
            /// method collect the results of their children.
            /// </summary>
            public virtual void HandleDestination(DestinationBase dest)
            {
            }

            public virtual void BeforeRelease()
            {
            }

            /// <summary>
            /// Hands this destination to the parent's HandleDestination, which is how a finished
            /// child's content reaches its parent.
            /// </summary>
            public virtual void AfterRelease()
            {
                if (this.Parent != null)
                    this.Parent.HandleDestination(this);
            }

            /// <summary>
            /// Parent starts null, and whoever creates the destination must set it. Until Parent is
            /// set, unhandled keywords return false, data is dropped, and AfterRelease reports to
            /// no one.
            /// </summary>
            protected DestinationBase(RtfReader reader)
            {
                this.Reader = reader;
                this.Parent = null;
            }
        }
        #endregion

        #region ByteCollector

        /// <summary>
        /// Accumulates the bytes of a binary destination in memory. _hex records whether the
        /// collected input is text-form hex digits (data runs) or raw bytes (\bin).
        /// </summary>
        private class ByteCollector : DestinationBase
        {
            private bool _hex;
            private MemoryStream _byteBuffer;

            /// <summary>
            /// Decodes the buffer as hex digit pairs after skipping leading spaces. For example, "
            /// 4A3" has 2 leading spaces and 3 remaining characters; the odd count gives (3 - 1)
            /// &gt;&gt; 1 = 1 output byte built from '4' and 'A', and the trailing '3' is ignored.
            /// </summary>
            private byte[] GetAsHexBinaryData()
            {
                int headerSpacesCount = 0;
                this._byteBuffer.Position = 0;
                // ReadByte returns -1 at the end of the stream, and the cast turns that into 0xFF,
                // which is not a space, so an empty or all-space buffer ends the loop. The loop
                // also consumes the first non-space byte, which does no harm because the decoding
                // below indexes the raw buffer and not the stream.
                while ((byte)this._byteBuffer.ReadByte() == 0x20)
                    headerSpacesCount++;

                // GetBuffer returns the stream's underlying array, which can be longer than the
                // data. The indexes below stay within Length because the output length is derived
                // from Length.
                byte[] tmpByteBuffer = this._byteBuffer.GetBuffer();
                int length = (int)this._byteBuffer.Length - headerSpacesCount;
                // An odd count of hex digits drops the last unpaired digit, so 7 digits give 3
                // bytes.
                length = length % 2 == 1 ? (length - 1) >> 1 : length >> 1;
                byte[] data = new byte[length];

                for (int i = 0; i < length; i++)
                {
                    // The first digit of each pair supplies the high four bits and the second the
                    // low four bits. For example, digits at offsets 2 and 3 after the skipped
                    // spaces form output byte 1.
                    data[i] = (byte)((Tokenizer.FromHex(tmpByteBuffer[(i << 1) + headerSpacesCount]) << 4) + Tokenizer.FromHex(tmpByteBuffer[(i << 1) + 1 + headerSpacesCount]));
                }
                return data;
            }

            /// <summary>
            /// Returns decoded hex or a copy of the raw bytes, depending on which kind of input
            /// arrived last.
            /// </summary>
            public byte[] GetData()
            {
                if (_hex)
                    return GetAsHexBinaryData();
                else
                    return this._byteBuffer.ToArray();
            }

            /// <summary>
            /// Empties the buffer but leaves _hex as it is; the next input sets it again.
            /// </summary>
            public void Clear()
            {
                this._byteBuffer.SetLength(0);
            }


            public override bool HandleKeyword(string keyword, int? parameter)
            {
                switch (keyword)
                {
                    // \bin reads exactly the parameter's count of raw bytes from the tokenizer,
                    // and a missing parameter reads none. Switching _hex off makes GetData return
                    // the buffer unchanged.
                    case "bin":
                        {
                            this._hex = false;
                            byte[] data = this.Reader._tokenizer.Read(parameter ?? 0);
                            this._byteBuffer.Write(data, 0, data.Length);
                            return true;
                        }
                    default:
                        return base.HandleKeyword(keyword, parameter);
                }
            }

            /// <summary>
            /// Every data run turns hex mode back on. The flag reflects only the latest input, and
            /// GetData decodes the whole buffer in that one mode.
            /// </summary>
            public override void HandleData(byte[] data, int length)
            {
                this._hex = true;
                this._byteBuffer.Write(data, 0, length);
            }

            public ByteCollector(RtfReader reader)
                : base(reader)
            {
                // Hex is the starting mode, so a destination that only ever receives data runs is
                // decoded as hex.
                this._hex = true;
                this._byteBuffer = new MemoryStream();
            }
        }
        #endregion

        #region TextCollector

        private class TextCollector : DestinationBase
        {
            private StringBuilder _textBuffer;

            public string GetText()
            {
                return this._textBuffer.ToString();
            }

            public void Clear()
            {
                this._textBuffer.Clear();
            }

            public override bool HandleKeyword(string keyword, int? parameter)
            {
                switch (keyword)
                {
                    case "u":
                        int para = parameter ?? 0;
                        if (para < 0)
                            para += 0x10000;
                        int uc = this.Reader.GS.CharacterState._uc ?? 1;
                        for (int i = uc; i > 0; i--)
                        {
                            // Skipping stops early at the first token that is not a character.
                            // That token is pushed back so it is still processed normally, and is
                            // not swallowed as a fallback character.
                            if (Reader._tokenizer.GetNextToken() != Token.Char)
                            {
                                Reader._tokenizer.PushBack();
                                break;
                            }
                        }

                        _textBuffer.Append((char)para);
                        return true;
                    default:
                        return base.HandleKeyword(keyword, parameter);
                }
            }

            /// <summary>
            /// Chooses the encoding on every call from the reader's current _ansicpg, so a code
            /// page change applies to the data runs that follow it.
            /// </summary>
            public override void HandleData(byte[] data, int length)
            {
                Encoding defaultEncode;
                EncodingInfo ecodingInfo;
                if (this.Reader._supportedCodePages.TryGetValue(this.Reader._ansicpg, out ecodingInfo))
                    defaultEncode = ecodingInfo.GetEncoding();
                else
                    defaultEncode = Encoding.GetEncoding(0);

                // The guard tests the array's length, but decoding uses only the first length
                // bytes, so a zero length appends nothing.
                if (data.Length > 0)
                    _textBuffer.Append(defaultEncode.GetChars(data, 0, length));
            }

            public TextCollector(RtfReader reader)
                : base(reader)
            {
                this._textBuffer = new StringBuilder();
            }
        }
        #endregion

        #region BlockCollector

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This is a parser")]
        private partial class BlockCollector : DestinationBase
        {
            /// <summary>
            /// Separate collectors for list text and paragraph-numbering text, held apart from the
            /// main block content.
            /// </summary>
            private BlockCollector _listtext;
            private BlockCollector _pntext;

            /// <summary>
            /// Protected, unlike the other collections, so derived collectors can read and fill the
            /// current inline run.
            /// </summary>
            protected List<Inline> _inlines;
            private List<Block> _blocks;
            /// <summary>
            /// Stacks of lists and lookup tables, one entry per level; pushes and pops must pair up
            /// so each level finds its own collections.
            /// </summary>
            private Stack<List<Block>> _levels;
            private Stack<Dictionary<int, PrivovanSoft.Document.Tables.TableCell>> _cellMerging;
            private Stack<HashSet<int>> _tableGrid;
            private Stack<List<PrivovanSoft.Document.Tables.TableCell>> _rowCells;

            #region Keyword handlers

            #region Page setup

            /// <summary>
            /// Document-level page size writes both the reader's page setup and the current
            /// group's, so sections read afterwards start from it. Twips are twentieths of a point:
            /// \paperw12240 gives 612 points. A missing parameter gives 0.
            /// </summary>
            private static void kw_paperw(BlockCollector bc, int? p) // Page width in twips
            {
                bc.Reader._pageSetup.PageWidth = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
                bc.Reader.GS.PageSetup.PageWidth = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_paperh(BlockCollector bc, int? p) // Page height in twips
            {
                bc.Reader._pageSetup.PageHeight = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
                bc.Reader.GS.PageSetup.PageHeight = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            /// <summary>
            /// Like kw_paperw, each document margin keyword writes both the reader's page setup and
            /// the current group's.
            /// </summary>
            private static void kw_margl(BlockCollector bc, int? p) // Left margin in twips
            {
                bc.Reader._pageSetup.PageMargins.Left = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
                bc.Reader.GS.PageSetup.PageMargins.Left = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_margr(BlockCollector bc, int? p) // Right margin in twips
            {
                bc.Reader._pageSetup.PageMargins.Right = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
                bc.Reader.GS.PageSetup.PageMargins.Right = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_margt(BlockCollector bc, int? p) // Top margin in twips
            {
                bc.Reader._pageSetup.PageMargins.Top = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
                bc.Reader.GS.PageSetup.PageMargins.Top = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_margb(BlockCollector bc, int? p) // Bottom margin in twips
            {
                bc.Reader._pageSetup.PageMargins.Bottom = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
                bc.Reader.GS.PageSetup.PageMargins.Bottom = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_gutter(BlockCollector bc, int? p) // Document level gutter
            {
                bc.Reader._pageSetup.PageMargins.Gutter = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
                bc.Reader.GS.PageSetup.PageMargins.Gutter = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            /// <summary>
            /// The parameter is ignored; the keyword's presence alone sets landscape in both page
            /// setups.
            /// </summary>
            private static void kw_landscape(BlockCollector bc, int? p) // Set orientation as landscape
            {
                bc.Reader._pageSetup.SetOrientation(PrivovanSoft.Document.Orientation.Landscape);
                bc.Reader.GS.PageSetup.SetOrientation(PrivovanSoft.Document.Orientation.Landscape);
            }

            /// <summary>
            /// Section-level variants write only the current group's page setup; the reader's
            /// document-wide page setup keeps the document keyword's value.
            /// </summary>
            private static void kw_pgwsxn(BlockCollector bc, int? p) // Section - Page width in twips
            {
                bc.Reader.GS.PageSetup.PageWidth = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_pghsxn(BlockCollector bc, int? p) // Section - Page height in twips
            {
                bc.Reader.GS.PageSetup.PageHeight = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_marglsxn(BlockCollector bc, int? p) // Section - Left margin in twips
            {
                bc.Reader.GS.PageSetup.PageMargins.Left = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_margrsxn(BlockCollector bc, int? p) // Section - Right margin in twips
            {
                bc.Reader.GS.PageSetup.PageMargins.Right = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_margtsxn(BlockCollector bc, int? p) // Section - Top margin in twips
            {
                bc.Reader.GS.PageSetup.PageMargins.Top = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_margbsxn(BlockCollector bc, int? p) // Section - Bottom margin in twips
            {
                bc.Reader.GS.PageSetup.PageMargins.Bottom = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_guttersxn(BlockCollector bc, int? p) // Section - Gutter in twips
            {
                bc.Reader.GS.PageSetup.PageMargins.Gutter = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_lndscpsxn(BlockCollector bc, int? p) // Section - Landscape orientation
            {
                bc.Reader.GS.PageSetup.SetOrientation(Orientation.Landscape);
            }

            /// <summary>
            /// Marks the section as having a distinct first page; there is no keyword here that
            /// clears the flag.
            /// </summary>
            private static void kw_titlepg(BlockCollector bc, int? p) // Title page section
            {
                bc.Reader.GS.PageSetup.TitlePage = true;
            }

            /// <summary>
            /// Header and footer distances are section-level only and go to the current group's
            /// page setup.
            /// </summary>
            private static void kw_headery(BlockCollector bc, int? p) // Top of header
            {
                bc.Reader.GS.PageSetup.PageMargins.Header = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_footery(BlockCollector bc, int? p) // Bottom of footer
            {
                bc.Reader.GS.PageSetup.PageMargins.Footer = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            /// <summary>
            /// The five section break keywords each overwrite SectionStart, so the last one read
            /// wins.
            /// </summary>
            private static void kw_sbknone(BlockCollector bc, int? p) // No break.
            {
                bc.Reader.GS.PageSetup.SectionStart = SectionStart.Continuous;
            }

            private static void kw_sbkcol(BlockCollector bc, int? p) // Column break.
            {
                bc.Reader.GS.PageSetup.SectionStart = SectionStart.NewColumn;
            }

            private static void kw_sbkpage(BlockCollector bc, int? p) // Page break.
            {
                bc.Reader.GS.PageSetup.SectionStart = SectionStart.NewPage;
            }

            private static void kw_sbkeven(BlockCollector bc, int? p) // Even page break.
            {
                bc.Reader.GS.PageSetup.SectionStart = SectionStart.EvenPage;
            }

            private static void kw_sbkodd(BlockCollector bc, int? p) // Odd page break.
            {
                bc.Reader.GS.PageSetup.SectionStart = SectionStart.OddPage;
            }

            /// <summary>
            /// Replaces the whole collection with p columns, or 0 when the parameter is missing.
            /// Any \colsx, \colsr or \colw values set before this keyword are lost with the old
            /// collection, so \cols must come first.
            /// </summary>
            private static void kw_cols(BlockCollector bc, int? p) // Number of columns
            {
                bc.Reader.GS.PageSetup.TextColumns = new TextColumnCollection(p ?? 0);
            }

            /// <summary>
            /// Changes the collection that exists now; a later \cols discards this value.
            /// </summary>
            private static void kw_colsx(BlockCollector bc, int? p) // Space between columns in twips
            {
                bc.Reader.GS.PageSetup.TextColumns.SpaceBetween = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_linebetcol(BlockCollector bc, int? p) // Draw line between columns
            {
                bc.Reader.GS.PageSetup.TextColumns.LineBetween = true;
            }

            /// <summary>
            /// Stored as a 1-based column number for \colsr and \colw to use; a missing parameter
            /// gives 0, which makes those keywords do nothing.
            /// </summary>
            private static void kw_colno(BlockCollector bc, int? p) // Current column number
            {
                bc.Reader.GS.Section._colno = p ?? 0;
            }

            /// <summary>
            /// Applies only when the current column number lies between 1 and Count. For example,
            /// with 3 columns, \colno2 \colsr720 sets column index 1's SpaceAfter to 36 points,
            /// while \colno4 is ignored. Setting any one column also turns off EvenlySpaced.
            /// </summary>
            private static void kw_colsr(BlockCollector bc, int? p) // Space to the right of the current column in twips
            {
                RtfReader.GroupState gs = ((RtfReader)bc.Reader).GS;
                if (gs.Section._colno > 0 && gs.Section._colno <= gs.PageSetup.TextColumns.Count)
                {
                    gs.PageSetup.TextColumns[gs.Section._colno - 1].SpaceAfter = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
                    gs.PageSetup.TextColumns.EvenlySpaced = false;
                }
            }

            /// <summary>
            /// Same range check and 1-based indexing as kw_colsr. With 2 columns, \colno1 \colw4320
            /// makes column index 0 216 points wide and marks the columns as not evenly spaced.
            /// </summary>
            private static void kw_colw(BlockCollector bc, int? p) // Column width
            {
                RtfReader.GroupState gs = ((RtfReader)bc.Reader).GS;
                if (gs.Section._colno > 0 && gs.Section._colno <= gs.PageSetup.TextColumns.Count)
                {
                    gs.PageSetup.TextColumns[gs.Section._colno - 1].Width = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
                    gs.PageSetup.TextColumns.EvenlySpaced = false;
                }
            }

            /// <summary>
            /// Counts are not lengths, so this value and the starting line number are stored
            /// without twip conversion; a missing parameter gives 0.
            /// </summary>
            private static void kw_linemod(BlockCollector bc, int? p) // Line numbering increment
            {
                bc.Reader.GS.PageSetup.LineNumberIncrement = p ?? 0;
            }

            private static void kw_linex(BlockCollector bc, int? p) // Line Numbering Space from Main Text
            {
                bc.Reader.GS.PageSetup.LineNumberDistanceFromText = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_linestarts(BlockCollector bc, int? p) // Starting Line Number
            {
                bc.Reader.GS.PageSetup.LineStartingNumber = p ?? 0;
            }

            /// <summary>
            /// The three restart keywords each overwrite LineNumberRestartSetting, so the last one
            /// read decides.
            /// </summary>
            private static void kw_linerestart(BlockCollector bc, int? p) // New Section Restart Line Numbering
            {
                bc.Reader.GS.PageSetup.LineNumberRestartSetting = LineNumberRestartSetting.NewSection;
            }

            private static void kw_lineppage(BlockCollector bc, int? p) // New Page Restart Line Numbering
            {
                bc.Reader.GS.PageSetup.LineNumberRestartSetting = LineNumberRestartSetting.NewPage;
            }

            private static void kw_linecont(BlockCollector bc, int? p) // Continuous line numbering
            {
                bc.Reader.GS.PageSetup.LineNumberRestartSetting = LineNumberRestartSetting.Continuous;
            }

            /// <summary>
            /// A missing parameter starts numbering at 1, not 0.
            /// </summary>
            private static void kw_pgnstarts(BlockCollector bc, int? p) // Start page numbering with this value
            {
                bc.Reader.GS.PageSetup.PageStartingNumber = p ?? 1;
            }

            /// <summary>
            /// Sets 1 only when no starting number is stored, so an earlier \pgnstarts value
            /// survives. After \pgncont has cleared it, this sets 1.
            /// </summary>
            private static void kw_pgnrestart(BlockCollector bc, int? p) // Restart page numbering
            {
                if (bc.Reader.GS.PageSetup.PageStartingNumber == null)
                    bc.Reader.GS.PageSetup.PageStartingNumber = 1;
            }

            /// <summary>
            /// A null starting number is how continuous page numbering is stored; kw_pgnrestart
            /// then treats null as "not yet set".
            /// </summary>
            private static void kw_pgncont(BlockCollector bc, int? p) // Continuous page numbering
            {
                bc.Reader.GS.PageSetup.PageStartingNumber = null;
            }

            /// <summary>
            /// The five page number formats overwrite one another, so the last keyword read wins.
            /// </summary>
            private static void kw_pgndec(BlockCollector bc, int? p) // Page Number Format as Decimal
            {
                bc.Reader.GS.PageSetup.PageNumberStyle = PrivovanSoft.Document.NumberStyle.Decimal;
            }

            private static void kw_pgnucrm(BlockCollector bc, int? p) // Page Number Format as Upper Case Roman
            {
                bc.Reader.GS.PageSetup.PageNumberStyle = PrivovanSoft.Document.NumberStyle.UpperRoman;
            }

            private static void kw_pgnlcrm(BlockCollector bc, int? p) // Page Number Format as Lower Case Roman
            {
                bc.Reader.GS.PageSetup.PageNumberStyle = PrivovanSoft.Document.NumberStyle.LowerRoman;
            }

            private static void kw_pgnucltr(BlockCollector bc, int? p) // Page Number Format as Upper Case Letter
            {
                bc.Reader.GS.PageSetup.PageNumberStyle = PrivovanSoft.Document.NumberStyle.UpperLetter;
            }

            private static void kw_pgnlcltr(BlockCollector bc, int? p) // Page Number Format as Lower Case Letter
            {
                bc.Reader.GS.PageSetup.PageNumberStyle = PrivovanSoft.Document.NumberStyle.LowerLetter;
            }

            #endregion

            #region Footnotes and endnotes

            /// <summary>
            /// Document-level note keywords write document.Settings directly, not the cloned copies
            /// in the group state.
            /// </summary>
            private static void kw_ftntj(BlockCollector bc, int? p) // Display Footnotes Beneath Text
            {
                bc.Reader._document.Settings.Footnote.NoteLocation = NoteLocation.BelowText;
            }

            private static void kw_ftnbj(BlockCollector bc, int? p) // Display Footnotes At Bottom of Page
            {
                bc.Reader._document.Settings.Footnote.NoteLocation = NoteLocation.BottomOfPage;
            }

            private static void kw_aendnotes(BlockCollector bc, int? p) // Display Endnotes At End of Section
            {
                bc.Reader._document.Settings.Endnote.NoteLocation = NoteLocation.EndOfSection;
            }

            private static void kw_aenddoc(BlockCollector bc, int? p) // Display Endnotes At End of Document
            {
                bc.Reader._document.Settings.Endnote.NoteLocation = NoteLocation.EndOfDocument;
            }

            /// <summary>
            /// A missing parameter starts footnote numbering at 1; kw_aftnstart does the same for
            /// endnotes.
            /// </summary>
            private static void kw_ftnstart(BlockCollector bc, int? p) // Footnote Numbering Starting Number
            {
                bc.Reader._document.Settings.Footnote.StartAt = p ?? 1;
            }

            private static void kw_aftnstart(BlockCollector bc, int? p) // Endnote Numbering Starting Number
            {
                bc.Reader._document.Settings.Endnote.StartAt = p ?? 1;
            }

            private static void kw_ftnrstpg(BlockCollector bc, int? p) // Restart numbering on each page
            {
                bc.Reader._document.Settings.Footnote.NoteNumbering = NoteNumbering.RestartEachPage;
            }

            private static void kw_ftnrestart(BlockCollector bc, int? p) // Restart numbering on each section
            {
                bc.Reader._document.Settings.Footnote.NoteNumbering = NoteNumbering.RestartEachSection;
            }

            private static void kw_ftnrstcont(BlockCollector bc, int? p) // Footnote Continuous Numbering
            {
                bc.Reader._document.Settings.Footnote.NoteNumbering = NoteNumbering.Continuous;
            }

            private static void kw_aftnrestart(BlockCollector bc, int? p) // Restart numbering on each section
            {
                bc.Reader._document.Settings.Endnote.NoteNumbering = NoteNumbering.RestartEachSection;
            }

            private static void kw_aftnrstcont(BlockCollector bc, int? p) // Endnote Continuous Numbering
            {
                bc.Reader._document.Settings.Endnote.NoteNumbering = NoteNumbering.Continuous;
            }

            /// <summary>
            /// Arabic numbering is stored as NumberStyle.Decimal.
            /// </summary>
            private static void kw_ftnnar(BlockCollector bc, int? p) // Footnote Number Format: Arabic
            {
                bc.Reader._document.Settings.Footnote.NumberStyle = NumberStyle.Decimal;
            }

            private static void kw_ftnnalc(BlockCollector bc, int? p) // Footnote Number Format: Lower Case Alphabet
            {
                bc.Reader._document.Settings.Footnote.NumberStyle = NumberStyle.LowerLetter;
            }

            private static void kw_ftnnauc(BlockCollector bc, int? p) // Footnote Number Format: Upper Case Alphabet
            {
                bc.Reader._document.Settings.Footnote.NumberStyle = NumberStyle.UpperLetter;
            }

            private static void kw_ftnnrlc(BlockCollector bc, int? p) // Footnote Number Format: Lower Case Roman
            {
                bc.Reader._document.Settings.Footnote.NumberStyle = NumberStyle.LowerRoman;
            }

            private static void kw_ftnnruc(BlockCollector bc, int? p) // Footnote Number Format: Upper Case Roman
            {
                bc.Reader._document.Settings.Footnote.NumberStyle = NumberStyle.UpperRoman;
            }

            private static void kw_ftnnchi(BlockCollector bc, int? p) // Footnote Number Format: Chicago (1, 2, 3, ..., 10)
            {
                bc.Reader._document.Settings.Footnote.NumberStyle = NumberStyle.Chicago;
            }

            private static void kw_aftnnar(BlockCollector bc, int? p) // Endnote Number Format: Arabic
            {
                bc.Reader._document.Settings.Endnote.NumberStyle = NumberStyle.Decimal;
            }

            private static void kw_aftnnalc(BlockCollector bc, int? p) // Endnote Number Format: Lower Case Alphabet
            {
                bc.Reader._document.Settings.Endnote.NumberStyle = NumberStyle.LowerLetter;
            }

            private static void kw_aftnnauc(BlockCollector bc, int? p) // Endnote Number Format: Upper Case Alphabet
            {
                bc.Reader._document.Settings.Endnote.NumberStyle = NumberStyle.UpperLetter;
            }

            private static void kw_aftnnrlc(BlockCollector bc, int? p) // Endnote Number Format: Lower Case Roman
            {
                bc.Reader._document.Settings.Endnote.NumberStyle = NumberStyle.LowerRoman;
            }

            private static void kw_aftnnruc(BlockCollector bc, int? p) // Endnote Number Format: Upper Case Roman
            {
                bc.Reader._document.Settings.Endnote.NumberStyle = NumberStyle.UpperRoman;
            }

            private static void kw_aftnnchi(BlockCollector bc, int? p) // Endnote Number Format: Chicago (1, 2, 3, ..., 10)
            {
                bc.Reader._document.Settings.Endnote.NumberStyle = NumberStyle.Chicago;
            }

            /// <summary>
            /// Section-level note keywords write the current group's cloned settings, so they never
            /// change document.Settings.
            /// </summary>
            private static void kw_sftntj(BlockCollector bc, int? p) // Display Footnotes Beneath Text
            {
                bc.Reader.GS.FootnoteSettings.NoteLocation = NoteLocation.BelowText;
            }

            private static void kw_sftnbj(BlockCollector bc, int? p) // Display Footnotes At Bottom of Page
            {
                bc.Reader.GS.FootnoteSettings.NoteLocation = NoteLocation.BottomOfPage;
            }

            private static void kw_sftnstart(BlockCollector bc, int? p) // Footnote Numbering Starting Number
            {
                // As with the document-level version, a missing parameter gives a starting number
                // of 1.
                bc.Reader.GS.FootnoteSettings.StartAt = p ?? 1;
            }

            private static void kw_saftnstart(BlockCollector bc, int? p) // Endnote Numbering Starting Number
            {
                bc.Reader.GS.EndnoteSettings.StartAt = p ?? 1;
            }

            private static void kw_sftnrstpg(BlockCollector bc, int? p) // Restart numbering on each page
            {
                bc.Reader.GS.FootnoteSettings.NoteNumbering = NoteNumbering.RestartEachPage;
            }

            private static void kw_sftnrestart(BlockCollector bc, int? p) // Restart numbering on each section
            {
                bc.Reader.GS.FootnoteSettings.NoteNumbering = NoteNumbering.RestartEachSection;
            }

            private static void kw_sftnrstcont(BlockCollector bc, int? p) // Footnote Continuous Numbering
            {
                bc.Reader.GS.FootnoteSettings.NoteNumbering = NoteNumbering.Continuous;
            }

            private static void kw_saftnrestart(BlockCollector bc, int? p) // Restart numbering on each section
            {
                bc.Reader.GS.EndnoteSettings.NoteNumbering = NoteNumbering.RestartEachSection;
            }

            private static void kw_saftnrstcont(BlockCollector bc, int? p) // Endnote Continuous Numbering
            {
                bc.Reader.GS.EndnoteSettings.NoteNumbering = NoteNumbering.Continuous;
            }

            private static void kw_sftnnar(BlockCollector bc, int? p) // Footnote Number Format: Arabic
            {
                bc.Reader.GS.FootnoteSettings.NumberStyle = NumberStyle.Decimal;
            }

            private static void kw_sftnnalc(BlockCollector bc, int? p) // Footnote Number Format: Lower Case Alphabet
            {
                bc.Reader.GS.FootnoteSettings.NumberStyle = NumberStyle.LowerLetter;
            }

            private static void kw_sftnnauc(BlockCollector bc, int? p) // Footnote Number Format: Upper Case Alphabet
            {
                bc.Reader.GS.FootnoteSettings.NumberStyle = NumberStyle.UpperLetter;
            }

            private static void kw_sftnnrlc(BlockCollector bc, int? p) // Footnote Number Format: Lower Case Roman
            {
                bc.Reader.GS.FootnoteSettings.NumberStyle = NumberStyle.LowerRoman;
            }

            private static void kw_sftnnruc(BlockCollector bc, int? p) // Footnote Number Format: Upper Case Roman
            {
                bc.Reader.GS.FootnoteSettings.NumberStyle = NumberStyle.UpperRoman;
            }

            private static void kw_sftnnchi(BlockCollector bc, int? p) // Footnote Number Format: Chicago (1, 2, 3, ..., 10)
            {
                bc.Reader.GS.FootnoteSettings.NumberStyle = NumberStyle.Chicago;
            }

            private static void kw_saftnnar(BlockCollector bc, int? p) // Endnote Number Format: Arabic
            {
                bc.Reader.GS.EndnoteSettings.NumberStyle = NumberStyle.Decimal;
            }
            #endregion
            #endregion

            /// <summary>
            /// Static, so one keyword-handler table keyed by keyword string is shared by every
            /// BlockCollector instance.
            /// </summary>
            private static Dictionary<string, KeywordHandler> _kh;
            /// <summary>
            /// Also static and shared, keyed by destination Type.
            /// </summary>
            private static Dictionary<Type, DestinationHandler> _dh;
        }

        #endregion
    }
}
