/*
 * Describes one RTF border line (style, width, spacing and colour), fills it from parsed border
 * keywords and writes it back as keywords. ApplyKeyword is fed the keywords that follow a border
 * selector. blr emits the style keyword first, then width, spacing and an optional colour. Cell
 * formats own several of these objects and route keywords to whichever one is selected.
 */
using System;
using System.Text;

namespace cyvera.rtf
{
  public class RtfBorder : RtfRenderable
  {
    internal BorderKind kind;
    internal int width;
    internal int space;
    internal RtfColor color;

    /// <summary>
    /// Starts with kind None and no colour, which blr renders as nothing at all.
    /// </summary>
    internal RtfBorder()
    {
      this.kind = BorderKind.None;
      this.width = 0;
      this.space = 0;
      this.color = (RtfColor) null;
    }

    public BorderKind Kind
    {
      get
      {
        return this.kind;
      }
      set
      {
        this.kind = value;
      }
    }

    public int Width
    {
      get
      {
        return this.width;
      }
      // Values outside 0 to 255 are ignored and the previous width stays. ApplyKeyword writes the
      // field directly, so parsed widths are not held to this range.
      set
      {
        if (value < 0 || value >= 256)
          return;
        this.width = value;
      }
    }

    public int SpaceBetweenParagraph
    {
      get
      {
        return this.space;
      }
      set
      {
        this.space = value;
      }
    }

    public RtfColor Color
    {
      get
      {
        return this.color;
      }
      set
      {
        this.color = value;
      }
    }

    /// <summary>
    /// Colours are compared by reference, so two borders holding separate RtfColor objects with the
    /// same RGB value are not equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj == this)
        return true;
      if (obj is RtfBorder)
      {
        RtfBorder rtfBorder = (RtfBorder) obj;
        if (rtfBorder.kind == this.kind && rtfBorder.width == this.width && (rtfBorder.space == this.space && rtfBorder.color == this.color))
          return true;
      }
      return false;
    }

    /// <summary>
    /// The colour object is shared with the source border, not duplicated.
    /// </summary>
    public void CopyFrom(RtfBorder border)
    {
      this.kind = border.kind;
      this.width = border.width;
      this.space = border.space;
      this.color = border.color;
    }

    /// <summary>
    /// Width, spacing and colour keywords each set their own field. Every other keyword is taken as
    /// a style selector, and its DefaultValue is cast to BorderKind. The colour keyword's value is
    /// used as an index into the document colour table.
    /// </summary>
    internal void ApplyKeyword(RtfState state, RtfKeyword keyword, int value)
    {
      if (keyword == RtfKeyword.kw_brdrw)
        this.width = value;
      else if (keyword == RtfKeyword.kw_brsp)
        this.space = value;
      else if (keyword == RtfKeyword.kw_brdrcf)
        this.Color = state.Document.Colors[value];
      else
        this.kind = (BorderKind) keyword.DefaultValue;
    }

    /// <summary>
    /// Only the listed kinds produce output. None, or any unlisted kind, returns before anything is
    /// written, including width and spacing.
    /// </summary>
    internal override void blr(RtfState state, StringBuilder sb)
    {
      switch (this.kind)
      {
        case BorderKind.SingleThickness:
          RtfKeyword.kw_brdrs.bne(sb);
          break;
        case BorderKind.DoubleThickness:
          RtfKeyword.kw_brdrth.bne(sb);
          break;
        case BorderKind.Shadowed:
          RtfKeyword.kw_brdrsh.bne(sb);
          break;
        case BorderKind.Double:
          RtfKeyword.kw_brdrdb.bne(sb);
          break;
        case BorderKind.Dotted:
          RtfKeyword.kw_brdrdot.bne(sb);
          break;
        case BorderKind.Dashed:
          RtfKeyword.kw_brdrdash.bne(sb);
          break;
        case BorderKind.Hairline:
          RtfKeyword.kw_brdrhair.bne(sb);
          break;
        case BorderKind.DashedSmall:
          RtfKeyword.kw_brdrdashsm.bne(sb);
          break;
        case BorderKind.DotDashed:
          RtfKeyword.kw_brdrdashd.bne(sb);
          break;
        case BorderKind.DotDotDashed:
          RtfKeyword.kw_brdrdashdd.bne(sb);
          break;
        case BorderKind.Inset:
          RtfKeyword.kw_brdrinset.bne(sb);
          break;
        case BorderKind.Outset:
          RtfKeyword.kw_brdroutset.bne(sb);
          break;
        case BorderKind.Triple:
          RtfKeyword.kw_brdrtriple.bne(sb);
          break;
        case BorderKind.ThickThinSmall:
          RtfKeyword.kw_brdrtnthsg.bne(sb);
          break;
        case BorderKind.ThinThickSmall:
          RtfKeyword.kw_brdrthtnsg.bne(sb);
          break;
        case BorderKind.ThinThickThinSmall:
          RtfKeyword.kw_brdrtnthtnsg.bne(sb);
          break;
        case BorderKind.ThickThinMedium:
          RtfKeyword.kw_brdrtnthmg.bne(sb);
          break;
        case BorderKind.ThinThickMedium:
          RtfKeyword.kw_brdrthtnmg.bne(sb);
          break;
        case BorderKind.ThinThickThinMedium:
          RtfKeyword.kw_brdrtnthtnmg.bne(sb);
          break;
        case BorderKind.ThickThinLarge:
          RtfKeyword.kw_brdrtnthlg.bne(sb);
          break;
        case BorderKind.ThinThickLarge:
          RtfKeyword.kw_brdrthtnlg.bne(sb);
          break;
        case BorderKind.ThinThickThinLarge:
          RtfKeyword.kw_brdrtnthtnlg.bne(sb);
          break;
        case BorderKind.Wavy:
          RtfKeyword.kw_brdrwavy.bne(sb);
          break;
        case BorderKind.DoubleWavy:
          RtfKeyword.kw_brdrwavydb.bne(sb);
          break;
        case BorderKind.Striped:
          RtfKeyword.kw_brdrdashdotstr.bne(sb);
          break;
        case BorderKind.Embossed:
          RtfKeyword.kw_brdremboss.bne(sb);
          break;
        case BorderKind.Engraved:
          RtfKeyword.kw_brdrengrave.bne(sb);
          break;
        case BorderKind.Frame:
          RtfKeyword.kw_brdrframe.bne(sb);
          break;
        default:
          return;
      }
      // A visible border always gets width and spacing, even when they are zero. Colour is written
      // only when one is set, and a trailing space closes the keyword run.
      RtfKeyword.kw_brdrw.bnd(sb, this.width);
      RtfKeyword.kw_brsp.bnd(sb, this.space);
      if (this.color != null)
        RtfKeyword.kw_brdrcf.bnd(sb, this.color.Number);
      sb.Append(' ');
    }
  }
}
