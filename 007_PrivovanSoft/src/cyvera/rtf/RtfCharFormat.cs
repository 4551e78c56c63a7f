/*
 * Holds the character formatting of a run of text (weight, slant, caps, colours, font, size,
 * scaling, spacing, underline, vertical offset and hidden) and converts it to and from RTF
 * keywords. ApplyKeyword changes one attribute per parsed keyword and looks up colour and font
 * numbers through the document held by the state. blr writes the whole format back as a keyword
 * sequence. Reset, ResetColors and ResetFont together give the plain state used for kw_plain, and
 * Style maps the format to and from System.Drawing.FontStyle.
 */
using System;
using System.Drawing;
using System.Text;

namespace cyvera.rtf
{
  public class RtfCharFormat : RtfRenderable
  {
    private bool bold;
    private bool caps;
    private RtfColor backColor;
    private RtfColor foreColor;
    private int charScale;
    private int spaceExpansion;
    private RtfFont font;
    private int fontSize;
    private bool italic;
    private bool smallCap;
    private bool strikethrough;
    private UnderlineKind underline;
    private RtfColor underlineColor;
    private int move;
    private bool hidden;
    private bool subscript;
    private bool superscript;

    /// <summary>
    /// Only Reset runs here, so colours and font stay null until ResetColors and ResetFont are
    /// called with a document.
    /// </summary>
    internal RtfCharFormat()
    {
      this.Reset();
    }

    public bool Bold
    {
      get
      {
        return this.bold;
      }
      set
      {
        this.bold = value;
      }
    }

    public bool Caps
    {
      get
      {
        return this.caps;
      }
      set
      {
        this.caps = value;
      }
    }

    public RtfColor BackColor
    {
      get
      {
        return this.backColor;
      }
      set
      {
        this.backColor = value;
      }
    }

    public RtfColor ForeColor
    {
      get
      {
        return this.foreColor;
      }
      set
      {
        this.foreColor = value;
      }
    }

    public int CharScale
    {
      get
      {
        return this.charScale;
      }
      set
      {
        this.charScale = value;
      }
    }

    public int SpaceExpansion
    {
      get
      {
        return this.spaceExpansion;
      }
      set
      {
        this.spaceExpansion = value;
      }
    }

    public RtfFont Font
    {
      get
      {
        return this.font;
      }
      set
      {
        this.font = value;
      }
    }

    public int FontSize
    {
      get
      {
        return this.fontSize;
      }
      set
      {
        this.fontSize = value;
      }
    }

    public bool Italic
    {
      get
      {
        return this.italic;
      }
      set
      {
        this.italic = value;
      }
    }

    public bool SmallCap
    {
      get
      {
        return this.smallCap;
      }
      set
      {
        this.smallCap = value;
      }
    }

    public bool Strikethrough
    {
      get
      {
        return this.strikethrough;
      }
      set
      {
        this.strikethrough = value;
      }
    }

    /// <summary>
    /// Setting Subscript to true clears Superscript, and Superscript does the same in reverse, so
    /// the two are never both true. Setting either one to false leaves the other untouched.
    /// </summary>
    public bool Subscript
    {
      get
      {
        return this.subscript;
      }
      set
      {
        this.subscript = value;
        if (!value)
          return;
        this.superscript = false;
      }
    }

    public bool Superscript
    {
      get
      {
        return this.superscript;
      }
      set
      {
        this.superscript = value;
        if (!value)
          return;
        this.subscript = false;
      }
    }

    public UnderlineKind Underline
    {
      get
      {
        return this.underline;
      }
      set
      {
        this.underline = value;
      }
    }

    public RtfColor UnderlineColor
    {
      get
      {
        return this.underlineColor;
      }
      set
      {
        this.underlineColor = value;
      }
    }

