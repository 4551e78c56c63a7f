/*
 * Lays out and draws the smallest pieces of a paginated document (single characters and special
 * characters such as tabs, breaks and note separators), plus header/footer blocks, and drives
 * page-by-page formatting. Paginator creates pages one at a time and chains them through Next
 * links, passing every page the same FormatState, so options, pending endnotes and fields to
 * auto-update carry from page to page. Inline frames are formatted left to right. Each one places
 * itself after the right edge of its previous non-floating sibling and reports OutOfBounds when it
 * would pass its parent's width. Rendering then draws backgrounds, leaders and glyphs relative to
 * the parent text region's baseline.
 */
namespace PrivovanSoft.Document.Pagination
{
  using System.Collections.Generic;
  using PrivovanSoft.Document.Tables;
  using PrivovanSoft.Document.Drawing;
  using System.Linq;
  using PrivovanSoft.Document;

  /// <summary>
  /// Frame for one special character; it keeps the tab stop assigned to it so Render can pick a
  /// leader style.
  /// </summary>
  internal sealed class SpecialCharacterFrame : InlineFrame
  {
    private SpecialCharacter _specialCharacter;

    private TabStop _tab;

    public override Element ParentElement => _specialCharacter;

    public SpecialCharacterType CharacterType => _specialCharacter.CharacterType;

    /// <summary>
    /// Both ordinary and absolute tabs count as tabs, so both get leader drawing in Render.
    /// </summary>
    public override bool IsTab => _specialCharacter.CharacterType == SpecialCharacterType.Tab ||
      _specialCharacter.CharacterType == SpecialCharacterType.AbsoluteTab;

    /// <summary>
    /// Line, column and page breaks end the current line; Format never reports OutOfBounds for
    /// them.
    /// </summary>
    public override bool IsTermination =>
      _specialCharacter.CharacterType == SpecialCharacterType.LineBreak ||
      _specialCharacter.CharacterType == SpecialCharacterType.ColumnBreak ||
      _specialCharacter.CharacterType == SpecialCharacterType.PageBreak;

    public TabStop Tab
    {
      get { return _tab; }
      set { _tab = value; }
    }

    public SpecialCharacterFrame(FramesContainer parent, SpecialCharacter specialCharacter, InlineFlags flags)
      : base(parent, specialCharacter.CharacterFormat, flags)
    {
      _specialCharacter = specialCharacter;
      // Metrics are taken for character code 0, since a special character has no glyph of its own.
      _metrics = this.CharacterFormat.GetMetrics(0);
    }

    public override FormatResult Format(FormatState state)
    {
      double l = 0;
      double w = 0;
      // Floating frames are skipped so inline positions chain only through inline siblings.
      FrameBase previous = this.SiblingsBefore().FirstOrDefault(f => !(f is FloatingFrame));
      if (IsTab)
      {
        if (previous != null)
        {
          l = previous.Bounds.Right;
          // When the border differs from the previous frame's, the left edge moves past both
          // borders so they don't overlap.
          if (this.CharacterFormat.Border != (previous as InlineFrame).CharacterFormat.Border)
            l += (previous as InlineFrame).CharacterFormat.Border.Value.RenderedWidth + this.CharacterFormat.Border.Value.RenderedWidth;
        }
        else
        {
          // The first frame on a line starts just inside its own border.
          l = this.CharacterFormat.Border.Value.RenderedWidth;
        }
      }
      else
      {
        if (previous != null)
        {
          l = previous.Bounds.Right + (previous as InlineFrame).CharacterFormat.Border.Value.RenderedWidth;
        }

        // Note separators get a fixed width of 140; other non-tab special characters keep width 0
        // here.
        if (this.CharacterType == SpecialCharacterType.NoteSeparator ||
            this.CharacterType == SpecialCharacterType.NoteContinuationSeparator)
          w = 140;
      }

      // Top is the negative ascender, so y = 0 is the baseline and the frame spans one full line
      // spacing.
      this.Bounds = new Rectangle(l, -this.Metrics.Ascender, w, this.Metrics.Linespacing);

      // Terminators and overflow-permitting states always succeed, so a break is never pushed to
      // the next line.
      if (this.IsTermination || state.AllowHorizontalOverflow)
      {
        if (_specialCharacter.CharacterType == SpecialCharacterType.PageBreak)
        {
          var para = this.Ancestors().FirstOrDefault(f => f is ParagraphFrame) as ParagraphFrame;
          // A page break clears KeepWithNext on its enclosing paragraph, so that paragraph is not
          // forced onto the same page as the next one.
          para.ParagraphFormat.KeepWithNext = false;
        }

        return FormatResult.DoneAndContinue;
      }

      // The 0.05 tolerance stops rounding noise from pushing a frame that fits exactly onto the
      // next line.
      if (this.Bounds.Right + this.CharacterFormat.Border.Value.RenderedWidth + 0.05 > this.Parent.Bounds.Width)
        return FormatResult.OutOfBounds;

      return FormatResult.DoneAndContinue;
    }

