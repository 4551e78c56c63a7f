/*
 * Collects one table row's properties and cells as parsed RTF keywords arrive, then writes them
 * back out as keywords. Dispatch is the parsing entry point. kw_trowd or kw_tsrowd resets the row,
 * cell-property keywords build an RtfCellFormat that is appended to cells on kw_cellx, and a
 * row-border keyword picks which of six border objects later border-property keywords change. The
 * fields currentCell and currentBorder carry that context from one Dispatch call to the next.
 * Render writes kw_trowd, the row properties, the non-empty borders and then each cell, and
 * CopyFrom rebuilds this row from another one with new cell objects.
 */
using System.Collections.Generic;
using System.Text;

namespace PrivovanSoft.Document.Html
{
    internal class RtfRowFormat : RtfRenderable
    {
        /// <summary>
        /// Cell being built by Dispatch. It is created on the first cell-property keyword and moves
        /// into cells when kw_cellx arrives.
        /// </summary>
        private RtfCellFormat currentCell;
        /// <summary>
        /// Row border chosen by the last row-border keyword. Border-property keywords change it
        /// until a cell-property keyword or Reset sets it back to null.
        /// </summary>
        private RtfBorder currentBorder;
        /// <summary>
        /// Finished cells, in the order their kw_cellx keywords arrived; Render writes them in this
        /// order.
        /// </summary>
        internal List<RtfCellFormat> cells;

        internal int _irow;
        internal int _irowband;
        internal bool _lastrow;
        internal int _trgaph;
        internal int _trleft;
        internal bool _trhdr;
        internal int _trrh;
        internal int _trpaddb;
        internal int _trpaddl;
        internal int _trpaddr;
        internal int _trpaddt;
        internal int _trpaddfb;
        internal int _trpaddfl;
        internal int _trpaddfr;
        internal int _trpaddft;
        internal RowJust _rowjust;
        internal RowWrite _rowwrite;

        /// <summary>
        /// Only Reset replaces these six border objects, and the setters below drop null. After
        /// construction none of them is null, which CopyFrom and Render rely on when they call into
        /// them.
        /// </summary>
        private RtfBorder _trbrdrt;
        private RtfBorder _trbrdrb;
        private RtfBorder _trbrdrl;
        private RtfBorder _trbrdrr;
        private RtfBorder _trbrdrh;
        private RtfBorder _trbrdrv;
        #region Public Properties

        int _tdfrmtxtLeft;
        public int LeftSurroundingTextDistance
        {
            get { return _tdfrmtxtLeft; }
            set { _tdfrmtxtLeft = value; }
        }

        int _tdfrmtxtRight;
        public int RightSurroundingTextDistance
        {
            get { return _tdfrmtxtRight; }
            set { _tdfrmtxtRight = value; }
        }

        int _tdfrmtxtTop;
        public int TopSurroundingTextDistance
        {
            get { return _tdfrmtxtTop; }
            set { _tdfrmtxtTop = value; }
        }

        int _tdfrmtxtBottom;
        public int BottomSurroundingTextDistance
        {
            get { return _tdfrmtxtBottom; }
            set { _tdfrmtxtBottom = value; }
        }

        /// <summary>
        /// Dispatch sets this to true on kw_tabsnoovrlp, and Render writes it back under that
        /// keyword. AllowOverlapWithOtherTables reads and writes this same flag.
        /// </summary>
        bool _tabsnoovrlp;
        public bool AllowOverlapWithOtherTables
        {
            get { return _tabsnoovrlp; }
            set { _tabsnoovrlp = value; }
        }

        TableHorizontalReferenceFrame _tableHorizontalReferenceFrame;
        public TableHorizontalReferenceFrame HorizontalReferenceFrame
        {
            get { return _tableHorizontalReferenceFrame; }
            set { _tableHorizontalReferenceFrame = value; }
        }

        int _tposx;
        public int PositionFromLeftEdgeOfHorizRefFrame
        {
            get { return _tposx; }
            set { _tposx = value; }
        }

        TableHorizontalReferenceFramePosition _tableHorizontalReferenceFramePosition;
        public TableHorizontalReferenceFramePosition HorizontalReferenceFramePosition
        {
            get { return _tableHorizontalReferenceFramePosition; }
            set { _tableHorizontalReferenceFramePosition = value; }
        }