    /// <summary>
    /// Positive values raise the text and negative values lower it. ApplyKeyword stores kw_dn
    /// values negated, and blr splits them back into kw_up or kw_dn.
    /// </summary>
    public int Move
    {
      get
      {
        return this.move;
      }
      set
      {
        this.move = value;
      }
    }

    public bool Hidden
    {
      get
      {
        return this.hidden;
      }
      set
      {
        this.hidden = value;
      }
    }

    public FontStyle Style
    {
      get
      {
        // Bold is assigned rather than or-ed because it is the first flag tested. Any underline
        // kind, not only Single, maps to FontStyle.Underline, so Dotted reads back as Underline
        // and becomes Single if it is set again through Style.
        FontStyle fontStyle = FontStyle.Regular;
        if (this.Bold)
          fontStyle = FontStyle.Bold;
        if (this.Italic)
          fontStyle |= FontStyle.Italic;
        if (this.Strikethrough)
          fontStyle |= FontStyle.Strikeout;
        if (this.Underline != UnderlineKind.None)
          fontStyle |= FontStyle.Underline;
        return fontStyle;
      }
      // Each flag overwrites its attribute, so setting Style to Italic alone clears bold,
      // strikeout and underline. Caps, colours, size and the rest are left as they are.
      set
      {
        this.Bold = (value & FontStyle.Bold) == FontStyle.Bold;
        this.Italic = (value & FontStyle.Italic) == FontStyle.Italic;
        this.Strikethrough = (value & FontStyle.Strikeout) == FontStyle.Strikeout;
        if ((value & FontStyle.Underline) == FontStyle.Underline)
          this.Underline = UnderlineKind.Single;
        else
          this.Underline = UnderlineKind.None;
      }
    }

    /// <summary>
    /// Under RTF a fontSize of 24 is in half-points, so 12 points, and a charScale of 100 is
    /// unscaled width. Colours and font are set to null here; ResetColors and ResetFont assign the
    /// document defaults.
    /// </summary>
    public void Reset()
    {
      this.bold = false;
      this.caps = false;
      this.charScale = 100;
      this.spaceExpansion = 0;
      this.fontSize = 24;
      this.italic = false;
      this.smallCap = false;
      this.strikethrough = false;
      this.underline = UnderlineKind.None;
      this.move = 0;
      this.hidden = false;
      this.subscript = false;
      this.superscript = false;
      this.BackColor = (RtfColor) null;
      this.ForeColor = (RtfColor) null;
      this.UnderlineColor = (RtfColor) null;
      this.Font = (RtfFont) null;
    }

    /// <summary>
    /// Colours and font are copied as shared object references, not duplicated.
    /// </summary>
    public void CopyFrom(RtfCharFormat format)
    {
      this.bold = format.bold;
      this.caps = format.caps;
      this.BackColor = format.BackColor;
      this.ForeColor = format.ForeColor;
      this.UnderlineColor = format.UnderlineColor;
      this.charScale = format.charScale;
      this.spaceExpansion = format.spaceExpansion;
      this.Font = format.Font;
      this.fontSize = format.fontSize;
      this.italic = format.italic;
      this.smallCap = format.smallCap;
      this.strikethrough = format.strikethrough;
      this.subscript = format.subscript;
      this.superscript = format.superscript;
      this.underline = format.underline;
      this.move = format.move;
      this.hidden = format.hidden;
    }

    /// <summary>
    /// Colour 0 of the document table is used for all three colours when the table has any entry,
    /// and null is used when it is empty.
    /// </summary>
    internal void ResetColors(RtfDocument document)
    {
      if (document.Colors.Count > 0)
      {
        this.BackColor = document.Colors[0];
        this.ForeColor = document.Colors[0];
        this.UnderlineColor = document.Colors[0];
      }
      else
      {
        this.BackColor = (RtfColor) null;
        this.ForeColor = (RtfColor) null;
        this.UnderlineColor = (RtfColor) null;
      }
    }

    internal void ResetFont(RtfDocument document)
    {
      this.Font = document.Fonts[0];
    }

