using System.Text;

namespace PrivovanSoft.Document.Html
{
	/// <summary>
	/// Section-level page, margin, column and header/footer settings. Dispatch fills it while
	/// reading, and Render writes it only when the state holds a different instance.
	/// </summary>
	internal class RtfSectionFormat : RtfRenderable
	{
		private int _pgwsxn; // page width
		private int _pghsxn; // page height
		private int _marglsxn; // margin left
		private int _margrsxn; // margin right
		private int _margtsxn; // margin top
		private int _margbsxn; // margin bottom
		private int _headery; // max size of header
		private int _footery; // max size of footer
		private SectionBreak _break; // section break type
		/// <summary>
		/// Index used with GetColumn, which counts from 1. Reset sets it to 0, so column properties
		/// are dropped until a \colno keyword selects a column.
		/// </summary>
		private int _colno; // current column index for attributes propagation
		private int _colsx; // default calumn distance
		private bool _linebetcol; // line between columns
		private bool _lndscpsxn; // landscape layout flag
		private bool _titlepg; // different first page flag
		private int _pgnstarts; // page number start
		private bool _pgnrestart; // true if page number starts each section
		private int _pgnx; // page x number position
		private int _pgny; // page y number position
		private int _sectexpand;
		private int _sectlinegrid;
		private RtfLineCharGrid _lineCharGrid;
		private bool _sectspecifygenN;
		private RtfHeaderFooter _header; // header for all pages
		private RtfHeaderFooter _headerl; // header for left pages 
		private RtfHeaderFooter _headerr; // header for right pages
		private RtfHeaderFooter _headerf; // header for first page
		private RtfHeaderFooter _footer; // footer for all pages
		private RtfHeaderFooter _footerl; // footer for left pages
		private RtfHeaderFooter _footerr; // footer for right pages
		private RtfHeaderFooter _footerf; // footer for first page
		private System.Collections.Generic.List<RtfColumnsFormat> columns;

		/// <summary>
		///  Starting page number in this section. Assumed to be 1 if unspecified.
		/// </summary>
		public int PageNumberStarts
		{
			get { return _pgnstarts; }
			set { _pgnstarts = value; }
		}

		/// <summary>
		///  Restart page numbering for this section if true; otherwise, page numbering continues from the previous section.
		///  Assumed to be false if unspecified.
		/// </summary>
		public bool PageNumbersRestarts
		{
			get { return _pgnrestart; }
			set { _pgnrestart = value; }
		}

		/// <summary>
		///  Page number right margin. Assumed to be 720 twips (1/2 inch or 36 points) if unspecified.
		/// </summary>
		public int PageNumberRightMargin
		{
			get { return _pgnx; }
			set { _pgnx = value; }
		}

		/// <summary>
		///  Page number top margin. Assumed to be 720 twips (1/2 inch or 36 points) if unspecified.
		/// </summary>
		public int PageNumberTopMargin
		{
			get { return _pgny; }
			set { _pgny = value; }
		}

		/// <summary>
		/// Help us to calculates the height of line in rtf.
		/// </summary>
		public int CharSpaceBasement
		{
			get { return _sectexpand; }
			set { _sectexpand = value; }
		}

		/// <summary>
		/// Help us to calculates the height of line in rtf.
		/// </summary>
		public int LineGrid
		{
			get { return _sectlinegrid; }
			set { _sectlinegrid = value; }
		}

		/// <summary>
		/// Gets or sets a character grid state.
		/// </summary>
		public RtfLineCharGrid LineCharGrid
		{
			get { return _lineCharGrid; }
			set { _lineCharGrid = value; }
		}