        int _tposy;
        public int PositionFromTopEdgeOfVertRefFrame
        {
            get { return _tposy; }
            set { _tposy = value; }
        }

        TableVerticalReferenceFramePosition _tableVerticalReferenceFramePosition;
        public TableVerticalReferenceFramePosition VerticalReferenceFramePosition
        {
            get { return _tableVerticalReferenceFramePosition; }
            set { _tableVerticalReferenceFramePosition = value; }
        }

        TableVerticalRelativePosition _tableVerticalRelativePosition;
        public TableVerticalRelativePosition VerticalRelativePosition
        {
            get { return _tableVerticalRelativePosition; }
            set { _tableVerticalRelativePosition = value; }
        }

        public int Left
        {
            get { return _trleft; }
            set { _trleft = value; }
        }

        public int Height
        {
            get { return _trrh; }
            set { _trrh = value; }
        }

        public RtfBorder BorderTop
        {
            get { return _trbrdrt; }
            set
            {
                // A null value is dropped and the existing border object stays. The other five
                // border setters work the same way.
                if (value != null)
                {
                    _trbrdrt = value;
                }
            }
        }

        public RtfBorder BorderBottom
        {
            get { return _trbrdrb; }
            set
            {
                if (value != null)
                {
                    _trbrdrb = value;
                }
            }
        }

        public RtfBorder BorderLeft
        {
            get { return _trbrdrl; }
            set
            {
                if (value != null)
                {
                    _trbrdrl = value;
                }
            }
        }
        public RtfBorder BorderRight
        {
            get { return _trbrdrr; }
            set
            {
                if (value != null)
                {
                    _trbrdrr = value;
                }
            }
        }

        public RtfBorder BorderHorizontal
        {
            get { return _trbrdrh; }
            set
            {
                if (value != null)
                {
                    _trbrdrh = value;
                }
            }
        }

        public RtfBorder BorderVertical
        {
            get { return _trbrdrv; }
            set
            {
                if (value != null)
                {
                    _trbrdrv = value;
                }
            }
        }

        public RowJust RowJust
        {
            get { return _rowjust; }
            set { _rowjust = value; }
        }
        #endregion

        /// <summary>
        /// Puts every row property back to the value used for a new row and gives the row six fresh
        /// border objects. It also throws away both the finished cells and the cell being built.
        /// _irow and _irowband are not touched here and keep their values.
        /// </summary>
        private void Reset()
        {
            _trbrdrt = new RtfBorder();
            _trbrdrb = new RtfBorder();
            _trbrdrl = new RtfBorder();
            _trbrdrr = new RtfBorder();
            _trbrdrh = new RtfBorder();
            _trbrdrv = new RtfBorder();

            _trrh = 0;
            _trleft = 0;
            _rowjust = RowJust.Left;
            _lastrow = false;
            _trhdr = false;
            _trgaph = 0;
            _trpaddb = 0;
            _trpaddl = 0;
            _trpaddr = 0;
            _trpaddt = 0;
            _trpaddfb = 0;
            _trpaddfl = 0;
            _trpaddfr = 0;
            _trpaddft = 0;
            // The row direction returns to RowWrite's zero value.
            _rowwrite = default(RowWrite);

            LeftSurroundingTextDistance = 0;
            RightSurroundingTextDistance = 0;
            TopSurroundingTextDistance = 0;
            BottomSurroundingTextDistance = 0;
            AllowOverlapWithOtherTables = false;
            HorizontalReferenceFrame = TableHorizontalReferenceFrame.Column;
            PositionFromLeftEdgeOfHorizRefFrame = 0;
            HorizontalReferenceFramePosition = TableHorizontalReferenceFramePosition.Left;
            PositionFromTopEdgeOfVertRefFrame = 0;
            VerticalReferenceFramePosition = TableVerticalReferenceFramePosition.Top;
            VerticalRelativePosition = TableVerticalRelativePosition.Margin;

            cells.Clear();
            currentCell = null;
            // Clearing currentBorder stops later border properties from reaching a border object
            // this row no longer holds.
            currentBorder = null;
        }