    public override void Render(IRenderer renderer, RenderState state, Matrix tm)
    {
      // Only tabs and note separators draw anything; breaks render nothing.
      if (!this.IsTab && this.CharacterType != SpecialCharacterType.NoteSeparator &&
        this.CharacterType != SpecialCharacterType.NoteContinuationSeparator)
        return;

      // Background color wins over highlight; highlight is used only when background is empty or
      // automatic.
      var highlightOrBackgroundColor = this.CharacterFormat.BackgroundColor.Value;
      if (highlightOrBackgroundColor.IsEmpty || highlightOrBackgroundColor.IsAuto)
        highlightOrBackgroundColor = this.CharacterFormat.HighlightColor.Value;

      if (!highlightOrBackgroundColor.IsEmpty && !highlightOrBackgroundColor.IsAuto)
        renderer.DrawPolygon(
          new[]
          {
            new Point(this.Bounds.Left, 0),
            new Point(this.Bounds.Right, 0),
            new Point(this.Bounds.Right, this.Parent.Bounds.Height),
            new Point(this.Bounds.Left, this.Parent.Bounds.Height),
          }, null, new Brush().SetSolid(highlightOrBackgroundColor), tm);

      var metrics = this.Metrics;
      // Baseline comes from the parent text region, raised by the character's Position and the
      // metrics' vertical offset.
      double baseline = (this.Parent as TextRegion).Baseline -
        this.CharacterFormat.Position.Value - metrics.VOffset;
      var fontColor = this.CharacterFormat.FontColor.Value;

      if (this.IsTab)
      {
        var pen = new Pen(fontColor.IsAuto | fontColor.IsEmpty ? Color.Black : fontColor);
        pen.Width = metrics.Font.UnderlineThickness * metrics.VScale;

        // A leader is drawn across the whole tab width; with no leader the tab stays blank apart
        // from any fill.
        if (this._tab.Leader != TabCharacterLeader.None)
        {
          switch (_tab.Leader)
          {
            case TabCharacterLeader.Dot:
              pen.DashStyle = LineDashStyle.Dot;
              break;

            case TabCharacterLeader.Hyphen:
              // A hyphen leader is raised to strikeout height; a dot leader stays on the baseline.
              baseline -= metrics.Font.StrikeoutPosition * metrics.VScale;
              pen.DashStyle = LineDashStyle.Dash;
              break;

            case TabCharacterLeader.Underscore:
              baseline -= metrics.Font.UnderlinePosition * metrics.VScale;
              pen.DashStyle = LineDashStyle.Solid;
              break;
          }

          renderer.DrawPolygon(new[] { new Point(this.Bounds.Left, baseline), new Point(this.Bounds.Right, baseline), }, pen, null, tm);
        }
      }
      else
      {
        // A note separator is drawn as a solid line at strikeout height in the font color, or in
        // black when that color is automatic or empty.
        baseline -= metrics.Font.StrikeoutPosition * metrics.VScale;
        var points = new[] { new Point(this.Bounds.Left, baseline), new Point(this.Bounds.Right, baseline), };
        var pen = new Pen(fontColor.IsAuto || fontColor.IsEmpty ? Color.Black : fontColor);
        pen.Width = metrics.Font.UnderlineThickness * metrics.VScale;
        renderer.DrawPolygon(points, pen, null, tm);
      }
    }
  }
}

