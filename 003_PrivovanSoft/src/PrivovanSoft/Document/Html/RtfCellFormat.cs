/*
 * Holds the formatting of one table cell while RTF is read and written back. The reader passes
 * each cell keyword and its numeric value to Dispatch, which records merge flags, alignment, text
 * flow, colors, shading, padding and borders. Border detail keywords go to whichever border the
 * last border keyword selected. Render later writes the same settings back as keywords and
 * finishes with the cell's right boundary. The cell depends on its row format: Width reads and
 * shifts other cells' boundaries through the row's cell list, and the padding getters fall back to
 * the row's padding when the cell sets none of its own.
 */
using System;
using System.Text;


namespace PrivovanSoft.Document.Html
{
    internal class RtfCellFormat
    {
        private const int TwipUnits = 3;

        /// <summary>
        /// Right boundary of the cell measured from the start of the row, not the cell's width;
        /// Width gets the width by subtracting the previous cell's boundary.
        /// </summary>
        internal int _cellx;
        /// <summary>
        /// Taken from the document color table by index in Dispatch; null means Render writes no
        /// background color.
        /// </summary>
        private RtfColor _clcbpat;
        private RtfColor _clcfpat;
        /// <summary>
        /// Set only by the matching keywords in Dispatch and written back by Render; CopyFrom
        /// leaves these and the two vertical flags untouched.
        /// </summary>
        internal bool _clmgf;
        internal bool _clmrg;
        internal bool _clvmgf;			// Vertical merge first cell
        internal bool _clvmrg;			// Vertical merge cell
        #region Cell alignment
        private CellAlign _align;		// Top, Center, Bottom
        private RtfTextFlow _textflow;		// Horizontal/Vertical flow
        #endregion
        #region Cell padding
        /// <summary>
        /// Cell-specific padding values; each one takes effect in its getter only when the matching
        /// flag on the next line equals 3, which the setters assign and Dispatch may also read from
        /// input.
        /// </summary>
        private int _clpadl, _clpadt, _clpadb, _clpadr;
        private int _clpadfl, _clpadft, _clpadfb, _clpadfr;
        #endregion
        /// <summary>
        /// A negative value means no shading: the constructor starts it at -1, and Render writes
        /// shading only when it is zero or more.
        /// </summary>
        private int _shading;
        /// <summary>
        /// Owning row, which supplies the cell list used by Width and the fallback padding values.
        /// </summary>
        private RtfRowFormat _rowformat;
        /// <summary>
        /// Target for the border-property keywords in Dispatch; it stays null until a border
        /// keyword selects one of the six borders and is cleared by the boundary keyword.
        /// </summary>
        private RtfBorder currentBorder;
        #region Borders
        private RtfBorder _cldglu;		// Diagonal line from left/top to right/bottom
        private RtfBorder _cldgll;		// Diagonal line from left/bottom to right/top
        private RtfBorder _clbrdrt;		// Cell border top
        private RtfBorder _clbrdrl;		// Cell border left
        private RtfBorder _clbrdrb;		// Cell border bottom
        private RtfBorder _clbrdrr;		// Cell border right
        #endregion
        #region ----- Public properties -----

