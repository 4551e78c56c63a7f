/*
 * Converts between typed document values and the strings stored in XML attributes, and reads and
 * writes a few compound values as whole elements. A static constructor fills four dictionaries
 * keyed by exact type: string parsers and formatters for scalar and enum values, and element
 * readers and writers for borders, tab stops and table measurements. The public generic helpers
 * find the XML attribute or child element, look up the delegate registered for typeof(T), cast it
 * back to its typed delegate and apply it. They throw NotSupportedException for a type with no
 * registered delegate. Tab stop positions, point widths, row heights and column widths are written
 * as whole twips and read back as points by dividing by 20.0. Enum tokens come from StringTable,
 * and most parsers fall back to a fixed enum member or to null for text they do not recognise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.CustomMarkups;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

/// <summary>
/// Static, so every conversion shares the registries built once in the static constructor and there
/// is no instance state. Supporting a new value type means writing a parser and/or formatter and
/// registering them in RegisterConverters, or writing an element reader and writer and registering
/// them in RegisterElementConverters.
/// </summary>
internal static class ValueConverter
{
    /// <summary>
    /// Maps a type to a ValueParser&lt;T&gt; for that exact type. Nullable and non-nullable forms
    /// are different keys, so int and int? each need their own entry. A lookup for a type that was
    /// never registered ends in NotSupportedException in the public helpers.
    /// </summary>
    private static Dictionary<Type, Delegate> parsers;
    /// <summary>
    /// Maps a type to a ValueFormatter&lt;T&gt;. ThemeColorKey? and StoryType? are registered with
    /// a null formatter, so they have parsers but no entries here, and formatting them throws
    /// NotSupportedException.
    /// </summary>
    private static Dictionary<Type, Delegate> formatters;
    /// <summary>
    /// Maps a type to an ElementReader&lt;T&gt; that builds a value from a whole element rather
    /// than from one attribute. SingleBorder has a writer but no reader, so reading it as an
    /// element throws.
    /// </summary>
    private static Dictionary<Type, Delegate> readers;
    /// <summary>
    /// Maps a type to an ElementWriter&lt;T&gt; that sets several attributes on an element it is
    /// given. Callers create and attach the element themselves, as AddElement does.
    /// </summary>
    private static Dictionary<Type, Delegate> writers;

    /// <summary>
    /// Runs once, before the first use of any member. The dictionaries must exist before the two
    /// registration methods run, because both add into them. A duplicate registration would make
    /// Dictionary.Add throw, and the class would then fail with a TypeInitializationException on
    /// every later use.
    /// </summary>
    static ValueConverter()
    {
        formatters = new Dictionary<Type, Delegate>();
        parsers = new Dictionary<Type, Delegate>();
        writers = new Dictionary<Type, Delegate>();
        readers = new Dictionary<Type, Delegate>();
        RegisterConverters();
        RegisterElementConverters();
    }

    /// <summary>
    /// Stores each delegate under typeof(T). Either half may be null and is then not stored, which
    /// is how parse-only types are registered. Dictionary.Add throws on a second registration of
    /// the same T, so each type can be registered only once.
    /// </summary>
    private static void RegisterConverter<T>(ValueParser<T> parser, ValueFormatter<T> formatter)
    {
        if (parser != null)
        {
            parsers.Add(typeof(T), parser);
        }

        if (formatter != null)
        {
            formatters.Add(typeof(T), formatter);
        }
    }

    /// <summary>
    /// Same pattern as RegisterConverter, for element-level delegates; a null reader or writer
    /// leaves that direction unsupported.
    /// </summary>
    private static void RegisterElementConverter<T>(ElementReader<T> reader, ElementWriter<T> writer)
    {
        if (reader != null)
        {
            readers.Add(typeof(T), reader);
        }

        if (writer != null)
        {
            writers.Add(typeof(T), writer);
        }
    }

    // Parsing of double - use dot as separator.
    public static double ParseLength(string str)
    {
        // Null, empty and whitespace-only input gives 0 before any suffix is checked.
        if (string.IsNullOrWhiteSpace(str))
            return 0;
        // double.TryParse sets res to 0 when it fails, so a recognised suffix in front of
        // unparseable digits still reaches its branch's return with 0.
        double res = 0;
        // Suffixes are only checked on strings longer than two characters; shorter text goes
        // straight to the plain number parse at the end. The suffixes are tested in order and the
        // first match wins. Each branch removes exactly the last two characters before parsing the
        // number with the invariant culture.
        if (str.Length > 2)
        {
            // The number is returned unconverted, so this suffix is taken to be in points already,
            // the unit every other branch converts into.
            if (str.EndsWith(StringTable.Get(-1806751983)))
            {
                double.TryParse(str.Substring(0, str.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out res);
                return res;
            }
            // This branch and the ones that follow pass the parsed number to
            // LengthUnitConverter.ToPoints with the unit named in the branch, so every result of
            // this method is in points.
            if (str.EndsWith(StringTable.Get(-1806751866)))
            {
                double.TryParse(str.Substring(0, str.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out res);
                return LengthUnitConverter.ToPoints(res, LengthUnit.Centimeter);
            }
            if (str.EndsWith(StringTable.Get(-1806751747)))
            {
                double.TryParse(str.Substring(0, str.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out res);
                return LengthUnitConverter.ToPoints(res, LengthUnit.Millimeter);
            }
            if (str.EndsWith(StringTable.Get(-1806751756)))
            {
                double.TryParse(str.Substring(0, str.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out res);
                return LengthUnitConverter.ToPoints(res, LengthUnit.Inch);
            }
            // Two different suffix entries, this one and the next, are both converted as
            // LengthUnit.Pica.
            if (str.EndsWith(StringTable.Get(-1806751874)))
            {
                double.TryParse(str.Substring(0, str.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out res);
                return LengthUnitConverter.ToPoints(res, LengthUnit.Pica);
            }
            if (str.EndsWith(StringTable.Get(-1806855260)))
            {
                double.TryParse(str.Substring(0, str.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out res);
                return LengthUnitConverter.ToPoints(res, LengthUnit.Pica);
            }
            if (str.EndsWith(StringTable.Get(-1806751765)))
            {
                double.TryParse(str.Substring(0, str.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out res);
                return LengthUnitConverter.ToPoints(res, LengthUnit.Pixel);
            }
            // A twip is a twentieth of a point, so 240 with this suffix comes back as 12.
            if (str.EndsWith(StringTable.Get(-1806855269)))
            {
                double.TryParse(str.Substring(0, str.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out res);
                return LengthUnitConverter.ToPoints(res, LengthUnit.Twip);
            }
            // This suffix does not go through LengthUnitConverter: the number is divided by 65536
            // directly, so 131072 becomes 2 and 32768 becomes 0.5.
            if (str.EndsWith(StringTable.Get(-1806855278)))
            {
                double.TryParse(str.Substring(0, str.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out res);
                return res / 65536;
            }
        }
        // With no recognised suffix the whole string must parse as a number in the invariant
        // culture. Otherwise the result is 0, so unparseable text cannot be told apart from a real
        // zero.
        if (double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out res))
            return res;
        return 0;
    }

    /// <summary>
    /// Parses hexadecimal digits without a prefix, so "1F" gives 31. Null, empty or invalid text
    /// gives 0. Eight digits with the top bit set wrap to a negative int, so "FFFFFFFF" gives -1.
    /// </summary>
    public static int ParseHexInt(string str)
    {
        if (string.IsNullOrEmpty(str))
            return 0;
        int res;
        if (int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out res))
            return res;
        return 0;
    }

    /// <summary>
    /// Registered as the string parser. The attribute text passes through unchanged, so an absent
    /// value stays null.
    /// </summary>
    private static string StringToString(string val)
    {
        return val;
    }

    /// <summary>
    /// Registered as the string formatter. Writing a null string therefore produces an empty
    /// attribute instead of removing it, because SetAttributeValue removes an attribute only when
    /// it is given null.
    /// </summary>
    private static string StringToNotNullString(string val)
    {
        return val ?? string.Empty;
    }

    /// <summary>
    /// Three table entries count as true. Every other value, including null and the false
    /// spellings, gives false, so a missing or unrecognised flag reads as false. The == operator
    /// compares ordinally and is case-sensitive.
    /// </summary>
    private static bool StringToBool(string val)
    {
        return val == StringTable.Get(-1806855287) || val == StringTable.Get(-1806729363) || val == StringTable.Get(-1806755015);
    }

    /// <summary>
    /// Always writes the first of the true entries that StringToBool accepts, or the false entry
    /// that NullableBoolToString and the nullable number formatters also use.
    /// </summary>
    private static string BoolToString(bool val)
    {
        return val ? StringTable.Get(-1806855287) : StringTable.Get(-1806748965);
    }

    /// <summary>
    /// Tri-state version of StringToBool. Three entries map to true, three map to false, and
    /// anything else, including null, gives null, so callers can tell an absent flag from an
    /// explicit false.
    /// </summary>
    public static bool? ParseNullableBool(string val)
    {
        if (val == StringTable.Get(-1806855287) || val == StringTable.Get(-1806729363) || val == StringTable.Get(-1806755015))
        {
            return true;
        }

        if (val == StringTable.Get(-1806748965) || val == StringTable.Get(-1806729351) || val == StringTable.Get(-1806755024))
        {
            return false;
        }

        return default;
    }

    /// <summary>
    /// Null is written the same way as false, so the difference between unset and false is lost
    /// after a write and a read.
    /// </summary>
    private static string NullableBoolToString(bool? val)
    {
        return val != null && val.Value ? StringTable.Get(-1806855287) : StringTable.Get(-1806748965);
    }

    /// <summary>
    /// Tries three parses in turn. First comes a plain integer in the current culture. Next is a
    /// double in the culture named by the table entry, truncated toward zero by the cast, so 2.9
    /// becomes 2 and -2.9 becomes -2. Last is a length with a unit suffix from ParseLength,
    /// converted from points to twips.
    /// </summary>
    private static int StringToInt(string val)
    {
        if (!int.TryParse(val, out int res))
        {
            // NumberStyles.Any also lets this parse accept thousands separators, currency symbols,
            // exponents and parenthesised negatives, all interpreted in the table-named culture.
            if (!double.TryParse(val, NumberStyles.Any, CultureInfo.GetCultureInfo(StringTable.Get(-1806855295)), out double d))
            {
                // ParseLength returns points, so this step turns, for example, 1.5 points into 30
                // twips before the cast truncates any fraction.
                return (int)LengthUnitConverter.Convert(ParseLength(val), LengthUnit.Point, LengthUnit.Twip);
            }

            return (int)d;
        }

        return res;
    }

    private static string NotNullableIntToString(int val)
    {
        return val.ToString();
    }

    /// <summary>
    /// Uses the same three-step parse as StringToInt, but when the final length step ends at 0 the
    /// result is null. An explicit "0" still returns 0 from the first step, so only text that fails
    /// both numeric parses and converts to a zero length becomes null; null and blank text take
    /// that path through ParseLength.
    /// </summary>
    private static int? NullableStringToInt(string val)
    {
        if (!int.TryParse(val, out int res))
        {
            if (!double.TryParse(val, NumberStyles.Any, CultureInfo.GetCultureInfo(StringTable.Get(-1806855295)), out double d))
            {
                res = (int)LengthUnitConverter.Convert(ParseLength(val), LengthUnit.Point, LengthUnit.Twip);
                // A zero here can come from a zero length or from a length that failed to parse;
                // both give null.
                return res == 0 ? default(int?) : res;
            }

            return (int)d;
        }

        return res;
    }

    /// <summary>
    /// Null is written as the table entry BoolToString uses for false, not as an empty or missing
    /// attribute.
    /// </summary>
    private static string NullableIntToString(int? val)
    {
        return val == null ? StringTable.Get(-1806748965) : val.ToString();
    }

    /// <summary>
    /// Tries the current culture with NumberStyles.Float first, then the table-named culture with
    /// NumberStyles.Any, and then ParseLength, whose result is in points. Because the current
    /// culture comes first, the same text can give different numbers on machines with different
    /// regional settings, for example where the current culture reads a comma as the decimal
    /// separator.
    /// </summary>
    private static double StringToDouble(string val)
    {
        if (!double.TryParse(val, NumberStyles.Float, CultureInfo.CurrentCulture, out double res))
        {
            if (!double.TryParse(val, NumberStyles.Any, CultureInfo.GetCultureInfo(StringTable.Get(-1806855295)), out res))
            {
                return ParseLength(val);
            }

            return res;
        }

        return res;
    }

    /// <summary>
    /// Always uses the invariant culture, so 1.5 is written with a dot whatever the machine's
    /// settings.
    /// </summary>
    private static string DoubleToString(double val)
    {
        return val.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Works like StringToDouble, except that a zero from the ParseLength fallback becomes null. An
    /// explicit numeric zero from either culture parse stays 0.
    /// </summary>
    private static double? StringToNullableDouble(string val)
    {
        if (!double.TryParse(val, NumberStyles.Float, CultureInfo.CurrentCulture, out double res))
        {
            if (!double.TryParse(val, NumberStyles.Any, CultureInfo.GetCultureInfo(StringTable.Get(-1806855295)), out res))
            {
                res = ParseLength(val);
                return res == 0 ? default(double?) : res;
            }

            return res;
        }

        return res;
    }

    /// <summary>
    /// Null is written as the same false entry that BoolToString and NullableIntToString use; other
    /// values use the invariant culture.
    /// </summary>
    private static string NullableDoubleToString(double? val)
    {
        return val == null ? StringTable.Get(-1806748965) : val.Value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Integer-only parse in the current culture, with no double or length fallback. Any failure,
    /// including null or a number outside the long range, gives 0.
    /// </summary>
    private static long StringToLong(string val)
    {
        if (!long.TryParse(val, out long res))
        {
            return 0;
        }

        return res;
    }

    private static string LongToString(long val)
    {
        return val.ToString();
    }

    /// <summary>
    /// Returns null whenever the text is not a valid long, so missing, empty and malformed values
    /// all read as unset.
    /// </summary>
    private static long? StringToLongNullable(string val)
    {
        if (!long.TryParse(val, out long res))
        {
            return default(long?);
        }

        return res;
    }

    /// <summary>
    /// Null is written as the same false entry used by the other nullable number formatters.
    /// </summary>
    private static string LongNullableToString(long? val)
    {
        return val == null ? StringTable.Get(-1806748965) : val.ToString();
    }

    /// <summary>
    /// Relies on MeasureValue's explicit conversion from string. The result is wrapped in a
    /// nullable, but this method itself never returns null.
    /// </summary>
    private static MeasureValue? StringToMeasureValue(string val)
    {
        return (MeasureValue)val;
    }

    /// <summary>
    /// A null value is formatted as new MeasureValue(0), using MeasureValue's explicit conversion
    /// to string.
    /// </summary>
    private static string MeasureValueToString(MeasureValue? val)
    {
        return (string)val.GetValueOrDefault(new MeasureValue(0));
    }

    /// <summary>
    /// Same scheme as the MeasureValue pair, using SizeValue's conversions; a null is formatted as
    /// new SizeValue(0).
    /// </summary>
    private static SizeValue? StringToSizeValue(string val)
    {
        return (SizeValue)val;
    }

    private static string SizeValueToString(SizeValue? val)
    {
        return (string)val.GetValueOrDefault(new SizeValue(0));
    }

    /// <summary>
    /// Justify and Right each accept two entries, Center accepts one, and anything else, including
    /// null, is Left. The writer uses the first Justify entry but the second Right entry, so a
    /// value read through the other Right entry is written back with a different spelling.
    /// </summary>
    private static PrivovanSoft.Document.HorizontalAlignment StringToHorizontalAlignment(string val)
    {
        if (val == StringTable.Get(-1806756660) || val == StringTable.Get(-1806757093))
            return PrivovanSoft.Document.HorizontalAlignment.Justify;
        if (val == StringTable.Get(-1806758928))
            return PrivovanSoft.Document.HorizontalAlignment.Center;
        if (val == StringTable.Get(-1806761967) || val == StringTable.Get(-1806756633))
            return PrivovanSoft.Document.HorizontalAlignment.Right;
        return PrivovanSoft.Document.HorizontalAlignment.Left;
    }

    /// <summary>
    /// Left and any enum value without a case use the default entry. StringToHorizontalAlignment
    /// does not test that entry but reads it back as Left through its fallback.
    /// </summary>
    private static string HorizontalAlignmentToString(PrivovanSoft.Document.HorizontalAlignment val)
    {
        switch (val)
        {
            case PrivovanSoft.Document.HorizontalAlignment.Justify:
                return StringTable.Get(-1806756660);
            case PrivovanSoft.Document.HorizontalAlignment.Center:
                return StringTable.Get(-1806758928);
            case PrivovanSoft.Document.HorizontalAlignment.Right:
                return StringTable.Get(-1806756633);
            default:
                return StringTable.Get(-1806756622);
        }
    }

    /// <summary>
    /// Recognises the three flip entries; any other text gives None. The entry the writer emits for
    /// None is therefore read back through that fallback.
    /// </summary>
    private static FlipOrientation StringToFlipOrientation(string val)
    {
        if (val == StringTable.Get(-1806855176))
            return FlipOrientation.Both;
        if (val == StringTable.Get(-1806815685))
            return FlipOrientation.Horizontal;
        if (val == StringTable.Get(-1806856137))
            return FlipOrientation.Vertical;
        return FlipOrientation.None;
    }

    private static string FlipOrientationToString(FlipOrientation val)
    {
        switch (val)
        {
            case FlipOrientation.Both:
                return StringTable.Get(-1806855176);
            case FlipOrientation.Horizontal:
                return StringTable.Get(-1806815685);
            case FlipOrientation.Vertical:
                return StringTable.Get(-1806856137);
            default:
                return StringTable.Get(-1806756561);
        }
    }

    /// <summary>
    /// Line has no entry of its own when reading: it is the fallback for unrecognised text, while
    /// the writer emits a separate entry for it.
    /// </summary>
    private static GradientPath StringToGradientPath(string val)
    {
        if (val == StringTable.Get(-1806758160))
            return GradientPath.Circle;
        if (val == StringTable.Get(-1806747466))
            return GradientPath.Rect;
        if (val == StringTable.Get(-1806740337))
            return GradientPath.Shape;
        return GradientPath.Line;
    }

    private static string GradientPathToString(GradientPath val)
    {
        switch (val)
        {
            case GradientPath.Circle:
                return StringTable.Get(-1806758160);
            case GradientPath.Rect:
                return StringTable.Get(-1806747466);
            case GradientPath.Shape:
                return StringTable.Get(-1806740337);
            default:
                return StringTable.Get(-1806756194);
        }
    }

    /// <summary>
    /// Uses HighlightColor's explicit conversion from string, and its ToString for the way back.
    /// </summary>
    private static HighlightColor StringToHighlightColor(string val)
    {
        return (HighlightColor)val;
    }

    private static string HighlightColorToString(HighlightColor val)
    {
        return val.ToString();
    }

    /// <summary>
    /// Null input and unrecognised text both give null, so the caller gets no border style rather
    /// than a default one. Each member tested here has exactly one entry, and BorderStyleToString
    /// writes that same entry, so these values survive a write and a read.
    /// </summary>
    private static BorderStyle? StringToBorderStyle(string val)
    {
        if (val == null)
            return default;
        if (val == StringTable.Get(-1806756561))
            return BorderStyle.None;
        if (val == StringTable.Get(-1806855196))
            return BorderStyle.Single;
        if (val == StringTable.Get(-1806759061))
            return BorderStyle.Double;
        if (val == StringTable.Get(-1806855209))
            return BorderStyle.Triple;
        if (val == StringTable.Get(-1806759074))
            return BorderStyle.Dotted;
        if (val == StringTable.Get(-1806759087))
            return BorderStyle.Dashed;
        if (val == StringTable.Get(-1806855222))
            return BorderStyle.DotDash;
        if (val == StringTable.Get(-1806855364))
            return BorderStyle.DotDotDash;
        if (val == StringTable.Get(-1806855185))
            return BorderStyle.Wave;
        if (val == StringTable.Get(-1806855381))
            return BorderStyle.DoubleWave;
        if (val == StringTable.Get(-1806855398))
            return BorderStyle.DashDotStroked;
        if (val == StringTable.Get(-1806855419))
            return BorderStyle.DashSmallGap;
        if (val == StringTable.Get(-1806755946))
            return BorderStyle.Inset;
        if (val == StringTable.Get(-1806755958))
            return BorderStyle.Outset;
        if (val == StringTable.Get(-1806757916))
            return BorderStyle.Thick;
        if (val == StringTable.Get(-1806855329))
            return BorderStyle.ThickThinLargeGap;
        if (val == StringTable.Get(-1806855425))
            return BorderStyle.ThickThinMediumGap;
        if (val == StringTable.Get(-1806855353))
            return BorderStyle.ThickThinSmallGap;
        if (val == StringTable.Get(-1806855505))
            return BorderStyle.ThinThickLargeGap;
        if (val == StringTable.Get(-1806855450))
            return BorderStyle.ThinThickMediumGap;
        if (val == StringTable.Get(-1806855529))
            return BorderStyle.ThinThickSmallGap;
        if (val == StringTable.Get(-1806855475))
            return BorderStyle.ThinThickThinLargeGap;
        if (val == StringTable.Get(-1806855659))
            return BorderStyle.ThinThickThinMediumGap;
        if (val == StringTable.Get(-1806855631))
            return BorderStyle.ThinThickThinSmallGap;
        if (val == StringTable.Get(-1806855310))
            return BorderStyle.Emboss3D;
        if (val == StringTable.Get(-1806855560))
            return BorderStyle.Engrave3D;
        if (val == StringTable.Get(-1806855580))
            return BorderStyle.Nil;

        return default;
    }

    /// <summary>
    /// Null is treated as Nil and written with the Nil entry. Nil and any member without a case
    /// share the default branch, while None has its own, distinct entry.
    /// </summary>
    private static string BorderStyleToString(BorderStyle? val)
    {
        switch (val ?? BorderStyle.Nil)
        {
            case BorderStyle.Single:
                return StringTable.Get(-1806855196);
            case BorderStyle.Double:
                return StringTable.Get(-1806759061);
            case BorderStyle.Triple:
                return StringTable.Get(-1806855209);
            case BorderStyle.Dotted:
                return StringTable.Get(-1806759074);
            case BorderStyle.Dashed:
                return StringTable.Get(-1806759087);
            case BorderStyle.DotDash:
                return StringTable.Get(-1806855222);
            case BorderStyle.DotDotDash:
                return StringTable.Get(-1806855364);
            case BorderStyle.Wave:
                return StringTable.Get(-1806855185);
            case BorderStyle.DoubleWave:
                return StringTable.Get(-1806855381);
            case BorderStyle.DashDotStroked:
                return StringTable.Get(-1806855398);
            case BorderStyle.DashSmallGap:
                return StringTable.Get(-1806855419);
            case BorderStyle.Inset:
                return StringTable.Get(-1806755946);
            case BorderStyle.Outset:
                return StringTable.Get(-1806755958);
            case BorderStyle.Thick:
                return StringTable.Get(-1806757916);
            case BorderStyle.ThickThinLargeGap:
                return StringTable.Get(-1806855329);
            case BorderStyle.ThickThinMediumGap:
                return StringTable.Get(-1806855425);
            case BorderStyle.ThickThinSmallGap:
                return StringTable.Get(-1806855353);
            case BorderStyle.ThinThickLargeGap:
                return StringTable.Get(-1806855505);
            case BorderStyle.ThinThickMediumGap:
                return StringTable.Get(-1806855450);
            case BorderStyle.ThinThickSmallGap:
                return StringTable.Get(-1806855529);
            case BorderStyle.ThinThickThinLargeGap:
                return StringTable.Get(-1806855475);
            case BorderStyle.ThinThickThinMediumGap:
                return StringTable.Get(-1806855659);
            case BorderStyle.ThinThickThinSmallGap:
                return StringTable.Get(-1806855631);
            case BorderStyle.Emboss3D:
                return StringTable.Get(-1806855310);
            case BorderStyle.Engrave3D:
                return StringTable.Get(-1806855560);
            case BorderStyle.None:
                return StringTable.Get(-1806756561);
            default:
                return StringTable.Get(-1806855580);
        }
    }

    /// <summary>
    /// Only the Single entry is recognised; every other value, including null, is None.
    /// </summary>
    private static UnderlineStyle StringToUnderlineStyle(string val)
    {
        if (val == StringTable.Get(-1806855590))
        {
            return UnderlineStyle.Single;
        }

        return UnderlineStyle.None;
    }

    /// <summary>
    /// Everything other than Single, not only None, is written with the second entry.
    /// </summary>
    private static string UnderlineStyleToString(UnderlineStyle val)
    {
        if (val == UnderlineStyle.Single)
        {
            return StringTable.Get(-1806855590);
        }

        return StringTable.Get(-1806855606);
    }

    /// <summary>
    /// Unlike the non-nullable parser, only the two known entries give a value; anything else gives
    /// null.
    /// </summary>
    private static UnderlineStyle? StringToNullableUnderlineStyle(string val)
    {
        if (val == StringTable.Get(-1806855590))
        {
            return UnderlineStyle.Single;
        }

        if (val == StringTable.Get(-1806855606))
        {
            return UnderlineStyle.None;
        }

        return default(UnderlineStyle?);
    }

    /// <summary>
    /// GetValueOrDefault turns null into the enum's zero value, so null is written with the
    /// non-Single entry unless Single is that zero value.
    /// </summary>
    private static string NullableUnderlineStyleToString(UnderlineStyle? val)
    {
        if (val.GetValueOrDefault() == UnderlineStyle.Single)
        {
            return StringTable.Get(-1806855590);
        }

        return StringTable.Get(-1806855606);
    }

    /// <summary>
    /// Every unrecognised text, including null, gives Multiple, so this nullable parser never
    /// returns null.
    /// </summary>
    private static LineSpacingRule? StringToLineSpacingRule(string val)
    {
        if (val == StringTable.Get(-1806854728))
            return LineSpacingRule.AtLeast;
        if (val == StringTable.Get(-1806854742))
            return LineSpacingRule.Exactly;
        return LineSpacingRule.Multiple;
    }

    /// <summary>
    /// Null is treated as Multiple. The entry written for Multiple is not tested by
    /// StringToLineSpacingRule, but it comes back as Multiple through that method's fallback.
    /// </summary>
    private static string LineSpacingRuleToString(LineSpacingRule? val)
    {
        switch (val ?? LineSpacingRule.Multiple)
        {
            case LineSpacingRule.AtLeast:
                return StringTable.Get(-1806854728);
            case LineSpacingRule.Exactly:
                return StringTable.Get(-1806854742);
            default:
                return StringTable.Get(-1806756572);
        }
    }

    /// <summary>
    /// Five marks are recognised. Unknown text and null give None, so this parser never returns
    /// null.
    /// </summary>
    private static EmphasisMark? StringToEmphasisMark(string val)
    {
        if (val == StringTable.Get(-1806854754))
            return EmphasisMark.Dot;
        if (val == StringTable.Get(-1806854764))
            return EmphasisMark.Comma;
        if (val == StringTable.Get(-1806854773))
            return EmphasisMark.Circle;
        if (val == StringTable.Get(-1806854783))
            return EmphasisMark.UnderDot;
        if (val == StringTable.Get(-1806854664))
            return EmphasisMark.Accent;
        return EmphasisMark.None;
    }

    /// <summary>
    /// Null and None both write the None entry, which the parser reads back as None only through
    /// its fallback.
    /// </summary>
    private static string EmphasisMarkToString(EmphasisMark? val)
    {
        switch (val ?? EmphasisMark.None)
        {
            case EmphasisMark.Dot:
                return StringTable.Get(-1806854754);
            case EmphasisMark.Comma:
                return StringTable.Get(-1806854764);
            case EmphasisMark.Circle:
                return StringTable.Get(-1806854773);
            case EmphasisMark.UnderDot:
                return StringTable.Get(-1806854783);
            case EmphasisMark.Accent:
                return StringTable.Get(-1806854664);
            default:
                return StringTable.Get(-1806854674);
        }
    }

    /// <summary>
    /// Shares the Both and Center entries with the horizontal alignment pair. Top is the fallback
    /// for anything else, including the Top entry the writer emits.
    /// </summary>
    private static AlignmentIndex StringToVerticalAlignmentType(string val)
    {
        if (val == StringTable.Get(-1806756660))
            return AlignmentIndex.Both;
        if (val == StringTable.Get(-1806759388))
            return AlignmentIndex.Bottom;
        if (val == StringTable.Get(-1806758928))
            return AlignmentIndex.Center;
        return AlignmentIndex.Top;
    }

    /// <summary>
    /// Top and any value without a case use the default entry.
    /// </summary>
    private static string StringFromVerticalAlignmentType(AlignmentIndex val)
    {
        switch (val)
        {
            case AlignmentIndex.Both:
                return StringTable.Get(-1806756660);
            case AlignmentIndex.Bottom:
                return StringTable.Get(-1806759388);
            case AlignmentIndex.Center:
                return StringTable.Get(-1806758928);
            default:
                return StringTable.Get(-1806755062);
        }
    }

    /// <summary>
    /// Right accepts the same two entries as StringToHorizontalAlignment. Left accepts the entry
    /// HorizontalAlignmentToString writes for Left, plus one more. Unknown text gives None, not
    /// null.
    /// </summary>
    private static TabStopAlignment? StringToTabStopAlignment(string val)
    {
        if (val == StringTable.Get(-1806756622) || val == StringTable.Get(-1806761955))
            return TabStopAlignment.Left;
        if (val == StringTable.Get(-1806758928))
            return TabStopAlignment.Center;
        if (val == StringTable.Get(-1806756633) || val == StringTable.Get(-1806761967))
            return TabStopAlignment.Right;
        if (val == StringTable.Get(-1806758186))
            return TabStopAlignment.Decimal;
        if (val == StringTable.Get(-1806854683))
            return TabStopAlignment.Bar;
        if (val == StringTable.Get(-1806854693))
            return TabStopAlignment.List;

        return TabStopAlignment.None;
    }

    /// <summary>
    /// Null and None use an entry that the parser does not test, so that entry is read back as None
    /// through the fallback.
    /// </summary>
    private static string TabStopAlignmentToString(TabStopAlignment? val)
    {
        switch (val ?? TabStopAlignment.None)
        {
            case TabStopAlignment.Left:
                return StringTable.Get(-1806756622);
            case TabStopAlignment.Center:
                return StringTable.Get(-1806758928);
            case TabStopAlignment.Right:
                return StringTable.Get(-1806756633);
            case TabStopAlignment.Decimal:
                return StringTable.Get(-1806758186);
            case TabStopAlignment.Bar:
                return StringTable.Get(-1806854683);
            case TabStopAlignment.List:
                return StringTable.Get(-1806854693);
            default:
                return StringTable.Get(-1806748067);
        }
    }

    /// <summary>
    /// Unlike the tab stop alignment parser, this one gives null for unknown text; ReadTabStop then
    /// turns that null into None.
    /// </summary>
    private static TabCharacterLeader? StringToTabStopLeader(string val)
    {
        if (val == StringTable.Get(-1806756561))
            return TabCharacterLeader.None;
        if (val == StringTable.Get(-1806854703))
            return TabCharacterLeader.Dot;
        if (val == StringTable.Get(-1806854713))
            return TabCharacterLeader.Hyphen;
        if (val == StringTable.Get(-1806854854))
            return TabCharacterLeader.Underscore;
        return default;
    }

    private static string TabStopLeaderToString(TabCharacterLeader? val)
    {
        switch (val ?? TabCharacterLeader.None)
        {
            case TabCharacterLeader.Dot:
                return StringTable.Get(-1806854703);
            case TabCharacterLeader.Hyphen:
                return StringTable.Get(-1806854713);
            case TabCharacterLeader.Underscore:
                return StringTable.Get(-1806854854);
            default:
                return StringTable.Get(-1806756561);
        }
    }

    /// <summary>
    /// Tries the automatic-colour entry first, then hexadecimal digits, then the named colour
    /// table, and gives null if none of them match. Hex parsing comes first, so a name made only of
    /// hex digits is read as a number. The parsed number has -16777216 added, which sets the top
    /// eight bits: FF0000 (16711680) becomes -65536, and 000000 becomes -16777216.
    /// </summary>
    private static PrivovanSoft.Document.Color? StringToColor(string val)
    {
        if (val == StringTable.Get(-1806756572))
            return PrivovanSoft.Document.Color.Auto;
        if (int.TryParse(val, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int result))
            return new PrivovanSoft.Document.Color(-16777216 + result);
        if (NamedColorTable.Contains(val))
            return NamedColorTable.Lookup(val);
        return default;
    }

    /// <summary>
    /// Empty, automatic and null colours are all written as the automatic entry. Otherwise only R,
    /// G and B are packed, with red in bits 16 to 23 and blue in the low byte: R 255, G 128, B 0
    /// gives 16744448, which is then formatted with the table's format string.
    /// </summary>
    private static string ColorToString(PrivovanSoft.Document.Color? val)
    {
        PrivovanSoft.Document.Color value = val ?? PrivovanSoft.Document.Color.Empty;
        if (value.IsEmpty || value.IsAuto)
            return StringTable.Get(-1806756572);
        return ((value.R << 16) + (value.G << 8) + value.B).ToString(StringTable.Get(-1806854871));
    }

    /// <summary>
    /// Percentage and Point are recognised; everything else, including null, is Auto.
    /// </summary>
    private static TableWidthUnit? StringToTableWidthUnit(string val)
    {
        if (val == StringTable.Get(-1806854880))
            return TableWidthUnit.Percentage;
        if (val == StringTable.Get(-1806854890))
            return TableWidthUnit.Point;
        return TableWidthUnit.Auto;
    }

    /// <summary>
    /// Null and Auto both write the automatic entry, which the parser reads back as Auto through
    /// its fallback.
    /// </summary>
    private static string TableWidthUnitToString(TableWidthUnit? val)
    {
        switch (val ?? TableWidthUnit.Auto)
        {
            case TableWidthUnit.Point:
                return StringTable.Get(-1806854890);
            case TableWidthUnit.Percentage:
                return StringTable.Get(-1806854880);
            default:
                return StringTable.Get(-1806756572);
        }
    }

    /// <summary>
    /// The two vertical directions are recognised; anything else, including null, is LeftToRight.
    /// </summary>
    private static TextDirection? StringToTextDirection(string val)
    {
        if (val == StringTable.Get(-1806854900))
            return TextDirection.TopToBottom;
        if (val == StringTable.Get(-1806854911))
            return TextDirection.BottomToTop;
        return TextDirection.LeftToRight;
    }

    private static string TextDirectionToString(TextDirection? val)
    {
        switch (val ?? TextDirection.LeftToRight)
        {
            case TextDirection.TopToBottom:
                return StringTable.Get(-1806854900);
            case TextDirection.BottomToTop:
                return StringTable.Get(-1806854911);
            default:
                return StringTable.Get(-1806854794);
        }
    }

    /// <summary>
    /// Reuses the AlignmentIndex parser. Its Both result has no vertical counterpart here and
    /// becomes Top, as do Top and any unrecognised text.
    /// </summary>
    private static PrivovanSoft.Document.VerticalAlignment StringToTableVerticalAlignment(string val)
    {
        switch (StringToVerticalAlignmentType(val))
        {
            case AlignmentIndex.Bottom:
                return PrivovanSoft.Document.VerticalAlignment.Bottom;
            case AlignmentIndex.Center:
                return PrivovanSoft.Document.VerticalAlignment.Center;
            default:
                return PrivovanSoft.Document.VerticalAlignment.Top;
        }
    }

    /// <summary>
    /// Maps the value back to AlignmentIndex and reuses that formatter, so both pairs stay on one
    /// set of table entries; Top and unnamed values go through its default.
    /// </summary>
    private static string TableVerticalAlignmentToString(PrivovanSoft.Document.VerticalAlignment val)
    {
        AlignmentIndex s;
        switch (val)
        {
            case PrivovanSoft.Document.VerticalAlignment.Center:
                s = AlignmentIndex.Center;
                break;
            case PrivovanSoft.Document.VerticalAlignment.Bottom:
                s = AlignmentIndex.Bottom;
                break;
            default:
                s = AlignmentIndex.Top;
                break;
        }

        return StringFromVerticalAlignmentType(s);
    }

    /// <summary>
    /// Unknown text and null give null; ReadTableRowHeight then turns that null into AtLeast rather
    /// than Auto.
    /// </summary>
    private static HeightRule? StringToHeightRule(string val)
    {
        if (val == StringTable.Get(-1806854728))
            return HeightRule.AtLeast;
        if (val == StringTable.Get(-1806854742))
            return HeightRule.Exact;
        if (val == StringTable.Get(-1806756572))
            return HeightRule.Auto;
        return default;
    }

    /// <summary>
    /// Null and Auto are both written with the automatic entry.
    /// </summary>
    private static string HeightRuleToString(HeightRule? val)
    {
        switch (val ?? HeightRule.Auto)
        {
            case HeightRule.AtLeast:
                return StringTable.Get(-1806854728);
            case HeightRule.Exact:
                return StringTable.Get(-1806854742);
            default:
                return StringTable.Get(-1806756572);
        }
    }

    /// <summary>
    /// Only Fixed is recognised; anything else, including null, is AutoFit.
    /// </summary>
    private static AutoFitMode StringToAutoFitMode(string val)
    {
        if (val == StringTable.Get(-1806755868))
            return AutoFitMode.Fixed;
        return AutoFitMode.AutoFit;
    }

    private static string AutoFitModeToString(AutoFitMode val)
    {
        if (val == AutoFitMode.Fixed)
            return StringTable.Get(-1806755868);
        return StringTable.Get(-1806854805);
    }

    /// <summary>
    /// Margin and Page are recognised; anything else is Text, so this parser never returns null.
    /// </summary>
    private static HorizontalAnchorType? StringToHorizontalAnchor(string val)
    {
        if (val == StringTable.Get(-1806749205))
            return HorizontalAnchorType.Margin;
        if (val == StringTable.Get(-1806756830))
            return HorizontalAnchorType.Page;
        return HorizontalAnchorType.Text;
    }

    /// <summary>
    /// Text and null write an entry that the parser does not test; it is read back as Text through
    /// the fallback.
    /// </summary>
    private static string HorizontalAnchorToString(HorizontalAnchorType? val)
    {
        switch (val ?? HorizontalAnchorType.Text)
        {
            case HorizontalAnchorType.Margin:
                return StringTable.Get(-1806749205);
            case HorizontalAnchorType.Page:
                return StringTable.Get(-1806756830);
            default:
                return StringTable.Get(-1806758649);
        }
    }

    /// <summary>
    /// Eight entries map to their anchors. Unknown text and null give Page, which also has an
    /// explicit entry.
    /// </summary>
    private static HorizontalPositionAnchor? StringToHorizontalPosAnchor(string val)
    {
        if (val == StringTable.Get(-1806749205))
            return HorizontalPositionAnchor.Margin;
        if (val == StringTable.Get(-1806756853))
            return HorizontalPositionAnchor.Column;
        if (val == StringTable.Get(-1806756830))
            return HorizontalPositionAnchor.Page;
        if (val == StringTable.Get(-1806854819))
            return HorizontalPositionAnchor.Character;
        if (val == StringTable.Get(-1806854835))
            return HorizontalPositionAnchor.LeftMargin;
        if (val == StringTable.Get(-1806854980))
            return HorizontalPositionAnchor.RightMargin;
        if (val == StringTable.Get(-1806854998))
            return HorizontalPositionAnchor.InsideMargin;
        if (val == StringTable.Get(-1806855017))
            return HorizontalPositionAnchor.OutsideMargin;

        return HorizontalPositionAnchor.Page;
    }

    /// <summary>
    /// The switch has no default. Any value it does not list falls out to the Page entry after it,
    /// and null reaches Page through the ?? default.
    /// </summary>
    private static string HorizontalPosAnchorToString(HorizontalPositionAnchor? val)
    {
        switch (val ?? HorizontalPositionAnchor.Page)
        {
            case HorizontalPositionAnchor.Margin:
                return StringTable.Get(-1806749205);
            case HorizontalPositionAnchor.Page:
                return StringTable.Get(-1806756830);
            case HorizontalPositionAnchor.Column:
                return StringTable.Get(-1806756853);
            case HorizontalPositionAnchor.Character:
                return StringTable.Get(-1806854819);
            case HorizontalPositionAnchor.LeftMargin:
                return StringTable.Get(-1806854835);
            case HorizontalPositionAnchor.RightMargin:
                return StringTable.Get(-1806854980);
            case HorizontalPositionAnchor.InsideMargin:
                return StringTable.Get(-1806854998);
            case HorizontalPositionAnchor.OutsideMargin:
                return StringTable.Get(-1806855017);
        }

        return StringTable.Get(-1806756830);
    }

    /// <summary>
    /// Page and Text are recognised; anything else, including null, is Margin.
    /// </summary>
    private static VerticalAnchorType? StringToVerticalAnchor(string val)
    {
        if (val == StringTable.Get(-1806756830))
            return VerticalAnchorType.Page;
        if (val == StringTable.Get(-1806758649))
            return VerticalAnchorType.Text;
        return VerticalAnchorType.Margin;
    }

    private static string VerticalAnchorToString(VerticalAnchorType? val)
    {
        switch (val ?? VerticalAnchorType.Margin)
        {
            case VerticalAnchorType.Page:
                return StringTable.Get(-1806756830);
            case VerticalAnchorType.Text:
                return StringTable.Get(-1806758649);
            default:
                return StringTable.Get(-1806749205);
        }
    }

    /// <summary>
    /// Shares the Margin, Page, InsideMargin and OutsideMargin entries with the horizontal anchor
    /// parser. Unknown text and null give Page.
    /// </summary>
    private static VerticalPositionAnchor? StringToVerticalPosAnchor(string val)
    {
        if (val == StringTable.Get(-1806749205))
            return VerticalPositionAnchor.Margin;
        if (val == StringTable.Get(-1806756830))
            return VerticalPositionAnchor.Page;
        if (val == StringTable.Get(-1806855037))
            return VerticalPositionAnchor.Paragraph;
        if (val == StringTable.Get(-1806756194))
            return VerticalPositionAnchor.Line;
        if (val == StringTable.Get(-1806854925))
            return VerticalPositionAnchor.TopMargin;
        if (val == StringTable.Get(-1806854941))
            return VerticalPositionAnchor.BottomMargin;
        if (val == StringTable.Get(-1806854998))
            return VerticalPositionAnchor.InsideMargin;
        if (val == StringTable.Get(-1806855017))
            return VerticalPositionAnchor.OutsideMargin;

        return VerticalPositionAnchor.Page;
    }

    /// <summary>
    /// As with the horizontal writer, values the switch does not list fall through to the Page
    /// entry after it.
    /// </summary>
    private static string VerticalPosAnchorToString(VerticalPositionAnchor? val)
    {
        switch (val ?? VerticalPositionAnchor.Page)
        {
            case VerticalPositionAnchor.Margin:
                return StringTable.Get(-1806749205);
            case VerticalPositionAnchor.Page:
                return StringTable.Get(-1806756830);
            case VerticalPositionAnchor.Paragraph:
                return StringTable.Get(-1806855037);
            case VerticalPositionAnchor.Line:
                return StringTable.Get(-1806756194);
            case VerticalPositionAnchor.TopMargin:
                return StringTable.Get(-1806854925);
            case VerticalPositionAnchor.BottomMargin:
                return StringTable.Get(-1806854941);
            case VerticalPositionAnchor.InsideMargin:
                return StringTable.Get(-1806854998);
            case VerticalPositionAnchor.OutsideMargin:
                return StringTable.Get(-1806855017);
        }

        return StringTable.Get(-1806756830);
    }

    /// <summary>
    /// Left is the fallback, and its writer entry is not tested here. Right uses the same entry
    /// that HorizontalAlignmentToString writes.
    /// </summary>
    private static HorizontalPositionType? StringToHorizPosType(string val)
    {
        if (val == StringTable.Get(-1806758928))
            return HorizontalPositionType.Center;
        if (val == StringTable.Get(-1806757928))
            return HorizontalPositionType.Inside;
        if (val == StringTable.Get(-1806757941))
            return HorizontalPositionType.Outside;
        if (val == StringTable.Get(-1806756633))
            return HorizontalPositionType.Right;
        return HorizontalPositionType.Left;
    }

    private static string HorizPosTypeToString(HorizontalPositionType? val)
    {
        switch (val ?? HorizontalPositionType.Left)
        {
            case HorizontalPositionType.Center:
                return StringTable.Get(-1806758928);
            case HorizontalPositionType.Inside:
                return StringTable.Get(-1806757928);
            case HorizontalPositionType.Outside:
                return StringTable.Get(-1806757941);
            case HorizontalPositionType.Right:
                return StringTable.Get(-1806756633);
            default:
                return StringTable.Get(-1806756622);
        }
    }

    /// <summary>
    /// Top is the fallback. Center, Inside and Outside share their entries with the horizontal
    /// position parser.
    /// </summary>
    private static VerticalPositionType? StringToVertPosType(string val)
    {
        if (val == StringTable.Get(-1806759388))
            return VerticalPositionType.Bottom;
        if (val == StringTable.Get(-1806758928))
            return VerticalPositionType.Center;
        if (val == StringTable.Get(-1806757928))
            return VerticalPositionType.Inside;
        if (val == StringTable.Get(-1806757941))
            return VerticalPositionType.Outside;
        return VerticalPositionType.Top;
    }

    /// <summary>
    /// Top is written with the same entry that the AlignmentIndex writer uses for Top.
    /// </summary>
    private static string VertPosTypeToString(VerticalPositionType? val)
    {
        switch (val ?? VerticalPositionType.Top)
        {
            case VerticalPositionType.Bottom:
                return StringTable.Get(-1806759388);
            case VerticalPositionType.Center:
                return StringTable.Get(-1806758928);
            case VerticalPositionType.Inside:
                return StringTable.Get(-1806757928);
            case VerticalPositionType.Outside:
                return StringTable.Get(-1806757941);
            default:
                return StringTable.Get(-1806755062);
        }
    }

    /// <summary>
    /// Continuous and NewPage are recognised; anything else is NewSection. The writer's NewSection
    /// entry is not tested here and comes back through that fallback.
    /// </summary>
    private static LineNumberRestartSetting StringToLineNumberRestart(string val)
    {
        if (val == StringTable.Get(-1806854960))
            return LineNumberRestartSetting.Continuous;
        if (val == StringTable.Get(-1806855105))
            return LineNumberRestartSetting.NewPage;
        return LineNumberRestartSetting.NewSection;
    }

    private static string LineNumberRestartToString(LineNumberRestartSetting val)
    {
        switch (val)
        {
            case LineNumberRestartSetting.Continuous:
                return StringTable.Get(-1806854960);
            case LineNumberRestartSetting.NewPage:
                return StringTable.Get(-1806855105);
            default:
                return StringTable.Get(-1806855119);
        }
    }

    /// <summary>
    /// Only the landscape entry is recognised; anything else is Portrait.
    /// </summary>
    private static Orientation StringToOrientation(string val)
    {
        if (val == StringTable.Get(-1806761034))
            return Orientation.Landscape;
        return Orientation.Portrait;
    }

    private static string OrientationToString(Orientation val)
    {
        if (val == Orientation.Landscape)
            return StringTable.Get(-1806761034);
        return StringTable.Get(-1806761915);
    }

    /// <summary>
    /// Eleven styles are recognised. Unknown text and null give None, whereas
    /// StringToNullableNumberStyle gives null for the same input.
    /// </summary>
    private static NumberStyle StringToNumberStyle(string val)
    {
        if (val == StringTable.Get(-1806758186))
            return NumberStyle.Decimal;
        if (val == StringTable.Get(-1806855164))
            return NumberStyle.Bullet;
        if (val == StringTable.Get(-1806855049))
            return NumberStyle.UpperRoman;
        if (val == StringTable.Get(-1806855083))
            return NumberStyle.UpperLetter;
        if (val == StringTable.Get(-1806855066))
            return NumberStyle.LowerRoman;
        if (val == StringTable.Get(-1806855101))
            return NumberStyle.LowerLetter;
        if (val == StringTable.Get(-1806855136))
            return NumberStyle.Ordinal;
        if (val == StringTable.Get(-1806854259))
            return NumberStyle.CardinalText;
        if (val == StringTable.Get(-1806854223))
            return NumberStyle.OrdinalText;
        if (val == StringTable.Get(-1806854241))
            return NumberStyle.DecimalZero;
        if (val == StringTable.Get(-1806855150))
            return NumberStyle.Chicago;

        return NumberStyle.None;
    }

    /// <summary>
    /// None and any member without a case are written with the entry BorderStyleToString uses for
    /// None. The parser does not test that entry and reads it back as None only through its
    /// fallback.
    /// </summary>
    private static string NumberStyleToString(NumberStyle val)
    {
        switch (val)
        {
            case NumberStyle.Decimal:
                return StringTable.Get(-1806758186);
            case NumberStyle.Bullet:
                return StringTable.Get(-1806855164);
            case NumberStyle.UpperRoman:
                return StringTable.Get(-1806855049);
            case NumberStyle.UpperLetter:
                return StringTable.Get(-1806855083);
            case NumberStyle.LowerRoman:
                return StringTable.Get(-1806855066);
            case NumberStyle.LowerLetter:
                return StringTable.Get(-1806855101);
            case NumberStyle.Ordinal:
                return StringTable.Get(-1806855136);
            case NumberStyle.CardinalText:
                return StringTable.Get(-1806854259);
            case NumberStyle.OrdinalText:
                return StringTable.Get(-1806854223);
            case NumberStyle.DecimalZero:
                return StringTable.Get(-1806854241);
            case NumberStyle.Chicago:
                return StringTable.Get(-1806855150);
            default:
                return StringTable.Get(-1806756561);
        }
    }

    /// <summary>
    /// Uses the same table as StringToNumberStyle, but unrecognised text, including the None entry
    /// the writer emits, comes back as null rather than None.
    /// </summary>
    private static NumberStyle? StringToNullableNumberStyle(string val)
    {
        if (val == StringTable.Get(-1806758186))
            return NumberStyle.Decimal;
        if (val == StringTable.Get(-1806855164))
            return NumberStyle.Bullet;
        if (val == StringTable.Get(-1806855049))
            return NumberStyle.UpperRoman;
        if (val == StringTable.Get(-1806855083))
            return NumberStyle.UpperLetter;
        if (val == StringTable.Get(-1806855066))
            return NumberStyle.LowerRoman;
        if (val == StringTable.Get(-1806855101))
            return NumberStyle.LowerLetter;
        if (val == StringTable.Get(-1806855136))
            return NumberStyle.Ordinal;
        if (val == StringTable.Get(-1806854259))
            return NumberStyle.CardinalText;
        if (val == StringTable.Get(-1806854223))
            return NumberStyle.OrdinalText;
        if (val == StringTable.Get(-1806854241))
            return NumberStyle.DecimalZero;
        if (val == StringTable.Get(-1806855150))
            return NumberStyle.Chicago;

        return default(NumberStyle?);
    }

    /// <summary>
    /// Same mapping as NumberStyleToString, with null treated as None.
    /// </summary>
    private static string NullableNumberStyleToString(NumberStyle? val)
    {
        switch (val ?? NumberStyle.None)
        {
            case NumberStyle.Decimal:
                return StringTable.Get(-1806758186);
            case NumberStyle.Bullet:
                return StringTable.Get(-1806855164);
            case NumberStyle.UpperRoman:
                return StringTable.Get(-1806855049);
            case NumberStyle.UpperLetter:
                return StringTable.Get(-1806855083);
            case NumberStyle.LowerRoman:
                return StringTable.Get(-1806855066);
            case NumberStyle.LowerLetter:
                return StringTable.Get(-1806855101);
            case NumberStyle.Ordinal:
                return StringTable.Get(-1806855136);
            case NumberStyle.CardinalText:
                return StringTable.Get(-1806854259);
            case NumberStyle.OrdinalText:
                return StringTable.Get(-1806854223);
            case NumberStyle.DecimalZero:
                return StringTable.Get(-1806854241);
            case NumberStyle.Chicago:
                return StringTable.Get(-1806855150);
            default:
                return StringTable.Get(-1806756561);
        }
    }

    /// <summary>
    /// Four style kinds are recognised; anything else gives null.
    /// </summary>
    private static StyleType? StringToStyleType(string val)
    {
        if (val == StringTable.Get(-1806854819))
            return StyleType.Character;
        if (val == StringTable.Get(-1806855037))
            return StyleType.Paragraph;
        if (val == StringTable.Get(-1806854150))
            return StyleType.List;
        if (val == StringTable.Get(-1806756156))
            return StyleType.Table;
        return default;
    }

    /// <summary>
    /// Null is written with Table's own entry, so a missing style type reads back as Table.
    /// </summary>
    private static string StyleTypeToString(StyleType? val)
    {
        switch (val ?? StyleType.Table)
        {
            case StyleType.Character:
                return StringTable.Get(-1806854819);
            case StyleType.Paragraph:
                return StringTable.Get(-1806855037);
            case StyleType.List:
                return StringTable.Get(-1806854150);
            default:
                return StringTable.Get(-1806756156);
        }
    }

    /// <summary>
    /// Twelve conditional formats are recognised; anything else is WholeTable, and the writer's
    /// WholeTable entry is read back through that fallback. FirstRow and LastRow use the same
    /// entries as the FirstRow and LastRow attributes in ReadTableStyleOptions.
    /// </summary>
    private static TableStyleFormatType StringToTableStyleFormatType(string val)
    {
        if (val == StringTable.Get(-1806854166))
            return TableStyleFormatType.OddBandedRows;
        if (val == StringTable.Get(-1806854182))
            return TableStyleFormatType.OddBandedColumns;
        if (val == StringTable.Get(-1806854198))
            return TableStyleFormatType.EvenBandedRows;
        if (val == StringTable.Get(-1806854342))
            return TableStyleFormatType.EvenBandedColumns;
        if (val == StringTable.Get(-1806854358))
            return TableStyleFormatType.FirstColumn;
        if (val == StringTable.Get(-1806854373))
            return TableStyleFormatType.FirstRow;
        if (val == StringTable.Get(-1806854388))
            return TableStyleFormatType.LastColumn;
        if (val == StringTable.Get(-1806854274))
            return TableStyleFormatType.LastRow;
        if (val == StringTable.Get(-1806854288))
            return TableStyleFormatType.TopRightCell;
        if (val == StringTable.Get(-1806854301))
            return TableStyleFormatType.TopLeftCell;
        if (val == StringTable.Get(-1806854314))
            return TableStyleFormatType.BottomRightCell;
        if (val == StringTable.Get(-1806854327))
            return TableStyleFormatType.BottomLeftCell;

        return TableStyleFormatType.WholeTable;
    }

    private static string TableStyleFormatTypeToString(TableStyleFormatType val)
    {
        switch (val)
        {
            case TableStyleFormatType.OddBandedRows:
                return StringTable.Get(-1806854166);
            case TableStyleFormatType.OddBandedColumns:
                return StringTable.Get(-1806854182);
            case TableStyleFormatType.EvenBandedRows:
                return StringTable.Get(-1806854198);
            case TableStyleFormatType.EvenBandedColumns:
                return StringTable.Get(-1806854342);
            case TableStyleFormatType.FirstColumn:
                return StringTable.Get(-1806854358);
            case TableStyleFormatType.FirstRow:
                return StringTable.Get(-1806854373);
            case TableStyleFormatType.LastColumn:
                return StringTable.Get(-1806854388);
            case TableStyleFormatType.LastRow:
                return StringTable.Get(-1806854274);
            case TableStyleFormatType.TopRightCell:
                return StringTable.Get(-1806854288);
            case TableStyleFormatType.TopLeftCell:
                return StringTable.Get(-1806854301);
            case TableStyleFormatType.BottomRightCell:
                return StringTable.Get(-1806854314);
            case TableStyleFormatType.BottomLeftCell:
                return StringTable.Get(-1806854327);
            default:
                return StringTable.Get(-1806854468);
        }
    }

    /// <summary>
    /// Delegates to FigureNameMap.Parse, which decides what unknown names return.
    /// </summary>
    private static Figure? StringToFigure(string val)
    {
        return FigureNameMap.Parse(val);
    }

    /// <summary>
    /// Null is written as Rectangle. If FigureNameMap.Format gives null or an empty string for a
    /// figure, Rectangle's name is written instead.
    /// </summary>
    private static string FigureToString(Figure? val)
    {
        string text = FigureNameMap.Format(val ?? Figure.Rectangle);
        if (string.IsNullOrEmpty(text))
        {
            text = FigureNameMap.Format(Figure.Rectangle);
        }

        return text;
    }

    /// <summary>
    /// Each dashed style accepts several entries, and the writer picks one of them, so other
    /// spellings are normalised after a write and a read. Unknown text and null give Solid.
    /// </summary>
    private static LineDashStyle? StringToDashStyle(string val)
    {
        if (val == StringTable.Get(-1806759049))
            return LineDashStyle.Solid;
        if (val == StringTable.Get(-1806854485) || val == StringTable.Get(-1806854703))
            return LineDashStyle.Dot;
        if (val == StringTable.Get(-1806854498) || val == StringTable.Get(-1806854522) || val == StringTable.Get(-1806854511))
            return LineDashStyle.Dash;
        if (val == StringTable.Get(-1806854408) || val == StringTable.Get(-1806854422) || val == StringTable.Get(-1806854438))
            return LineDashStyle.DashDot;
        // The token that the DashDotDot writer uses is accepted here as well.
        if (val == StringTable.Get(-1806854455) || val == StringTable.Get(-1806854602) || val == StringTable.Get(-1806854622))
            return LineDashStyle.DashDotDot;

        return LineDashStyle.Solid;
    }

    /// <summary>
    /// Dot is written with the entry that TabStopLeaderToString also uses for Dot; Solid, null and
    /// unnamed values use the default entry.
    /// </summary>
    private static string DashStyleToString(LineDashStyle? val)
    {
        switch (val ?? LineDashStyle.Solid)
        {
            case LineDashStyle.Dot:
                return StringTable.Get(-1806854703);
            case LineDashStyle.Dash:
                return StringTable.Get(-1806854511);
            case LineDashStyle.DashDot:
                return StringTable.Get(-1806854408);
            case LineDashStyle.DashDotDot:
                return StringTable.Get(-1806854622);
            default:
                return StringTable.Get(-1806759049);
        }
    }

    /// <summary>
    /// Round and Square are recognised; anything else, including null, is Flat.
    /// </summary>
    private static LineCapStyle? StringToLineCapStyle(string val)
    {
        if (val == StringTable.Get(-1806854639))
        {
            return LineCapStyle.Round;
        }

        if (val == StringTable.Get(-1806854649))
            return LineCapStyle.Square;
        return LineCapStyle.Flat;
    }

    /// <summary>
    /// Flat and null write an entry that the parser reads back as Flat only through its fallback.
    /// </summary>
    private static string LineCapStyleToString(LineCapStyle? val)
    {
        switch (val ?? LineCapStyle.Flat)
        {
            case LineCapStyle.Round:
                return StringTable.Get(-1806854639);
            case LineCapStyle.Square:
                return StringTable.Get(-1806854649);
            default:
                return StringTable.Get(-1806761630);
        }
    }

    /// <summary>
    /// Four anchors are recognised; anything else, including null, is Top.
    /// </summary>
    private static TextAnchoringType? StringToTextAnchoringType(string val)
    {
        if (val == StringTable.Get(-1806730283))
            return TextAnchoringType.Bottom;
        if (val == StringTable.Get(-1806854530))
            return TextAnchoringType.Center;
        if (val == StringTable.Get(-1806854540))
            return TextAnchoringType.Distributed;
        if (val == StringTable.Get(-1806854551))
            return TextAnchoringType.Justified;
        return TextAnchoringType.Top;
    }

    private static string TextAnchoringTypeToString(TextAnchoringType? val)
    {
        switch (val ?? TextAnchoringType.Top)
        {
            case TextAnchoringType.Bottom:
                return StringTable.Get(-1806730283);
            case TextAnchoringType.Center:
                return StringTable.Get(-1806854530);
            case TextAnchoringType.Distributed:
                return StringTable.Get(-1806854540);
            case TextAnchoringType.Justified:
                return StringTable.Get(-1806854551);
            default:
                return StringTable.Get(-1806762236);
        }
    }

    /// <summary>
    /// Only Clip is recognised; anything else is Overflow.
    /// </summary>
    private static TextHorizontalOverflowType? StringToTextHorizontalOverflow(string val)
    {
        if (val == StringTable.Get(-1806757014))
        {
            return TextHorizontalOverflowType.Clip;
        }

        return TextHorizontalOverflowType.Overflow;
    }

    private static string TextHorizontalOverflowTypeToString(TextHorizontalOverflowType? val)
    {
        if ((val ?? TextHorizontalOverflowType.Overflow) == TextHorizontalOverflowType.Clip)
            return StringTable.Get(-1806757014);
        return StringTable.Get(-1806750257);
    }

    /// <summary>
    /// Clip uses the same entry as in the horizontal overflow parser, Ellipsis is the additional
    /// value, and anything else is Overflow.
    /// </summary>
    private static TextVerticalOverflowType? StringToTextVerticalOverflow(string val)
    {
        if (val == StringTable.Get(-1806757014))
            return TextVerticalOverflowType.Clip;
        if (val == StringTable.Get(-1806854562))
            return TextVerticalOverflowType.Ellipsis;
        return TextVerticalOverflowType.Overflow;
    }

    private static string TextVerticalOverflowTypeToString(TextVerticalOverflowType? val)
    {
        switch (val ?? TextVerticalOverflowType.Overflow)
        {
            case TextVerticalOverflowType.Clip:
                return StringTable.Get(-1806757014);
            case TextVerticalOverflowType.Ellipsis:
                return StringTable.Get(-1806854562);
            default:
                return StringTable.Get(-1806750257);
        }
    }

    /// <summary>
    /// Tab and Space are recognised; anything else, including null, is Nothing.
    /// </summary>
    private static ListTrailingCharacter StringToListTrailingCharacter(string val)
    {
        if (val == StringTable.Get(-1806854577))
        {
            return ListTrailingCharacter.Tab;
        }

        if (val == StringTable.Get(-1806755987))
            return ListTrailingCharacter.Space;
        return ListTrailingCharacter.Nothing;
    }

    private static string ListTrailingCharacterToString(ListTrailingCharacter val)
    {
        switch (val)
        {
            case ListTrailingCharacter.Tab:
                return StringTable.Get(-1806854577);
            case ListTrailingCharacter.Space:
                return StringTable.Get(-1806755987);
            default:
                return StringTable.Get(-1806854587);
        }
    }

    /// <summary>
    /// End and Separate are recognised; anything else, including null, is Begin, so a field
    /// character with no type is read as Begin.
    /// </summary>
    private static FieldCharType? StringToFieldCharType(string val)
    {
        if (val == StringTable.Get(-1806761967))
            return FieldCharType.End;
        if (val == StringTable.Get(-1806761940))
            return FieldCharType.Separate;
        return FieldCharType.Begin;
    }

    private static string FieldCharTypeToString(FieldCharType? val)
    {
        switch (val ?? FieldCharType.Begin)
        {
            case FieldCharType.End:
                return StringTable.Get(-1806761967);
            case FieldCharType.Separate:
                return StringTable.Get(-1806761940);
            default:
                return StringTable.Get(-1806857801);
        }
    }

    /// <summary>
    /// Five special types are recognised; anything else is RegularText.
    /// </summary>
    private static FormTextType StringToFormTextType(string val)
    {
        if (val == StringTable.Get(-1806698438))
        {
            return FormTextType.Number;
        }

        if (val == StringTable.Get(-1806698276))
            return FormTextType.Date;
        if (val == StringTable.Get(-1806857813))
            return FormTextType.CurrentTime;
        if (val == StringTable.Get(-1806857831))
            return FormTextType.CurrentDate;
        if (val == StringTable.Get(-1806857849))
            return FormTextType.Calculation;
        return FormTextType.RegularText;
    }

    private static string FormTextTypeToString(FormTextType val)
    {
        switch (val)
        {
            case FormTextType.Number:
                return StringTable.Get(-1806698438);
            case FormTextType.Date:
                return StringTable.Get(-1806698276);
            case FormTextType.CurrentTime:
                return StringTable.Get(-1806857813);
            case FormTextType.CurrentDate:
                return StringTable.Get(-1806857831);
            case FormTextType.Calculation:
                return StringTable.Get(-1806857849);
            default:
                return StringTable.Get(-1806857738);
        }
    }

    /// <summary>
    /// Even and First are recognised; anything else is Default. The writer uses the same entry for
    /// Default that IndentKindToString uses for None.
    /// </summary>
    private static HeaderFooterSlot StringToHeaderFooterSlot(string val)
    {
        if (val == StringTable.Get(-1806755162))
            return HeaderFooterSlot.Even;
        if (val == StringTable.Get(-1806866778))
            return HeaderFooterSlot.First;
        return HeaderFooterSlot.Default;
    }

    private static string HeaderFooterSlotToString(HeaderFooterSlot val)
    {
        switch (val)
        {
            case HeaderFooterSlot.Even:
                return StringTable.Get(-1806755162);
            case HeaderFooterSlot.First:
                return StringTable.Get(-1806866778);
            default:
                return StringTable.Get(-1806758410);
        }
    }

    /// <summary>
    /// Most types accept more than one entry. The entry BorderStyle uses for Thick is read as
    /// Single here. The Single, Double, Dotted, DotDash, DotDotDash and Wave entries include the
    /// ones BorderStyle uses. Anything else, including null, is None.
    /// </summary>
    private static UnderlineType? StringToUnderlineType(string val)
    {
        if (val == StringTable.Get(-1806757916) || val == StringTable.Get(-1806855196))
            return UnderlineType.Single;
        if (val == StringTable.Get(-1806759061))
            return UnderlineType.Double;
        if (val == StringTable.Get(-1806759074) || val == StringTable.Get(-1806857764))
            return UnderlineType.Dotted;
        if (val == StringTable.Get(-1806857782) || val == StringTable.Get(-1806854511) || val == StringTable.Get(-1806857928) || val == StringTable.Get(-1806857943))
            return UnderlineType.Dashed;
        if (val == StringTable.Get(-1806855222) || val == StringTable.Get(-1806857963))
            return UnderlineType.DotDash;
        if (val == StringTable.Get(-1806855364) || val == StringTable.Get(-1806857871))
            return UnderlineType.DotDotDash;
        if (val == StringTable.Get(-1806855185) || val == StringTable.Get(-1806857893))
            return UnderlineType.Wave;
        if (val == StringTable.Get(-1806857982))
            return UnderlineType.DoubleWave;
        if (val == StringTable.Get(-1806857752))
            return UnderlineType.UnderlineNonSpaceCharactersOnly;

        return UnderlineType.None;
    }

    /// <summary>
    /// Writes the entry shared with BorderStyle wherever one exists. Dashed uses the entry
    /// DashStyleToString writes for Dash, and null and None use the None entry shared with
    /// BorderStyle.
    /// </summary>
    private static string UnderlineTypeToString(UnderlineType? val)
    {
        switch (val ?? UnderlineType.None)
        {
            case UnderlineType.Single:
                return StringTable.Get(-1806855196);
            case UnderlineType.Double:
                return StringTable.Get(-1806759061);
            case UnderlineType.Dotted:
                return StringTable.Get(-1806759074);
            case UnderlineType.Dashed:
                return StringTable.Get(-1806854511);
            case UnderlineType.DotDash:
                return StringTable.Get(-1806855222);
            case UnderlineType.DotDotDash:
                return StringTable.Get(-1806855364);
            case UnderlineType.Wave:
                return StringTable.Get(-1806855185);
            case UnderlineType.DoubleWave:
                return StringTable.Get(-1806857982);
            case UnderlineType.UnderlineNonSpaceCharactersOnly:
                return StringTable.Get(-1806857752);
            default:
                return StringTable.Get(-1806756561);
        }
    }

    /// <summary>
    /// Only Restart is recognised; anything else, including null, is Continue, so a merge element
    /// with no value continues the merge.
    /// </summary>
    private static CellMergeMode? StringToCellMergeMode(string val)
    {
        if (val == StringTable.Get(-1806857909))
            return CellMergeMode.Restart;
        return CellMergeMode.Continue;
    }

    private static string CellMergeModeToString(CellMergeMode? val)
    {
        if ((val ?? CellMergeMode.Continue) == CellMergeMode.Restart)
            return StringTable.Get(-1806857909);
        return StringTable.Get(-1806858051);
    }

    private static SpecialCharacterType? StringToSpecialCharacterType(string val)
    {
        if (val == StringTable.Get(-1806756853))
            return SpecialCharacterType.ColumnBreak;
        if (val == StringTable.Get(-1806756830))
            return SpecialCharacterType.PageBreak;
        return SpecialCharacterType.LineBreak;
    }

    /// <summary>
    /// Null defaults to LineBreak. PageBreak and ColumnBreak return their own entries, and
    /// LineBreak and any other value reach the last return.
    /// </summary>
    private static string SpecialCharacterTypeToString(SpecialCharacterType? val)
    {
        SpecialCharacterType specialCharacterType = val ?? SpecialCharacterType.LineBreak;
        if (specialCharacterType != SpecialCharacterType.PageBreak)
        {
            if (specialCharacterType == SpecialCharacterType.ColumnBreak)
                return StringTable.Get(-1806756853);
        }
        else
        {
            return StringTable.Get(-1806756830);
        }

        return StringTable.Get(-1806858066);
    }

    /// <summary>
    /// Eight header and footer story kinds are recognised; anything else gives null. No formatter
    /// is registered for StoryType?, so these values can only be read.
    /// </summary>
    private static StoryType? StringToStoryType(string val)
    {
        if (val == StringTable.Get(-1806858085))
            return StoryType.HeaderPrimary;
        if (val == StringTable.Get(-1806858025))
            return StoryType.HeaderEven;
        if (val == StringTable.Get(-1806858185))
            return StoryType.HeaderFirst;
        if (val == StringTable.Get(-1806858102))
            return StoryType.HeaderOdd;
        if (val == StringTable.Get(-1806857991))
            return StoryType.FooterPrimary;
        if (val == StringTable.Get(-1806858041))
            return StoryType.FooterEven;
        if (val == StringTable.Get(-1806858205))
            return StoryType.FooterFirst;
        if (val == StringTable.Get(-1806858008))
            return StoryType.FooterOdd;

        return default(StoryType?);
    }

    /// <summary>
    /// The six accents have one entry each. Dark1, Dark2, Light1 and Light2 each accept four
    /// entries, and the two hyperlink colours accept two each. Unknown text gives None, not null.
    /// There is no formatter, so Format and WriteAttribute throw for ThemeColorKey?.
    /// </summary>
    private static ThemeColorKey? StringToThemeColorKey(string val)
    {
        if (val == StringTable.Get(-1806858225))
            return ThemeColorKey.Accent1;
        if (val == StringTable.Get(-1806858239))
            return ThemeColorKey.Accent2;
        if (val == StringTable.Get(-1806858125))
            return ThemeColorKey.Accent3;
        if (val == StringTable.Get(-1806858139))
            return ThemeColorKey.Accent4;
        if (val == StringTable.Get(-1806858153))
            return ThemeColorKey.Accent5;
        if (val == StringTable.Get(-1806858167))
            return ThemeColorKey.Accent6;
        if (val == StringTable.Get(-1806857285) || val == StringTable.Get(-1806857309) || val == StringTable.Get(-1806857217) || val == StringTable.Get(-1806857237))
            return ThemeColorKey.Dark1;
        if (val == StringTable.Get(-1806857297) || val == StringTable.Get(-1806857321) || val == StringTable.Get(-1806857227) || val == StringTable.Get(-1806857247))
            return ThemeColorKey.Dark2;
        if (val == StringTable.Get(-1806857257) || val == StringTable.Get(-1806857277) || val == StringTable.Get(-1806857425) || val == StringTable.Get(-1806857451))
            return ThemeColorKey.Light1;
        if (val == StringTable.Get(-1806857267) || val == StringTable.Get(-1806857415) || val == StringTable.Get(-1806857438) || val == StringTable.Get(-1806857469))
            return ThemeColorKey.Light2;
        if (val == StringTable.Get(-1806857359) || val == StringTable.Get(-1806857383))
            return ThemeColorKey.FollowedHyperlink;
        if (val == StringTable.Get(-1806857398) || val == StringTable.Get(-1806857333))
            return ThemeColorKey.Hyperlink;

        return ThemeColorKey.None;
    }

    /// <summary>
    /// Three zoom kinds and an explicit None are recognised; anything else gives null.
    /// </summary>
    private static ZoomType? StringToZoomType(string val)
    {
        if (val == StringTable.Get(-1806857542))
        {
            return ZoomType.BestFit;
        }

        if (val == StringTable.Get(-1806857556))
        {
            return ZoomType.FullPage;
        }

        if (val == StringTable.Get(-1806857571))
            return ZoomType.TextFit;
        if (val == StringTable.Get(-1806756561))
            return ZoomType.None;
        return default;
    }

    /// <summary>
    /// Null and None both write the None entry, which the parser maps back to None.
    /// </summary>
    private static string ZoomTypeToString(ZoomType? val)
    {
        switch (val ?? ZoomType.None)
        {
            case ZoomType.BestFit:
                return StringTable.Get(-1806857542);
            case ZoomType.FullPage:
                return StringTable.Get(-1806857556);
            case ZoomType.TextFit:
                return StringTable.Get(-1806857571);
            default:
                return StringTable.Get(-1806756561);
        }
    }

    /// <summary>
    /// Three settings are recognised and anything else gives null, while the writer treats null as
    /// DoNotCompress.
    /// </summary>
    private static CharacterSpacingControl? StringToCharacterSpacingControl(string val)
    {
        if (val == StringTable.Get(-1806857585))
        {
            return CharacterSpacingControl.CompressPunctuation;
        }

        if (val == StringTable.Get(-1806857483))
        {
            return CharacterSpacingControl.CompressPunctuationAndJapaneseKana;
        }

        if (val == StringTable.Get(-1806857524))
            return CharacterSpacingControl.DoNotCompress;
        return default;
    }

    private static string CharacterSpacingControlToString(CharacterSpacingControl? val)
    {
        switch (val ?? CharacterSpacingControl.DoNotCompress)
        {
            case CharacterSpacingControl.CompressPunctuation:
                return StringTable.Get(-1806857585);
            case CharacterSpacingControl.CompressPunctuationAndJapaneseKana:
                return StringTable.Get(-1806857483);
            default:
                return StringTable.Get(-1806857524);
        }
    }

    /// <summary>
    /// Indent and Margin are recognised; anything else gives null. The writer writes everything
    /// that is not Indent, including null, as Margin.
    /// </summary>
    private static AbsolutePositionTabAnchor? StringToAbsytabAnchor(string val)
    {
        if (val == StringTable.Get(-1806857672))
        {
            return AbsolutePositionTabAnchor.Indent;
        }

        if (val == StringTable.Get(-1806749205))
            return AbsolutePositionTabAnchor.Margin;
        return default;
    }

    private static string AbsytabAnchorToString(AbsolutePositionTabAnchor? val)
    {
        if ((val ?? AbsolutePositionTabAnchor.Margin) == AbsolutePositionTabAnchor.Indent)
        {
            return StringTable.Get(-1806857672);
        }

        return StringTable.Get(-1806749205);
    }

    /// <summary>
    /// Center, Left and Right reuse the horizontal alignment entries. Anything else gives null, and
    /// the writer writes null as Left.
    /// </summary>
    private static AbsolutePositionTabAlignment? StringToAbsytabAlignment(string val)
    {
        if (val == StringTable.Get(-1806758928))
        {
            return AbsolutePositionTabAlignment.Center;
        }

        if (val == StringTable.Get(-1806756622))
        {
            return AbsolutePositionTabAlignment.Left;
        }

        if (val == StringTable.Get(-1806756633))
            return AbsolutePositionTabAlignment.Right;
        return default;
    }

    private static string AbsytabAlignmentToString(AbsolutePositionTabAlignment? val)
    {
        switch (val ?? AbsolutePositionTabAlignment.Left)
        {
            case AbsolutePositionTabAlignment.Center:
                return StringTable.Get(-1806758928);
            case AbsolutePositionTabAlignment.Right:
                return StringTable.Get(-1806756633);
            default:
                return StringTable.Get(-1806756622);
        }
    }

    /// <summary>
    /// Four sides are recognised; anything else gives null, and the writer writes null as Both.
    /// </summary>
    private static WrapSide? StringToWrapSide(string val)
    {
        if (val == StringTable.Get(-1806857685))
        {
            return WrapSide.Both;
        }

        if (val == StringTable.Get(-1806857701))
        {
            return WrapSide.Largest;
        }

        if (val == StringTable.Get(-1806756622))
        {
            return WrapSide.Left;
        }

        if (val == StringTable.Get(-1806756633))
            return WrapSide.Right;
        return default;
    }

    private static string WrapSideToString(WrapSide? val)
    {
        switch (val ?? WrapSide.Both)
        {
            case WrapSide.Largest:
                return StringTable.Get(-1806857701);
            case WrapSide.Left:
                return StringTable.Get(-1806756622);
            case WrapSide.Right:
                return StringTable.Get(-1806756633);
            default:
                return StringTable.Get(-1806857685);
        }
    }

    /// <summary>
    /// Five section starts are recognised; Continuous shares its entry with the line numbering and
    /// note numbering parsers. Anything else gives null, and the writer treats null as NewPage.
    /// </summary>
    private static SectionStart? StringToSectionStart(string val)
    {
        if (val == StringTable.Get(-1806857715))
        {
            return SectionStart.NewPage;
        }

        if (val == StringTable.Get(-1806857602))
        {
            return SectionStart.NewColumn;
        }

        if (val == StringTable.Get(-1806854960))
        {
            return SectionStart.Continuous;
        }

        if (val == StringTable.Get(-1806857619))
        {
            return SectionStart.EvenPage;
        }

        if (val == StringTable.Get(-1806857634))
            return SectionStart.OddPage;
        return default;
    }

    private static string SectionStartToString(SectionStart? val)
    {
        switch (val ?? SectionStart.NewPage)
        {
            case SectionStart.Continuous:
                return StringTable.Get(-1806854960);
            case SectionStart.EvenPage:
                return StringTable.Get(-1806857619);
            case SectionStart.OddPage:
                return StringTable.Get(-1806857634);
            case SectionStart.NewColumn:
                return StringTable.Get(-1806857602);
            default:
                return StringTable.Get(-1806857715);
        }
    }

    /// <summary>
    /// Four restrictions are recognised; anything else gives null. The writer treats null as None
    /// and writes the shared None entry, which this parser does not test, so None reads back as
    /// null.
    /// </summary>
    private static EditingRestrictionType? StringToEditingRestrictionType(string val)
    {
        if (val == StringTable.Get(-1806857648))
            return EditingRestrictionType.Comments;
        if (val == StringTable.Get(-1806857663))
            return EditingRestrictionType.FillingForms;
        if (val == StringTable.Get(-1806856779))
            return EditingRestrictionType.NoChanges;
        if (val == StringTable.Get(-1806856794))
            return EditingRestrictionType.TrackedChanges;

        return default(EditingRestrictionType?);
    }

    private static string EditingRestrictionTypeToString(EditingRestrictionType? val)
    {
        switch (val ?? EditingRestrictionType.None)
        {
            case EditingRestrictionType.Comments:
                return StringTable.Get(-1806857648);
            case EditingRestrictionType.FillingForms:
                return StringTable.Get(-1806857663);
            case EditingRestrictionType.NoChanges:
                return StringTable.Get(-1806856779);
            case EditingRestrictionType.TrackedChanges:
                return StringTable.Get(-1806856794);
            default:
                return StringTable.Get(-1806756561);
        }
    }

    /// <summary>
    /// Four locations are recognised; anything else gives null, and the writer writes null as
    /// BottomOfPage.
    /// </summary>
    private static NoteLocation? StringToNoteLocation(string val)
    {
        if (val == StringTable.Get(-1806856815))
            return NoteLocation.BottomOfPage;
        if (val == StringTable.Get(-1806856832))
            return NoteLocation.BelowText;
        if (val == StringTable.Get(-1806856722))
            return NoteLocation.EndOfSection;
        if (val == StringTable.Get(-1806856736))
            return NoteLocation.EndOfDocument;

        return default(NoteLocation?);
    }

    private static string NoteLocationToString(NoteLocation? val)
    {
        switch (val ?? NoteLocation.BottomOfPage)
        {
            case NoteLocation.BelowText:
                return StringTable.Get(-1806856832);
            case NoteLocation.EndOfSection:
                return StringTable.Get(-1806856722);
            case NoteLocation.EndOfDocument:
                return StringTable.Get(-1806856736);
            default:
                return StringTable.Get(-1806856815);
        }
    }

    /// <summary>
    /// Three numbering modes are recognised; anything else gives null, and the writer writes null
    /// as Continuous.
    /// </summary>
    private static NoteNumbering? StringToNoteNumbering(string val)
    {
        if (val == StringTable.Get(-1806854960))
        {
            return NoteNumbering.Continuous;
        }

        if (val == StringTable.Get(-1806856749))
        {
            return NoteNumbering.RestartEachPage;
        }

        if (val == StringTable.Get(-1806856764))
        {
            return NoteNumbering.RestartEachSection;
        }

        return default(NoteNumbering?);
    }

    private static string NoteNumberingToString(NoteNumbering? val)
    {
        switch (val ?? NoteNumbering.Continuous)
        {
            case NoteNumbering.RestartEachPage:
                return StringTable.Get(-1806856749);
            case NoteNumbering.RestartEachSection:
                return StringTable.Get(-1806856764);
            default:
                return StringTable.Get(-1806854960);
        }
    }

    /// <summary>
    /// Normal and Margin are recognised. The None entry that the writer emits is not tested, so
    /// None reads back as null.
    /// </summary>
    private static DropCapPosition? StringToDropCapPosition(string val)
    {
        if (val == StringTable.Get(-1806745400))
        {
            return DropCapPosition.Normal;
        }

        if (val == StringTable.Get(-1806749205))
        {
            return DropCapPosition.Margin;
        }

        return default(DropCapPosition?);
    }

    private static string DropCapPositionToString(DropCapPosition? val)
    {
        switch (val ?? DropCapPosition.None)
        {
            case DropCapPosition.Normal:
                return StringTable.Get(-1806745400);
            case DropCapPosition.Margin:
                return StringTable.Get(-1806749205);
            default:
                return StringTable.Get(-1806756561);
        }
    }

    /// <summary>
    /// Hanging and FirstLine are recognised. The entry written for null and None is not tested
    /// here, so it reads back as null.
    /// </summary>
    private static IndentKind? StringToIndentKind(string val)
    {
        if (val == StringTable.Get(-1806755591))
            return IndentKind.Hanging;
        if (val == StringTable.Get(-1806856907))
            return IndentKind.FirstLine;
        return default(IndentKind?);
    }

    private static string IndentKindToString(IndentKind? val)
    {
        switch (val ?? IndentKind.None)
        {
            case IndentKind.Hanging:
                return StringTable.Get(-1806755591);
            case IndentKind.FirstLine:
                return StringTable.Get(-1806856907);
            default:
                return StringTable.Get(-1806758410);
        }
    }

    /// <summary>
    /// Five fill modes, including an explicit None, are recognised; anything else gives null.
    /// </summary>
    private static PathFillMode? StringToFillMode(string val)
    {
        if (val == StringTable.Get(-1806756561))
            return PathFillMode.None;
        if (val == StringTable.Get(-1806761012))
            return PathFillMode.Darken;
        if (val == StringTable.Get(-1806856922))
            return PathFillMode.DarkenLess;
        if (val == StringTable.Get(-1806761213))
            return PathFillMode.Lighten;
        if (val == StringTable.Get(-1806856939))
            return PathFillMode.LightenLess;

        return default(PathFillMode?);
    }

    /// <summary>
    /// The default branch runs only for an enum value outside the five named cases, and the parser
    /// does not accept its entry.
    /// </summary>
    private static string FillModeToString(PathFillMode? val)
    {
        switch (val ?? PathFillMode.None)
        {
            case PathFillMode.None:
                return StringTable.Get(-1806756561);
            case PathFillMode.Darken:
                return StringTable.Get(-1806761012);
            case PathFillMode.DarkenLess:
                return StringTable.Get(-1806856922);
            case PathFillMode.Lighten:
                return StringTable.Get(-1806761213);
            case PathFillMode.LightenLess:
                return StringTable.Get(-1806856939);
            default:
                return StringTable.Get(-1806856957);
        }
    }

    /// <summary>
    /// Five line ends plus an explicit None are recognised; anything else gives null.
    /// </summary>
    private static LineEndType? StringToEndLineType(string val)
    {
        if (val == StringTable.Get(-1806756561))
        {
            return LineEndType.None;
        }

        if (val == StringTable.Get(-1806856840))
        {
            return LineEndType.Arrow;
        }

        if (val == StringTable.Get(-1806856852))
        {
            return LineEndType.Diamond;
        }

        if (val == StringTable.Get(-1806856866))
        {
            return LineEndType.Oval;
        }

        if (val == StringTable.Get(-1806856877))
        {
            return LineEndType.StealthArrow;
        }

        if (val == StringTable.Get(-1806856891))
            return LineEndType.TriangleArrow;
        return default;
    }

    /// <summary>
    /// Null and None both use the None entry, which the parser maps back to None.
    /// </summary>
    private static string EndLineTypeToString(LineEndType? val)
    {
        switch (val ?? LineEndType.None)
        {
            case LineEndType.Arrow:
                return StringTable.Get(-1806856840);
            case LineEndType.Diamond:
                return StringTable.Get(-1806856852);
            case LineEndType.Oval:
                return StringTable.Get(-1806856866);
            case LineEndType.StealthArrow:
                return StringTable.Get(-1806856877);
            case LineEndType.TriangleArrow:
                return StringTable.Get(-1806856891);
            default:
                return StringTable.Get(-1806756561);
        }
    }

    /// <summary>
    /// Three lengths are recognised; anything else gives null, and the writer treats null as
    /// Medium.
    /// </summary>
    private static LineEndLength? StringToEndLineLength(string val)
    {
        if (val == StringTable.Get(-1806857034))
        {
            return LineEndLength.Large;
        }

        if (val == StringTable.Get(-1806857043))
        {
            return LineEndLength.Medium;
        }

        if (val == StringTable.Get(-1806857053))
            return LineEndLength.Small;
        return default;
    }

    private static string EndLineLengthToString(LineEndLength? val)
    {
        switch (val ?? LineEndLength.Medium)
        {
            case LineEndLength.Small:
                return StringTable.Get(-1806857053);
            case LineEndLength.Large:
                return StringTable.Get(-1806857034);
            default:
                return StringTable.Get(-1806857043);
        }
    }

    /// <summary>
    /// Date and DateTime are recognised. Anything else, including the Text entry the writer emits
    /// for null, gives null.
    /// </summary>
    private static DateStorageFormat? StringToDateStorageFormat(string val)
    {
        if (val == StringTable.Get(-1806698276))
        {
            return DateStorageFormat.Date;
        }

        if (val == StringTable.Get(-1806857062))
            return DateStorageFormat.DateTime;
        return default;
    }

    /// <summary>
    /// Null is written as Text, using the same entry the anchor parsers use for Text.
    /// </summary>
    private static string DateStorageFormatToString(DateStorageFormat? val)
    {
        switch (val ?? DateStorageFormat.Text)
        {
            case DateStorageFormat.Date:
                return StringTable.Get(-1806698276);
            case DateStorageFormat.DateTime:
                return StringTable.Get(-1806857062);
            default:
                return StringTable.Get(-1806758649);
        }
    }

    /// <summary>
    /// Twelve calendars plus an explicit None are recognised. Gregorian has no entry here, so its
    /// written entry and any unknown text both come back as null.
    /// </summary>
    private static CalendarType? StringToCalendarType(string val)
    {
        if (val == StringTable.Get(-1806857077))
            return CalendarType.GregorianEnglish;
        if (val == StringTable.Get(-1806856967))
            return CalendarType.GregorianMiddleEastFrench;
        if (val == StringTable.Get(-1806856991))
            return CalendarType.GregorianArabic;
        if (val == StringTable.Get(-1806857013))
            return CalendarType.Hijri;
        if (val == StringTable.Get(-1806804767))
            return CalendarType.Hebrew;
        if (val == StringTable.Get(-1806857177))
            return CalendarType.Taiwan;
        if (val == StringTable.Get(-1806857153))
            return CalendarType.Japan;
        if (val == StringTable.Get(-1806857190))
            return CalendarType.Thai;
        if (val == StringTable.Get(-1806857165))
            return CalendarType.Korean;
        if (val == StringTable.Get(-1806857201))
            return CalendarType.Saka;
        if (val == StringTable.Get(-1806857212))
            return CalendarType.GregorianTransliteratedEnglish;
        if (val == StringTable.Get(-1806857111))
            return CalendarType.GregorianTransliteratedFrench;
        if (val == StringTable.Get(-1806756561))
            return CalendarType.None;

        return default;
    }

    /// <summary>
    /// Null is written as Gregorian through the default branch, which also covers any member
    /// without a case.
    /// </summary>
    private static string CalendarTypeToString(CalendarType? val)
    {
        switch (val ?? CalendarType.Gregorian)
        {
            case CalendarType.GregorianEnglish:
                return StringTable.Get(-1806857077);
            case CalendarType.GregorianMiddleEastFrench:
                return StringTable.Get(-1806856967);
            case CalendarType.GregorianArabic:
                return StringTable.Get(-1806856991);
            case CalendarType.Hijri:
                return StringTable.Get(-1806857013);
            case CalendarType.Hebrew:
                return StringTable.Get(-1806804767);
            case CalendarType.Taiwan:
                return StringTable.Get(-1806857177);
            case CalendarType.Japan:
                return StringTable.Get(-1806857153);
            case CalendarType.Thai:
                return StringTable.Get(-1806857190);
            case CalendarType.Korean:
                return StringTable.Get(-1806857165);
            case CalendarType.Saka:
                return StringTable.Get(-1806857201);
            case CalendarType.GregorianTransliteratedEnglish:
                return StringTable.Get(-1806857212);
            case CalendarType.GregorianTransliteratedFrench:
                return StringTable.Get(-1806857111);
            case CalendarType.None:
                return StringTable.Get(-1806756561);
            default:
                return StringTable.Get(-1806857137);
        }
    }

    /// <summary>
    /// StartEndTag and None are recognised; anything else gives null.
    /// </summary>
    private static ContentControlDisplayMode? StringToContentControlDisplayMode(string val)
    {
        if (val == StringTable.Get(-1806856257))
        {
            return ContentControlDisplayMode.StartEndTag;
        }

        if (val == StringTable.Get(-1806759481))
            return ContentControlDisplayMode.None;
        return default;
    }

    /// <summary>
    /// Null defaults to BoundingBox. Only None and StartEndTag produce an entry; BoundingBox and
    /// any other value give an empty string, which WriteAttribute sets as an empty attribute rather
    /// than removing it.
    /// </summary>
    private static string ContentControlDisplayModeToString(ContentControlDisplayMode? val)
    {
        ContentControlDisplayMode contentControlDisplayMode = val ?? ContentControlDisplayMode.BoundingBox;
        if (contentControlDisplayMode != ContentControlDisplayMode.None)
        {
            if (contentControlDisplayMode == ContentControlDisplayMode.StartEndTag)
                return StringTable.Get(-1806856257);
        }
        else
        {
            return StringTable.Get(-1806759481);
        }

        return string.Empty;
    }

    /// <summary>
    /// Registers one parser and formatter pair per type, with nullable and non-nullable variants
    /// registered separately where both are needed, such as bool and bool?. The order of the calls
    /// does not matter, but a type listed twice would throw during static initialisation.
    /// </summary>
    private static void RegisterConverters()
    {
        RegisterConverter<bool>(StringToBool, BoolToString);
        RegisterConverter<bool?>(ParseNullableBool, NullableBoolToString);
        RegisterConverter<int>(StringToInt, NotNullableIntToString);
        RegisterConverter<int?>(NullableStringToInt, NullableIntToString);
        RegisterConverter<double>(StringToDouble, DoubleToString);
        RegisterConverter<double?>(StringToNullableDouble, NullableDoubleToString);
        RegisterConverter<long>(StringToLong, LongToString);
        RegisterConverter<long?>(StringToLongNullable, LongNullableToString);
        RegisterConverter<MeasureValue?>(StringToMeasureValue, MeasureValueToString);
        RegisterConverter<SizeValue?>(StringToSizeValue, SizeValueToString);
        RegisterConverter<string>(StringToString, StringToNotNullString);
        RegisterConverter<PrivovanSoft.Document.HorizontalAlignment>(StringToHorizontalAlignment, HorizontalAlignmentToString);
        RegisterConverter<FlipOrientation>(StringToFlipOrientation, FlipOrientationToString);
        RegisterConverter<GradientPath>(StringToGradientPath, GradientPathToString);
        RegisterConverter<BorderStyle?>(StringToBorderStyle, BorderStyleToString);
        RegisterConverter<HighlightColor>(StringToHighlightColor, HighlightColorToString);
        RegisterConverter<UnderlineStyle>(StringToUnderlineStyle, UnderlineStyleToString);
        RegisterConverter<UnderlineStyle?>(StringToNullableUnderlineStyle, NullableUnderlineStyleToString);
        RegisterConverter<LineSpacingRule?>(StringToLineSpacingRule, LineSpacingRuleToString);
        RegisterConverter<EmphasisMark?>(StringToEmphasisMark, EmphasisMarkToString);
        RegisterConverter<AlignmentIndex>(StringToVerticalAlignmentType, StringFromVerticalAlignmentType);
        RegisterConverter<TabStopAlignment?>(StringToTabStopAlignment, TabStopAlignmentToString);
        RegisterConverter<TabCharacterLeader?>(StringToTabStopLeader, TabStopLeaderToString);
        RegisterConverter<PrivovanSoft.Document.Color?>(StringToColor, ColorToString);
        RegisterConverter<TableWidthUnit?>(StringToTableWidthUnit, TableWidthUnitToString);
        RegisterConverter<TextDirection?>(StringToTextDirection, TextDirectionToString);
        RegisterConverter<PrivovanSoft.Document.VerticalAlignment>(StringToTableVerticalAlignment, TableVerticalAlignmentToString);
        RegisterConverter<HeightRule?>(StringToHeightRule, HeightRuleToString);
        RegisterConverter<AutoFitMode>(StringToAutoFitMode, AutoFitModeToString);
        RegisterConverter<HorizontalAnchorType?>(StringToHorizontalAnchor, HorizontalAnchorToString);
        RegisterConverter<HorizontalPositionAnchor?>(StringToHorizontalPosAnchor, HorizontalPosAnchorToString);
        RegisterConverter<VerticalAnchorType?>(StringToVerticalAnchor, VerticalAnchorToString);
        RegisterConverter<VerticalPositionAnchor?>(StringToVerticalPosAnchor, VerticalPosAnchorToString);
        RegisterConverter<HorizontalPositionType?>(StringToHorizPosType, HorizPosTypeToString);
        RegisterConverter<VerticalPositionType?>(StringToVertPosType, VertPosTypeToString);
        RegisterConverter<LineNumberRestartSetting>(StringToLineNumberRestart, LineNumberRestartToString);
        RegisterConverter<Orientation>(StringToOrientation, OrientationToString);
        RegisterConverter<NumberStyle>(StringToNumberStyle, NumberStyleToString);
        RegisterConverter<NumberStyle?>(StringToNullableNumberStyle, NullableNumberStyleToString);
        RegisterConverter<StyleType?>(StringToStyleType, StyleTypeToString);
        RegisterConverter<TableStyleFormatType>(StringToTableStyleFormatType, TableStyleFormatTypeToString);
        RegisterConverter<Figure?>(StringToFigure, FigureToString);
        RegisterConverter<LineDashStyle?>(StringToDashStyle, DashStyleToString);
        RegisterConverter<LineCapStyle?>(StringToLineCapStyle, LineCapStyleToString);
        RegisterConverter<TextAnchoringType?>(StringToTextAnchoringType, TextAnchoringTypeToString);
        RegisterConverter<TextHorizontalOverflowType?>(StringToTextHorizontalOverflow, TextHorizontalOverflowTypeToString);
        RegisterConverter<TextVerticalOverflowType?>(StringToTextVerticalOverflow, TextVerticalOverflowTypeToString);
        RegisterConverter<ListTrailingCharacter>(StringToListTrailingCharacter, ListTrailingCharacterToString);
        RegisterConverter<FieldCharType?>(StringToFieldCharType, FieldCharTypeToString);
        RegisterConverter<FormTextType>(StringToFormTextType, FormTextTypeToString);
        RegisterConverter<HeaderFooterSlot>(StringToHeaderFooterSlot, HeaderFooterSlotToString);
        RegisterConverter<UnderlineType?>(StringToUnderlineType, UnderlineTypeToString);
        RegisterConverter<CellMergeMode?>(StringToCellMergeMode, CellMergeModeToString);
        RegisterConverter<SpecialCharacterType?>(StringToSpecialCharacterType, SpecialCharacterTypeToString);
        // No formatter is passed for ThemeColorKey? or StoryType?, so these two types can only be
        // parsed.
        RegisterConverter<ThemeColorKey?>(StringToThemeColorKey, null);
        RegisterConverter<StoryType?>(StringToStoryType, null);
        RegisterConverter<ZoomType?>(StringToZoomType, ZoomTypeToString);
        RegisterConverter<CharacterSpacingControl?>(StringToCharacterSpacingControl, CharacterSpacingControlToString);
        RegisterConverter<AbsolutePositionTabAlignment?>(StringToAbsytabAlignment, AbsytabAlignmentToString);
        RegisterConverter<AbsolutePositionTabAnchor?>(StringToAbsytabAnchor, AbsytabAnchorToString);
        RegisterConverter<WrapSide?>(StringToWrapSide, WrapSideToString);
        RegisterConverter<SectionStart?>(StringToSectionStart, SectionStartToString);
        RegisterConverter<EditingRestrictionType?>(StringToEditingRestrictionType, EditingRestrictionTypeToString);
        RegisterConverter<NoteLocation?>(StringToNoteLocation, NoteLocationToString);
        RegisterConverter<NoteNumbering?>(StringToNoteNumbering, NoteNumberingToString);
        RegisterConverter<DropCapPosition?>(StringToDropCapPosition, DropCapPositionToString);
        RegisterConverter<IndentKind?>(StringToIndentKind, IndentKindToString);
        RegisterConverter<PathFillMode?>(StringToFillMode, FillModeToString);
        RegisterConverter<LineEndType?>(StringToEndLineType, EndLineTypeToString);
        RegisterConverter<LineEndLength?>(StringToEndLineLength, EndLineLengthToString);
        RegisterConverter<DateStorageFormat?>(StringToDateStorageFormat, DateStorageFormatToString);
        RegisterConverter<CalendarType?>(StringToCalendarType, CalendarTypeToString);
        RegisterConverter<ContentControlDisplayMode?>(StringToContentControlDisplayMode, ContentControlDisplayModeToString);
    }

    /// <summary>
    /// Writes a border onto root as attributes and is the only writer registered for SingleBorder.
    /// The style goes into the value attribute first and is always written.
    /// </summary>
    private static void WriteSingleBorder(XElement root, XNamespace ns, SingleBorder border)
    {
        WriteAttribute<BorderStyle?>(root, ns, StringTable.Get(-1806852530), border.Style);
        // Width, spacing and colour are written only when the style's underlying value is not
        // negative.
        if ((int)border.Style > -1)
        {
            // For styles whose underlying value is at most 25, the width is multiplied by 8 and
            // truncated; higher styles are only truncated. A width of 0.75 therefore gives 6 in
            // the first case and 0 in the second.
            int num = (((int)border.Style <= 25) ? ((int)(border.Width * 8.0)) : ((int)border.Width));
            WriteAttribute<int>(root, ns, StringTable.Get(-1806856268), num);
            WriteAttribute<double>(root, ns, StringTable.Get(-1806755987), border.Spacing);
            // The colour attribute is skipped for an empty colour; any other colour goes through
            // ColorToString.
            if (!border.Color.IsEmpty)
            {
                WriteAttribute<PrivovanSoft.Document.Color?>(root, ns, StringTable.Get(-1806760965), border.Color);
            }
        }
    }

    /// <summary>
    /// Alignment comes from the value attribute and the leader from its own attribute; both default
    /// to None when missing or unrecognised. The position goes through the int parser and is
    /// divided by 20.0, so 720 gives 36 points and a missing position gives 0.
    /// </summary>
    private static TabStop ReadTabStop(XElement root, XNamespace ns)
    {
        TabStopAlignment value = ReadValueAttribute<TabStopAlignment?>(root, ns).GetValueOrDefault(TabStopAlignment.None);
        TabCharacterLeader value2 = ReadAttribute<TabCharacterLeader?>(root, ns, StringTable.Get(-1806856277)).GetValueOrDefault(TabCharacterLeader.None);
        return new TabStop(ReadAttribute<int>(root, ns, StringTable.Get(-1806856290)) / 20.0, value, value2);
    }

    /// <summary>
    /// The position is converted from points to twips and truncated by the cast, so a fraction of a
    /// twip is lost on write.
    /// </summary>
    private static void WriteTabStop(XElement root, XNamespace ns, TabStop tabStop)
    {
        WriteAttribute<TabStopAlignment?>(root, ns, StringTable.Get(-1806852530), tabStop.Alignment);
        WriteAttribute<TabCharacterLeader?>(root, ns, StringTable.Get(-1806856277), tabStop.Leader);
        WriteAttribute<int>(root, ns, StringTable.Get(-1806856290), (int)LengthUnitConverter.FromPoints(tabStop.Position, LengthUnit.Twip));
    }

    /// <summary>
    /// The unit defaults to Auto, for which the width stays 0. Point widths are twips divided by
    /// 20.0, so 2880 gives 144.
    /// </summary>
    private static TableWidth ReadTableWidth(XElement root, XNamespace ns)
    {
        TableWidthUnit unit = ReadAttribute<TableWidthUnit?>(root, ns, StringTable.Get(-1806740098)).GetValueOrDefault(TableWidthUnit.Auto);
        double value = 0;
        if (unit == TableWidthUnit.Point)
        {
            value = ReadAttribute<int>(root, ns, StringTable.Get(-1806853657)) / 20.0;
        }
        else if (unit == TableWidthUnit.Percentage)
        {
            // Percentages are read as text so that both forms, with and without the suffix, can be
            // handled.
            string text = ReadAttribute<string>(root, ns, StringTable.Get(-1806853657));
            if (!string.IsNullOrEmpty(text))
            {
                double divisor = 1;
                // With the suffix, trailing '%' characters are trimmed and the number is used as
                // is. Without it the number counts fiftieths of a percent, so 2500 gives 50 and
                // 1250 gives 25.
                if (text.EndsWith(StringTable.Get(-1806746226)))
                {
                    text = text.TrimEnd('%');
                }
                else
                {
                    divisor = 50;
                }

                // Uses the invariant culture. An unparseable value leaves the width at 0.
                if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out double parsed))
                {
                    value = parsed / divisor;
                }
            }
        }

        return new TableWidth(value, unit);
    }

    /// <summary>
    /// The unit is always written. Point widths become truncated twips, and percentages become
    /// fiftieths truncated toward zero, so 33.33 is written as 1666 and reads back as 33.32. Any
    /// other unit writes 0.
    /// </summary>
    private static void WriteTableWidth(XElement root, XNamespace ns, TableWidth width)
    {
        WriteAttribute<TableWidthUnit?>(root, ns, StringTable.Get(-1806740098), width.Unit);
        if (width.Unit == TableWidthUnit.Point)
        {
            WriteAttribute<int>(root, ns, StringTable.Get(-1806853657), (int)LengthUnitConverter.FromPoints(width.Value, LengthUnit.Twip));
            return;
        }

        if (width.Unit == TableWidthUnit.Percentage)
        {
            WriteAttribute<int?>(root, ns, StringTable.Get(-1806853657), (int)(width.Value * 50.0));
            return;
        }

        WriteAttribute<int>(root, ns, StringTable.Get(-1806853657), 0);
    }

    /// <summary>
    /// A missing or unrecognised rule gives AtLeast. The height is the value attribute in twips
    /// divided by 20.0, so 360 gives 18 points, and a missing value gives 0.
    /// </summary>
    private static TableRowHeight ReadTableRowHeight(XElement root, XNamespace ns)
    {
        HeightRule rule = ReadAttribute<HeightRule?>(root, ns, StringTable.Get(-1806856300)).GetValueOrDefault(HeightRule.AtLeast);
        return new TableRowHeight(ReadValueAttribute<int>(root, ns) / 20.0, rule);
    }

    /// <summary>
    /// The rule is always written, but the height value is skipped when the rule's underlying value
    /// is zero. Otherwise the height is written as truncated twips.
    /// </summary>
    private static void WriteTableRowHeight(XElement root, XNamespace ns, TableRowHeight rowHeight)
    {
        WriteAttribute<HeightRule?>(root, ns, StringTable.Get(-1806856300), rowHeight.Rule);
        if ((int)rowHeight.Rule != 0)
        {
            WriteValue<int>(root, ns, (int)LengthUnitConverter.FromPoints(rowHeight.Value, LengthUnit.Twip));
        }
    }

    /// <summary>
    /// A hexadecimal value attribute, when present and valid, takes priority, and the separate
    /// boolean attributes are then ignored.
    /// </summary>
    private static TableStyleOptions ReadTableStyleOptions(XElement root, XNamespace ns)
    {
        TableStyleOptions options = TableStyleOptions.None;
        string text = ReadValueAttribute<string>(root, ns);
        if (!string.IsNullOrWhiteSpace(text) && int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int flags))
        {
            // Keeps bits 5 to 12 of the parsed number as bits 0 to 7. Bits 0 to 3 then pass
            // through, bits 4 and 5 are inverted, and everything above is dropped. For hex 04A0
            // (1184) the shift gives 37; 37 & 15 is 5 and ~37 & 48 is 16, so the options value is
            // 21.
            flags = (flags >> 5) & 255;
            return (TableStyleOptions)((flags & 15) | (~flags & 48));
        }

        // Without a usable hex value, each flag attribute is read separately, and a missing or
        // unrecognised attribute counts as false.
        if (ReadAttribute<bool?>(root, ns, StringTable.Get(-1806856312)).GetValueOrDefault(false))
        {
            options |= TableStyleOptions.FirstColumn;
        }

        if (ReadAttribute<bool?>(root, ns, StringTable.Get(-1806854373)).GetValueOrDefault(false))
        {
            options |= TableStyleOptions.FirstRow;
        }

        if (ReadAttribute<bool?>(root, ns, StringTable.Get(-1806856202)).GetValueOrDefault(false))
        {
            options |= TableStyleOptions.LastColumn;
        }

        if (ReadAttribute<bool?>(root, ns, StringTable.Get(-1806854274)).GetValueOrDefault(false))
        {
            options |= TableStyleOptions.LastRow;
        }

        // These two attributes are inverted: the option is set when the attribute is false or
        // absent. An element with none of these attributes therefore yields BandedRows and
        // BandedColumns.
        if (!ReadAttribute<bool?>(root, ns, StringTable.Get(-1806856219)).GetValueOrDefault(false))
        {
            options |= TableStyleOptions.BandedRows;
        }

        if (!ReadAttribute<bool?>(root, ns, StringTable.Get(-1806856233)).GetValueOrDefault(false))
        {
            options |= TableStyleOptions.BandedColumns;
        }

        return options;
    }

    /// <summary>
    /// Writes all six attributes every time. The last two carry the inverse of BandedRows and
    /// BandedColumns, matching the inverted reading. The hexadecimal form is never written.
    /// </summary>
    private static void WriteTableStyleOptions(XElement root, XNamespace ns, TableStyleOptions options)
    {
        WriteAttribute<bool>(root, ns, StringTable.Get(-1806856312), (options & TableStyleOptions.FirstColumn) == TableStyleOptions.FirstColumn);
        WriteAttribute<bool>(root, ns, StringTable.Get(-1806854373), (options & TableStyleOptions.FirstRow) == TableStyleOptions.FirstRow);
        WriteAttribute<bool>(root, ns, StringTable.Get(-1806856202), (options & TableStyleOptions.LastColumn) == TableStyleOptions.LastColumn);
        WriteAttribute<bool>(root, ns, StringTable.Get(-1806854274), (options & TableStyleOptions.LastRow) == TableStyleOptions.LastRow);
        WriteAttribute<bool>(root, ns, StringTable.Get(-1806856219), (options & TableStyleOptions.BandedRows) != TableStyleOptions.BandedRows);
        WriteAttribute<bool>(root, ns, StringTable.Get(-1806856233), (options & TableStyleOptions.BandedColumns) != TableStyleOptions.BandedColumns);
    }

    /// <summary>
    /// Reads the width from WordNamespaces.Main whatever namespace is passed in, converting twips
    /// to points; a missing width gives 0.
    /// </summary>
    private static TableColumn ReadTableColumn(XElement root, XNamespace ns)
    {
        return new TableColumn(ReadAttribute<int?>(root, WordNamespaces.Main, StringTable.Get(-1806853657)).GetValueOrDefault(0) / 20.0);
    }

    /// <summary>
    /// Writes the preferred width as truncated twips, in the namespace passed in.
    /// </summary>
    private static void WriteTableColumn(XElement root, XNamespace ns, TableColumn column)
    {
        WriteAttribute<int?>(root, ns, StringTable.Get(-1806853657), (int)LengthUnitConverter.FromPoints(column.PreferredWidth, LengthUnit.Twip));
    }

    /// <summary>
    /// Six element types are registered. SingleBorder is write-only, so reading it through
    /// ReadElement or ReadChildElement throws NotSupportedException.
    /// </summary>
    private static void RegisterElementConverters()
    {
        RegisterElementConverter<SingleBorder>(null, WriteSingleBorder);
        RegisterElementConverter<TabStop>(ReadTabStop, WriteTabStop);
        RegisterElementConverter<TableWidth>(ReadTableWidth, WriteTableWidth);
        RegisterElementConverter<TableRowHeight>(ReadTableRowHeight, WriteTableRowHeight);
        RegisterElementConverter<TableStyleOptions>(ReadTableStyleOptions, WriteTableStyleOptions);
        RegisterElementConverter<TableColumn>(ReadTableColumn, WriteTableColumn);
    }

    /// <summary>
    /// Looks up the parser for the exact type T and applies it. The cast back to
    /// ValueParser&lt;T&gt; matches because each delegate is stored under the type it was created
    /// for. Unregistered types throw NotSupportedException.
    /// </summary>
    public static T Parse<T>(string value)
    {
        if (!parsers.TryGetValue(typeof(T), out Delegate parser))
        {
            throw new NotSupportedException();
        }

        return ((ValueParser<T>)parser)(value);
    }

    /// <summary>
    /// Formatter counterpart of Parse. It throws for types registered without a formatter, such as
    /// ThemeColorKey? and StoryType?.
    /// </summary>
    public static string Format<T>(T value)
    {
        if (!formatters.TryGetValue(typeof(T), out Delegate formatter))
        {
            throw new NotSupportedException();
        }

        return ((ValueFormatter<T>)formatter)(value);
    }

    /// <summary>
    /// Looks for the attribute in the given namespace first. Failing that, it takes the first
    /// attribute in document order with the same local name, in any namespace or none.
    /// </summary>
    public static T ReadAttribute<T>(XElement element, XNamespace ns, string name)
    {
        XAttribute attribute = element.Attribute(XName.Get(name, ns.NamespaceName));
        if (attribute == null)
        {
            attribute = element.Attributes().FirstOrDefault(a => a.Name.LocalName == name);
        }

        // A missing attribute returns default(T) before the parser lookup, so an unregistered T
        // only throws when the attribute exists. For a non-nullable enum, default(T) is its zero
        // value, not the parser's fallback member.
        if (attribute == null)
        {
            return default(T);
        }

        if (!parsers.TryGetValue(typeof(T), out Delegate parser))
        {
            throw new NotSupportedException();
        }

        return ((ValueParser<T>)parser)(attribute.Value);
    }

    /// <summary>
    /// Matches only an attribute with no namespace; there is no local-name fallback.
    /// </summary>
    public static T ReadAttributeByName<T>(XElement element, string name)
    {
        XAttribute attribute = element.Attribute(XName.Get(name));
        if (attribute == null)
        {
            return default(T);
        }

        if (!parsers.TryGetValue(typeof(T), out Delegate parser))
        {
            throw new NotSupportedException();
        }

        return ((ValueParser<T>)parser)(attribute.Value);
    }

    /// <summary>
    /// Same two-step lookup as ReadAttribute, with the name fixed to the value attribute that
    /// WriteValue also writes.
    /// </summary>
    public static T ReadValueAttribute<T>(XElement element, XNamespace ns)
    {
        XAttribute attribute = element.Attribute(XName.Get(StringTable.Get(-1806852530), ns.NamespaceName));
        if (attribute == null)
        {
            attribute = element.Attributes().FirstOrDefault(a => a.Name.LocalName == StringTable.Get(-1806852530));
        }

        if (attribute == null)
        {
            return default(T);
        }

        if (!parsers.TryGetValue(typeof(T), out Delegate parser))
        {
            throw new NotSupportedException();
        }

        return ((ValueParser<T>)parser)(attribute.Value);
    }

    /// <summary>
    /// Reads the value attribute only when it has no namespace, the form WriteDefaultValue writes.
    /// </summary>
    public static T ReadDefaultAttribute<T>(XElement element)
    {
        XAttribute attribute = element.Attribute(XName.Get(StringTable.Get(-1806852530)));
        if (attribute == null)
        {
            return default(T);
        }

        if (!parsers.TryGetValue(typeof(T), out Delegate parser))
        {
            throw new NotSupportedException();
        }

        return ((ValueParser<T>)parser)(attribute.Value);
    }

    /// <summary>
    /// Hands the element itself to the registered reader. There is no null check here, so a null
    /// element reaches the reader unchanged.
    /// </summary>
    public static T ReadElement<T>(XElement element, XNamespace ns)
    {
        if (!readers.TryGetValue(typeof(T), out Delegate reader))
        {
            throw new NotSupportedException();
        }

        return ((ElementReader<T>)reader)(element, ns);
    }

    /// <summary>
    /// Finds the first child with this name in ns and reads the attribute in the same namespace,
    /// with no local-name fallback. A missing child or attribute gives default(T).
    /// </summary>
    public static T ReadChildAttribute<T>(XElement element, string childName, XNamespace ns, string attributeName)
    {
        XElement child = element.Element(XName.Get(childName, ns.NamespaceName));
        if (child == null)
        {
            return default(T);
        }

        XAttribute attribute = child.Attribute(XName.Get(attributeName, ns.NamespaceName));
        if (attribute == null)
        {
            return default(T);
        }

        if (!parsers.TryGetValue(typeof(T), out Delegate parser))
        {
            throw new NotSupportedException();
        }

        return ((ValueParser<T>)parser)(attribute.Value);
    }

    /// <summary>
    /// Variant in which both the child and the attribute have no namespace; a missing child or
    /// attribute gives default(T).
    /// </summary>
    public static T ReadChildAttributeNoNamespace<T>(XElement element, string childName, string attributeName)
    {
        XElement child = element.Element(XName.Get(childName));
        if (child == null)
        {
            return default(T);
        }

        XAttribute attribute = child.Attribute(XName.Get(attributeName));
        if (attribute == null)
        {
            return default(T);
        }

        if (!parsers.TryGetValue(typeof(T), out Delegate parser))
        {
            throw new NotSupportedException();
        }

        return ((ValueParser<T>)parser)(attribute.Value);
    }

    /// <summary>
    /// Reads the value attribute of the first named child, with both in ns; this is the reading
    /// side of AddValueElement.
    /// </summary>
    public static T ReadChildValue<T>(XElement element, string childName, XNamespace ns)
    {
        XElement child = element.Element(XName.Get(childName, ns.NamespaceName));
        if (child == null)
        {
            return default(T);
        }

        XAttribute attribute = child.Attribute(XName.Get(StringTable.Get(-1806852530), ns.NamespaceName));
        if (attribute == null)
        {
            return default(T);
        }

        if (!parsers.TryGetValue(typeof(T), out Delegate parser))
        {
            throw new NotSupportedException();
        }

        return ((ValueParser<T>)parser)(attribute.Value);
    }

    /// <summary>
    /// For children whose element and value attribute are in different namespaces; this is the
    /// reading side of AddElementWithNamespaces.
    /// </summary>
    public static T ReadChildValueAcrossNamespaces<T>(XElement element, string childName, XNamespace elementNamespace, XNamespace attributeNamespace)
    {
        XElement child = element.Element(XName.Get(childName, elementNamespace.NamespaceName));
        if (child == null)
        {
            return default(T);
        }

        XAttribute attribute = child.Attribute(XName.Get(StringTable.Get(-1806852530), attributeNamespace.NamespaceName));
        if (attribute == null)
        {
            return default(T);
        }

        if (!parsers.TryGetValue(typeof(T), out Delegate parser))
        {
            throw new NotSupportedException();
        }

        return ((ValueParser<T>)parser)(attribute.Value);
    }

    /// <summary>
    /// No-namespace variant of ReadChildValue; this is the reading side of AddDefaultValueElement.
    /// </summary>
    public static T ReadChildValueDefault<T>(XElement element, string childName)
    {
        XElement child = element.Element(XName.Get(childName));
        if (child == null)
        {
            return default(T);
        }

        XAttribute attribute = child.Attribute(XName.Get(StringTable.Get(-1806852530)));
        if (attribute == null)
        {
            return default(T);
        }

        if (!parsers.TryGetValue(typeof(T), out Delegate parser))
        {
            throw new NotSupportedException();
        }

        return ((ValueParser<T>)parser)(attribute.Value);
    }

    /// <summary>
    /// The reader receives the child and the same ns. A missing child gives default(T) without
    /// consulting the reader table.
    /// </summary>
    public static T ReadChildElement<T>(XElement element, string childName, XNamespace ns)
    {
        XElement child = element.Element(XName.Get(childName, ns.NamespaceName));
        if (child == null)
        {
            return default(T);
        }

        if (!readers.TryGetValue(typeof(T), out Delegate reader))
        {
            throw new NotSupportedException();
        }

        return ((ElementReader<T>)reader)(child, ns);
    }

    /// <summary>
    /// Formats the value first and then sets the attribute, replacing any existing one with the
    /// same name. A formatter returning null would make SetAttributeValue remove the attribute
    /// instead.
    /// </summary>
    public static void WriteAttribute<T>(XElement element, XNamespace ns, string name, T value)
    {
        if (!formatters.TryGetValue(typeof(T), out Delegate formatter))
        {
            throw new NotSupportedException();
        }

        string text = ((ValueFormatter<T>)formatter)(value);
        element.SetAttributeValue(XName.Get(name, ns.NamespaceName), text);
    }

    /// <summary>
    /// Same as WriteAttribute, but the attribute has no namespace.
    /// </summary>
    public static void WriteAttributeNoNamespace<T>(XElement element, string name, T value)
    {
        if (!formatters.TryGetValue(typeof(T), out Delegate formatter))
        {
            throw new NotSupportedException();
        }

        string text = ((ValueFormatter<T>)formatter)(value);
        element.SetAttributeValue(XName.Get(name), text);
    }

    /// <summary>
    /// Writes T into the value attribute that ReadValueAttribute and ReadChildValue read.
    /// </summary>
    public static void WriteValue<T>(XElement element, XNamespace ns, T value)
    {
        WriteAttribute<T>(element, ns, StringTable.Get(-1806852530), value);
    }

    /// <summary>
    /// No-namespace counterpart of WriteValue, read back by ReadDefaultAttribute.
    /// </summary>
    public static void WriteDefaultValue<T>(XElement element, T value)
    {
        WriteAttributeNoNamespace<T>(element, StringTable.Get(-1806852530), value);
    }

    /// <summary>
    /// The writer only sets attributes on the element it is given; it neither creates nor attaches
    /// that element.
    /// </summary>
    public static void WriteElement<T>(XElement element, XNamespace ns, T value)
    {
        if (!writers.TryGetValue(typeof(T), out Delegate writer))
        {
            throw new NotSupportedException();
        }

        ((ElementWriter<T>)writer)(element, ns, value);
    }

    /// <summary>
    /// Builds the child in ns, writes the named attribute and only then attaches the child. A
    /// NotSupportedException from the formatter lookup therefore leaves parent unchanged. The new
    /// child is returned so callers can add more to it.
    /// </summary>
    public static XElement AddAttributeElement<T>(XElement parent, XNamespace ns, string elementName, string attributeName, T value)
    {
        XElement child = new XElement(XName.Get(elementName, ns.NamespaceName));
        WriteAttribute<T>(child, ns, attributeName, value);
        parent.Add(child);
        return child;
    }

    /// <summary>
    /// Same construction with no namespace on either the element or the attribute.
    /// </summary>
    public static XElement AddElementNoNamespace<T>(XElement parent, string elementName, string attributeName, T value)
    {
        XElement child = new XElement(XName.Get(elementName));
        WriteAttributeNoNamespace<T>(child, attributeName, value);
        parent.Add(child);
        return child;
    }

    /// <summary>
    /// The element and its value attribute may be in different namespaces.
    /// </summary>
    public static XElement AddElementWithNamespaces<T>(XElement parent, XNamespace elementNamespace, string elementName, XNamespace attributeNamespace, T value)
    {
        XElement child = new XElement(XName.Get(elementName, elementNamespace.NamespaceName));
        WriteAttribute<T>(child, attributeNamespace, StringTable.Get(-1806852530), value);
        parent.Add(child);
        return child;
    }

    /// <summary>
    /// Adds one child whose value attribute holds the formatted T, in the form ReadChildValue
    /// expects.
    /// </summary>
    public static XElement AddValueElement<T>(XElement parent, XNamespace ns, string elementName, T value)
    {
        XElement child = new XElement(XName.Get(elementName, ns.NamespaceName));
        WriteAttribute<T>(child, ns, StringTable.Get(-1806852530), value);
        parent.Add(child);
        return child;
    }

    /// <summary>
    /// No-namespace counterpart of AddValueElement, read back by ReadChildValueDefault.
    /// </summary>
    public static XElement AddDefaultValueElement<T>(XElement parent, string elementName, T value)
    {
        XElement child = new XElement(XName.Get(elementName));
        WriteAttributeNoNamespace<T>(child, StringTable.Get(-1806852530), value);
        parent.Add(child);
        return child;
    }

    /// <summary>
    /// Creates the child, lets the registered writer fill it and then attaches it, so a missing
    /// writer leaves parent unchanged.
    /// </summary>
    public static XElement AddElement<T>(XElement parent, XNamespace ns, string elementName, T value)
    {
        XElement child = new XElement(XName.Get(elementName, ns.NamespaceName));
        WriteElement<T>(child, ns, value);
        parent.Add(child);
        return child;
    }

    /// <summary>
    /// The delegate types are private and generic. The dictionaries hold them as Delegate, and each
    /// helper casts back using the same T they were registered with.
    /// </summary>
    private delegate void ElementWriter<T>(XElement element, XNamespace ns, T value);

    private delegate T ElementReader<T>(XElement element, XNamespace ns);

    private delegate string ValueFormatter<T>(T value);

    private delegate T ValueParser<T>(string value);
}
