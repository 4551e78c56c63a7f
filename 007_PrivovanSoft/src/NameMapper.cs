/*
 * Translates attribute names through two fixed ordinal lookups and routes each name/value pair to
 * a node. The namespace scope is chosen from the name's prefix. ApplyAttributes walks a section's
 * items and passes each name through NormalizeNamespace or TranslateTypeName, depending on the
 * target type. It then hands the name to RegionEquals. RegionEquals tests the name against three
 * prefix shapes, longest first. It either sets a scoped attribute or falls back to
 * PropertyStore.Z. Names with no mapping or no matching prefix pass through unchanged.
 */
using System;
using System.Collections.Generic;

internal static class NameMapper
{
    /// <summary>
    /// Built once at type initialization with case-sensitive ordinal keys. The collection
    /// initializer calls Add, so a repeated key would make type initialization fail with
    /// TypeInitializationException.
    /// </summary>
    private static readonly Dictionary<string, string> typeNames = new Dictionary<string, string>(StringComparer.Ordinal)
    {
        { EmbeddedStrings.GetString(-1352068846), EmbeddedStrings.GetString(-1352068802) },
        { EmbeddedStrings.GetString(-1352068822), EmbeddedStrings.GetString(-1352068778) },
        { EmbeddedStrings.GetString(-1352068798), EmbeddedStrings.GetString(-1352068754) },
        { EmbeddedStrings.GetString(-1352068710), EmbeddedStrings.GetString(-1352068728) },
        { EmbeddedStrings.GetString(-1352068682), EmbeddedStrings.GetString(-1352068695) },
        { EmbeddedStrings.GetString(-1352068648), EmbeddedStrings.GetString(-1352068668) },
        { EmbeddedStrings.GetString(-1352068624), EmbeddedStrings.GetString(-1352069096) },
        { EmbeddedStrings.GetString(-1352069120), EmbeddedStrings.GetString(-1352069077) },
        { EmbeddedStrings.GetString(-1352069038), EmbeddedStrings.GetString(-1352068996) },
        { EmbeddedStrings.GetString(-1352069018), EmbeddedStrings.GetString(-1352068967) },
        { EmbeddedStrings.GetString(-1352068984), EmbeddedStrings.GetString(-1352068952) },
        { EmbeddedStrings.GetString(-1352068920), EmbeddedStrings.GetString(-1352068872) },
        { EmbeddedStrings.GetString(-1352068888), EmbeddedStrings.GetString(-1352068330) },
        { EmbeddedStrings.GetString(-1352068348), EmbeddedStrings.GetString(-1352068297) },
        { EmbeddedStrings.GetString(-1352068314), EmbeddedStrings.GetString(-1352068274) },
        { EmbeddedStrings.GetString(-1352068234), EmbeddedStrings.GetString(-1352068254) },
        { EmbeddedStrings.GetString(-1352068210), EmbeddedStrings.GetString(-1352068163) },
        { EmbeddedStrings.GetString(-1352068184), EmbeddedStrings.GetString(-1352068141) },
        { EmbeddedStrings.GetString(-1352068102), EmbeddedStrings.GetString(-1352068118) },
        { EmbeddedStrings.GetString(-1352068582), EmbeddedStrings.GetString(-1352068597) },
        { EmbeddedStrings.GetString(-1352068552), EmbeddedStrings.GetString(-1352068565) },
        { EmbeddedStrings.GetString(-1352068518), EmbeddedStrings.GetString(-1352068535) },
        { EmbeddedStrings.GetString(-1352068492), EmbeddedStrings.GetString(-1352068452) },
        { EmbeddedStrings.GetString(-1352068476), EmbeddedStrings.GetString(-1352068429) },
        { EmbeddedStrings.GetString(-1352068386), EmbeddedStrings.GetString(-1352068404) },
        { EmbeddedStrings.GetString(-1352068358), EmbeddedStrings.GetString(-1352068376) },
        { EmbeddedStrings.GetString(-1352065770), EmbeddedStrings.GetString(-1352065791) },
        { EmbeddedStrings.GetString(-1352065752), EmbeddedStrings.GetString(-1352065704) },
        { EmbeddedStrings.GetString(-1352065720), EmbeddedStrings.GetString(-1352065671) },
        { EmbeddedStrings.GetString(-1352065690), EmbeddedStrings.GetString(-1352065641) },
        { EmbeddedStrings.GetString(-1352065660), EmbeddedStrings.GetString(-1352065622) },
        { EmbeddedStrings.GetString(-1352065584), EmbeddedStrings.GetString(-1352065541) },
        { EmbeddedStrings.GetString(-1352065566), EmbeddedStrings.GetString(-1352066031) },
        { EmbeddedStrings.GetString(-1352065988), EmbeddedStrings.GetString(-1352066004) },
        { EmbeddedStrings.GetString(-1352065956), EmbeddedStrings.GetString(-1352065972) },
        { EmbeddedStrings.GetString(-1352065924), EmbeddedStrings.GetString(-1352065940) },
        { EmbeddedStrings.GetString(-1352065892), EmbeddedStrings.GetString(-1352065912) },
        { EmbeddedStrings.GetString(-1352065868), EmbeddedStrings.GetString(-1352065830) },
        { EmbeddedStrings.GetString(-1352065856), EmbeddedStrings.GetString(-1352065811) },
        { EmbeddedStrings.GetString(-1352065258), EmbeddedStrings.GetString(-1352065267) },
        { EmbeddedStrings.GetString(-1352065280), EmbeddedStrings.GetString(-1352065225) },
        { EmbeddedStrings.GetString(-1352065238), EmbeddedStrings.GetString(-1352065192) },
        { EmbeddedStrings.GetString(-1352065210), EmbeddedStrings.GetString(-1352065162) },
        { EmbeddedStrings.GetString(-1352065178), EmbeddedStrings.GetString(-1352065137) },
        { EmbeddedStrings.GetString(-1352065100), EmbeddedStrings.GetString(-1352065057) },
        { EmbeddedStrings.GetString(-1352065082), EmbeddedStrings.GetString(-1352065039) },
        { EmbeddedStrings.GetString(-1352065512), EmbeddedStrings.GetString(-1352065533) },
        { EmbeddedStrings.GetString(-1352065494), EmbeddedStrings.GetString(-1352065447) },
        { EmbeddedStrings.GetString(-1352065468), EmbeddedStrings.GetString(-1352065422) },
        { EmbeddedStrings.GetString(-1352065440), EmbeddedStrings.GetString(-1352065393) },
        { EmbeddedStrings.GetString(-1352065350), EmbeddedStrings.GetString(-1352065368) },
        { EmbeddedStrings.GetString(-1352065322), EmbeddedStrings.GetString(-1352065339) },
        { EmbeddedStrings.GetString(-1352065296), EmbeddedStrings.GetString(-1352066787) },
        { EmbeddedStrings.GetString(-1352066810), EmbeddedStrings.GetString(-1352066764) },
        { EmbeddedStrings.GetString(-1352066782), EmbeddedStrings.GetString(-1352066732) },
        { EmbeddedStrings.GetString(-1352066746), EmbeddedStrings.GetString(-1352066696) },
        { EmbeddedStrings.GetString(-1352066710), EmbeddedStrings.GetString(-1352066661) },
        { EmbeddedStrings.GetString(-1352066680), EmbeddedStrings.GetString(-1352066630) },
        { EmbeddedStrings.GetString(-1352066644), EmbeddedStrings.GetString(-1352066595) },
        { EmbeddedStrings.GetString(-1352066614), EmbeddedStrings.GetString(-1352066571) },
        { EmbeddedStrings.GetString(-1352067044), EmbeddedStrings.GetString(-1352067065) },
        { EmbeddedStrings.GetString(-1352067026), EmbeddedStrings.GetString(-1352066977) },
    };

