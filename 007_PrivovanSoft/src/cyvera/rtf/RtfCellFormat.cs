/*
 * Holds the formatting of one table cell: vertical alignment, the kw_cellx value and six borders
 * (four sides plus two diagonals). ApplyKeyword works as a small state machine. A border selector
 * keyword picks which border receives the following border-property keywords, and kw_cellx stores
 * its value and clears that selection. RenderFormat writes the alignment, then each visible border
 * preceded by its selector, and kw_cellx last.
 */
using System.Text;

namespace cyvera.rtf
{
  public class RtfCellFormat
  {
    private int width;
    private CellAlign align;
    /// <summary>
    /// This is the border that border-property keywords currently apply to, or null when none is
    /// selected. It only ever points at one of the six border fields, never at a separate object.
    /// </summary>
    private RtfBorder currentBorder;
    private RtfBorder diagonalLineLR;
    private RtfBorder diagonalLineRL;
    private RtfBorder borderTop;
    private RtfBorder borderLeft;
    private RtfBorder borderBottom;
    private RtfBorder borderRight;

    /// <summary>
    /// All six borders exist from the start with kind None. The getters therefore return a border
    /// object from the start, and the setters ignore null to keep that so.
    /// </summary>
    internal RtfCellFormat()
    {
      this.width = 0;
      this.align = CellAlign.Top;
      this.diagonalLineLR = new RtfBorder();
      this.diagonalLineRL = new RtfBorder();
      this.borderTop = new RtfBorder();
      this.borderLeft = new RtfBorder();
      this.borderBottom = new RtfBorder();
      this.borderRight = new RtfBorder();
      this.currentBorder = (RtfBorder) null;
    }

    public int Width
    {
      get
      {
        return this.width;
      }
      set
      {
        this.width = value;
      }
    }

    public CellAlign Align
    {
      get
      {
        return this.align;
      }
      set
      {
        this.align = value;
      }
    }

    public RtfBorder DiagonalLineLR
    {
      get
      {
        return this.diagonalLineLR;
      }
      set
      {
        if (value == null)
          return;
        this.diagonalLineLR = value;
      }
    }

    public RtfBorder DiagonalLineRL
    {
      get
      {
        return this.diagonalLineRL;
      }
      set
      {
        if (value == null)
          return;
        this.diagonalLineRL = value;
      }
    }

    public RtfBorder BorderTop
    {
      get
      {
        return this.borderTop;
      }
      set
      {
        if (value == null)
          return;
        this.borderTop = value;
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
        if (value == null)
          return;
        this.borderBottom = value;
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
        if (value == null)
          return;
        this.borderLeft = value;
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
        if (value == null)
          return;
        this.borderRight = value;
      }
    }

    /// <summary>
    /// Borders are shared with the source format rather than copied, so a later change to a border
    /// on one format shows on the other. currentBorder is not copied.
    /// </summary>
    public void CopyFrom(RtfCellFormat format)
    {
      this.width = format.width;
      this.align = format.align;
      this.diagonalLineLR = format.diagonalLineLR;
      this.diagonalLineRL = format.diagonalLineRL;
      this.borderTop = format.borderTop;
      this.borderLeft = format.borderLeft;
      this.borderBottom = format.borderBottom;
      this.borderRight = format.borderRight;
    }

    /// <summary>
    /// For example, kw_clbrdrt, then kw_brdrs, then kw_brdrw 10 sets the top border's kind and
    /// gives it width 10. A border keyword that arrives after kw_cellx and before any new selector
    /// is dropped, because currentBorder is then null.
    /// </summary>
    internal void ApplyKeyword(RtfState state, RtfKeyword keyword, int value)
    {
      if (keyword == RtfKeyword.kw_cellx)
      {
        this.width = value;
        this.currentBorder = (RtfBorder) null;
      }
      else if (keyword == RtfKeyword.kw_clvertalt || keyword == RtfKeyword.kw_clvertalc || keyword == RtfKeyword.kw_clvertalb)
        this.align = (CellAlign) keyword.DefaultValue;
      else if (keyword.Group == RtfKeywordGroup.BorderProperty)
      {
        if (this.currentBorder == null)
          return;
        this.currentBorder.ApplyKeyword(state, keyword, value);
      }
      else if (keyword == RtfKeyword.kw_cldglu)
        this.currentBorder = this.diagonalLineLR;
      else if (keyword == RtfKeyword.kw_cldgll)
        this.currentBorder = this.diagonalLineRL;
      else if (keyword == RtfKeyword.kw_clbrdrt)
        this.currentBorder = this.borderTop;
      else if (keyword == RtfKeyword.kw_clbrdrl)
        this.currentBorder = this.borderLeft;
      else if (keyword == RtfKeyword.kw_clbrdrb)
        this.currentBorder = this.borderBottom;
      else if (keyword == RtfKeyword.kw_clbrdrr)
        this.currentBorder = this.borderRight;
    }

    internal void RenderFormat(RtfState state, StringBuilder sb)
    {
      // Top is the default alignment and emits no keyword.
      switch (this.align)
      {
        case CellAlign.Center:
          RtfKeyword.kw_clvertalc.bne(sb);
          break;
        case CellAlign.Bottom:
          RtfKeyword.kw_clvertalb.bne(sb);
          break;
      }
      if (this.DiagonalLineLR.Kind != BorderKind.None)
      {
        RtfKeyword.kw_cldglu.bne(sb);
        this.DiagonalLineLR.blr(state, sb);
      }
      if (this.DiagonalLineRL.Kind != BorderKind.None)
      {
        RtfKeyword.kw_cldgll.bne(sb);
        this.DiagonalLineRL.blr(state, sb);
      }
      // Borders are written top, bottom, left, right, after the two diagonals. A border whose kind
      // is None is skipped together with its selector.
      if (this.BorderTop.Kind != BorderKind.None)
      {
        RtfKeyword.kw_clbrdrt.bne(sb);
        this.BorderTop.blr(state, sb);
      }
      if (this.BorderBottom.Kind != BorderKind.None)
      {
        RtfKeyword.kw_clbrdrb.bne(sb);
        this.BorderBottom.blr(state, sb);
      }
      if (this.BorderLeft.Kind != BorderKind.None)
      {
        RtfKeyword.kw_clbrdrl.bne(sb);
        this.BorderLeft.blr(state, sb);
      }
      if (this.BorderRight.Kind != BorderKind.None)
      {
        RtfKeyword.kw_clbrdrr.bne(sb);
        this.BorderRight.blr(state, sb);
      }
      // kw_cellx comes after every other cell keyword, mirroring ApplyKeyword, where kw_cellx ends
      // the border selection.
      RtfKeyword.kw_cellx.bnc(sb, this.width, true);
    }
  }
}
