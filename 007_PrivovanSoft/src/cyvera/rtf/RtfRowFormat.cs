/*
 * Holds one table row's definition: row-level settings, six row borders and an ordered list of
 * cell definitions. During parsing, ApplyKeyword receives keywords one at a time and keeps two
 * cursors: a pending cell that collects cell properties until kw_cellx appends it, and a selected
 * border that receives border properties after a row border keyword. Render writes the row back
 * out starting with kw_trowd, then the row settings, borders whose Kind is not None, padding, and
 * finally each cell's definition in list order. CopyFrom makes one row match another, including
 * new copies of its cells.
 */
namespace cyvera.rtf
{
    using System.Collections.Generic;
    using System.Text;

    public class RtfRowFormat : RtfRenderable
    {
        internal int rowIndex;
        internal int rowBandIndex;
        internal bool isLastRow;
        internal int cellGap;
        internal int leftPosition;
        internal bool isHeaderRow;
        internal int paddingBottom;
        internal int paddingLeft;
        internal int paddingRight;
        internal int paddingTop;
        /// <summary>
        /// The four ...Unit fields hold the raw values of the kw_trpaddf* keywords and are written
        /// back unchanged by Render.
        /// </summary>
        internal int paddingBottomUnit;
        internal int paddingLeftUnit;
        internal int paddingRightUnit;
        internal int paddingTopUnit;
        internal RowJust justification;
        internal RowWrite writeDirection;
        /// <summary>
        /// Cell being built from cell-property keywords; it is null after each kw_cellx until the
        /// next cell property arrives, and it joins cells only when kw_cellx closes it.
        /// </summary>
        private RtfCellFormat currentCell;
        /// <summary>
        /// Border that border-property keywords go to; it is one of the six row border objects, so
        /// those keywords change that border in place. A cell property or kw_trowd clears it.
        /// </summary>
        private RtfBorder currentBorder;
        /// <summary>
        /// Closed cell definitions in the order their kw_cellx keywords arrived; Render writes them
        /// in this same order.
        /// </summary>
        internal List<RtfCellFormat> cells;
        private RtfBorder borderTop;
        private RtfBorder borderBottom;
        private RtfBorder borderLeft;
        private RtfBorder borderRight;
        private RtfBorder borderHorizontal;
        private RtfBorder borderVertical;


        internal RtfRowFormat()
        {
            // The list must exist before Reset runs, because Reset clears it rather than creating
            // it; swapping these two lines would throw a NullReferenceException.
            this.cells = new List<RtfCellFormat>();
            Reset();
        }

        /// <summary>
        /// This setter and the other five border setters ignore null, so each border stays non-null
        /// after construction; CopyFrom and Render call into the borders without null checks.
        /// </summary>
        public RtfBorder BorderTop
        {
            get
            {
                return this.borderTop;
            }

            set
            {
                if (value != null)
                {
                    this.borderTop = value;
                }
            }
        }

        public RtfBorder BorderBottom
        {
            get
            {
                return this.borderBottom;
            }

            set
            {
                if (value != null)
                {
                    this.borderBottom = value;
                }
            }
        }

        public RtfBorder BorderLeft
        {
            get
            {
                return this.borderLeft;
            }

            set
            {
                if (value != null)
                {
                    this.borderLeft = value;
                }
            }
        }

        public RtfBorder BorderRight
        {
            get
            {
                return this.borderRight;
            }

            set
            {
                if (value != null)
                {
                    this.borderRight = value;
                }
            }
        }

        public RtfBorder BorderHorizontal
        {
            get
            {
                return this.borderHorizontal;
            }

            set
            {
                if (value != null)
                {
                    this.borderHorizontal = value;
                }
            }
        }

        public RtfBorder BorderVertical
        {
            get
            {
                return this.borderVertical;
            }

            set
            {
                if (value != null)
                {
                    this.borderVertical = value;
                }
            }
        }

        /// <summary>
        /// Restores the borders, cell list, gap, padding, flags, justification and direction; indexes
        /// and left position keep their previous values.
        /// </summary>
        void Reset()
        {
            this.borderTop = new RtfBorder();
            this.borderBottom = new RtfBorder();
            this.borderLeft = new RtfBorder();
            this.borderRight = new RtfBorder();
            this.borderHorizontal = new RtfBorder();
            this.borderVertical = new RtfBorder();
            this.cells.Clear();
            this.currentCell = null;
            this.currentBorder = null;
            this.isLastRow = false;
            this.isHeaderRow = false;
            this.cellGap = 0;
            this.paddingBottom = 0;
            this.paddingLeft = 0;
            this.paddingRight = 0;
            this.paddingTop = 0;
            this.paddingBottomUnit = 0;
            this.paddingLeftUnit = 0;
            this.paddingRightUnit = 0;
            this.paddingTopUnit = 0;
            this.justification = RowJust.Left;
            this.writeDirection = default(RowWrite);
        }