    /// <summary>
    /// Lookup used by TranslateMemberName, with the same ordinal rules as typeNames. One pair here
    /// uses the same embedded string ids as a pair in typeNames, so that name maps the same way
    /// through either method.
    /// </summary>
    private static readonly Dictionary<string, string> memberNames = new Dictionary<string, string>(StringComparer.Ordinal)
    {
        { EmbeddedStrings.GetString(-1352066996), EmbeddedStrings.GetString(-1352066945) },
        { EmbeddedStrings.GetString(-1352066962), EmbeddedStrings.GetString(-1352066916) },
        { EmbeddedStrings.GetString(-1352066934), EmbeddedStrings.GetString(-1352066887) },
        { EmbeddedStrings.GetString(-1352066908), EmbeddedStrings.GetString(-1352066861) },
        { EmbeddedStrings.GetString(-1352066818), EmbeddedStrings.GetString(-1352066838) },
        { EmbeddedStrings.GetString(-1352066282), EmbeddedStrings.GetString(-1352066303) },
        { EmbeddedStrings.GetString(-1352066264), EmbeddedStrings.GetString(-1352066213) },
        { EmbeddedStrings.GetString(-1352066230), EmbeddedStrings.GetString(-1352066180) },
        { EmbeddedStrings.GetString(-1352066194), EmbeddedStrings.GetString(-1352066150) },
        { EmbeddedStrings.GetString(-1352066170), EmbeddedStrings.GetString(-1352066132) },
        { EmbeddedStrings.GetString(-1352066094), EmbeddedStrings.GetString(-1352066112) },
        { EmbeddedStrings.GetString(-1352066066), EmbeddedStrings.GetString(-1352066535) },
        { EmbeddedStrings.GetString(-1352066560), EmbeddedStrings.GetString(-1352066520) },
        { EmbeddedStrings.GetString(-1352066480), EmbeddedStrings.GetString(-1352066440) },
        { EmbeddedStrings.GetString(-1352066464), EmbeddedStrings.GetString(-1352066419) },
        { EmbeddedStrings.GetString(-1352066378), EmbeddedStrings.GetString(-1352066392) },
        { EmbeddedStrings.GetString(-1352066342), EmbeddedStrings.GetString(-1352066356) },
        { EmbeddedStrings.GetString(-1352066306), EmbeddedStrings.GetString(-1352066320) },
        { EmbeddedStrings.GetString(-1352066334), EmbeddedStrings.GetString(-1352071916) },
        { EmbeddedStrings.GetString(-1352071930), EmbeddedStrings.GetString(-1352071880) },
        { EmbeddedStrings.GetString(-1352071894), EmbeddedStrings.GetString(-1352071849) },
        { EmbeddedStrings.GetString(-1352071872), EmbeddedStrings.GetString(-1352071822) },
        { EmbeddedStrings.GetString(-1352071836), EmbeddedStrings.GetString(-1352071786) },
        { EmbeddedStrings.GetString(-1352071800), EmbeddedStrings.GetString(-1352071754) },
        { EmbeddedStrings.GetString(-1352071772), EmbeddedStrings.GetString(-1352071725) },
        { EmbeddedStrings.GetString(-1352071682), EmbeddedStrings.GetString(-1352071695) },
        { EmbeddedStrings.GetString(-1352071712), EmbeddedStrings.GetString(-1352072177) },
        { EmbeddedStrings.GetString(-1352072134), EmbeddedStrings.GetString(-1352072157) },
        { EmbeddedStrings.GetString(-1352072120), EmbeddedStrings.GetString(-1352072074) },
        { EmbeddedStrings.GetString(-1352072092), EmbeddedStrings.GetString(-1352072039) },
        { EmbeddedStrings.GetString(-1352072054), EmbeddedStrings.GetString(-1352072007) },
        { EmbeddedStrings.GetString(-1352072028), EmbeddedStrings.GetString(-1352036238) },
        { EmbeddedStrings.GetString(-1352068348), EmbeddedStrings.GetString(-1352068297) },
        { EmbeddedStrings.GetString(-1352071984), EmbeddedStrings.GetString(-1352071939) },
        { EmbeddedStrings.GetString(-1352071962), EmbeddedStrings.GetString(-1352071405) },
        { EmbeddedStrings.GetString(-1352071364), EmbeddedStrings.GetString(-1352071377) },
    };

