/*
 * Chooses a text encoding for a locale string. GetEncoding first looks up the locale's first two
 * characters, ignoring case, in a fixed map built once when the type is first used. If that fails,
 * it compares the whole locale against two specific values. Anything else gets
 * TextEncodings.Fallback, including null, empty or one-character input. Several map entries share
 * UTF-8 without a byte-order mark; the rest point to regional encodings in TextEncodings.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class EncodingResolver : EncodingProvider
{
    // Fields
    private static readonly Dictionary<string, Encoding> localeMap = new Dictionary<string, Encoding>(StringComparer.OrdinalIgnoreCase)
    {
        { EmbeddedStrings.GetString(-1352010282), TextEncodings.Utf8NoBom },
        { EmbeddedStrings.GetString(-1352010289), TextEncodings.Utf8NoBom },
        { EmbeddedStrings.GetString(-1352010300), TextEncodings.Utf8NoBom },
        { EmbeddedStrings.GetString(-1352010243), TextEncodings.Utf8NoBom },
        { EmbeddedStrings.GetString(-1352010254), TextEncodings.Utf8NoBom },
        { EmbeddedStrings.GetString(-1352010261), TextEncodings.Utf8NoBom },
        { EmbeddedStrings.GetString(-1352010272), TextEncodings.Utf8NoBom },
        { EmbeddedStrings.GetString(-1352010727), TextEncodings.Utf8NoBom },
        { EmbeddedStrings.GetString(-1352010738), TextEncodings.Utf8NoBom },
        { EmbeddedStrings.GetString(-1352010745), TextEncodings.Utf8NoBom },
        { EmbeddedStrings.GetString(-1352010692), TextEncodings.RegionalA },
        { EmbeddedStrings.GetString(-1352010699), TextEncodings.RegionalB },
        { EmbeddedStrings.GetString(-1352010710), TextEncodings.RegionalB },
        { EmbeddedStrings.GetString(-1352010717), TextEncodings.RegionalB },
        { EmbeddedStrings.GetString(-1352010664), TextEncodings.RegionalC },
        { EmbeddedStrings.GetString(-1352010671), TextEncodings.RegionalC },
        { EmbeddedStrings.GetString(-1352010682), TextEncodings.RegionalC },
        { EmbeddedStrings.GetString(-1352010625), TextEncodings.RegionalC },
        { EmbeddedStrings.GetString(-1352010636), TextEncodings.RegionalD },
        { EmbeddedStrings.GetString(-1352010643), TextEncodings.RegionalD },
        { EmbeddedStrings.GetString(-1352010654), TextEncodings.RegionalE },
        { EmbeddedStrings.GetString(-1352010597), TextEncodings.RegionalF },
        { EmbeddedStrings.GetString(-1352010608), TextEncodings.Utf8NoBom },
        { EmbeddedStrings.GetString(-1352010615), TextEncodings.RegionalG },
        { EmbeddedStrings.GetString(-1352010562), TextEncodings.RegionalH },
        { EmbeddedStrings.GetString(-1352010569), TextEncodings.RegionalI },
        { EmbeddedStrings.GetString(-1352010580), TextEncodings.RegionalJ },
    };

    // Constructors
    public EncodingResolver()
    {
    }

    // Methods
    public Encoding GetEncoding(string locale)
    {
        // Requiring at least two characters keeps Substring(0, 2) in range, so a one-character
        // locale goes straight to the fallback.
        if (!String.IsNullOrEmpty(locale) && locale.Length > 1)
        {
            // Only these two characters are used as the key, so a map key of any other length can
            // never match here.
            string prefix = locale.Substring(0, 2);

            if (EncodingResolver.localeMap.TryGetValue(prefix, out Encoding encoding))
            {
                return encoding;
            }

            // These whole-locale comparisons run only after the prefix lookup fails, so they
            // cannot override a mapped prefix.
            if (StringUtil.IsEquivalent(locale, EmbeddedStrings.GetString(-1352010587)))
            {
                return TextEncodings.RegionalK;
            }

            if (StringUtil.IsEquivalent(locale, EmbeddedStrings.GetString(-1352010535)))
            {
                return TextEncodings.RegionalL;
            }
        }

        // Reached for null, empty or short input and for any locale that matched neither the map
        // nor the two comparisons.
        return TextEncodings.Fallback;
    }
}
#nullable restore