        /// <summary>
        /// Makes this row match source: cells are rebuilt from source's cells, and borders and
        /// scalar settings are copied. The parsing cursors currentCell and currentBorder keep their
        /// current values.
        /// </summary>
        internal void CopyFrom(RtfRowFormat source)
        {
            // Each source cell is copied into a new RtfCellFormat, so the two lists hold different
            // cell objects.
            this.cells.Clear();
            for (int i = 0; i < source.cells.Count; i++)
            {
                RtfCellFormat cell = new RtfCellFormat();
                cell.CopyFrom(source.cells[i]);
                cells.Add(cell);
            }

            // Borders are copied into this row's existing border objects rather than replaced, so
            // a border already selected as currentBorder still belongs to this row.
            BorderTop.CopyFrom(source.BorderTop);
            BorderBottom.CopyFrom(source.BorderBottom);
            BorderLeft.CopyFrom(source.BorderLeft);
            BorderRight.CopyFrom(source.BorderRight);
            BorderHorizontal.CopyFrom(source.BorderHorizontal);
            BorderVertical.CopyFrom(source.BorderVertical);

            rowIndex = source.rowIndex;
            rowBandIndex = source.rowBandIndex;
            isLastRow = source.isLastRow;
            cellGap = source.cellGap;
            isHeaderRow = source.isHeaderRow;
            leftPosition = source.leftPosition;
            justification = source.justification;
            paddingBottom = source.paddingBottom;
            paddingLeft = source.paddingLeft;
            paddingRight = source.paddingRight;
            paddingTop = source.paddingTop;
            paddingBottomUnit = source.paddingBottomUnit;
            paddingLeftUnit = source.paddingLeftUnit;
            paddingRightUnit = source.paddingRightUnit;
            paddingTopUnit = source.paddingTopUnit;
            writeDirection = source.writeDirection;
        }

        /// <summary>
        /// Applies one parsed keyword to the row. kw_trowd starts a fresh row through Reset,
        /// cell-property and border-property keywords are routed through the two cursors, and each
        /// row keyword sets its own field. Keywords that match no branch are ignored. value is the
        /// keyword's parameter, but justification, direction and the two flags do not read it.
        /// </summary>
        internal void ApplyKeyword(RtfState state, RtfKeyword keyword, int value)
        {
            if (keyword == RtfKeyword.kw_trowd)
            {
                Reset();
            }
            else if (keyword.Group == RtfKeywordGroup.CellProperty)
            {
                // The pending cell is created on the first cell property after the previous
                // kw_cellx, so every property up to the next kw_cellx lands in one cell. Example:
                // properties A, B, kw_cellx, C, kw_cellx give two cells, the first holding A and B
                // and the second holding C.
                if (this.currentCell == null)
                {
                    this.currentCell = new RtfCellFormat();
                }

                // A cell property ends row-border selection, so any border properties that follow
                // go to the pending cell instead of a row border.
                currentBorder = null;
                this.currentCell.ApplyKeyword(state, keyword, value);
                if (keyword == RtfKeyword.kw_cellx)
                {
                    cells.Add(this.currentCell);
                    this.currentCell = null;
                }
            }
            else if (keyword.Group == RtfKeywordGroup.BorderProperty)
            {
                // The selected row border takes precedence over the pending cell; if neither is
                // present, the keyword is dropped.
                if (currentBorder != null)
                {
                    currentBorder.ApplyKeyword(state, keyword, value);
                }
                else if (this.currentCell != null)
                {
                    this.currentCell.ApplyKeyword(state, keyword, value);
                }
            }
            else if (keyword == RtfKeyword.kw_trbrdrt)
            {
                // Row border keywords only pick the target. The border's settings arrive in the
                // border-property keywords that follow, and the selection lasts through other row
                // keywords until a cell property or kw_trowd.
                currentBorder = this.borderTop;
            }
            else if (keyword == RtfKeyword.kw_trbrdrb)
            {
                currentBorder = this.borderBottom;
            }
            else if (keyword == RtfKeyword.kw_trbrdrl)
            {
                currentBorder = this.borderLeft;
            }
            else if (keyword == RtfKeyword.kw_trbrdrr)
            {
                currentBorder = this.borderRight;
            }
            else if (keyword == RtfKeyword.kw_trbrdrh)
            {
                currentBorder = this.borderHorizontal;
            }
            else if (keyword == RtfKeyword.kw_trbrdrv)
            {
                currentBorder = this.borderVertical;
            }
            else if (keyword == RtfKeyword.kw_irow)
            {
                this.rowIndex = value;
            }
            else if (keyword == RtfKeyword.kw_irowband)
            {
                this.rowBandIndex = value;
            }
            else if (keyword == RtfKeyword.kw_lastrow)
            {
                // The keyword's presence alone sets the flag; value is not read, and only Reset
                // clears it again.
                this.isLastRow = true;
            }
            else if (keyword == RtfKeyword.kw_trgaph)
            {
                this.cellGap = value;
            }
            else if (keyword == RtfKeyword.kw_trhdr)
            {
                this.isHeaderRow = true;
            }
            else if (keyword == RtfKeyword.kw_trleft)
            {
                this.leftPosition = value;
            }
            else if (keyword == RtfKeyword.kw_trqc || keyword == RtfKeyword.kw_trql || keyword == RtfKeyword.kw_trqr)
            {
                // The alignment comes from the keyword's DefaultValue, not from value, so each of
                // the three keywords maps to its own RowJust member.
                justification = (RowJust)keyword.DefaultValue;
            }
            else if (keyword == RtfKeyword.kw_trpaddb)
            {
                this.paddingBottom = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddl)
            {
                this.paddingLeft = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddr)
            {
                this.paddingRight = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddt)
            {
                this.paddingTop = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddfb)
            {
                this.paddingBottomUnit = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddfl)
            {
                this.paddingLeftUnit = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddfr)
            {
                this.paddingRightUnit = value;
            }
            else if (keyword == RtfKeyword.kw_trpaddft)
            {
                this.paddingTopUnit = value;
            }
            else if (keyword == RtfKeyword.kw_rtlrow || keyword == RtfKeyword.kw_ltrrow)
            {
                // As with justification, the direction is taken from the keyword's DefaultValue
                // rather than from value.
                writeDirection = (RowWrite)keyword.DefaultValue;
            }
        }