        /// <summary>
        /// Width is derived, not stored. Example: boundaries 1000 and 2500 give the second cell a
        /// width of 1500, and the first cell's width is its boundary, 1000.
        /// </summary>
        public int Width
        {
            get
            {
                // IndexOf returns -1 for a cell that is not in the row's list, which makes pos -2
                // here, so such a cell reports its boundary as its width.
                int pos = _rowformat.cells.IndexOf(this) - 1;
                if (pos > -1)
                    return _cellx - _rowformat.cells[pos]._cellx;
                else
                    return _cellx;
            }
            set
            {
                // A negative width is ignored and changes nothing.
                if (value < 0)
                    return;

                int dif = value - Width;
                // The cell is expected to be in the row's list; if IndexOf returns -1, the loop
                // below starts at index 0 and shifts every cell in the row.
                int pos = _rowformat.cells.IndexOf(this);

                // Moving every later boundary by the same difference keeps those cells' widths
                // unchanged. Example: boundaries 1000, 2500 and 4500; setting the second width to
                // 2000 gives dif 500 and boundaries 1000, 3000 and 5000.
                if (pos < _rowformat.cells.Count - 1)
                {
                    for (int i = pos + 1; i < _rowformat.cells.Count; i++)
                        _rowformat.cells[i]._cellx += dif;
                }

                this._cellx += dif;
            }
        }
        public RtfColor BackColor
        {
            get { return _clcbpat; }
            set { _clcbpat = value; }
        }
        public RtfColor LineBackgroundColor
        {
            get { return _clcfpat; }
            set { _clcfpat = value; }
        }
        public int Shading
        {
            get { return _shading; }
            set { _shading = value; }
        }
        public CellAlign Align
        {
            get { return _align; }
            set { _align = value; }
        }
        public RtfTextFlow TextFlow
        {
            get { return _textflow; }
            set { _textflow = value; }
        }
        public RtfBorder DiagonalLineLR
        {
            get { return _cldglu; }
            // The border setters ignore null, so every border field stays non-null from
            // construction on, and Render depends on that when it reads Kind.
            set { if (value != null) _cldglu = value; }
        }
        public RtfBorder DiagonalLineRL
        {
            get { return _cldgll; }
            set { if (value != null) _cldgll = value; }
        }
        public RtfBorder BorderTop
        {
            get { return _clbrdrt; }
            set { if (value != null) _clbrdrt = value; }
        }
        public RtfBorder BorderBottom
        {
            get { return _clbrdrb; }
            set { if (value != null) _clbrdrb = value; }
        }
        public RtfBorder BorderLeft
        {
            get { return _clbrdrl; }
            set { if (value != null) _clbrdrl = value; }
        }
        public RtfBorder BorderRight
        {
            get { return _clbrdrr; }
            set { if (value != null) _clbrdrr = value; }
        }
        public int PaddingLeft
        {
            get
            {
                // Padding is resolved in order: the cell's own value when its flag is 3, then the
                // row's value when the row flag is 3, otherwise the row's gap value.
                if (_clpadfl == 3)
                    return _clpadl;
                if (_rowformat._trpaddfl == 3)
                    return _rowformat._trpaddl;
                else
                    return _rowformat._trgaph;
            }
            set
            {
                // Setting a value also sets the flag to 3, so the getter uses this value instead
                // of the row fallback.
                _clpadl = value;
                _clpadfl = 3;
            }
        }
        public int PaddingRight
        {
            get
            {
                if (_clpadfr == 3)
                    return _clpadr;
                if (_rowformat._trpaddfr == 3)
                    return _rowformat._trpaddr;
                else
                    return _rowformat._trgaph;
            }
            set
            {
                _clpadr = value;
                _clpadfr = 3;
            }
        }
        public int PaddingTop
        {
            get
            {
                if (_clpadft == 3)
                    return _clpadt;
                // Unlike left and right, top padding falls back to 0 rather than to the row gap
                // when neither the cell nor the row sets it; bottom works the same way.
                if (_rowformat._trpaddft == 3)
                    return _rowformat._trpaddt;
                else
                    return 0;
            }
            set
            {
                _clpadt = value;
                _clpadft = 3;
            }
        }
        public int PaddingBottom
        {
            get
            {
                if (_clpadfb == 3)
                    return _clpadb;
                if (_rowformat._trpaddfb == 3)
                    return _rowformat._trpaddb;
                else
                    return 0;
            }
            set
            {
                _clpadb = value;
                _clpadfb = 3;
            }
        }
        #endregion
        #region ----- Internal methods/functions -----
        /// <summary>
        /// Copies every cell setting except the owning row and the current border selection.
        /// Borders are class references, so both formats then share the same RtfBorder objects, and
        /// a change made through one shows in the other.
        /// </summary>
        internal void CopyFromInt(RtfCellFormat format)
        {
            _cellx = format._cellx;
            _clmgf = format._clmgf;
            _clmrg = format._clmrg;
            _clvmgf = format._clvmgf;
            _clvmrg = format._clvmrg;
            BackColor = format.BackColor;
            LineBackgroundColor = format.LineBackgroundColor;
            Shading = format.Shading;
            _align = format._align;
            _textflow = format._textflow;
            _cldglu = format._cldglu;
            _cldgll = format._cldgll;
            _clbrdrt = format._clbrdrt;
            _clbrdrl = format._clbrdrl;
            _clbrdrb = format._clbrdrb;
            _clbrdrr = format._clbrdrr;
            _clpadl = format._clpadl;
            _clpadt = format._clpadt;
            _clpadb = format._clpadb;
            _clpadr = format._clpadr;
            _clpadfl = format._clpadfl;
            _clpadft = format._clpadft;
            _clpadfb = format._clpadfb;
            _clpadfr = format._clpadfr;
        }
        /// <summary>
        /// Copies appearance only: the boundary and all four merge flags are saved, overwritten by
        /// CopyFromInt and then restored, so this cell keeps its position and merge state within
        /// its own row.
        /// </summary>
        public void CopyFrom(RtfCellFormat format)
        {
            int _temp_cellx = _cellx;
            bool _temp_clmgf = _clmgf;
            bool _temp_clmrg = _clmrg;
            bool _temp_clvmgf = _clvmgf;
            bool _temp_clvmrg = _clvmrg;

            CopyFromInt(format);

            _cellx = _temp_cellx;
            _clmgf = _temp_clmgf;
            _clmrg = _temp_clmrg;
            _clvmgf = _temp_clvmgf;
            _clvmrg = _temp_clvmrg;
        }