namespace PrivovanSoft.Document.Pagination
{
  using System;
  using System.Collections.Generic;
  using P = System.Linq;

  /// <summary>
  /// Formats the document into a linked chain of pages, stopping at the requested page count or
  /// when content runs out.
  /// </summary>
  internal class Paginator
  {
    private DocumentCore _document;

    private PaginatorOptions _options;

    private int _numberOfPages;

    private Page _firstPage;

    /// <summary>
    /// Walks the Next links from the first page, so it yields nothing until Paginate has run.
    /// </summary>
    public IEnumerable<Page> Pages
    {
      get
      {
        Page current = _firstPage;
        while (current != null)
        {
          yield return current;
          current = current.Next as Page;
        }
      }
    }

    public void Paginate()
    {
      // A document with no sections still gets exactly one blank page.
      if (_document.Sections.Count == 0)
      {
        _firstPage = new Page(_document);
        return;
      }

      // The list-item result is kept in a local and held alive until formatting ends.
      var items = _document.CalculateListItems();

      var state = new FormatState();
      state.Options = _options;
      state.AutoUpdateFields = new AutoUpdateFields();
      state.Endnotes = new List<NoteEntry>();
      state.Document = _document;

      int pageIndex = 0;
      Page previousPage = null;
      // Each new page is linked after the previous one before it is formatted, and the shared
      // state points to it first.
      while (pageIndex < _numberOfPages)
      {
        var page = new Page(_document);
        if (previousPage != null)
          previousPage.InsertAfterSelf(page);
        else
          _firstPage = page;
        state.Page = page;
        page.Format(state);
        pageIndex++;

        previousPage = page;
        // A page with no follow fragment holds the last content, so the loop stops early even when
        // more pages are allowed.
        if (!page.HasFollowFragment)
          break;
      }

      GC.KeepAlive(items);
      // Fields are updated only after all pages exist, so page-dependent values can see the final
      // layout.
      state.AutoUpdateFields.Update(this);
    }

    public Paginator(DocumentCore document, PaginatorOptions options, int numberOfPages)
    {
      _document = document;
      _options = options;
      _firstPage = null;
      _numberOfPages = numberOfPages;
    }
  }
}

namespace PrivovanSoft.Document.Pagination
{
  using System.Linq;
  using PrivovanSoft.Document.Fonts;
  using PrivovanSoft.Document.Drawing;
  using PrivovanSoft.Document.Tables;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Frame for one character of a run, holding its code point, width and metrics.
  /// </summary>
  internal sealed class CharFrame : InlineFrame
  {
    private Run _run;

    private int _charIndex;

    private int _char;

    private double _charWidth;

    public override Element ParentElement => _run;

    public int CharIndex => _charIndex;

    public override bool IsSpace => CharUtils.IsSpace(this.Char);

    public override bool IsWhiteSpace => CharUtils.IsWhiteSpace(this.Char);

    public override bool IsZeroWidth
    {
      get
      {
        // A soft hyphen at the end of a line (no next sibling) counts as visible, so the hyphen is
        // drawn where the word breaks.
        if (CharUtils.IsSoftHyphen(this.Char) && this.NextSibling == null)
          return false;
        return CharUtils.IsZeroWidth(this.Char);
      }
    }

    /// <summary>
    /// True only for ASCII digits '0' to '9'.
    /// </summary>
    public bool IsDecimal => _char >= 0x30 && _char <= 0x39;

    public bool IsSymbolic => false;

    /// <summary>
    /// Covers U+0590 to U+05FF, the Unicode Hebrew block.
    /// </summary>
    public override bool IsRTL => _char >= 0x590 && _char <= 0x5ff;

    public char Char => (char)_char;

