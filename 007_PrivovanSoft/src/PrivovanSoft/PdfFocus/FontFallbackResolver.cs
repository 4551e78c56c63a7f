/*
 * Lazily builds one process-wide catalog of font families, plus two indexes over it: one from
 * Unicode block to fonts, and one from alias name to a single font. ExecutionAndPublication
 * ensures each builder runs once even when callers arrive concurrently. Both index builders read
 * the catalog through GetCatalog, so the catalog is always built before either index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


internal static class FontFallbackResolver
{
  private static readonly Lazy<KeyNormalizedMap> _catalog = new Lazy<KeyNormalizedMap>(FontFallbackResolver.BuildCatalog, LazyThreadSafetyMode.ExecutionAndPublication);
  private static readonly Lazy<Dictionary<int, FontGlyph[]>> _codeIndex = new Lazy<Dictionary<int, FontGlyph[]>>(FontFallbackResolver.BuildCodeIndex, LazyThreadSafetyMode.ExecutionAndPublication);
  private static readonly Lazy<Dictionary<string, FontGlyph>> _nameIndex = new Lazy<Dictionary<string, FontGlyph>>(FontFallbackResolver.BuildNameIndex, LazyThreadSafetyMode.ExecutionAndPublication);

  public static KeyNormalizedMap GetCatalog() => FontFallbackResolver._catalog.Value;

  /// <summary>
  /// The code point is first mapped to a block; if either lookup fails, the result is false with an
  /// empty array rather than null.
  /// </summary>
  public static bool TryGetByCode(int code, out FontGlyph[] fonts)
  {
    int block;
    if (UnicodeBlocks.TryGetBlock(code, out block) && FontFallbackResolver._codeIndex.Value.TryGetValue(block, out fonts))
      return true;
    fonts = Array.Empty<FontGlyph>();
    return false;
  }

  public static bool TryGetByName(string name, out FontGlyph font)
  {
    // The name is normalised by dropping separator spaces and dashes and lowercasing it; for
    // example, "Times New-Roman" becomes "timesnewroman". Only alias keys in that form can ever
    // match.
    name = new string(((IEnumerable<char>) name).Where<char>((Func<char, bool>) (c => !TextIterators.IsSeparatorSpace(c) && !TextIterators.IsDash(c))).Select<char, char>((Func<char, char>) (c => char.ToLower(c))).ToArray<char>());
    if (FontFallbackResolver._nameIndex.Value.TryGetValue(name, out font))
      return true;
    font = (FontGlyph) null;
    return false;
  }

  private static KeyNormalizedMap BuildCatalog()
  {
    KeyNormalizedMap catalog = new KeyNormalizedMap();
    // The catalog is filled in three passes: the configured font file, then the configured folder,
    // then system fonts. Each pass groups readers by lowercased family name and keys the group by
    // the family name of its first reader.
    if (!string.IsNullOrEmpty(FontSettings.GetFontFile()))
    {
      foreach (IGrouping<string, FontReader> group in FontReader.EnumerateFontsInFile(FontSettings.GetFontFile(), false).GroupBy<FontReader, string>((Func<FontReader, string>) (f => f.FamilyName().ToLowerInvariant())))
      {
        FontReader[] fileFonts = group.ToArray<FontReader>();
        catalog[fileFonts[0].FamilyName()] = new FontGlyph(fileFonts[0].FamilyName(), fileFonts);
      }
    }
    if (!string.IsNullOrEmpty(FontSettings.GetFontFolder()))
    {
      string root = (string) null;
      string folder = FontSettings.GetFontFolder();
      // If the marker is found, the text before it, with '/' trimmed, becomes the root, and the
      // text starting 10 characters after the marker's start becomes the folder.
      int markerIndex = folder.IndexOf(EmbeddedStrings.GetString(-1351943186));
      if (markerIndex != -1)
      {
        root = folder.Substring(0, markerIndex).Trim('/');
        folder = folder.Substring(markerIndex + 10);
      }
      foreach (IGrouping<string, FontReader> group in FontReader.EnumerateFontsInDirectory(root, folder).GroupBy<FontReader, string>((Func<FontReader, string>) (f => f.FamilyName().ToLowerInvariant())))
      {
        FontReader[] folderFonts = group.ToArray<FontReader>();
        catalog[folderFonts[0].FamilyName()] = new FontGlyph(folderFonts[0].FamilyName(), folderFonts);
      }
    }
    foreach (IGrouping<string, FontReader> group in FontSources.GetFonts().GroupBy<FontReader, string>((Func<FontReader, string>) (f => f.FamilyName().ToLowerInvariant())))
    {
      FontReader[] systemFonts = group.ToArray<FontReader>();
      catalog[systemFonts[0].FamilyName()] = new FontGlyph(systemFonts[0].FamilyName(), systemFonts);
    }
    return catalog;
  }

  private static Dictionary<int, FontGlyph[]> BuildCodeIndex()
  {
    Dictionary<int, FontGlyph[]> index = new Dictionary<int, FontGlyph[]>();
    foreach (KeyValuePair<int, string[]> entry in UnicodeBlockFonts.EnumerateEntries())
    {
      // Names missing from the catalog give null, which OfType drops; a block with no fonts left
      // is not added, so TryGetByCode reports false for it.
      FontGlyph[] fonts = entry.Value.Select<string, FontGlyph>((Func<string, FontGlyph>) (name => FontFallbackResolver.GetCatalog()[name])).OfType<FontGlyph>().ToArray<FontGlyph>();
      if (fonts.Length != 0)
        index.Add(entry.Key, fonts);
    }
    return index;
  }

  private static Dictionary<string, FontGlyph> BuildNameIndex()
  {
    Dictionary<string, FontGlyph> index = new Dictionary<string, FontGlyph>();
    foreach (KeyValuePair<string, string[]> entry in ValueAliasTable.EnumerateEntries())
    {
      // The first name in an alias list that exists in the catalog wins, so the list order sets
      // the priority.
      FontGlyph font = entry.Value.Select<string, FontGlyph>((Func<string, FontGlyph>) (name => FontFallbackResolver.GetCatalog()[name])).OfType<FontGlyph>().FirstOrDefault<FontGlyph>();
      if (font != null)
        index.Add(entry.Key, font);
    }
    return index;
  }
}