    /// <summary>
    /// Toggle keywords treat any nonzero value as on, so kw_b 0 turns bold off. Colour keywords use
    /// their value as an index into the document colour table, and kw_f goes through Fonts.GetFont.
    /// Both kw_cb and kw_highlight land in BackColor. kw_dn 6 stores a Move of -6, and keywords not
    /// listed here change nothing.
    /// </summary>
    internal void ApplyKeyword(RtfState state, RtfKeyword keyword, int value)
    {
      if (keyword == RtfKeyword.kw_plain)
      {
        // Reset leaves colours and font null, so the two calls after it then take them from the
        // document.
        this.Reset();
        this.ResetColors(state.Document);
        this.ResetFont(state.Document);
      }
      else if (keyword == RtfKeyword.kw_b)
        this.Bold = value != 0;
      else if (keyword == RtfKeyword.kw_caps)
        this.Caps = value != 0;
      else if (keyword == RtfKeyword.kw_cb || keyword == RtfKeyword.kw_highlight)
        this.BackColor = state.Document.Colors[value];
      else if (keyword == RtfKeyword.kw_cf)
        this.ForeColor = state.Document.Colors[value];
      else if (keyword == RtfKeyword.kw_charscalex)
        this.CharScale = value;
      else if (keyword == RtfKeyword.kw_dn)
        this.Move = -value;
      else if (keyword == RtfKeyword.kw_up)
        this.Move = value;
      else if (keyword == RtfKeyword.kw_expndtw)
        this.SpaceExpansion = value;
      else if (keyword == RtfKeyword.kw_f)
        this.Font = state.Document.Fonts.GetFont(value);
      else if (keyword == RtfKeyword.kw_fs)
        this.FontSize = value;
      else if (keyword == RtfKeyword.kw_i)
        this.Italic = value != 0;
      else if (keyword == RtfKeyword.kw_scaps)
        this.SmallCap = value != 0;
      else if (keyword == RtfKeyword.kw_strike)
        this.Strikethrough = value != 0;
      else if (keyword == RtfKeyword.kw_sub)
        this.Subscript = value != 0;
      else if (keyword == RtfKeyword.kw_super)
        this.Superscript = value != 0;
      else if (keyword == RtfKeyword.kw_nosupersub)
      {
        // Both assignments are needed, because clearing one flag through its property never
        // touches the other.
        this.Subscript = false;
        this.Superscript = false;
      }
      else if (keyword == RtfKeyword.kw_ul || keyword == RtfKeyword.kw_uld || (keyword == RtfKeyword.kw_uldash || keyword == RtfKeyword.kw_uldashd) || (keyword == RtfKeyword.kw_uldashdd || keyword == RtfKeyword.kw_uldb || (keyword == RtfKeyword.kw_ulhwave || keyword == RtfKeyword.kw_ulldash)) || (keyword == RtfKeyword.kw_ulth || keyword == RtfKeyword.kw_ulthd || (keyword == RtfKeyword.kw_ulthdash || keyword == RtfKeyword.kw_ulthdashd) || (keyword == RtfKeyword.kw_ulthdashdd || keyword == RtfKeyword.kw_ulthldash || (keyword == RtfKeyword.kw_ululdbwave || keyword == RtfKeyword.kw_ulw))) || keyword == RtfKeyword.kw_ulwave)
      {
        // The style comes from the keyword's DefaultValue, cast to UnderlineKind. A zero value, as
        // in kw_ul 0, turns underline off whatever the style.
        if (value != 0)
          this.underline = (UnderlineKind) keyword.DefaultValue;
        else
          this.underline = UnderlineKind.None;
      }
      else if (keyword == RtfKeyword.kw_ulnone)
        this.underline = UnderlineKind.None;
      else if (keyword == RtfKeyword.kw_v)
        this.hidden = value != 0;
    }