		/// <summary>
		/// If set, this flag specifies that the paragraph should be snapped (aligned) to the document grid if one is defined. This known as character grid siwtching.
		/// </summary>
		public bool SnapTextToCharGrid
		{
			get { return _sectspecifygenN; }
			set { _sectspecifygenN = value; }
		}
		/// <summary>
		/// A Width of the page.
		/// </summary>
		public int PageWidth
		{
			get { return _pgwsxn; }
			set { _pgwsxn = value; }
		}
		/// <summary>
		/// A Height of the page.
		/// </summary>
		public int PageHeight
		{
			get { return _pghsxn; }
			set { _pghsxn = value; }
		}
		/// <summary>
		/// A Left margin.
		/// </summary>
		public int MarginLeft
		{
			get { return _marglsxn; }
			set { _marglsxn = value; }
		}
		/// <summary>
		/// A Right margin.
		/// </summary>
		public int MarginRight
		{
			get { return _margrsxn; }
			set { _margrsxn = value; }
		}
		/// <summary>
		/// A Top margin.
		/// </summary>
		public int MarginTop
		{
			get { return _margtsxn; }
			set { _margtsxn = value; }
		}
		/// <summary>
		/// A Bottom Margin.
		/// </summary>
		public int MarginBottom
		{
			get { return _margbsxn; }
			set { _margbsxn = value; }
		}
		/// <summary>
		///  Top edge adjustment for the header text. Assumed to be 30 twips if unspecified.
		/// </summary>
		public int HeaderY
		{
			get { return _headery; }
			set { _headery = value; }
		}
		/// <summary>
		///  Bottom edge adjustment for the footer text. Assumed to be 30 twips if unspecified.
		/// </summary>
		public int FooterY
		{
			get { return _footery; }
			set { _footery = value; }
		}

		/// <summary>
		/// Describes the break rule between the prior section and the section beginning with the control word.
		/// If this control word is not set, then the break rule defaults to NewPage.
		/// Row sections must begin with a column or page break.
		/// </summary>
		public SectionBreak Break
		{
			get { return _break; }
			set { _break = value; }
		}
		/// <summary>
		/// Assumed to be 1/2 inch (or 720 twips) following every column except the last one if unspecified.
		/// </summary>
		public int SpaceBetweenColumns
		{
			get { return _colsx; }
			set { _colsx = value; }
		}
		/// <summary>
		///  (Boolean) If set to true (when this control word is present), line are drawn between the columns.
		///  Otherwise (the default or when this control word is absent), there are no lines between columns.
		/// </summary>
		public bool LineBetweenColumns
		{
			get { return _linebetcol; }
			set { _linebetcol = value; }
		}
		/// <summary>
		/// Gets the number of columns that defined for this section.
		/// </summary>
		public int ColumnCount
		{
			// Always at least 1 after construction, because Reset and CopyFrom both leave one
			// default column when there would otherwise be none.
			get { return columns.Count; }
		}

		/// <summary>
		/// Get or sets a page orientation. True is landscape, false is portrait (default).
		/// </summary>
		public bool Landscape
		{
			get { return _lndscpsxn; }
			set { _lndscpsxn = value; }
		}

		/// <summary>
		///  (Boolean) If true then a different header/footer is used on first page in the section.
		///  Otherwise (the default of when this control word is absent), the first page of the section
		///  is treated the same as the rest of the pages.
		/// </summary>
		public bool TitlePage
		{
			get { return _titlepg; }
			set { _titlepg = value; }
		}

		/// <summary>
		/// A Default header.
		/// </summary>
		public RtfHeaderFooter Header
		{
			get { return _header; }
			set
			{
				_header = value;
				if (value != null) value._kind = HeaderFooterKind.Header;
			}
		}
		/// <summary>
		/// A  Header for Left Pages.
		/// </summary>
		public RtfHeaderFooter HeaderLeftPages
		{
			get { return _headerl; }
			set
			{
				_headerl = value;
				if (value != null) value._kind = HeaderFooterKind.HeaderLeftPages;
			}
		}
		/// <summary>
		/// A  Header for Right Pages.
		/// </summary>
		public RtfHeaderFooter HeaderRightPages
		{
			get { return _headerr; }
			set
			{
				_headerr = value;
				if (value != null) value._kind = HeaderFooterKind.HeaderRightPages;
			}
		}
		/// <summary>
		/// A  Header for First Page.
		/// </summary>
		public RtfHeaderFooter HeaderFirstPages
		{
			get { return _headerf; }
			set
			{
				_headerf = value;
				if (value != null) value._kind = HeaderFooterKind.HeaderFirstPages;
			}
		}
		/// <summary>
		/// A Default footer.
		/// </summary>
		public RtfHeaderFooter Footer
		{
			get { return _footer; }
			set
			{
				_footer = value;
				if (value != null) value._kind = HeaderFooterKind.Footer;
			}
		}
		/// <summary>
		/// A Footer for Left Pages.
		/// </summary>
		public RtfHeaderFooter FooterLeftPages
		{
			get { return _footerl; }
			set
			{
				_footerl = value;
				if (value != null) value._kind = HeaderFooterKind.FooterLeftPages;
			}
		}
		/// <summary>
		/// A Footer for Right Pages.
		/// </summary>
		public RtfHeaderFooter FooterRightPages
		{
			get { return _footerr; }
			set
			{
				_footerr = value;
				if (value != null) value._kind = HeaderFooterKind.FooterRightPages;
			}
		}
		/// <summary>
		/// A Footer for First Page.
		/// </summary>
		public RtfHeaderFooter FooterFirstPages
		{
			get { return _footerf; }
			set
			{
				_footerf = value;
				if (value != null) value._kind = HeaderFooterKind.FooterFirstPages;
			}
		}

