/*
 * Holds the layout of one section: page size, margins, header and footer offsets, break type,
 * column settings and eight header/footer slots. During parsing ApplyKeyword receives keywords one
 * at a time, and kw_sectd resets the layout and copies page size and margins from the document.
 * Render writes the section back out and compares against state.SectionFormat and state.Document
 * to leave out settings already in effect. As it handles header and footer slots it also stores
 * them into state.SectionFormat, so Render changes that shared state.
 */
namespace cyvera.rtf
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class RtfSectionFormat : RtfRenderable
    {
        /// <summary>
        /// Page size and margins are 0 after construction; only the kw_sectd branch of ApplyKeyword
        /// copies the document's values into them.
        /// </summary>
        int pageWidth;
        int pageHeight;
        int marginLeft;
        int marginRight;
        int marginTop;
        int marginBottom;
        int headerY;
        int footerY;
        SectionBreak sectionBreak;
        int spaceBetweenColumns;
        /// <summary>
        /// One-based column number set by kw_colno, used to choose the column that column-property
        /// keywords change. Reset sets it to 0, which GetColumn rejects, so column properties that
        /// arrive before any kw_colno are dropped.
        /// </summary>
        int currentColumn;
        bool lineBetweenColumns;
        RtfHeaderFooter header;
        RtfHeaderFooter headerLeftPages;
        RtfHeaderFooter headerRightPages;
        RtfHeaderFooter headerFirstPages;
        RtfHeaderFooter footer;
        RtfHeaderFooter footerLeftPages;
        RtfHeaderFooter footerRightPages;
        RtfHeaderFooter footerFirstPages;
        /// <summary>
        /// Never empty after construction: Reset is the only place that clears it, and it adds a
        /// column right after, so ColumnCount is at least 1.
        /// </summary>
        List<RtfColumnsFormat> columns;


        internal RtfSectionFormat()
        {
            // The list is created before Reset, which clears it and calls AddColumn. The header
            // and footer slots are set here because Reset does not touch them.
            columns = new List<RtfColumnsFormat>();
            header = null;
            headerLeftPages = null;
            headerRightPages = null;
            headerFirstPages = null;
            footer = null;
            footerLeftPages = null;
            footerRightPages = null;
            footerFirstPages = null;
            Reset();
        }

        public int PageWidth
        {
            get
            {
                return pageWidth;
            }

            set
            {
                pageWidth = value;
            }
        }

        public int PageHeight
        {
            get
            {
                return pageHeight;
            }

            set
            {
                pageHeight = value;
            }
        }

        public int MarginLeft
        {
            get
            {
                return marginLeft;
            }

            set
            {
                marginLeft = value;
            }
        }

        public int MarginRight
        {
            get
            {
                return marginRight;
            }

            set
            {
                marginRight = value;
            }
        }

        public int MarginTop
        {
            get
            {
                return marginTop;
            }

            set
            {
                marginTop = value;
            }
        }

        public int MarginBottom
        {
            get
            {
                return marginBottom;
            }

            set
            {
                marginBottom = value;
            }
        }

        public int HeaderY
        {
            get
            {
                return headerY;
            }

            set
            {
                headerY = value;
            }
        }

        public int FooterY
        {
            get
            {
                return footerY;
            }

            set
            {
                footerY = value;
            }
        }

        public SectionBreak Break
        {
            get
            {
                return sectionBreak;
            }

            set
            {
                sectionBreak = value;
            }
        }

        public int SpaceBetweenColumns
        {
            get
            {
                return spaceBetweenColumns;
            }

            set
            {
                spaceBetweenColumns = value;
            }
        }

        public bool LineBetweenColumns
        {
            get
            {
                return lineBetweenColumns;
            }

            set
            {
                lineBetweenColumns = value;
            }
        }

        public int ColumnCount
        {
            get
            {
                return this.columns.Count;
            }
        }

        public RtfHeaderFooter Header
        {
            get
            {
                return header;
            }

            set
            {
                header = value;
                // Setting a slot stamps the matching kind onto the object itself. If one object is
                // placed in two slots, its kind is that of the slot set last. Null empties the
                // slot without stamping anything.
                if (value != null)
                {
                    value.kind = HeaderFooterKind.Header;
                }
            }
        }

        public RtfHeaderFooter HeaderLeftPages
        {
            get
            {
                return headerLeftPages;
            }

            set
            {
                headerLeftPages = value;
                if (value != null)
                {
                    value.kind = HeaderFooterKind.HeaderLeftPages;
                }
            }
        }

        public RtfHeaderFooter HeaderRightPages
        {
            get
            {
                return headerRightPages;
            }

            set
            {
                headerRightPages = value;
                if (value != null)
                {
                    value.kind = HeaderFooterKind.HeaderRightPages;
                }
            }
        }

        public RtfHeaderFooter HeaderFirstPages
        {
            get
            {
                return headerFirstPages;
            }

            set
            {
                headerFirstPages = value;
                if (value != null)
                {
                    value.kind = HeaderFooterKind.HeaderFirstPages;
                }
            }
        }

        public RtfHeaderFooter Footer
        {
            get
            {
                return footer;
            }

            set
            {
                footer = value;
                if (value != null)
                {
                    value.kind = HeaderFooterKind.Footer;
                }
            }
        }

        public RtfHeaderFooter FooterLeftPages
        {
            get
            {
                return footerLeftPages;
            }

            set
            {
                footerLeftPages = value;
                if (value != null)
                {
                    value.kind = HeaderFooterKind.FooterLeftPages;
                }
            }
        }

        public RtfHeaderFooter FooterRightPages
        {
            get
            {
                return footerRightPages;
            }

            set
            {
                footerRightPages = value;
                if (value != null)
                {
                    value.kind = HeaderFooterKind.FooterRightPages;
                }
            }
        }

        public RtfHeaderFooter FooterFirstPages
        {
            get
            {
                return footerFirstPages;
            }

            set
            {
                footerFirstPages = value;
                if (value != null)
                {
                    value.kind = HeaderFooterKind.FooterFirstPages;
                }
            }
        }

        /// <summary>
        /// Column numbers are one-based. With three columns, index 2 returns columns[1]; 0, a
        /// negative number or anything above ColumnCount returns null instead of throwing.
        /// </summary>
        public RtfColumnsFormat GetColumn(int index)
        {
            if (index >= 1 && index <= ColumnCount)
            {
                index = index - 1;
                return this.columns[index];
            }

            return null;
        }

        public RtfColumnsFormat AddColumn()
        {
            RtfColumnsFormat column =
                new RtfColumnsFormat(null);
            this.columns.Add(column);
            return column;
        }

        /// <summary>
        /// Restores offsets, break, column spacing and page size, and leaves a single column.
        /// Margins and header/footer slots keep their values, which is why the kw_sectd branch of
        /// ApplyKeyword sets the margins right after calling Reset.
        /// </summary>
        void Reset()
        {
            headerY = 720; //1.27 cm
            footerY = 720; //1.27 cm
            // NewPage is the break for which Render writes no keyword.
            sectionBreak = SectionBreak.NewPage;
            currentColumn = 0;
            spaceBetweenColumns = RtfKeyword.kw_colsx.DefaultValue;
            PageWidth = 0;              // Page Width in twips
            PageHeight = 0;             // Page Height in twips
            lineBetweenColumns = false;
            columns.Clear();
            AddColumn();
        }

        /// <summary>
        /// Equality is by identity only, so another format with identical settings is not equal.
        /// Render's early exit therefore happens only when state.SectionFormat is this same object.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies only the eight header/footer references, not the objects, so both formats then
        /// share them. Going through the setters stamps each object's kind again with its slot.
        /// Page size, margins, break and columns are not copied.
        /// </summary>
        public void CopyFrom(RtfSectionFormat format)
        {
            this.Header = format.Header;
            this.HeaderLeftPages = format.HeaderLeftPages;
            this.HeaderRightPages = format.HeaderRightPages;
            this.HeaderFirstPages = format.HeaderFirstPages;
            this.Footer = format.Footer;
            this.FooterLeftPages = format.FooterLeftPages;
            this.FooterRightPages = format.FooterRightPages;
            this.FooterFirstPages = format.FooterFirstPages;
        }


        /// <summary>
        /// Applies one parsed keyword. kw_sectd and column properties return at once. Other section
        /// keywords set their field from value, except the break type, which comes from the
        /// keyword's DefaultValue, and kw_linebetcol, which only turns the flag on. Unmatched
        /// keywords are ignored.
        /// </summary>
        internal void ApplyKeyword(RtfState state, RtfKeyword keyword, int value)
        {
            if (keyword == RtfKeyword.kw_sectd)
            {
                // Reset runs first, then page size and margins are taken from the document, so a
                // section without its own sizes inherits the document's.
                Reset();
                PageWidth = state.Document.PageWidth;
                PageHeight = state.Document.PageHeight;
                MarginLeft = state.Document.MarginLeft;
                MarginRight = state.Document.MarginRight;
                MarginTop = state.Document.MarginTop;
                MarginBottom = state.Document.MarginBottom;

                return;
            }
            else if (keyword.Group == RtfKeywordGroup.ColumnProperty)
            {
                // Column properties go to the column chosen by the latest kw_colno. Example: after
                // kw_sectd there is one column, so kw_colno 1 routes to it. kw_colno 2 makes
                // GetColumn return null and the properties are dropped, because ApplyKeyword never
                // adds columns.
                RtfColumnsFormat column = GetColumn(currentColumn);
                if (column != null)
                {
                    column.ApplyKeyword(keyword, value);
                }

                return;
            }
            else if (keyword == RtfKeyword.kw_pgwsxn)
            {
                this.pageWidth = value;
            }
            else if (keyword == RtfKeyword.kw_pghsxn)
            {
                this.pageHeight = value;
            }
            else if (keyword == RtfKeyword.kw_marglsxn)
            {
                this.marginLeft = value;
            }
            else if (keyword == RtfKeyword.kw_margrsxn)
            {
                this.marginRight = value;
            }
            else if (keyword == RtfKeyword.kw_margtsxn)
            {
                this.marginTop = value;
            }
            else if (keyword == RtfKeyword.kw_margbsxn)
            {
                this.marginBottom = value;
            }
            else if (keyword == RtfKeyword.kw_headery)
            {
                this.headerY = value;
            }
            else if (keyword == RtfKeyword.kw_footery)
            {
                this.footerY = value;
            }
            else if (
                keyword == RtfKeyword.kw_sbknone ||
                keyword == RtfKeyword.kw_sbkcol ||
                keyword == RtfKeyword.kw_sbkpage ||
                keyword == RtfKeyword.kw_sbkeven ||
                keyword == RtfKeyword.kw_sbkodd)
            {
                // The keyword's DefaultValue, not value, selects the SectionBreak member.
                this.sectionBreak = (SectionBreak)keyword.DefaultValue;
            }
            else if (keyword == RtfKeyword.kw_colno)
            {
                currentColumn = value;
            }
            else if (keyword == RtfKeyword.kw_linebetcol)
            {
                this.lineBetweenColumns = true;
            }
            else if (keyword == RtfKeyword.kw_colsx)
            {
                this.spaceBetweenColumns = value;
            }
        }

        /// <summary>
        /// Writes nothing when state.SectionFormat is this object. Otherwise it writes kw_sectd and
        /// the section settings, then any header/footer slots that differ from state, then the
        /// column layout.
        /// </summary>
        internal override void Render(RtfState state, StringBuilder sb)
        {
            int i;

            if (state.SectionFormat.Equals(this))
            {
                return;
            }

            RtfKeyword.kw_sectd.Write(sb);
            // Page size and margins are written all together or not at all: if any one differs
            // from the document, all six are written. Example: if only the left margin differs,
            // all six keywords are still emitted.
            if (PageWidth != state.Document.PageWidth
               || PageHeight != state.Document.PageHeight
               || MarginLeft != state.Document.MarginLeft
               || MarginRight != state.Document.MarginRight
               || MarginTop != state.Document.MarginTop
               || MarginBottom != state.Document.MarginBottom)
            {
                RtfKeyword.kw_pgwsxn.WriteValue(sb, PageWidth, true);
                RtfKeyword.kw_pghsxn.WriteValue(sb, PageHeight, true);
                RtfKeyword.kw_marglsxn.WriteValue(sb, MarginLeft, true);
                RtfKeyword.kw_margrsxn.WriteValue(sb, MarginRight, true);
                RtfKeyword.kw_margtsxn.WriteValue(sb, MarginTop, true);
                RtfKeyword.kw_margbsxn.WriteValue(sb, MarginBottom, true);
            }

            // Header and footer offsets are passed to WriteValue for every section, unlike page
            // size and margins.
            RtfKeyword.kw_headery.WriteValue(sb, HeaderY);
            RtfKeyword.kw_footery.WriteValue(sb, FooterY);

            switch (sectionBreak)
            {
                case SectionBreak.NoBreak:
                    RtfKeyword.kw_sbknone.Write(sb);
                    break;
                case SectionBreak.NewColumn:
                    RtfKeyword.kw_sbkcol.Write(sb);
                    break;
                case SectionBreak.NewEvenPage:
                    RtfKeyword.kw_sbkeven.Write(sb);
                    break;
                case SectionBreak.NewOddPage:
                    RtfKeyword.kw_sbkodd.Write(sb);
                    break;
                default: // NewPage
                    break;
            }

            RtfKeyword.kw_colsx.WriteValue(sb, SpaceBetweenColumns);
            RtfKeyword.kw_linebetcol.WriteIf(sb, LineBetweenColumns);

            // Each slot is rendered only when it differs from the slot recorded in state.
            // Recording it in state means a following section with the same slot writes nothing
            // for it. A null slot that replaces a non-null one is recorded but writes nothing.
            if (state.SectionFormat.Header != Header)
            {
                state.SectionFormat.Header = Header;
                if (Header != null)
                {
                    Header.Render(state, sb);
                }
            }

            if (state.SectionFormat.HeaderLeftPages != HeaderLeftPages)
            {
                state.SectionFormat.HeaderLeftPages = HeaderLeftPages;
                if (HeaderLeftPages != null)
                {
                    HeaderLeftPages.Render(state, sb);
                }
            }

            if (state.SectionFormat.HeaderRightPages != HeaderRightPages)
            {
                state.SectionFormat.HeaderRightPages = HeaderRightPages;
                if (HeaderRightPages != null)
                {
                    HeaderRightPages.Render(state, sb);
                }
            }

            if (state.SectionFormat.HeaderFirstPages != HeaderFirstPages)
            {
                state.SectionFormat.HeaderFirstPages = HeaderFirstPages;
                if (HeaderFirstPages != null)
                {
                    HeaderFirstPages.Render(state, sb);
                }
            }

            if (state.SectionFormat.Footer != Footer)
            {
                state.SectionFormat.Footer = Footer;
                if (Footer != null)
                {
                    Footer.Render(state, sb);
                }
            }

            if (state.SectionFormat.FooterLeftPages != FooterLeftPages)
            {
                state.SectionFormat.FooterLeftPages = FooterLeftPages;
                if (FooterLeftPages != null)
                {
                    FooterLeftPages.Render(state, sb);
                }
            }

            if (state.SectionFormat.FooterRightPages != FooterRightPages)
            {
                state.SectionFormat.FooterRightPages = FooterRightPages;
                if (FooterRightPages != null)
                {
                    FooterRightPages.Render(state, sb);
                }
            }

            if (state.SectionFormat.FooterFirstPages != FooterFirstPages)
            {
                state.SectionFormat.FooterFirstPages = FooterFirstPages;
                if (FooterFirstPages != null)
                {
                    FooterFirstPages.Render(state, sb);
                }
            }

            // Columns
            RtfKeyword.kw_cols.WriteValue(sb, ColumnCount);
            // The column count is always written and is at least 1. Per-column settings follow
            // only when there is more than one column, and only for columns with a nonzero width
            // or right spacing.
            if (ColumnCount > 1)
            {
                for (i = 1; i <= ColumnCount; i++)
                {
                    RtfColumnsFormat column = GetColumn(i);
                    if (column.SpaceToRight != 0 || column.Width != 0)
                    {
                        // kw_colno carries the one-based number i, matching GetColumn's numbering,
                        // so the column settings that follow are tied to that column.
                        RtfKeyword.kw_colno.WriteValue(sb, i, true);
                        column.Render(state, sb);
                    }
                }
            }
        }
    }
}