    public CharFrame(FramesContainer parent, Run run, int charIndex, InlineFlags flags)
      : base(parent, run.CharacterFormat, flags)
    {
      _run = run;
      _charIndex = charIndex;
      char ch = _run.Chars[charIndex];
      // A low surrogate preceded by a high surrogate is combined into one code point.
      if (char.IsLowSurrogate(ch) && charIndex > 0 && char.IsHighSurrogate(_run.Chars[charIndex - 1]))
      {
        _char = CharUtils.Chars2Surrogate(_run.Chars[charIndex - 1], ch);
      }
      else
      {
        if (this.CharacterFormat.AllCaps.Value)
        {
          // With AllCaps the char is uppercased and then uses normal metrics below.
          ch = char.ToUpper(ch);
        }
        else if (this.CharacterFormat.SmallCaps.Value && char.IsLower(ch))
        {
          // Small caps show lowercase letters as capitals with metrics scaled to 0.8 of full size;
          // uppercase letters fall through unchanged.
          _char = char.ToUpper(ch);
          _metrics = this.CharacterFormat.GetMetrics(_char).Clone();
          _metrics.Scale(0.8);
          return;
        }

        _char = ch;
      }

      _metrics = this.CharacterFormat.GetMetrics(_char);
    }

    public override FormatResult Format(FormatState state)
    {
      double l = 0;
      // Widths are in 1/1000 em: en space 500, em space 1000, quarter-em space 250, otherwise the
      // font's glyph width.
      if (CharUtils.IsSpace(this.Char))
        _charWidth = this.Metrics.Font.GetWidth(' ');
      else if (CharUtils.IsEnSpace(Char))
        _charWidth = 500;
      else if (CharUtils.IsEmSpace(Char))
        _charWidth = 1000;
      else if (CharUtils.IsEmQuarterSpace(Char))
        _charWidth = 250;
      else
        _charWidth = this.Metrics.Font.GetWidth(_char);
      // A glyph reported as width 0 falls back to half an em.
      if (_charWidth == 0)
        _charWidth = 500;
      // Converts to layout units, for example glyph width 600 with HScale 12 gives 600 / 1000 * 12
      // = 7.2.
      _charWidth = _charWidth / 1000 * this.Metrics.HScale;
      double old_r = 0;
      FrameBase previous = this.SiblingsBefore().FirstOrDefault(f => !(f is FloatingFrame));
      if (previous != null)
      {
        // A soft hyphen before this char shrinks to zero width, since the line didn't break there;
        // its old width is kept in case it must come back.
        if (previous is CharFrame && CharUtils.IsSoftHyphen((previous as CharFrame).Char))
        {
          old_r = previous.Bounds.Width;
          previous.Bounds = new Rectangle(previous.Bounds.Left, previous.Bounds.Top, 0, previous.Bounds.Height);
        }

        l = previous.Bounds.Right;
        // Kerning applies only when both frames allow it and share the same font and horizontal
        // scale.
        if (this.AllowKerning && previous is CharFrame && (previous as CharFrame).AllowKerning &&
          this.Metrics.Font == (previous as CharFrame).Metrics.Font &&
          this.Metrics.HScale == (previous as CharFrame).Metrics.HScale)
          l += this.Metrics.Font.GetKerning((previous as CharFrame)._char, _char) / 1000 * this.Metrics.HScale;
        if (this.CharacterFormat.Border != (previous as InlineFrame).CharacterFormat.Border)
          l += (previous as InlineFrame).CharacterFormat.Border.Value.RenderedWidth + this.CharacterFormat.Border.Value.RenderedWidth;
      }
      else
      {
        l = this.CharacterFormat.Border.Value.RenderedWidth;
      }

      // Character spacing from the format is added to the glyph width.
      this.Bounds = new Rectangle(l, -this.Metrics.Ascender, _charWidth + this.CharacterFormat.Spacing.Value, this.Metrics.Linespacing);

      if (state.AllowHorizontalOverflow)
        return FormatResult.DoneAndContinue;

      if (this.Bounds.Right + this.CharacterFormat.Border.Value.RenderedWidth > this.Parent.Bounds.Width)
      {
        // On overflow the soft hyphen gets its width back, because the line will break after it.
        if (old_r > 0)
        {
          previous.Bounds = new Rectangle(previous.Bounds.Left, previous.Bounds.Top, old_r, previous.Bounds.Height);
        }

        return FormatResult.OutOfBounds;
      }

      return FormatResult.DoneAndContinue;
    }