        /// <summary>
        /// A null source leaves this row unchanged. The pending currentCell and currentBorder are
        /// never copied from the source.
        /// </summary>
        public void CopyFrom(RtfRowFormat format)
        {
            if (format == null)
            {
                return;
            }

            // Existing cells are cleared first, so afterwards the list holds exactly one entry for
            // each source cell.
            cells.Clear();

            for (int i = 0; i < format.cells.Count; i++)
            {
                // Each copy is a new RtfCellFormat created with this row and filled by
                // CopyFromInt, so the two rows never share a cell object.
                RtfCellFormat cell = new RtfCellFormat(this);

                cell.CopyFromInt(format.cells[i]);

                cells.Add(cell);
            }
            // Borders are copied into this row's own border objects, so no border reference is
            // shared with the source.
            this.BorderTop.CopyFrom(format.BorderTop);
            this.BorderBottom.CopyFrom(format.BorderBottom);
            this.BorderLeft.CopyFrom(format.BorderLeft);
            this.BorderRight.CopyFrom(format.BorderRight);
            this.BorderHorizontal.CopyFrom(format.BorderHorizontal);
            this.BorderVertical.CopyFrom(format.BorderVertical);

            _irow = format._irow;
            _irowband = format._irowband;
            _lastrow = format._lastrow;
            _trgaph = format._trgaph;
            _trhdr = format._trhdr;
            _trrh = format._trrh;
            _trleft = format._trleft;
            _rowjust = format._rowjust;
            _trpaddb = format._trpaddb;
            _trpaddl = format._trpaddl;
            _trpaddr = format._trpaddr;
            _trpaddt = format._trpaddt;
            _trpaddfb = format._trpaddfb;
            _trpaddfl = format._trpaddfl;
            _trpaddfr = format._trpaddfr;
            _trpaddft = format._trpaddft;
            _rowwrite = format._rowwrite;

            LeftSurroundingTextDistance = format.LeftSurroundingTextDistance;
            RightSurroundingTextDistance = format.RightSurroundingTextDistance;
            TopSurroundingTextDistance = format.TopSurroundingTextDistance;
            BottomSurroundingTextDistance = format.BottomSurroundingTextDistance;
            AllowOverlapWithOtherTables = format.AllowOverlapWithOtherTables;
            HorizontalReferenceFrame = format.HorizontalReferenceFrame;
            PositionFromLeftEdgeOfHorizRefFrame = format.PositionFromLeftEdgeOfHorizRefFrame;
            HorizontalReferenceFramePosition = format.HorizontalReferenceFramePosition;
            PositionFromTopEdgeOfVertRefFrame = format.PositionFromTopEdgeOfVertRefFrame;
            VerticalReferenceFramePosition = format.VerticalReferenceFramePosition;
            VerticalRelativePosition = format.VerticalRelativePosition;
        }

        internal RtfRowFormat()
        {
            // The list must exist before Reset runs, because Reset clears it.
            cells = new List<RtfCellFormat>();

            Reset();
        }

