/*
 * Turns integers into text: numerals in upper or lower case by greedy subtraction over
 * RomanValues, a number followed by an ordinal suffix, cardinal words built recursively in groups
 * of three digits, and ordinal words from a small table with a suffix fallback. The pieces come
 * from arrays of embedded strings, so each array's order must match the value table or the index
 * arithmetic that reads it.
 */
using System;

internal static class NumeralConverter
{
    /// <summary>
    /// Descending values, each index paired with the same index in UpperRomanDigits and
    /// LowerRomanDigits; the final 1 lets the greedy loops reach zero for any positive input.
    /// </summary>
    private static readonly int[] RomanValues = new int[13]
    {
        1000,
        900,
        500,
        400,
        100,
        90,
        50,
        40,
        10,
        9,
        5,
        4,
        1
    };

    private static readonly string[] UpperRomanDigits = new string[13]
    {
        EmbeddedStrings.GetString(-1351913247),
        EmbeddedStrings.GetString(-1351974681),
        EmbeddedStrings.GetString(-1351913239),
        EmbeddedStrings.GetString(-1351974116),
        EmbeddedStrings.GetString(-1351974123),
        EmbeddedStrings.GetString(-1351974131),
        EmbeddedStrings.GetString(-1351974142),
        EmbeddedStrings.GetString(-1351974086),
        EmbeddedStrings.GetString(-1351954062),
        EmbeddedStrings.GetString(-1351974093),
        EmbeddedStrings.GetString(-1351974104),
        EmbeddedStrings.GetString(-1351974112),
        EmbeddedStrings.GetString(-1351952860)
    };

    private static readonly string[] LowerRomanDigits = new string[13]
    {
        EmbeddedStrings.GetString(-1351912695),
        EmbeddedStrings.GetString(-1352021170),
        EmbeddedStrings.GetString(-1351912687),
        EmbeddedStrings.GetString(-1351974055),
        EmbeddedStrings.GetString(-1352131251),
        EmbeddedStrings.GetString(-1351974066),
        EmbeddedStrings.GetString(-1351974142),
        EmbeddedStrings.GetString(-1351974073),
        EmbeddedStrings.GetString(-1352088955),
        EmbeddedStrings.GetString(-1351974020),
        EmbeddedStrings.GetString(-1352125590),
        EmbeddedStrings.GetString(-1351974027),
        EmbeddedStrings.GetString(-1352019585)
    };

    /// <summary>
    /// Indexed directly by the number for 0 through 12; entry 0 is empty.
    /// </summary>
    private static readonly string[] OrdinalNames = new string[13]
    {
        string.Empty,
        EmbeddedStrings.GetString(-1351974038),
        EmbeddedStrings.GetString(-1351973986),
        EmbeddedStrings.GetString(-1351973997),
        EmbeddedStrings.GetString(-1351974009),
        EmbeddedStrings.GetString(-1351973960),
        EmbeddedStrings.GetString(-1351973972),
        EmbeddedStrings.GetString(-1351973984),
        EmbeddedStrings.GetString(-1351973934),
        EmbeddedStrings.GetString(-1351973945),
        EmbeddedStrings.GetString(-1351973893),
        EmbeddedStrings.GetString(-1351973905),
        EmbeddedStrings.GetString(-1351974370)
    };

    /// <summary>
    /// Units is indexed by a digit 1 to 9, with 0 empty; Teens is indexed by the number minus 10.
    /// </summary>
    private static readonly string[] Units = new string[10]
    {
        string.Empty,
        EmbeddedStrings.GetString(-1351974384),
        EmbeddedStrings.GetString(-1351974394),
        EmbeddedStrings.GetString(-1351974340),
        EmbeddedStrings.GetString(-1351974352),
        EmbeddedStrings.GetString(-1351974361),
        EmbeddedStrings.GetString(-1351974310),
        EmbeddedStrings.GetString(-1351974320),
        EmbeddedStrings.GetString(-1351974332),
        EmbeddedStrings.GetString(-1351974280)
    };

    private static readonly string[] Teens = new string[10]
    {
        EmbeddedStrings.GetString(-1351974289),
        EmbeddedStrings.GetString(-1351974299),
        EmbeddedStrings.GetString(-1351974250),
        EmbeddedStrings.GetString(-1351974261),
        EmbeddedStrings.GetString(-1351974214),
        EmbeddedStrings.GetString(-1351974227),
        EmbeddedStrings.GetString(-1351974177),
        EmbeddedStrings.GetString(-1351974191),
        EmbeddedStrings.GetString(-1351974207),
        EmbeddedStrings.GetString(-1351974160)
    };

    /// <summary>
    /// Eight entries for tens digits 2 through 9, read as Tens[number / 10 - 2]; for example 47
    /// uses index 2.
    /// </summary>
    private static readonly string[] Tens = new string[8]
    {
        EmbeddedStrings.GetString(-1351974173),
        EmbeddedStrings.GetString(-1351971564),
        EmbeddedStrings.GetString(-1351971575),
        EmbeddedStrings.GetString(-1351971523),
        EmbeddedStrings.GetString(-1351971535),
        EmbeddedStrings.GetString(-1351971547),
        EmbeddedStrings.GetString(-1351971497),
        EmbeddedStrings.GetString(-1351971512)
    };