        /// <summary>
        /// Writes kw_trowd first so the row definition starts fresh, then indexes, gap, alignment,
        /// direction, left position, flags, borders, padding and cell definitions. Left alignment
        /// writes no keyword, and any direction other than Right writes none either.
        /// </summary>
        internal override void Render(RtfState state, StringBuilder sb)
        {
            RtfKeyword.kw_trowd.Write(sb);
            RtfKeyword.kw_irow.WriteValue(sb, rowIndex);
            RtfKeyword.kw_irowband.WriteValue(sb, rowBandIndex);
            RtfKeyword.kw_trgaph.WriteValue(sb, cellGap);
            switch (justification)
            {
                case RowJust.Left:
                    // default
                    break;
                case RowJust.Right:
                    RtfKeyword.kw_trqr.Write(sb);
                    break;
                case RowJust.Center:
                    RtfKeyword.kw_trqc.Write(sb);
                    break;
            }

            // The right-to-left keyword is written when writeDirection is Right.
            RtfKeyword.kw_rtlrow.WriteIf(sb, writeDirection == RowWrite.Right);
            RtfKeyword.kw_trleft.WriteValue(sb, leftPosition);
            RtfKeyword.kw_trhdr.WriteIf(sb, isHeaderRow);
            RtfKeyword.kw_lastrow.WriteIf(sb, isLastRow);

            // A border is written only when its Kind is not None. The selector keyword must come
            // before the border's own output so the following properties are tied to that edge.
            if (BorderTop.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_trbrdrt.Write(sb);
                BorderTop.Render(state, sb);
            }

            if (BorderBottom.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_trbrdrb.Write(sb);
                BorderBottom.Render(state, sb);
            }

            if (BorderLeft.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_trbrdrl.Write(sb);
                BorderLeft.Render(state, sb);
            }

            if (BorderRight.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_trbrdrr.Write(sb);
                BorderRight.Render(state, sb);
            }

            if (BorderHorizontal.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_trbrdrh.Write(sb);
                BorderHorizontal.Render(state, sb);
            }

            if (BorderVertical.Kind != RtfBorderKind.None)
            {
                RtfKeyword.kw_trbrdrv.Write(sb);
                BorderVertical.Render(state, sb);
            }

            // Padding values and their unit values are passed to WriteValue for every row, zero
            // included.
            RtfKeyword.kw_trpaddb.WriteValue(sb, paddingBottom);
            RtfKeyword.kw_trpaddl.WriteValue(sb, paddingLeft);
            RtfKeyword.kw_trpaddr.WriteValue(sb, paddingRight);
            RtfKeyword.kw_trpaddt.WriteValue(sb, paddingTop);
            RtfKeyword.kw_trpaddfb.WriteValue(sb, paddingBottomUnit);
            RtfKeyword.kw_trpaddfl.WriteValue(sb, paddingLeftUnit);
            RtfKeyword.kw_trpaddfr.WriteValue(sb, paddingRightUnit);
            RtfKeyword.kw_trpaddft.WriteValue(sb, paddingTopUnit);

            // Cell definitions come last, after every row-level keyword, in the order the cells
            // were closed.
            foreach (RtfCellFormat cell in cells)
            {
                cell.RenderDefinition(state, sb);
            }
        }

    }
}
