/*
 * Parses style text. Parse and ParseTokens hand their input to enumerator objects that do the
 * scanning, and SplitValue uses a regex to split a value into number and unit. ToPixels reads a
 * space-separated value for parts ending in 'x' or in 'vh' or 'vw'. StyleDeclaration carries
 * name-value pairs, and LengthPart carries the result of SplitValue.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal sealed partial class CssValueParser2
{
    private static readonly string DefaultUnit = EmbeddedStrings.GetString(-1352070164);
    private static readonly Regex ValuePattern = BuildPattern();

    /// <summary>
    /// If building the regex with CultureInvariant throws, it is built again without that option.
    /// An exception on the second try escapes the static field initializer and makes the whole
    /// class unusable.
    /// </summary>
    private static Regex BuildPattern()
    {
        string pattern = EmbeddedStrings.GetString(-1352070176);
        try
        {
            return new Regex(pattern, RegexOptions.ECMAScript | RegexOptions.CultureInvariant);
        }
        catch
        {
            return new Regex(pattern, RegexOptions.ECMAScript);
        }
    }

    public static IEnumerable<StyleDeclaration> Parse(string text)
    {
        return new PairEnumerator(-2)
        {
            U = text
        };
    }

    private static LengthPart SplitValue(string text)
    {
        Match match = ValuePattern.Match(text);
        LengthPart part = new LengthPart();
        // Group 1 is taken as the number and group 2 as the unit. A failed match or group leaves
        // an empty string, never null.
        part.Number((match.Success && match.Groups[1].Success) ? match.Groups[1].Value : string.Empty);
        part.Unit((match.Success && match.Groups[2].Success) ? match.Groups[2].Value : string.Empty);
        return part;
    }

    private double ToPixels(string value, string unit)
    {
        string part;
        int index;
        double result;
        char last;
        string[] parts;
        // A null unit falls back to DefaultUnit, but a null value would throw at Trim.
        string unitName = unit ?? DefaultUnit;
        string trimmed = value.Trim();
        double viewport = this.ResolveLength(unitName);
        result = 1.0;
        parts = trimmed.Split(' ');
        // Parts are scanned right to left and each match overwrites result, so the leftmost
        // matching part decides; with no match the result stays 1.0. For '2x 1.5x', the '1.5x'
        // part is read first and is then replaced by '2x'.
        for (index = parts.Length - 1; index >= 0; index--)
        {
            part = parts[index];
            last = ((part.Length > 0) ? part[part.Length - 1] : '\0');
            if (last == 'h' || last == 'w')
            {
                // At least one character must come before 'vh' or 'vw'. A bare 'vh' falls through
                // to the 'x' test and is ignored.
                if (part.Length > 2 && part[part.Length - 2] == 'v')
                {
                    result = StringUtil.Z(part.Substring(0, part.Length - 2), 0.0) / viewport;
                    continue;
                }
            }
            if (last == 'x' && part.Length > 0)
            {
                result = StringUtil.Z(part.Substring(0, part.Length - 1), 1.0);
            }
        }
        return result;
    }

    private double FallbackLength(string unit)
    {
        return 0.0;
    }

    private double ResolveLength(string value)
    {
        string[] array = value.Trim().Split(',');
        foreach (string text in array)
        {
            LengthPart part = SplitValue(text);
            part.Unit();
            part.Number();
        }
        return this.FallbackLength(DefaultUnit);
    }

    public IEnumerable<string> ParseTokens(string value, string unit)
    {
        return new ValueEnumerator(-2)
        {
            U = value
        };
    }

    internal sealed class StyleDeclaration
    {
        private string name;
        private string value;

        public StyleDeclaration()
        {
        }

        public string Name()
        {
            return this.name;
        }

        public void Name(string value)
        {
            this.name = value;
        }

        public string Value()
        {
            return this.value;
        }

        public void Value(string value)
        {
            this.value = value;
        }
    }

    private sealed class LengthPart
    {
        private string number;
        private string unit;

        public string Number()
        {
            return this.number;
        }

        public void Number(string value)
        {
            this.number = value;
        }

        public string Unit()
        {
            return this.unit;
        }

        public void Unit(string value)
        {
            this.unit = value;
        }
    }
}