    /// <summary>
    /// Indexed by three-digit group position: 0 for the lowest group, whose scale is empty, up to
    /// 3, the highest group an int can reach.
    /// </summary>
    private static readonly string[] Scales = new string[4]
    {
        string.Empty,
        EmbeddedStrings.GetString(-1351971459),
        EmbeddedStrings.GetString(-1351971475),
        EmbeddedStrings.GetString(-1351971428)
    };

    /// <summary>
    /// Takes the largest value that still fits, subtracts it and appends its string, moving on only
    /// when it no longer fits. Example: 1994 takes 1000, 900, 90 and 4, at indexes 0, 1, 5 and 11.
    /// Zero or negative input returns an empty string.
    /// </summary>
    public static string ToUpperRoman(int number)
    {
        int digitIndex = 0;
        string text = string.Empty;
        while (number > 0)
        {
            if (RomanValues[digitIndex] <= number)
            {
                number -= RomanValues[digitIndex];
                text += UpperRomanDigits[digitIndex];
            }
            else
            {
                digitIndex++;
            }
        }

        return text;
    }

    /// <summary>
    /// Same loop as ToUpperRoman, reading LowerRomanDigits instead.
    /// </summary>
    public static string ToLowerRoman(int number)
    {
        int digitIndex = 0;
        string text = string.Empty;
        while (number > 0)
        {
            if (RomanValues[digitIndex] <= number)
            {
                number -= RomanValues[digitIndex];
                text += LowerRomanDigits[digitIndex];
            }
            else
            {
                digitIndex++;
            }
        }

        return text;
    }

    public static string ToOrdinalSuffix(int number)
    {
        string text = number.ToString();
        // Remainders 11 to 13 are tested before the last digit and take the same suffix as the
        // default case, so 112 gets that suffix while 21, 22 and 23 get the suffixes for 1, 2 and
        // 3.
        switch (number % 100)
        {
            case 11:
            case 12:
            case 13:
                return text + EmbeddedStrings.GetString(-1352010580);
            default:
                switch (number % 10)
                {
                    case 1:
                        return text + EmbeddedStrings.GetString(-1351971441);
                    case 2:
                        return text + EmbeddedStrings.GetString(-1351971452);
                    case 3:
                        return text + EmbeddedStrings.GetString(-1351971395);
                }

                // Every other last digit takes this default suffix, as do negative numbers, since
                // their remainders are negative.
                return text + EmbeddedStrings.GetString(-1352010580);
        }
    }

    /// <summary>
    /// Appends the words for number to prefix, followed by the scale name for group position scale.
    /// Zero adds nothing, and a non-empty prefix gets a separator before the new words.
    /// </summary>
    private static string AppendWords(int number, string prefix, int scale)
    {
        if (number == 0)
        {
            return prefix;
        }

        if (prefix.Length > 0)
        {
            prefix += EmbeddedStrings.GetString(-1352011435);
        }

        if (number < 10)
        {
            prefix += Units[number];
        }
        else if (number < 20)
        {
            prefix += Teens[number - 10];
        }
        else if (number < 100)
        {
            // The tens word becomes the prefix for the units digit, so a non-zero units digit
            // follows after a separator.
            prefix += AppendWords(number % 10, Tens[number / 10 - 2], 0);
        }
        else if (number < 1000)
        {
            // The hundreds digit plus a hundreds string form the prefix for the remaining two
            // digits.
            prefix += AppendWords(number % 100, Units[number / 100] + EmbeddedStrings.GetString(-1351971406), 0);
        }
        else
        {
            // The thousands and above are built first at the next scale, then the low three digits
            // are added after them at scale 0. Example: 2,000,000 recurses to 2,000 at scale 1 and
            // to 2 at scale 2, giving Units[2] followed by Scales[2].
            prefix += AppendWords(number % 1000, AppendWords(number / 1000, string.Empty, scale + 1), 0);
            // When the low group is zero, the early return skips Scales[scale], since this group
            // position holds no words; for 2,000,000 no thousands word appears.
            if (number % 1000 == 0)
            {
                return prefix;
            }
        }

        return prefix + Scales[scale];
    }

    /// <summary>
    /// Zero and negatives are handled here, so AppendWords only sees positive numbers; a negative
    /// value gets a prefix string followed by the words of its absolute value.
    /// </summary>
    public static string ToCardinalWords(int number)
    {
        if (number == 0)
        {
            return EmbeddedStrings.GetString(-1351971419);
        }

        if (number < 0)
        {
            return EmbeddedStrings.GetString(-1351971368) + ToCardinalWords(-number);
        }

        return AppendWords(number, string.Empty, 0);
    }

    public static string ToOrdinalWords(int number)
    {
        // Numbers 0 to 12 come straight from OrdinalNames; larger ones are the cardinal words plus
        // the string ToOrdinalSuffix uses for its default case.
        if (Math.Abs(number) < OrdinalNames.Length)
        {
            return OrdinalNames[number];
        }

        return ToCardinalWords(number) + EmbeddedStrings.GetString(-1352010580);
    }
}