    /// <summary>
    /// Every boolean flag goes through Q4ocMgnDe, while colours and font are written only when set,
    /// using their Number values. The background is always written as kw_highlight, so a format
    /// parsed from kw_cb renders with kw_highlight instead.
    /// </summary>
    internal override void blr(RtfState state, StringBuilder sb)
    {
      RtfKeyword.kw_b.Q4ocMgnDe(sb, this.bold);
      RtfKeyword.kw_caps.Q4ocMgnDe(sb, this.caps);
      if (this.backColor != null)
        RtfKeyword.kw_highlight.bnd(sb, this.backColor.Number);
      if (this.foreColor != null)
        RtfKeyword.kw_cf.bnd(sb, this.foreColor.Number);
      RtfKeyword.kw_charscalex.bnd(sb, this.charScale);
      RtfKeyword.kw_expndtw.bnd(sb, this.spaceExpansion);
      if (this.Font != null)
        RtfKeyword.kw_f.bnd(sb, this.Font.Number);
      RtfKeyword.kw_fs.bnd(sb, this.FontSize);
      RtfKeyword.kw_i.Q4ocMgnDe(sb, this.Italic);
      RtfKeyword.kw_scaps.Q4ocMgnDe(sb, this.SmallCap);
      RtfKeyword.kw_strike.Q4ocMgnDe(sb, this.Strikethrough);
      RtfKeyword.kw_sub.Q4ocMgnDe(sb, this.Subscript);
      RtfKeyword.kw_super.Q4ocMgnDe(sb, this.Superscript);
      // UnderlineKind.None matches no case and writes nothing.
      switch (this.underline)
      {
        case UnderlineKind.Single:
          RtfKeyword.kw_ul.bne(sb);
          break;
        case UnderlineKind.Dotted:
          RtfKeyword.kw_uld.bne(sb);
          break;
        case UnderlineKind.Dashed:
          RtfKeyword.kw_uldash.bne(sb);
          break;
        case UnderlineKind.DashDotted:
          RtfKeyword.kw_uldashd.bne(sb);
          break;
        case UnderlineKind.DashDotDotted:
          RtfKeyword.kw_uldashdd.bne(sb);
          break;
        case UnderlineKind.Double:
          RtfKeyword.kw_uldb.bne(sb);
          break;
        case UnderlineKind.HeavyWave:
          RtfKeyword.kw_ulhwave.bne(sb);
          break;
        case UnderlineKind.LongDashed:
          RtfKeyword.kw_ulldash.bne(sb);
          break;
        case UnderlineKind.Thick:
          RtfKeyword.kw_ulth.bne(sb);
          break;
        case UnderlineKind.ThickDotted:
          RtfKeyword.kw_ulthd.bne(sb);
          break;
        case UnderlineKind.ThickDashed:
          RtfKeyword.kw_ulthdash.bne(sb);
          break;
        case UnderlineKind.ThickDashDotted:
          RtfKeyword.kw_ulthdashd.bne(sb);
          break;
        case UnderlineKind.ThickDashDotDotted:
          RtfKeyword.kw_ulthdashdd.bne(sb);
          break;
        case UnderlineKind.ThickLongDashed:
          RtfKeyword.kw_ulthldash.bne(sb);
          break;
        case UnderlineKind.DoubleWave:
          RtfKeyword.kw_ululdbwave.bne(sb);
          break;
        case UnderlineKind.Word:
          RtfKeyword.kw_ulw.bne(sb);
          break;
        case UnderlineKind.Wave:
          RtfKeyword.kw_ulwave.bne(sb);
          break;
      }
      // A zero offset writes neither keyword. A Move of -6 writes kw_dn with the value 6.
      if (this.Move > 0)
        RtfKeyword.kw_up.bnc(sb, this.Move, true);
      else if (this.Move < 0)
        RtfKeyword.kw_dn.bnc(sb, -this.Move, true);
      RtfKeyword.kw_v.Q4ocMgnDe(sb, this.hidden);
    }
  }
}