		/// <summary>
		/// Gets the column format by index. 
		/// </summary>
		/// <param name="index">An index of the column format that should be returned. 
		/// In case of invalid index, the result is null.
		/// 1 to the ColumnCount property.</param>
		/// <returns>The column format. </returns>
		public RtfColumnsFormat GetColumn(int index)
		{
			// Index is 1-based. Zero, negatives and anything above ColumnCount return null instead
			// of throwing.
			if ((index < 1) || (index > this.ColumnCount)) return null;
			return columns[--index];
		}
		// adds new instance of column at the end of list
		/// <summary>
		/// Adds new column format at the end of the list.
		/// </summary>
		/// <returns>A added column format.</returns>
		public RtfColumnsFormat AddColumn()
		{
			RtfColumnsFormat column = new RtfColumnsFormat(null);
			columns.Add(column);
			return column;
		}
		// removes all columns isnstances and adds new one
		internal void SetDefaultColumn()
		{
			// Leaves exactly one column. Any columns added by an earlier \cols are discarded.
			columns.Clear();
			AddColumn();
		}
		/// <summary>
		/// Make all parameters as they should be at section start (\sectd control sequence).
		/// </summary>
		public void Reset()
		{
			// Reset leaves the margins and the header/footer references untouched. For \sectd,
			// Dispatch takes the margins from the document right after this call.
			_headery = 720;
			_footery = 720;
			_break = SectionBreak.NewPage;
			_colno = 0;
			_colsx = RtfKeyword.kw_colsx.DefaultValue;
			// Zero here until a \pgwsxn/\pghsxn or the document size is applied after Reset.
			this.PageWidth = 0;
			this.PageHeight = 0;
			_linebetcol = false;
			_lndscpsxn = false;
			_titlepg = false;
			_pgnstarts = 1;
			_pgnrestart = false;
			_pgnx = 720;
			_pgny = 720;
			_sectexpand = 0;
			_sectlinegrid = 0;
			_lineCharGrid = RtfLineCharGrid.Default;
			_sectspecifygenN = false;
			// Called last, so the column list is rebuilt after the other fields; needs the list
			// created in the constructor.
			SetDefaultColumn();
		}
		/// <summary>
		/// Checks whether the <paramref name="obj"/> equals with current instance.
		/// </summary>
		/// <param name="obj">Other instance to check.</param>
		/// <returns>True if <paramref name="obj"/> references to the same instance.</returns>
		public override bool Equals(object obj)
		{
			// Reference identity only. Render relies on this, so an equal-valued but separate
			// instance is always rendered in full.
			if (obj == this) return true;

			return false;
		}
		/// <summary>
		/// Copy all parameters from <paramref name="format"/> to current instance.
		/// </summary>
		/// <param name="format">Format to copy from.</param>
		public void CopyFrom(RtfSectionFormat format)
		{
			if (format == null) return;

			// Keeps the one-column minimum even when the source has no columns.
			if (format.ColumnCount == 0)
			{
				SetDefaultColumn();
			}
			else
			{
				// Each column gets a new RtfColumnsFormat filled by CopyFrom, so later edits to
				// this section's columns do not reach the source's column objects.
				this.columns.Clear();
				for (int i = 0; i < format.ColumnCount; i++)
					this.AddColumn().CopyFrom(format.GetColumn(i + 1));
			}

			this.SpaceBetweenColumns = format.SpaceBetweenColumns;
			this.LineBetweenColumns = format.LineBetweenColumns;
			this.Break = format.Break;
			this.PageWidth = format.PageWidth;
			this.PageHeight = format.PageHeight;
			this.MarginLeft = format.MarginLeft;
			this.MarginRight = format.MarginRight;
			this.MarginTop = format.MarginTop;
			this.MarginBottom = format.MarginBottom;
			this.HeaderY = format.HeaderY;
			// Header and footer objects are shared with the source, not copied. Render compares
			// them by reference, so a shared object is written only once.
			this.Header = format.Header;
			this.HeaderLeftPages = format.HeaderLeftPages;
			this.HeaderRightPages = format.HeaderRightPages;
			this.HeaderFirstPages = format.HeaderFirstPages;
			this.FooterY = format.FooterY;
			this.Footer = format.Footer;
			this.FooterLeftPages = format.FooterLeftPages;
			this.FooterRightPages = format.FooterRightPages;
			this.FooterFirstPages = format.FooterFirstPages;
			this.TitlePage = format.TitlePage;
			this.PageNumberStarts = format.PageNumberStarts;
			this.PageNumbersRestarts = format.PageNumbersRestarts;
			this.PageNumberRightMargin = format.PageNumberRightMargin;
			this.PageNumberTopMargin = format.PageNumberTopMargin;
			this.Landscape = format.Landscape;
			this.CharSpaceBasement = format.CharSpaceBasement;
			this.LineGrid = format.LineGrid;
			this.LineCharGrid = format.LineCharGrid;
			this.SnapTextToCharGrid = format.SnapTextToCharGrid;
		}

