/*
 * Resolves a single font face together with its family. A lookup by family first searches that
 * family's own faces; lookups by name or by family then try the secondary links, then a name
 * search of the primary links, and finally take the face of ThirdRegular. The static constructor
 * picks fourteen built-in matches from the secondary links by family name, slant and weight, and
 * those statics supply the last fallback. Equality and hashing look only at the face, never at the
 * family.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

#nullable enable
internal sealed class FontMatch : IEquatable<FontMatch>
{
  private readonly FontFace fontFace;
  private readonly FontMatch2 family;
  internal static readonly FontMatch Regular;
  internal static readonly FontMatch Bold;
  internal static readonly FontMatch Italic;
  internal static readonly FontMatch BoldItalic;
  internal static readonly FontMatch SecondRegular;
  internal static readonly FontMatch SecondBold;
  internal static readonly FontMatch SecondItalic;
  internal static readonly FontMatch SecondBoldItalic;
  internal static readonly FontMatch ThirdRegular;
  internal static readonly FontMatch ThirdBold;
  internal static readonly FontMatch ThirdItalic;
  internal static readonly FontMatch ThirdBoldItalic;
  internal static readonly FontMatch SymbolFont;
  internal static readonly FontMatch DingbatFont;

  internal FontMatch(FontMatch2 family, FontFace fontFace)
  {
    this.family = family;
    this.fontFace = fontFace;
  }

  /// <summary>
  /// Wraps a lone face in a new family that carries the face's own family name and holds only that
  /// face.
  /// </summary>
  internal FontMatch(FontFace fontFace)
  {
    this.family = new FontMatch2(fontFace.GetFamilyName(), new FontFace[1] { fontFace });
    this.fontFace = fontFace;
  }

  public FontMatch(string name)
  {
    FontMatch.NameMatcher matcher = new FontMatch.NameMatcher();
    matcher.Name = name;
    if (matcher.Name == null)
      throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746237));
    // First choice: the best face among secondary links whose family name equals the given name,
    // compared ordinally and ignoring case, with normal slant, weight and stretch requested.
    FontMatch match = FontFaceParser.FindBestFace(PackageLocator.GetSecondaryLinks().Where<FontMatch>(new Func<FontMatch, bool>(matcher.MatchesName)), new bool?(), FontSlant.Normal, FontWeight.Normal, FontStretch.Normal);
    if (match == null)
      match = FontFaceParser.FindBestFaceByName((IEnumerable<FontMatch>) PackageLocator.GetPrimaryLinks(), matcher.Name, new bool?(), FontSlant.Normal, FontWeight.Normal, FontStretch.Normal, true);
    if (match != null)
    {
      this.family = match.GetFamily();
      this.fontFace = match.GetFontFace();
    }
    else
    {
      // No match anywhere: the family is built with the requested name but holds only
      // ThirdRegular's face, so the family name need not match the face's own family.
      this.family = new FontMatch2(matcher.Name, new FontFace[1] { FontMatch.ThirdRegular.GetFontFace() });
      this.fontFace = FontMatch.ThirdRegular.GetFontFace();
    }
  }

  /// <summary>
  /// Slant, weight and stretch are passed unchanged to every search step below.
  /// </summary>
  public FontMatch(FontMatch2 family, FontSlant style, FontWeight weight, FontStretch stretch)
  {
    FontMatch.FamilyMatcher matcher = new FontMatch.FamilyMatcher();
    matcher.Family = family;
    if (matcher.Family == null)
      throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746186));
    this.family = matcher.Family;
    // The family's own faces are searched first; each later step runs only while no face has been
    // found.
    this.fontFace = FontFaceParser.FindBestFace(matcher.Family.GetFaces(), new bool?(), style, weight, stretch);
    if (this.GetFontFace() != null)
      return;
    // Unlike the name constructor, this family comparison uses invariant culture rather than
    // ordinal rules; the ?. turns a null result from FindBestFace into a null face instead of
    // throwing.
    this.fontFace = FontFaceParser.FindBestFace(PackageLocator.GetSecondaryLinks().Where<FontMatch>(new Func<FontMatch, bool>(matcher.MatchesFamily)), new bool?(), style, weight, stretch)?.GetFontFace();
    if (this.GetFontFace() != null)
      return;
    this.fontFace = FontFaceParser.FindBestFaceByName((IEnumerable<FontMatch>) PackageLocator.GetPrimaryLinks(), matcher.Family.FamilyName(), new bool?(), style, weight, stretch, true)?.GetFontFace();
    if (this.GetFontFace() != null)
      return;
    // Last resort: the requested family is kept even though the face comes from ThirdRegular.
    this.fontFace = FontMatch.ThirdRegular.GetFontFace();
  }

  internal FontFace GetFontFace() => this.fontFace;

  public FontMatch2 GetFamily() => this.family;

  public FontSlant GetStyle() => this.GetFontFace().GetStyle();

  public FontWeight GetWeight() => this.GetFontFace().GetWeight();

  public FontStretch GetStretch() => this.GetFontFace().GetStretch();

  public FontCategory GetVariant() => this.GetFontFace().GetVariant();

  /// <summary>
  /// Only faces are compared, so two matches with different family objects but the same face are
  /// equal, and GetHashCode agrees with that.
  /// </summary>
  public bool Equals(FontMatch other) => this.GetFontFace().Equals((object) other.GetFontFace());

  public override bool Equals(object other) => other is FontMatch match && this.Equals(match);

  public override int GetHashCode() => this.GetFontFace().GetHashCode();

  /// <summary>
  /// Places the family name between two copies of one literal, then appends weight, slant and
  /// stretch, each only when it is not Normal (slant not 0) and each prefixed by the same separator
  /// string.
  /// </summary>
  public override string ToString()
  {
    DefaultInterpolatedStringHandler interpolatedStringHandler = new DefaultInterpolatedStringHandler(2, 4);
    interpolatedStringHandler.AppendLiteral(EmbeddedStrings.GetString(-1351881717));
    interpolatedStringHandler.AppendFormatted<string>(this.GetFamily().FamilyName());
    interpolatedStringHandler.AppendLiteral(EmbeddedStrings.GetString(-1351881717));
    interpolatedStringHandler.AppendFormatted(this.GetWeight() != FontWeight.Normal ? EmbeddedStrings.GetString(-1352011435) + this.GetWeight().ToString() : string.Empty);
    interpolatedStringHandler.AppendFormatted(this.GetStyle() != 0 ? EmbeddedStrings.GetString(-1352011435) + this.GetStyle().ToString() : string.Empty);
    interpolatedStringHandler.AppendFormatted(this.GetStretch() != FontStretch.Normal ? EmbeddedStrings.GetString(-1352011435) + this.GetStretch().ToString() : string.Empty);
    return interpolatedStringHandler.ToStringAndClear();
  }

  static FontMatch()
  {
    // Each static uses First, which throws InvalidOperationException when no secondary link passes
    // the filter, so a missing built-in face makes the type fail to initialize; GetSecondaryLinks
    // is called once per static.
    FontMatch.Regular = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesRegular));
    FontMatch.Bold = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesBold));
    FontMatch.Italic = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesItalicMedium));
    FontMatch.BoldItalic = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesItalicBold));
    FontMatch.SecondRegular = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesSecondRegular));
    FontMatch.SecondBold = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesSecondBold));
    FontMatch.SecondItalic = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesSecondItalic));
    FontMatch.SecondBoldItalic = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesSecondBoldItalic));
    // ThirdRegular is also the fallback face in both searching constructors.
    FontMatch.ThirdRegular = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesThirdRegular));
    FontMatch.ThirdBold = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesThirdBold));
    FontMatch.ThirdItalic = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesThirdItalic));
    FontMatch.ThirdBoldItalic = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesThirdBoldItalic));
    FontMatch.SymbolFont = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesSymbol));
    FontMatch.DingbatFont = PackageLocator.GetSecondaryLinks().First<FontMatch>(new Func<FontMatch, bool>(FontMatch.PredefinedFontFilters.Filters.MatchesDingbat));
  }

  /// <summary>
  /// Captures the requested family so its method can be passed as a Where filter.
  /// </summary>
  private sealed class FamilyMatcher
  {
    public FontMatch2 Family;

    public FamilyMatcher()
    {
    }

    internal bool MatchesFamily(FontMatch match) => this.Family.FamilyName().Equals(match.GetFamily().FamilyName(), StringComparison.InvariantCultureIgnoreCase);
  }

  [Serializable]
  private sealed class PredefinedFontFilters
  {
    /// <summary>
    /// One shared instance whose methods serve as the First filters in the static constructor.
    /// </summary>
    public static readonly FontMatch.PredefinedFontFilters Filters = new FontMatch.PredefinedFontFilters();

    public PredefinedFontFilters()
    {
    }

    /// <summary>
    /// Family names are compared with ==, which is ordinal and case-sensitive, unlike the two
    /// matcher classes.
    /// </summary>
    internal bool MatchesRegular(FontMatch match)
    {
      return match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351905885) && match.GetFontFace().GetStyle() == 0 && match.GetFontFace().GetWeight() == FontWeight.Normal;
    }

    internal bool MatchesBold(FontMatch match)
    {
      return match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351905885) && match.GetFontFace().GetStyle() == 0 && match.GetFontFace().GetWeight() == FontWeight.Bold;
    }

    /// <summary>
    /// In the first family, the italic slot wants Italic slant with Medium weight, while the
    /// regular slot wants Normal weight.
    /// </summary>
    internal bool MatchesItalicMedium(FontMatch match)
    {
      return match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351905885) && match.GetFontFace().GetStyle() == FontSlant.Italic && match.GetFontFace().GetWeight() == FontWeight.Medium;
    }

    internal bool MatchesItalicBold(FontMatch match)
    {
      return match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351905885) && match.GetFontFace().GetStyle() == FontSlant.Italic && match.GetFontFace().GetWeight() == FontWeight.Bold;
    }

    internal bool MatchesSecondRegular(FontMatch match)
    {
      // The second and third families use Medium weight for their regular and italic slots, and
      // Oblique rather than Italic slant.
      return match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351905917) && match.GetFontFace().GetStyle() == 0 && match.GetFontFace().GetWeight() == FontWeight.Medium;
    }

    internal bool MatchesSecondBold(FontMatch match)
    {
      return match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351905917) && match.GetFontFace().GetStyle() == 0 && match.GetFontFace().GetWeight() == FontWeight.Bold;
    }

    internal bool MatchesSecondItalic(FontMatch match)
    {
      return match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351905917) && match.GetFontFace().GetStyle() == FontSlant.Oblique && match.GetFontFace().GetWeight() == FontWeight.Medium;
    }

    internal bool MatchesSecondBoldItalic(FontMatch match)
    {
      return match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351905917) && match.GetFontFace().GetStyle() == FontSlant.Oblique && match.GetFontFace().GetWeight() == FontWeight.Bold;
    }

    internal bool MatchesThirdRegular(FontMatch match)
    {
      return match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351905833) && match.GetFontFace().GetStyle() == 0 && match.GetFontFace().GetWeight() == FontWeight.Medium;
    }

    internal bool MatchesThirdBold(FontMatch match)
    {
      return match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351905833) && match.GetFontFace().GetStyle() == 0 && match.GetFontFace().GetWeight() == FontWeight.Bold;
    }

    internal bool MatchesThirdItalic(FontMatch match)
    {
      return match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351905833) && match.GetFontFace().GetStyle() == FontSlant.Oblique && match.GetFontFace().GetWeight() == FontWeight.Medium;
    }

    internal bool MatchesThirdBoldItalic(FontMatch match)
    {
      return match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351905833) && match.GetFontFace().GetStyle() == FontSlant.Oblique && match.GetFontFace().GetWeight() == FontWeight.Bold;
    }

    /// <summary>
    /// The symbol and dingbat filters check only the family name, so First takes whichever face of
    /// that family comes first.
    /// </summary>
    internal bool MatchesSymbol(FontMatch match) => match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351906285);

    internal bool MatchesDingbat(FontMatch match) => match.GetFontFace().GetFamilyName() == EmbeddedStrings.GetString(-1351905849);
  }

  private sealed class NameMatcher
  {
    public string Name;

    public NameMatcher()
    {
    }

    /// <summary>
    /// Ordinal and case-insensitive; the constructor has already rejected a null name before this
    /// delegate runs.
    /// </summary>
    internal bool MatchesName(FontMatch match) => this.Name.Equals(match.GetFamily().FamilyName(), StringComparison.OrdinalIgnoreCase);
  }
}