    /// <summary>
    /// Returns the mapped name when present, otherwise the input itself. A null name throws
    /// ArgumentNullException from the dictionary lookup.
    /// </summary>
    public static string TranslateMemberName(this string name)
    {
        string mapped;
        if (memberNames.TryGetValue(name, out mapped))
        {
            return mapped;
        }
        return name;
    }

    /// <summary>
    /// Applies each item in index order after normalising its name, so the node receives repeated
    /// names in section order.
    /// </summary>
    public static DocumentNode ApplyAttributes(this DocumentNode node, KeyValueSection attributes)
    {
        // The count is taken once, so the section must not shrink while the loop runs. GetItems()
        // is called again on each pass.
        int count = attributes.GetItems().Count;
        for (int i = 0; i < count; i++)
        {
            NamedValue item = attributes.GetItems()[i];
            string name = item.Name();
            string value = item.Value();
            // Values go through RegionEquals, so prefix routing applies to the normalised name.
            NameMapper.RegionEquals(node, NameMapper.NormalizeNamespace(name), value);
        }
        return node;
    }

    /// <summary>
    /// Walks the items like the DocumentNode overload, but names go through the typeNames lookup
    /// instead of NormalizeNamespace.
    /// </summary>
    public static ContainerShape ApplyAttributes(this ContainerShape shape, KeyValueSection attributes)
    {
        int count = attributes.GetItems().Count;
        for (int i = 0; i < count; i++)
        {
            NamedValue item = attributes.GetItems()[i];
            string name = item.Name();
            string value = item.Value();
            NameMapper.RegionEquals(shape, TranslateTypeName(name), value);
        }
        return shape;
    }

