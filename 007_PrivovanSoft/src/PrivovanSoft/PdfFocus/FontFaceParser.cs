/*
 * Normalizes font face names and picks the nearest installed face for a requested pitch, slant,
 * weight and stretch. ParseFaceName cuts a prefix up to '+', repeatedly strips style and weight
 * tokens while recording the slant and weight they imply, then removes punctuation and spacing and
 * one trailing suffix. FindBestFaceForRequest runs it on a descriptor's name, filters candidates
 * by face or family name, falls back to alias families, and passes the survivors to FindBestFace.
 * FindBestFace scans them linearly, using CompareFaces to decide which of two faces is nearer.
 */
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Font util.
/// </summary>
internal static class FontFaceParser
{
    /// <summary>
    /// The trailing-suffix step tries these in array order and removes only the first one the name
    /// ends with. If one entry is a tail of another, whichever comes first wins.
    /// </summary>
    private static readonly string[] TrailingSuffixes = [EmbeddedStrings.GetString(-1351789933), EmbeddedStrings.GetString(-1351789945), EmbeddedStrings.GetString(-1351789891), EmbeddedStrings.GetString(-1351789901), EmbeddedStrings.GetString(-1351789911), EmbeddedStrings.GetString(-1351770665), EmbeddedStrings.GetString(-1351789860), EmbeddedStrings.GetString(-1351789867)];

