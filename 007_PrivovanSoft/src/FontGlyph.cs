/*
 * Picks a font variant from a set of candidates using two tests, IsBoldWeight and
 * HasEmbeddingRestriction. The constructor fills four slots, one for each combination of the two
 * tests, and Select maps a pair of flags onto those slots. Only the slot with neither flag has a
 * fallback.
 */
using System.Linq;

internal sealed class FontGlyph
{
  private readonly string name;
  private readonly FontReader[] fonts;
  private readonly FontReader regular;
  private readonly FontReader bold;
  private readonly FontReader italic;
  private readonly FontReader boldItalic;

  public FontGlyph(string name, FontReader[] fonts)
  {
    this.name = name;
    this.fonts = fonts;
    // Each slot takes the first candidate that matches its pair of tests. A null fonts array makes
    // FirstOrDefault throw.
    this.regular = fonts.FirstOrDefault<FontReader>(font => !font.IsBoldWeight() && !font.HasEmbeddingRestriction());
    this.bold = fonts.FirstOrDefault<FontReader>(font => font.IsBoldWeight() && !font.HasEmbeddingRestriction());
    // The no-flag slot falls back to the bold-weight one, which is why bold is assigned first. For
    // example, with only one bold, unrestricted font, both slots hold it. The restricted slots
    // have no fallback and may stay null.
    if (NoFlagMatch() == null)
      this.regular = FirstFlagMatch();
    this.italic = fonts.FirstOrDefault<FontReader>(font => !font.IsBoldWeight() && font.HasEmbeddingRestriction());
    this.boldItalic = fonts.FirstOrDefault<FontReader>(font => font.IsBoldWeight() && font.HasEmbeddingRestriction());
  }

  public string Name() => this.name;

  public FontReader[] Candidates() => this.fonts;

  public FontReader NoFlagMatch() => this.regular;

  public FontReader FirstFlagMatch() => this.bold;

  public FontReader SecondFlagMatch() => this.italic;

  public FontReader BothFlagsMatch() => this.boldItalic;

  /// <summary>
  /// first selects bold weight and second selects embedding restriction, so Select(false, true)
  /// returns the non-bold restricted font, or null if there is none.
  /// </summary>
  public FontReader Select(bool first, bool second)
  {
    if (first && second)
      return this.BothFlagsMatch();
    if (first)
      return this.FirstFlagMatch();
    return second ? this.SecondFlagMatch() : this.NoFlagMatch();
  }

  public override string ToString() => this.Name();
}