    public override void Render(IRenderer renderer, RenderState state, Matrix tm)
    {
      if (this.IsZeroWidth)
        return;
      var highlightOrBackgroundColor = this.CharacterFormat.BackgroundColor.Value;
      if (highlightOrBackgroundColor.IsEmpty || highlightOrBackgroundColor.IsAuto)
        highlightOrBackgroundColor = this.CharacterFormat.HighlightColor.Value;

      if (!highlightOrBackgroundColor.IsEmpty && !highlightOrBackgroundColor.IsAuto)
        renderer.DrawPolygon(
          new[]
          {
            new Point(this.Bounds.Left, 0),
            new Point(this.Bounds.Right, 0),
            new Point(this.Bounds.Right, this.Parent.Bounds.Height),
            new Point(this.Bounds.Left, this.Parent.Bounds.Height),
          }, null, new Brush().SetSolid(highlightOrBackgroundColor), tm);

      // The glyph box is the bare advance width with zero height, placed on the adjusted baseline.
      var location = new Rectangle(
        this.Bounds.Left, (this.Parent as TextRegion).Baseline - this.CharacterFormat.Position.Value - this.Metrics.VOffset, _charWidth, 0);
      
      //PATCH for the case when characters are contained in a TableCell.
      //There is a problem with setting "Text color: Auto". Workaround: Set WHITE or BLACK in such cases.
      var cell = Parent?.Parent?.Parent?.Parent?.ParentElement;
      if (cell != null && cell is TableCell)
      {
        if (this.CharacterFormat.FontColor.Value.IsAuto)
        {
          var c = (cell as TableCell).CellFormat.BackgroundColor;
          if (!c.IsEmpty)
          {
            // Luma weights pick a readable color; for example, background 200,200,200 gives 200 >
            // 186, so the text becomes black.
            double dBright = 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;
            this.CharacterFormat.FontColor = (dBright > 186) ? new Color("#000000") : new Color("#ffffff");
          }
        }
      }
      
      renderer.DrawChar(_char, this.CharacterFormat, this.Metrics, location, tm);

    }
  }

  /// <summary>
  /// Lays out a header or footer as one block that never splits across pages.
  /// </summary>
  internal class HeaderFooterFrame : TextBlock
  {
    private HeaderFooter _headerFooter;

    public override Element ParentElement => _headerFooter;

    public override bool HasFollowFragment => false;

    public HeaderFooterFrame(FramesContainer parent, HeaderFooter headerFooter)
      : base(parent)
    {
      _headerFooter = headerFooter;
    }

    public override FormatResult Format(FormatState state)
    {
      // Header/footer content may overflow vertically, takes no page or column breaks and no
      // notes.
      state.AllowSingleParagraphMode = true;
      state.AllowVerticalOverflow = true;
      state.AllowPageAndColumnBreak = false;
      state.AllowNotes = false;

      if (_headerFooter.Blocks.Count == 0)
        return FormatResult.Done;
      // Formatting starts again from the first block, on a cleared frame, each time the base
      // reports NeedRestart.
      do
      {
        this.Clear();
        state.CurrentCollection = _headerFooter.Blocks;
        state.CurrentElement = _headerFooter.Blocks[0];
      } while (base.Format(state) == FormatResult.NeedRestart);

      Rectangle childBounds = this.GetChildBounds();
      // Height shrinks or grows to the bottom of the laid-out children.
      this.Bounds = new Rectangle(this.Bounds.Left, this.Bounds.Top, this.Bounds.Width, childBounds.Bottom);

      return FormatResult.Done;
    }

    public override void Render(IRenderer renderer, RenderState state, Matrix tm)
    {
      // The matrix and state are cloned, so the header/footer offset and flag don't leak back to
      // the caller.
      tm = tm.Clone();
      tm.Translate(this.Bounds.Left, this.Bounds.Top);

      state = state.Clone();
      state.IsHeaderOrFooter = true;
      base.Render(renderer, state, tm);
    }
  }
}