    /// <summary>
    /// Remove suffix for style (Italic) or weight (Black).
    /// </summary>
    internal static string ParseFaceName(string name, out FontSlant? slant, out FontWeight? weight)
    {
        // Both outputs start as null so callers can tell whether a token was found, and fall back
        // to their own values with ?? as FindBestFaceForRequest does.
        slant = null;
        weight = null;
        // A null name yields an empty string with both outputs null. An empty name goes through
        // the loop unchanged.
        if (name == null)
        {
            return string.Empty;
        }
        //Remove prefix
        int index = name.IndexOf('+');
        // Everything up to and including the first '+' is dropped; for example "ABCDEF+Name"
        // becomes "Name". With no '+' the whole name is kept.
        if (index >= 0)
        {
            name = name.Remove(0, index + 1);
        }
        //Let's detect font's style / weight.
        while (true)
        {
            // Each pass removes at most one token and then searches again from the start. Tokens
            // match case-insensitively anywhere in the name, not only at its end. Every Remove
            // uses a fixed count, so each count has to stay equal to the length of the string
            // searched on the same branch.
            index = name.IndexOf(EmbeddedStrings.GetString(-1351912352), StringComparison.OrdinalIgnoreCase);
            if (index >= 0)
            {
                // This token is removed without setting slant or weight.
                name = name.Remove(index, 7);
                continue;
            }
            index = name.IndexOf(EmbeddedStrings.GetString(-1351789878), StringComparison.OrdinalIgnoreCase);
            if (index >= 0)
            {
                name = name.Remove(index, 6);
                // continue restarts the search at once. The branches below instead reach the end
                // of the loop body, which also starts the next pass, so both forms behave alike.
                slant = FontSlant.Italic;
                continue;
            }
            index = name.IndexOf(EmbeddedStrings.GetString(-1351789825), StringComparison.OrdinalIgnoreCase);
            if (index >= 0)
            {
                name = name.Remove(index, 7);
                // Italic and Oblique write the same output, so whichever slant token is removed
                // last decides.
                slant = FontSlant.Oblique;
            }
            else
            {
                // Branch order decides which token is taken first when several occur. If one
                // searched string contains another, reordering these branches can change what is
                // removed.
                index = name.IndexOf(EmbeddedStrings.GetString(-1351789839), StringComparison.OrdinalIgnoreCase);
                if (index >= 0)
                {
                    name = name.Remove(index, 4);
                    weight = FontWeight.Thin;
                }
                else
                {
                    index = name.IndexOf(EmbeddedStrings.GetString(-1351789852), StringComparison.OrdinalIgnoreCase);
                    if (index >= 0)
                    {
                        name = name.Remove(index, 10);
                        weight = FontWeight.ExtraLight;
                    }
                    else
                    {
                        index = name.IndexOf(EmbeddedStrings.GetString(-1351783431), StringComparison.OrdinalIgnoreCase);
                        if (index >= 0)
                        {
                            name = name.Remove(index, 5);
                            // Weight is overwritten by each later pass, so the last weight token
                            // removed decides. For a name holding both the Light and the Bold
                            // token, Light is checked earlier and removed first, then the next
                            // pass finds Bold and weight ends as Bold.
                            weight = FontWeight.Light;
                        }
                        else
                        {
                            index = name.IndexOf(EmbeddedStrings.GetString(-1351746862), StringComparison.OrdinalIgnoreCase);
                            if (index >= 0)
                            {
                                name = name.Remove(index, 6);
                                weight = FontWeight.Medium;
                            }
                            else
                            {
                                index = name.IndexOf(EmbeddedStrings.GetString(-1351787243), StringComparison.OrdinalIgnoreCase);
                                if (index >= 0)
                                {
                                    name = name.Remove(index, 8);
                                    weight = FontWeight.SemiBold;
                                }
                                else
                                {
                                    index = name.IndexOf(EmbeddedStrings.GetString(-1351787260), StringComparison.OrdinalIgnoreCase);
                                    if (index >= 0)
                                    {
                                        name = name.Remove(index, 9);
                                        weight = FontWeight.ExtraBold;
                                    }
                                    else
                                    {
                                        index = name.IndexOf(EmbeddedStrings.GetString(-1351746849), StringComparison.OrdinalIgnoreCase);
                                        if (index >= 0)
                                        {
                                            name = name.Remove(index, 4);
                                            weight = FontWeight.Bold;
                                        }
                                        else
                                        {
                                            index = name.IndexOf(EmbeddedStrings.GetString(-1351748625), StringComparison.OrdinalIgnoreCase);
                                            if (index >= 0)
                                            {
                                                name = name.Remove(index, 5);
                                                weight = FontWeight.Black;
                                            }
                                            else
                                            {
                                                index = name.IndexOf(EmbeddedStrings.GetString(-1351964555), StringComparison.OrdinalIgnoreCase);
                                                if (index < 0)
                                                {
                                                    // This is the only exit from the loop; it is reached
                                                    // once none of the searched strings remain in the
                                                    // name.
                                                    break;
                                                }
                                                // Another token removed without recording a slant or
                                                // weight.
                                                name = name.Remove(index, 6);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        //Let's remove all separators, punctuation and white space from the name.
        name = new string(name.ToCharArray().Where((Func<char, bool>)((char character) => !char.IsSeparator(character) && !char.IsPunctuation(character) && !char.IsWhiteSpace(character))).ToArray());
        // This runs after punctuation and whitespace are gone, so suffixes are matched against the
        // compacted name. EndsWith here is case-sensitive, unlike the token search above.
        foreach (string suffix in TrailingSuffixes)
        {
            if (name.EndsWith(suffix))
            {
                // EndsWith has just confirmed the suffix sits at the end, so LastIndexOf finds
                // that trailing copy and only the suffix is cut, even if the same text also
                // appears earlier.
                name = name.Substring(0, name.LastIndexOf(suffix));
                break;
            }
        }

        return name.Trim();
    }

    /// <summary>
    /// 1 - first is near, -1 - second is near, 0 - same or different.
    /// </summary>
    private static int CompareFaces(bool? isFixedPitch, FontSlant slant, FontWeight weight, FontStretch stretch, FontFace first, FontFace second)
    {
        //First criteria: relation fixed pitch / proportional
        int firstScore = 0, secondScore = 0;
        // With no pitch preference both scores stay 0, so this tier ties and the slant tier
        // decides.
        if (isFixedPitch.HasValue)
        {
            firstScore = (isFixedPitch.Value == first.QsFgy()) ? 1 : 0;
            secondScore = (isFixedPitch.Value == second.QsFgy()) ? 1 : 0;
        }
        // Each later tier runs only when the one before it tied. Each tier recomputes both scores
        // as 1 or 0 for whether a face falls in the same band as the request, and the scores of
        // the last tier evaluated are what the check after the tiers compares.
        if (firstScore == secondScore)
        {
            //Second criteria: relation style
            if (slant > 0)
            {
                //Italic or Oblique
                firstScore = ((int)first.GetFamilyName() > 0) ? 1 : 0;
                // Any face value above zero counts as a match for an Italic or Oblique request, so
                // the two are not told apart here. The exact slant is settled later by distance.
                secondScore = ((int)second.GetFamilyName() > 0) ? 1 : 0;
            }
            else
            {
                //Normal
                firstScore = (first.GetFamilyName() == FontSlant.Normal) ? 1 : 0;
                secondScore = (second.GetFamilyName() == FontSlant.Normal) ? 1 : 0;
            }
            if (firstScore == secondScore)
            {
                //Third criteria: relation weight
                if ((int)weight < 400)
                {
                    // Weights fall into three bands: below 400, above 500, and 400 to 500
                    // inclusive. A request of 700 gives 1 only to faces above 500, so a 600 face
                    // beats a 300 face at this tier.
                    firstScore = ((int)first.GetFamilyName() < 400) ? 1 : 0;
                    secondScore = ((int)second.GetFamilyName() < 400) ? 1 : 0;
                }
                else if ((int)weight > 500)
                {
                    firstScore = ((int)first.GetFamilyName() > 500) ? 1 : 0;
                    secondScore = ((int)second.GetFamilyName() > 500) ? 1 : 0;
                }
                else
                {
                    // For a request in 400..500, a face scores 1 only when its own value is also
                    // within 400..500 inclusive.
                    int firstInRange;
                    if (((int)first.GetFamilyName() < 400) || ((int)first.GetFamilyName() > 500))
                    {
                        firstInRange = 0;
                    }
                    else
                    {
                        firstInRange = 1;
                    }
                    firstScore = firstInRange;
                    int secondInRange;
                    if (((int)second.GetFamilyName() < 400) || ((int)second.GetFamilyName() > 500))
                    {
                        secondInRange = 0;
                    }
                    else
                    {
                        secondInRange = 1;
                    }
                    secondScore = secondInRange;
                }
                if (firstScore == secondScore)
                {
                    //Fourth criteria: relation stretch
                    if ((int)stretch < 5)
                    {
                        // Stretch uses three bands around 5: below 5, above 5, and exactly 5 as
                        // Normal.
                        firstScore = ((int)first.GetFamilyName() < 5) ? 1 : 0;
                        secondScore = ((int)second.GetFamilyName() < 5) ? 1 : 0;
                    }
                    else if ((int)stretch > 5)
                    {
                        firstScore = ((int)first.GetFamilyName() > 5) ? 1 : 0;
                        secondScore = ((int)second.GetFamilyName() > 5) ? 1 : 0;
                    }
                    else
                    {
                        //Normal
                        firstScore = (first.GetFamilyName() == FontStretch.Normal) ? 1 : 0;
                        secondScore = (second.GetFamilyName() == FontStretch.Normal) ? 1 : 0;
                    }
                }
            }
        }
        // A difference in the deciding tier settles the result, and 1 favors the first face.
        if (firstScore < secondScore)
        {
            return -1;
        }
        if (firstScore > secondScore)
        {
            return 1;
        }
        //font style
        firstScore = Math.Abs((int)slant - (int)first.GetFamilyName());
        secondScore = Math.Abs((int)slant - (int)second.GetFamilyName());
        if (firstScore < secondScore)
        {
            return 1;
        }
        if (firstScore > secondScore)
        {
            return -1;
        }
        //font weight
        firstScore = Math.Abs((int)weight - (int)first.GetFamilyName());
        secondScore = Math.Abs((int)weight - (int)second.GetFamilyName());
        if (firstScore < secondScore)
        {
            return 1;
        }
        if (firstScore > secondScore)
        {
            return -1;
        }

        //font stretch
        firstScore = Math.Abs((int)stretch - (int)first.GetFamilyName());
        secondScore = Math.Abs((int)stretch - (int)second.GetFamilyName());
        if (firstScore < secondScore)
        {
            return 1;
        }
        if (firstScore > secondScore)
        {
            return -1;
        }
        // 0 means no criterion separates the faces; FindBestFace then keeps the one it already
        // holds.
        return 0;
    }

    /// <summary>
    /// Find the best match.
    /// </summary>
    internal static FontFace FindBestFace(this IEnumerable<FontFace> faces, bool? isFixedPitch, FontSlant slant, FontWeight weight, FontStretch stretch)
    {
        // A single pass keeps the best face so far and passes it as the first argument. A
        // candidate replaces it only when CompareFaces returns -1, so ties keep the earlier
        // element. An empty sequence gives null.
        var enumerator = faces.GetEnumerator();
        if (!enumerator.MoveNext())
        {
            return null;
        }
        FontFace best = enumerator.Current;
        while (enumerator.MoveNext())
        {
            if (FontFaceParser.CompareFaces(isFixedPitch, slant, weight, stretch, best, enumerator.Current) < 0)
            {
                best = enumerator.Current;
            }
        }
        return best;
    }

    /// <summary>
    /// Find the best match.
    /// </summary>
    internal static FontMatch FindBestFace(this IEnumerable<FontMatch> faces, bool? isFixedPitch, FontSlant slant, FontWeight weight, FontStretch stretch)
    {
        // Same scan as the FontFace overload, but it compares the faces each FontMatch carries and
        // returns the FontMatch itself.
        var enumerator = faces.GetEnumerator();
        if (!enumerator.MoveNext())
        {
            return null;
        }
        FontMatch best = enumerator.Current;
        while (enumerator.MoveNext())
        {
            if (FontFaceParser.CompareFaces(isFixedPitch, slant, weight, stretch, best.GetFontFace(), enumerator.Current.GetFontFace()) < 0)
            {
                best = enumerator.Current;
            }
        }
        return best;
    }

    /// <summary>
    /// Find the best match.
    /// </summary>
    internal static FontMatch FindBestFaceByName(this IEnumerable<FontMatch> faces, string name, bool? isFixedPitch, FontSlant slant, FontWeight weight, FontStretch stretch, bool useAliases)
    {
        // The shared separator string is removed from the request and from each candidate name, so
        // names compare without it on both sides. A face passes when either its face name or its
        // family name equals the request, ignoring case.
        string faceName = name.Replace(EmbeddedStrings.GetString(-1352011435), string.Empty);
        FontMatch match = FontFaceParser.FindBestFace(faces.Where((Func<FontMatch, bool>)((FontMatch face) => faceName.Equals(face.GetFontFace().QsFgu().Replace(EmbeddedStrings.GetString(-1352011435), string.Empty), StringComparison.InvariantCultureIgnoreCase) || faceName.Equals(face.GetFamily().Z().Replace(EmbeddedStrings.GetString(-1352011435), string.Empty), StringComparison.InvariantCultureIgnoreCase))), isFixedPitch, slant, weight, stretch);
        // A direct name match is returned before aliases are consulted, so aliases only matter
        // when no face or family name matched.
        if (match != null)
        {
            return match;
        }
        // The alias pass compares family names only, not face names, against every alias. When
        // useAliases is false or no aliases exist, the null from the first pass is returned.
        if (useAliases && ValueAliasTable.TryGetAliases(faceName, out string[] aliases))
        {
            var familyAliases = aliases.Select((Func<string, string>)((string alias) => alias.Replace(EmbeddedStrings.GetString(-1352011435), string.Empty))).ToArray<string>();
            match = FontFaceParser.FindBestFace(faces.Where((Func<FontMatch, bool>)((FontMatch face) =>
                    {
                        string styleName = face.GetFamily().Z().Replace(EmbeddedStrings.GetString(-1352011435), string.Empty);
                        return familyAliases.Any((Func<string, bool>)((string alias) => styleName.Equals(alias, StringComparison.InvariantCultureIgnoreCase)));
                    })), isFixedPitch, slant, weight, stretch);
        }
        return match;
    }

    /// <summary>
    /// Find the best match for the font descriptor.
    /// </summary>
    internal static FontMatch FindBestFaceForRequest(this IEnumerable<FontMatch> faces, FontDescriptor descriptor, bool useAliases)
    {
        // Parsing always runs on the font name, so its slant and weight tokens still apply when a
        // family is present. The family only replaces the text used for filtering.
        string fullName = FontFaceParser.ParseFaceName(descriptor.FontName(), out var parsedSlant, out var parsedWeight);
        string family = descriptor.FontFamily();
        if (!string.IsNullOrEmpty(family))
        {
            // The family replaces the parsed name for filtering. It has only the separator string
            // removed, not punctuation or a suffix.
            fullName = family.Replace(EmbeddedStrings.GetString(-1352011435), string.Empty);
        }
        // Slant and weight taken from name tokens win over the descriptor's own Style and Weight
        // through ??. A name carrying the Bold token asks for Bold even if Weight says otherwise,
        // while pitch and stretch always come from the descriptor.
        FontMatch match = FontFaceParser.FindBestFace(faces.Where((Func<FontMatch, bool>)((FontMatch face) => fullName.Equals(face.GetFontFace().QsFgu().Replace(EmbeddedStrings.GetString(-1352011435), string.Empty), StringComparison.InvariantCultureIgnoreCase) || fullName.Equals(face.GetFamily().Z().Replace(EmbeddedStrings.GetString(-1352011435), string.Empty), StringComparison.InvariantCultureIgnoreCase))), descriptor.IsFixedPitch(), parsedSlant ?? descriptor.Style(), parsedWeight ?? descriptor.Weight(), descriptor.Stretch());
        if (match != null)
        {
            return match;
        }
        // Aliases are looked up under the text used for filtering, which is the family whenever
        // one was given.
        if (useAliases && ValueAliasTable.TryGetAliases(fullName, out string[] aliases))
        {
            var familyNames = aliases.Select((Func<string, string>)((string alias) => alias.Replace(EmbeddedStrings.GetString(-1352011435), string.Empty))).ToArray<string>();
            match = FontFaceParser.FindBestFace(faces.Where((Func<FontMatch, bool>)((FontMatch face) =>
                    {
                        string expectedName = face.GetFamily().Z().Replace(EmbeddedStrings.GetString(-1352011435), string.Empty);
                        return familyNames.Any((Func<string, bool>)((string alias) => expectedName.Equals(alias, StringComparison.InvariantCultureIgnoreCase)));
                    })), descriptor.IsFixedPitch(), parsedSlant ?? descriptor.Style(), parsedWeight ?? descriptor.Weight(), descriptor.Stretch());
        }
        return match;
    }
}