    /// <summary>
    /// The prefix tests run in a fixed order: long, then medium, then short. The first that matches
    /// decides the scope, so a name that would pass more than one test is handled by the earlier
    /// test.
    /// </summary>
    public static void RegionEquals(this NodeBase node, string name, string value)
    {
        string scope = null;

        if (IsLongPrefixed(name))
        {
            // Keeps everything after the first colon. With no colon, IndexOf gives -1, so the
            // substring starts at 0 and the whole name is kept.
            string localName = name.Substring(name.IndexOf(':') + 1);
            // If the local part fails either name check, scope stays null. The full prefixed name
            // then goes to the fallback below, not the stripped one.
            if (CharacterClasses.IsNCName(localName) && CharacterClasses.IsQName(localName))
            {
                scope = NameScopes.KeyThree;
                name = localName;
            }
        }
        else if (IsMediumPrefixed(name))
        {
            // The medium and short forms keep the full name, prefix included, when setting the
            // scoped attribute.
            scope = NameScopes.KeyFour;
        }
        else if (IsShortPrefixed(name))
        {
            scope = NameScopes.KeyTwo;
        }

        // With no recognised prefix, the pair goes to PropertyStore.Z with its last argument
        // false.
        if (scope == null)
        {
            PropertyStore.Z(node, name, value, false);
            return;
        }

        // SetAttributeValue receives the scope, the possibly stripped name and the raw value
        // unchanged.
        node.SetAttributeValue(scope, name, value);
    }

    /// <summary>
    /// Replaces the name with one fixed string when StringUtil.Z matches it against one embedded
    /// string. Any other name is returned unchanged.
    /// </summary>
    public static string NormalizeNamespace(this string name)
    {
        if (StringUtil.Z(name, EmbeddedStrings.GetString(-1352071330)))
        {
            return EmbeddedStrings.GetString(-1352071350);
        }
        return name;
    }

    /// <summary>
    /// Works like TranslateMemberName but over typeNames: it returns the mapped value or the input
    /// unchanged.
    /// </summary>
    public static string TranslateTypeName(this string name)
    {
        string mapped;
        if (typeNames.TryGetValue(name, out mapped))
        {
            return mapped;
        }
        return name;
    }

    /// <summary>
    /// A name needs at least 5 characters. The length guard runs first, so shorter names skip both
    /// StringUtil.Z calls.
    /// </summary>
    private static bool IsShortPrefixed(string name)
    {
        return name.Length > 4 && (StringUtil.Z(name, NameScopes.KeySeven) || StringUtil.Z(name, EmbeddedStrings.GetString(-1352071306)));
    }

    /// <summary>
    /// Needs 8 or more characters. The first 4 must match one embedded string, and the text from
    /// index 4 must match one of three keys. RegionMatches(key, name, 4, 4) compares key[0..4) with
    /// name[4..8). The last key is compared over up to 5 characters.
    /// </summary>
    private static bool IsMediumPrefixed(string name)
    {
        return name.Length > 7
            && RegionMatches(EmbeddedStrings.GetString(-1352071324), name, 0, 4)
            && (RegionMatches(KeyNames.Zh, name, 4, 4)
                || RegionMatches(PropertyKeys.k, name, 4, 4)
                || RegionMatches(PropertyKeys.Vh, name, 4, 5));
    }

    /// <summary>
    /// Needs 10 or more characters. The first 6 must match, then one of seven keys starting at
    /// index 6, compared over 7, 4 or 5 characters. The first key that matches ends the test.
    /// </summary>
    private static bool IsLongPrefixed(string name)
    {
        return name.Length > 9
            && RegionMatches(EmbeddedStrings.GetString(-1352071269), name, 0, 6)
            && (RegionMatches(PropertyKeys.Rh, name, 6, 7)
                || RegionMatches(PropertyKeys.Fh, name, 6, 7)
                || RegionMatches(PropertyKeys.e, name, 6, 4)
                || RegionMatches(PropertyKeys.wh, name, 6, 4)
                || RegionMatches(PropertyKeys.sh, name, 6, 4)
                || RegionMatches(PropertyKeys.x, name, 6, 4)
                || RegionMatches(PropertyKeys.d, name, 6, 5));
    }

    /// <summary>
    /// Extension on the key: compares up to length characters of text from index 0 with other from
    /// offset, using ordinal rules. string.Compare trims each side to the characters it has left.
    /// When other runs out early, its shorter region differs from a longer key and the match fails.
    /// </summary>
    private static bool RegionMatches(this string text, string other, int offset, int length)
    {
        return string.Compare(text, 0, other, offset, length, StringComparison.Ordinal) == 0;
    }
}