        /// <summary>
        /// Applies one parsed keyword and its numeric value to this row. The two group checks come
        /// first, so a keyword in the CellProperty or BorderProperty group never reaches the
        /// specific branches further down. A keyword that matches no branch is ignored.
        /// </summary>
        internal void Dispatch(RtfState state, RtfKeyword keyword, int value)
        {
            if (keyword == RtfKeyword.kw_trowd ||
                keyword == RtfKeyword.kw_tsrowd)
            {
                Reset();

                // Besides clearing the row, a row-definition keyword sets _itap to 1 on the
                // paragraph format held by the shared state.
                state.ParagraphFormat._itap = 1;
            }
            else if (keyword.Group == RtfKeywordGroup.CellProperty)
            {
                // The cell is created only when needed, so all properties up to kw_cellx build up
                // on one object.
                if (currentCell == null)
                {
                    currentCell = new RtfCellFormat(this);
                }

                // Any cell property ends the current row-border choice, so border properties that
                // follow go to the cell and not to a row border.
                currentBorder = null;
                currentCell.Dispatch(state, keyword, value);

                // kw_cellx closes the cell, and the cell has already received that keyword at this
                // point. The cell is then appended, and the next cell property starts a new one.
                // For example, cell properties, kw_cellx, cell properties, kw_cellx gives two
                // entries.
                if (keyword == RtfKeyword.kw_cellx)
                {
                    cells.Add(currentCell);
                    currentCell = null;
                }
            }
            else if (keyword.Group == RtfKeywordGroup.BorderProperty)
            {
                // Border properties go to the chosen row border first and to the open cell second.
                // If there is neither, they are dropped, for example just after kw_cellx.
                if (currentBorder != null)
                {
                    currentBorder.Dispatch(state, keyword, value);
                }
                else if (currentCell != null)
                {
                    currentCell.Dispatch(state, keyword, value);
                }
            }

            else if (keyword == RtfKeyword.kw_trbrdrt)
            {
                // This stores a reference to the row's own border object, so the border properties
                // that follow change that border directly.
                currentBorder = _trbrdrt;
            }
            else if (keyword == RtfKeyword.kw_trbrdrb)
            {
                currentBorder = _trbrdrb;
            }
            else if (keyword == RtfKeyword.kw_trbrdrl)
            {
                currentBorder = _trbrdrl;
            }
            else if (keyword == RtfKeyword.kw_trbrdrr)
            {
                currentBorder = _trbrdrr;
            }
            else if (keyword == RtfKeyword.kw_trbrdrh)
            {
                currentBorder = _trbrdrh;
            }
            else if (keyword == RtfKeyword.kw_trbrdrv)
            {
                currentBorder = _trbrdrv;
            }
            else if (keyword == RtfKeyword.kw_irow)
            {
                _irow = value;
            }
            else if (keyword == RtfKeyword.kw_irowband)
            {
                _irowband = value;
            }
            else if (keyword == RtfKeyword.kw_lastrow)
            {
                // kw_lastrow and kw_trhdr are presence flags whose value is ignored. Only Reset or
                // CopyFrom can set them back to false.
                _lastrow = true;
            }
            else if (keyword == RtfKeyword.kw_trgaph)
            {
                _trgaph = value;
            }
            else if (keyword == RtfKeyword.kw_trhdr)
            {
                _trhdr = true;
            }
            else if (keyword == RtfKeyword.kw_trleft)
            {
                _trleft = value;
            }
            else if (keyword == RtfKeyword.kw_trrh)
            {
                _trrh = value;
            }
            else if (keyword == RtfKeyword.kw_trqc ||
                     keyword == RtfKeyword.kw_trql ||
                     keyword == RtfKeyword.kw_trqr)
            {
                // The three justification keywords share this branch. Each keyword's DefaultValue
                // is cast straight to RowJust, so those defaults must match the RowJust values.
                _rowjust = (RowJust)keyword.DefaultValue;
            }
            else if (keyword == RtfKeyword.kw_trpaddb)
            {
                _trpaddb = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddl)
            {
                _trpaddl = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddr)
            {
                _trpaddr = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddt)
            {
                _trpaddt = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddfb)
            {
                _trpaddfb = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddfl)
            {
                _trpaddfl = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddfr)
            {
                _trpaddfr = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddft)
            {
                _trpaddft = value;
            }
            else if (keyword == RtfKeyword.kw_tdfrmtxtLeft)
            {
                _tdfrmtxtLeft = value;
            }
            else if (keyword == RtfKeyword.kw_tdfrmtxtRight)
            {
                _tdfrmtxtRight = value;
            }
            else if (keyword == RtfKeyword.kw_tdfrmtxtTop)
            {
                _tdfrmtxtTop = value;
            }
            else if (keyword == RtfKeyword.kw_tdfrmtxtBottom)
            {
                _tdfrmtxtBottom = value;
            }
            else if (keyword == RtfKeyword.kw_tabsnoovrlp)
            {
                // As with the flags above, the keyword being present is enough to set this to
                // true.
                _tabsnoovrlp = true;
            }
            else if (keyword == RtfKeyword.kw_tphcol ||
                     keyword == RtfKeyword.kw_tphmrg ||
                     keyword == RtfKeyword.kw_tphpg)
            {
                // This uses the same cast pattern: the keyword's DefaultValue becomes the
                // TableHorizontalReferenceFrame value.
                HorizontalReferenceFrame = (TableHorizontalReferenceFrame)keyword.DefaultValue;
            }
            else if (keyword == RtfKeyword.kw_tposx)
            {
                _tposx = value;
            }
            else if (keyword == RtfKeyword.kw_tposnegx)
            {
                // kw_tposnegx carries a size and is stored as a negative offset. For example, a
                // value of 360 gives _tposx = -360, which Render writes back as kw_tposnegx 360.
                _tposx = -value;
            }
            else if (keyword == RtfKeyword.kw_tposxc ||
                     keyword == RtfKeyword.kw_tposxi ||
                     keyword == RtfKeyword.kw_tposxl ||
                     keyword == RtfKeyword.kw_tposxo ||
                     keyword == RtfKeyword.kw_tposxr)
            {
                // Each of the five horizontal-position keywords supplies its enum value through
                // DefaultValue.
                HorizontalReferenceFramePosition = (TableHorizontalReferenceFramePosition)keyword.DefaultValue;
            }
            else if (keyword == RtfKeyword.kw_tposy)
            {
                _tposy = value;
            }
            else if (keyword == RtfKeyword.kw_tposnegy)
            {
                // The vertical offset works like the horizontal one: a value of 200 stores -200.
                _tposy = -value;
            }
            else if (keyword == RtfKeyword.kw_tposyb ||
                     keyword == RtfKeyword.kw_tposyc ||
                     keyword == RtfKeyword.kw_tposyil ||
                     keyword == RtfKeyword.kw_tposyin ||
                     keyword == RtfKeyword.kw_tposyout ||
                     keyword == RtfKeyword.kw_tposyt)
            {
                VerticalReferenceFramePosition = (TableVerticalReferenceFramePosition)keyword.DefaultValue;
            }
            else if (keyword == RtfKeyword.kw_tpvmrg ||
                     keyword == RtfKeyword.kw_tpvpara ||
                     keyword == RtfKeyword.kw_tpvpg)
            {
                VerticalRelativePosition = (TableVerticalRelativePosition)keyword.DefaultValue;
            }
            else if (keyword == RtfKeyword.kw_rtlrow ||
                     keyword == RtfKeyword.kw_ltrrow)
            {
                // Both direction keywords cast their DefaultValue to RowWrite.
                _rowwrite = (RowWrite)keyword.DefaultValue;
            }
        }