		#region Internals
		internal RtfSectionFormat()
		{
			// Must exist before Reset, which calls SetDefaultColumn on this list.
			columns = new System.Collections.Generic.List<RtfColumnsFormat>();
			_header = null;
			_headerl = null;
			_headerr = null;
			_headerf = null;
			_footer = null;
			_footerl = null;
			_footerr = null;
			_footerf = null;
			// Constructor state therefore equals the \sectd defaults: one column, NewPage break,
			// page number start 1.
			this.Reset();
		}
		/// <summary>
		/// Applies one parsed control word. Flag keywords set their flag to true whatever the
		/// parameter; unknown keywords are ignored.
		/// </summary>
		internal void Dispatch(RtfState state, RtfKeyword keyword, int value)
		{
			if (keyword == RtfKeyword.kw_sectd)
			{
				// Reset zeroes the page size, so the document values must be copied after it, not
				// before.
				this.Reset();
				this.PageWidth = state.Document.PageWidth;
				this.PageHeight = state.Document.PageHeight;
				this.MarginLeft = state.Document.MarginLeft;
				this.MarginRight = state.Document.MarginRight;
				this.MarginTop = state.Document.MarginTop;
				this.MarginBottom = state.Document.MarginBottom;

				return;
			}
			if (keyword.Group == RtfKeywordGroup.ColumnProperty)
			{
				// Targets the column chosen by the last \colno. With no \colno, or an out-of-range
				// one, GetColumn returns null and the property is lost.
				RtfColumnsFormat col = this.GetColumn(_colno);
				if (col != null) col.Dispatch(keyword, value);
				return;
			}
			if (keyword == RtfKeyword.kw_pgwsxn) { _pgwsxn = value; return; }
			if (keyword == RtfKeyword.kw_pghsxn) { _pghsxn = value; return; }
			if (keyword == RtfKeyword.kw_marglsxn) { _marglsxn = value; return; }
			if (keyword == RtfKeyword.kw_margrsxn) { _margrsxn = value; return; }
			if (keyword == RtfKeyword.kw_margtsxn) { _margtsxn = value; return; }
			if (keyword == RtfKeyword.kw_margbsxn) { _margbsxn = value; return; }
			if (keyword == RtfKeyword.kw_headery) { _headery = value; return; }
			if (keyword == RtfKeyword.kw_footery) { _footery = value; return; }
			// The break type comes from the keyword's DefaultValue cast to SectionBreak; the
			// numeric parameter is ignored.
			if (keyword == RtfKeyword.kw_sbknone ||
				keyword == RtfKeyword.kw_sbkcol ||
				keyword == RtfKeyword.kw_sbkpage ||
				keyword == RtfKeyword.kw_sbkeven ||
				keyword == RtfKeyword.kw_sbkodd) { _break = (SectionBreak)keyword.DefaultValue; return; }
			if (keyword == RtfKeyword.kw_lndscpsxn) { _lndscpsxn = true; return; }
			if (keyword == RtfKeyword.kw_colno) { _colno = value; return; }
			if (keyword == RtfKeyword.kw_linebetcol) { _linebetcol = true; return; }
			if (keyword == RtfKeyword.kw_colsx) { _colsx = value; return; }
			if (keyword == RtfKeyword.kw_cols)
			{
				// One column already exists after \sectd, so \colsN adds N-1 more: \cols3 gives 1
				// + 2 = 3 columns. N of 1 or less adds none.
				value--;
				while (value-- > 0) AddColumn();
				return;
			}
			if (keyword == RtfKeyword.kw_titlepg) { _titlepg = true; return; }
			if (keyword == RtfKeyword.kw_pgnstarts) { _pgnstarts = value; return; }
			if (keyword == RtfKeyword.kw_pgncont) { _pgnrestart = false; return; }
			if (keyword == RtfKeyword.kw_pgnrestart) { _pgnrestart = true; return; }
			if (keyword == RtfKeyword.kw_pgnx) { _pgnx = value; return; }
			if (keyword == RtfKeyword.kw_pgny) { _pgny = value; return; }
			if (keyword == RtfKeyword.kw_sectexpand) { _sectexpand = value; return; }
			if (keyword == RtfKeyword.kw_sectlinegrid) { _sectlinegrid = value; return; }
			// As with breaks, the grid mode is the keyword's DefaultValue, not its parameter.
			if (keyword == RtfKeyword.kw_sectdefaultcl ||
				keyword == RtfKeyword.kw_sectspecifycl ||
				keyword == RtfKeyword.kw_sectspecifyl) { _lineCharGrid = (RtfLineCharGrid)keyword.DefaultValue; return; }
			if (keyword == RtfKeyword.kw_sectspecifygenN) { _sectspecifygenN = true; return; }
		}
		internal override void Render(RtfState state, StringBuilder sb)
		{
			// Skipped only when the state already holds this exact instance; see Equals.
			if (state.SectionFormat.Equals(this)) return;
			// section def.

			RtfKeyword.kw_sectd.Render(sb);
			// If any one value differs from the document, all six are written, so the section
			// never mixes document and section values.
			if (this.PageWidth != state.Document.PageWidth ||
				this.PageHeight != state.Document.PageHeight ||
				this.MarginLeft != state.Document.MarginLeft ||
				this.MarginRight != state.Document.MarginRight ||
				this.MarginTop != state.Document.MarginTop ||
				this.MarginBottom != state.Document.MarginBottom)
			{
				RtfKeyword.kw_pgwsxn.Render(sb, this.PageWidth, true);
				RtfKeyword.kw_pghsxn.Render(sb, this.PageHeight, true);
				RtfKeyword.kw_marglsxn.Render(sb, this.MarginLeft, true);
				RtfKeyword.kw_margrsxn.Render(sb, this.MarginRight, true);
				RtfKeyword.kw_margtsxn.Render(sb, this.MarginTop, true);
				RtfKeyword.kw_margbsxn.Render(sb, this.MarginBottom, true);
			}
			if (this.Landscape != state.Document.Landscape)
				RtfKeyword.kw_lndscpsxn.Render(sb, this.Landscape);
			RtfKeyword.kw_headery.Render(sb, _headery);
			RtfKeyword.kw_footery.Render(sb, _footery);
			// NewPage is not written because it is the break \sectd already implies.
			switch (_break)
			{
				case SectionBreak.NoBreak: RtfKeyword.kw_sbknone.Render(sb); break;
				case SectionBreak.NewColumn: RtfKeyword.kw_sbkcol.Render(sb); break;
				case SectionBreak.NewEvenPage: RtfKeyword.kw_sbkeven.Render(sb); break;
				case SectionBreak.NewOddPage: RtfKeyword.kw_sbkodd.Render(sb); break;
			}
			RtfKeyword.kw_colsx.Render(sb, _colsx);
			RtfKeyword.kw_linebetcol.Render(sb, _linebetcol);
			RtfKeyword.kw_titlepg.Render(sb, _titlepg);
			RtfKeyword.kw_pgnstarts.Render(sb, _pgnstarts);
			RtfKeyword.kw_pgnrestart.Render(sb, _pgnrestart);
			RtfKeyword.kw_pgnx.Render(sb, _pgnx);
			RtfKeyword.kw_pgny.Render(sb, _pgny);
			RtfKeyword.kw_sectexpand.Render(sb, _sectexpand);
			RtfKeyword.kw_sectlinegrid.Render(sb, _sectlinegrid);
			// Default grid mode emits nothing for the same reason.
			switch (_lineCharGrid)
			{
				case RtfLineCharGrid.NumberOfChars: RtfKeyword.kw_sectspecifycl.Render(sb); break;
				case RtfLineCharGrid.NumberOfCharsAndLines: RtfKeyword.kw_sectspecifyl.Render(sb); break;
			}
			RtfKeyword.kw_sectspecifygenN.Render(sb, _sectspecifygenN);
			// \cols is always written, even for one column.
			RtfKeyword.kw_cols.Render(sb, this.ColumnCount);
			// Per-column formats only matter with several columns. A column with zero width and
			// zero spacing is skipped.
			if (this.ColumnCount > 1)
			{
				for (int i = 1; i <= this.ColumnCount; i++)
				{
					RtfColumnsFormat col = this.GetColumn(i);
					if (col.SpaceToRight != 0 || col.Width != 0)
					{
						// Column numbers are written 1-based, matching GetColumn.
						RtfKeyword.kw_colno.Render(sb, i, true);
						col.Render(state, sb);
					}
				}
			}
			// header
			if (!object.ReferenceEquals(state.SectionFormat.Header, this.Header))
			{
				// The state is updated before rendering, so a later section holding the same
				// object sees no change and does not write it again. A null header only clears the
				// state and writes nothing.
				state.SectionFormat.Header = _header;
				if (this.Header != null) this.Header.Render(state, sb);
			}
			if (!object.ReferenceEquals(state.SectionFormat.HeaderLeftPages, this.HeaderLeftPages))
			{
				state.SectionFormat.HeaderLeftPages = _headerl;
				if (this.HeaderLeftPages != null) this.HeaderLeftPages.Render(state, sb);
			}
			if (!object.ReferenceEquals(state.SectionFormat.HeaderRightPages, this.HeaderRightPages))
			{
				state.SectionFormat.HeaderRightPages = _headerr;
				if (this.HeaderRightPages != null) this.HeaderRightPages.Render(state, sb);
			}
			if (!object.ReferenceEquals(state.SectionFormat.HeaderFirstPages, this.HeaderFirstPages))
			{
				state.SectionFormat.HeaderFirstPages = _headerf;
				if (this.HeaderFirstPages != null) this.HeaderFirstPages.Render(state, sb);
			}
			// footer
			if (!object.ReferenceEquals(state.SectionFormat.Footer, this.Footer))
			{
				state.SectionFormat.Footer = _footer;
				if (this.Footer != null) this.Footer.Render(state, sb);
			}
			if (!object.ReferenceEquals(state.SectionFormat.FooterLeftPages, this.FooterLeftPages))
			{
				state.SectionFormat.FooterLeftPages = _footerl;
				if (this.FooterLeftPages != null) this.FooterLeftPages.Render(state, sb);
			}
			if (!object.ReferenceEquals(state.SectionFormat.FooterRightPages, this.FooterRightPages))
			{
				state.SectionFormat.FooterRightPages = _footerr;
				if (this.FooterRightPages != null) this.FooterRightPages.Render(state, sb);
			}
			if (!object.ReferenceEquals(state.SectionFormat.FooterFirstPages, this.FooterFirstPages))
			{
				state.SectionFormat.FooterFirstPages = _footerf;
				if (this.FooterFirstPages != null) this.FooterFirstPages.Render(state, sb);
			}
		}
		#endregion Internals
	}
}