        /// <summary>
        /// Starts with top alignment and left-to-right, top-to-bottom text flow, the two values
        /// Render omits. It also starts with no colors, shading -1, empty border objects and
        /// padding flags of 0, so padding falls back to the row.
        /// </summary>
        internal RtfCellFormat(RtfRowFormat rowformat)
        {
            _rowformat = rowformat;
            _cellx = 0;
            _clmgf = false;
            _clmrg = false;
            _clvmgf = false;
            _clvmrg = false;
            _align = CellAlign.Top;
            _textflow = RtfTextFlow.HorLRTB;
            _cldglu = new RtfBorder();
            _cldgll = new RtfBorder();
            _clbrdrt = new RtfBorder();
            _clbrdrl = new RtfBorder();
            _clbrdrb = new RtfBorder();
            _clbrdrr = new RtfBorder();
            _clpadl = _clpadt = _clpadb = _clpadr = 0;
            _clpadfl = _clpadft = _clpadfb = _clpadfr = 0;
            BackColor = null;
            LineBackgroundColor = null;
            Shading = -1;
            currentBorder = null;
        }
        /// <summary>
        /// Applies one parsed keyword and its numeric value. Order matters for borders: a border
        /// keyword selects a border, and the border-property keywords after it are forwarded to
        /// that border until another border keyword or the boundary keyword arrives.
        /// </summary>
        internal void Dispatch(RtfState state, RtfKeyword keyword, int value)
        {
            if (keyword == RtfKeyword.kw_cellx)
            {
                // The boundary keyword ends this cell's definition, so the border selection is
                // cleared.
                _cellx = value;
                currentBorder = null;
                return;
            }
            if (keyword == RtfKeyword.kw_clcbpat || keyword == RtfKeyword.kw_clcbpatraw)
            {
                // The value is an index into the document color table.
                BackColor = state.Document.Colors[value];
                return;
            }
            if (keyword == RtfKeyword.kw_clshdng || keyword == RtfKeyword.kw_clshdngraw)
            {
                Shading = value;
            }

            if (keyword == RtfKeyword.kw_clcfpat || keyword == RtfKeyword.kw_clcfpatraw)
                LineBackgroundColor = state.Document.Colors[value];
            // The chain below covers merge, alignment, text flow, padding and border keywords;
            // alignment and text flow take the keyword's own default value cast to the enum, not
            // the numeric argument.
            if (keyword == RtfKeyword.kw_clmgf)
                _clmgf = true;
            else if (keyword == RtfKeyword.kw_clmrg)
                _clmrg = true;
            else if (keyword == RtfKeyword.kw_clvmgf)
                _clvmgf = true;
            else if (keyword == RtfKeyword.kw_clvmrg)
                _clvmrg = true;
                #region Cell alignment
            else if (keyword == RtfKeyword.kw_clvertalt || keyword == RtfKeyword.kw_clvertalc
                || keyword == RtfKeyword.kw_clvertalb)
                _align = (CellAlign)keyword.DefaultValue;
            else if (keyword == RtfKeyword.kw_cltxlrtb || keyword == RtfKeyword.kw_cltxtbrl
                || keyword == RtfKeyword.kw_cltxbtlr || keyword == RtfKeyword.kw_cltxlrtbv
                || keyword == RtfKeyword.kw_cltxtbrlv)
                _textflow = (RtfTextFlow)keyword.DefaultValue;
                #endregion
                #region Cell padding
            else if (keyword == RtfKeyword.kw_clpadl)
                _clpadl = value;
            else if (keyword == RtfKeyword.kw_clpadt)
                _clpadt = value;
            else if (keyword == RtfKeyword.kw_clpadb)
                _clpadb = value;
            else if (keyword == RtfKeyword.kw_clpadr)
                _clpadr = value;
            else if (keyword == RtfKeyword.kw_clpadfl)
                _clpadfl = value;
            else if (keyword == RtfKeyword.kw_clpadft)
                _clpadft = value;
            else if (keyword == RtfKeyword.kw_clpadfb)
                _clpadfb = value;
            else if (keyword == RtfKeyword.kw_clpadfr)
                _clpadfr = value;
                #endregion
                #region Borders
            else if (keyword.Group == RtfKeywordGroup.BorderProperty)
            {
                // Border properties that arrive before any border keyword, or after the boundary
                // keyword, have no target and are dropped.
                if (currentBorder != null)
                    currentBorder.Dispatch(state, keyword, value);
            }
            else if (keyword == RtfKeyword.kw_cldglu)
                currentBorder = _cldglu;
            else if (keyword == RtfKeyword.kw_cldgll)
                currentBorder = _cldgll;
            else if (keyword == RtfKeyword.kw_clbrdrt)
                currentBorder = _clbrdrt;
            else if (keyword == RtfKeyword.kw_clbrdrl)
                currentBorder = _clbrdrl;
            else if (keyword == RtfKeyword.kw_clbrdrb)
                currentBorder = _clbrdrb;
            else if (keyword == RtfKeyword.kw_clbrdrr)
                currentBorder = _clbrdrr;
            #endregion
        }
        /// <summary>
        /// Writes the settings in a fixed order and ends with the boundary keyword, since in RTF a
        /// cell's properties come before its cellx. Default values are skipped: top alignment, the
        /// default text flow, null colors, negative shading and borders whose Kind is None.
        /// </summary>
        internal void Render(RtfState state, StringBuilder sb)
        {
            #region Merge cell
            RtfKeyword.kw_clmgf.Render(sb, _clmgf);
            RtfKeyword.kw_clmrg.Render(sb, _clmrg);
            RtfKeyword.kw_clvmgf.Render(sb, _clvmgf);
            RtfKeyword.kw_clvmrg.Render(sb, _clvmrg);
            #endregion
            #region Cell vertical alignment
            switch (_align)
            {
                case CellAlign.Center:
                    RtfKeyword.kw_clvertalc.Render(sb);
                    break;
                case CellAlign.Bottom:
                    RtfKeyword.kw_clvertalb.Render(sb);
                    break;
            }
            #endregion
            #region TextFlow properties
            switch (_textflow)
            {
                case RtfTextFlow.HorRLTB:
                    RtfKeyword.kw_cltxtbrl.Render(sb);
                    break;
                case RtfTextFlow.HorLRBT:
                    RtfKeyword.kw_cltxbtlr.Render(sb);
                    break;
                case RtfTextFlow.VerLRTB:
                    RtfKeyword.kw_cltxlrtbv.Render(sb);
                    break;
                case RtfTextFlow.VerTBRL:
                    RtfKeyword.kw_cltxtbrlv.Render(sb);
                    break;
            }
            #endregion
            #region Back/LineBackground colors
            if (BackColor != null)
                RtfKeyword.kw_clcbpat.Render(sb, BackColor.Number, true);
            if (LineBackgroundColor != null)
                RtfKeyword.kw_clcfpat.Render(sb, LineBackgroundColor.Number, true);

            if (Shading >= 0)
            {
                RtfKeyword.kw_clshdng.Render(sb, Shading);
            }
            #endregion
            #region Padding
            // Padding flags and values are passed to the keyword renderer whether or not the cell
            // set them.
            RtfKeyword.kw_clpadfl.Render(sb, _clpadfl);
            RtfKeyword.kw_clpadfr.Render(sb, _clpadfr);
            RtfKeyword.kw_clpadft.Render(sb, _clpadft);
            RtfKeyword.kw_clpadfb.Render(sb, _clpadfb);
            RtfKeyword.kw_clpadl.Render(sb, _clpadl);
            RtfKeyword.kw_clpadr.Render(sb, _clpadr);
            RtfKeyword.kw_clpadt.Render(sb, _clpadt);
            RtfKeyword.kw_clpadb.Render(sb, _clpadb);
            #endregion
            #region Borders
            if (DiagonalLineLR.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_cldglu.Render(sb);
                DiagonalLineLR.Render(state, sb);
            }
            if (DiagonalLineRL.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_cldgll.Render(sb);
                DiagonalLineRL.Render(state, sb);
            }
            if (BorderTop.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_clbrdrt.Render(sb);
                BorderTop.Render(state, sb);
            }
            if (BorderBottom.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_clbrdrb.Render(sb);
                BorderBottom.Render(state, sb);
            }
            if (BorderLeft.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_clbrdrl.Render(sb);
                BorderLeft.Render(state, sb);
            }
            if (BorderRight.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_clbrdrr.Render(sb);
                BorderRight.Render(state, sb);
            }
            #endregion
            RtfKeyword.kw_cellx.Render(sb, _cellx, true);
        }
        #endregion
    }
}