        /// <summary>
        /// Writes the row in a fixed order: kw_trowd, the row-level keywords, positioning, borders,
        /// padding, and last every cell. Justification is written for Left, Center and Right. The
        /// positioning choices are written only when they differ from what Reset sets.
        /// </summary>
        internal override void Render(RtfState state, StringBuilder sb)
        {
            RtfKeyword.kw_trowd.Render(sb);

            // This resets the state's row format right after kw_trowd, the same step Dispatch
            // takes when it reads that keyword.
            state.RowFormat.Reset();

            RtfKeyword.kw_irow.Render(sb, _irow);
            RtfKeyword.kw_irowband.Render(sb, _irowband);
            RtfKeyword.kw_trgaph.Render(sb, _trgaph, true);

            switch (_rowjust)
            {
                case RowJust.Right:
                    RtfKeyword.kw_trqr.Render(sb);
                    break;
                case RowJust.Center:
                    RtfKeyword.kw_trqc.Render(sb);
                    break;
                case RowJust.Left:
                    RtfKeyword.kw_trql.Render(sb);
                    break;
            }

            // Only the right-to-left flag is passed here; kw_ltrrow is never written.
            RtfKeyword.kw_rtlrow.Render(sb, _rowwrite == RowWrite.Right);
            RtfKeyword.kw_trleft.Render(sb, _trleft);
            RtfKeyword.kw_trrh.Render(sb, _trrh);
            RtfKeyword.kw_trhdr.Render(sb, _trhdr);
            RtfKeyword.kw_lastrow.Render(sb, _lastrow);
            RtfKeyword.kw_tdfrmtxtLeft.Render(sb, _tdfrmtxtLeft);
            RtfKeyword.kw_tdfrmtxtRight.Render(sb, _tdfrmtxtRight);
            RtfKeyword.kw_tdfrmtxtTop.Render(sb, _tdfrmtxtTop);
            RtfKeyword.kw_tdfrmtxtBottom.Render(sb, _tdfrmtxtBottom);
            RtfKeyword.kw_tabsnoovrlp.Render(sb, _tabsnoovrlp);

            // Column, the value Reset sets, gives no keyword.
            switch (HorizontalReferenceFrame)
            {
                case TableHorizontalReferenceFrame.Margin:
                    RtfKeyword.kw_tphmrg.Render(sb);
                    break;
                case TableHorizontalReferenceFrame.Page:
                    RtfKeyword.kw_tphpg.Render(sb);
                    break;
            }

            // The sign picks the keyword, the reverse of Dispatch. A negative offset is written as
            // kw_tposnegx with its size, for example -360 becomes kw_tposnegx 360. Zero or more
            // uses kw_tposx.
            if (_tposx >= 0)
            {
                RtfKeyword.kw_tposx.Render(sb, _tposx);
            }
            else
            {
                RtfKeyword.kw_tposnegx.Render(sb, -_tposx);
            }

            // Left, the value Reset sets, gives no keyword.
            switch (HorizontalReferenceFramePosition)
            {
                case TableHorizontalReferenceFramePosition.Center:
                    RtfKeyword.kw_tposxc.Render(sb);
                    break;
                case TableHorizontalReferenceFramePosition.Inside:
                    RtfKeyword.kw_tposxi.Render(sb);
                    break;
                case TableHorizontalReferenceFramePosition.Outside:
                    RtfKeyword.kw_tposxo.Render(sb);
                    break;
                case TableHorizontalReferenceFramePosition.Right:
                    RtfKeyword.kw_tposxr.Render(sb);
                    break;
            }

            // The vertical offset works the same way with kw_tposy and kw_tposnegy.
            if (_tposy >= 0)
            {
                RtfKeyword.kw_tposy.Render(sb, _tposy);
            }
            else
            {
                RtfKeyword.kw_tposnegy.Render(sb, -_tposy);
            }

            // Top, the value Reset sets, gives no keyword.
            switch (VerticalReferenceFramePosition)
            {
                case TableVerticalReferenceFramePosition.Bottom:
                    RtfKeyword.kw_tposyb.Render(sb);
                    break;
                case TableVerticalReferenceFramePosition.Center:
                    RtfKeyword.kw_tposyc.Render(sb);
                    break;
                case TableVerticalReferenceFramePosition.Inline:
                    RtfKeyword.kw_tposyil.Render(sb);
                    break;
                case TableVerticalReferenceFramePosition.Inside:
                    RtfKeyword.kw_tposyin.Render(sb);
                    break;
                case TableVerticalReferenceFramePosition.Outside:
                    RtfKeyword.kw_tposyout.Render(sb);
                    break;
            }

            // Margin, the value Reset sets, gives no keyword.
            switch (VerticalRelativePosition)
            {
                case TableVerticalRelativePosition.Paragraph:
                    RtfKeyword.kw_tpvpara.Render(sb);
                    break;
                case TableVerticalRelativePosition.Page:
                    RtfKeyword.kw_tpvpg.Render(sb);
                    break;
            }

            // A border is written only when its Kind is not None. The selecting keyword comes
            // first and then the border's own properties. When Dispatch reads them back in that
            // order, they are sent to the same border again.
            if (BorderTop.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_trbrdrt.Render(sb);

                BorderTop.Render(state, sb);
            }

            if (BorderBottom.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_trbrdrb.Render(sb);

                BorderBottom.Render(state, sb);
            }

            if (BorderLeft.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_trbrdrl.Render(sb);

                BorderLeft.Render(state, sb);
            }

            if (BorderRight.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_trbrdrr.Render(sb);

                BorderRight.Render(state, sb);
            }

            if (BorderHorizontal.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_trbrdrh.Render(sb);

                BorderHorizontal.Render(state, sb);
            }

            if (BorderVertical.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_trbrdrv.Render(sb);

                BorderVertical.Render(state, sb);
            }

            // Padding values are passed every time, whatever their value, after the borders.
            RtfKeyword.kw_trpaddb.Render(sb, _trpaddb);
            RtfKeyword.kw_trpaddl.Render(sb, _trpaddl);
            RtfKeyword.kw_trpaddr.Render(sb, _trpaddr);
            RtfKeyword.kw_trpaddt.Render(sb, _trpaddt);
            RtfKeyword.kw_trpaddfb.Render(sb, _trpaddfb);
            RtfKeyword.kw_trpaddfl.Render(sb, _trpaddfl);
            RtfKeyword.kw_trpaddfr.Render(sb, _trpaddfr);
            RtfKeyword.kw_trpaddft.Render(sb, _trpaddft);

            // Cells come last, each rendering its own properties.
            foreach (RtfCellFormat cell in cells)
            {
                cell.Render(state, sb);
            }
        }
    }
}
