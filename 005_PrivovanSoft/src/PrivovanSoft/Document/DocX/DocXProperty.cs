/*
 * Converts between the text of XML attributes and typed property values, and reads and writes
 * those attributes on LINQ to XML elements. The static constructor fills four registries keyed by
 * System.Type. Two hold parsers and formatters for single attribute values, and two hold readers
 * and writers for complex values that span several attributes of one element. The public generic
 * accessors find the element or attribute, then dispatch through the registry entry for T. A
 * missing element or attribute yields default(T) without calling any parser, while a type with no
 * registered delegate raises NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
    /// <summary>
    /// Every member is static, and the type initializer runs both registration methods before any
    /// member is first used, so the registries are complete before the first lookup.
    /// </summary>
    internal static class DocXProperty
    {
        /// <summary>
        /// Maps each registered type T to the ValueParser&lt;T&gt; that turns attribute text into
        /// T. T and Nullable&lt;T&gt; are separate keys, so GetAttr&lt;int&gt; and
        /// GetAttr&lt;int?&gt; can give different results for the same text.
        /// </summary>
        private static Dictionary<Type, Delegate> parsers;
        /// <summary>
        /// Maps each type T to its ValueFormatter&lt;T&gt;. ST_ThemeColor? and ST_Theme? are
        /// registered with a null formatter and so have no entry here; writing either type throws
        /// NotImplementedException.
        /// </summary>
        private static Dictionary<Type, Delegate> formatters;
        /// <summary>
        /// Maps types to ComplexReader&lt;T&gt; delegates that build one value from several
        /// attributes of a single element. SingleBorder is registered without a reader and so has
        /// no entry.
        /// </summary>
        private static Dictionary<Type, Delegate> complexReaders;
        /// <summary>
        /// Maps types to ComplexWriter&lt;T&gt; delegates that spread one value over several
        /// attributes of the element passed to them.
        /// </summary>
        private static Dictionary<Type, Delegate> complexWriters;

        /// <summary>
        /// The four dictionaries must exist before the registration calls, because Register and
        /// RegisterComplex add to them directly. If any type were registered twice, Dictionary.Add
        /// would throw inside the type initializer, and every later use of the class would then
        /// fail.
        /// </summary>
        static DocXProperty()
        {
            formatters = new Dictionary<Type, Delegate>();
            parsers = new Dictionary<Type, Delegate>();
            complexWriters = new Dictionary<Type, Delegate>();
            complexReaders = new Dictionary<Type, Delegate>();
            RegisterSimpleTypes();
            RegisterComplexTypes();
        }

        /// <summary>
        /// A null parser or formatter is skipped, which allows a type to be readable without being
        /// writable. A type can be registered only once per dictionary, since Add throws on an
        /// existing key. The delegate is stored under typeof(T), which is exactly the key that
        /// Parse&lt;T&gt; and FormatValue&lt;T&gt; look up later.
        /// </summary>
        private static void Register<T>(ValueParser<T> parser, ValueFormatter<T> formatter)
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
        /// Follows the same rules as Register, but for the complex tables. A null reader leaves
        /// GetComplexProperty unusable for that type, while AddComplexProperty still works through
        /// the writer.
        /// </summary>
        private static void RegisterComplex<T>(ComplexReader<T> reader, ComplexWriter<T> writer)
        {
            if (reader != null)
            {
                complexReaders.Add(typeof(T), reader);
            }
            if (writer != null)
            {
                complexWriters.Add(typeof(T), writer);
            }
        }

        /// <summary>
        /// Converts a measure with an optional two-character unit suffix into points. Blank input
        /// gives 0. Suffixes are tested only when the text is longer than two characters, and the
        /// first match wins. Text with no recognised suffix, or text of two characters or fewer, is
        /// parsed whole as a plain number. Anything that still fails to parse returns 0.
        /// </summary>
        public static double ST_UniversalMeasure_R(string a)
        {
            if (string.IsNullOrWhiteSpace(a))
            {
                return 0d;
            }

            // Drops exactly the last two characters, so every suffix tested below must be two
            // characters long. The TryParse result is ignored, so a bad number in front of a
            // matched suffix returns 0 instead of falling through to the whole-string parse at the
            // end.
            double Number()
            {
                double.TryParse(a.Substring(0, a.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out double value);
                return value;
            }

            if (a.Length > 2)
            {
                // The number before this suffix is returned as it stands, so this unit is treated
                // as already being points. Every other suffix is converted through
                // LengthUnitConverter.ToPoint.
                if (a.EndsWith(Strings.Get(946233121)))
                {
                    return Number();
                }
                if (a.EndsWith(Strings.Get(946215044)))
                {
                    return LengthUnitConverter.ToPoint(Number(), LengthUnit.Centimeter);
                }
                if (a.EndsWith(Strings.Get(946215165)))
                {
                    return LengthUnitConverter.ToPoint(Number(), LengthUnit.Millimeter);
                }
                if (a.EndsWith(Strings.Get(946215059)))
                {
                    return LengthUnitConverter.ToPoint(Number(), LengthUnit.Inch);
                }
                if (a.EndsWith(Strings.Get(946215066)))
                {
                    return LengthUnitConverter.ToPoint(Number(), LengthUnit.Pica);
                }
                if (a.EndsWith(Strings.Get(946201574)))
                {
                    return LengthUnitConverter.ToPoint(Number(), LengthUnit.Pica);
                }
                if (a.EndsWith(Strings.Get(946215073)))
                {
                    return LengthUnitConverter.ToPoint(Number(), LengthUnit.Pixel);
                }
                if (a.EndsWith(Strings.Get(945972060)))
                {
                    return LengthUnitConverter.ToPoint(Number(), LengthUnit.Twip);
                }
                // This suffix divides the number by 65536 instead of using LengthUnitConverter.
                // For example, 131072 followed by this suffix gives 2.
                if (a.EndsWith(Strings.Get(945972075)))
                {
                    return Number() / 65536d;
                }
            }

            // Reached for short strings, unrecognised suffixes and bare numbers. NumberStyles.Any
            // with the invariant culture accepts a sign, thousands separators and '.' as the
            // decimal point, so "1,250.5" gives 1250.5.
            if (double.TryParse(a, NumberStyles.Any, CultureInfo.InvariantCulture, out double result))
            {
                return result;
            }
            return 0d;
        }

        /// <summary>
        /// Reads hexadecimal digits with no prefix; for example, "1A" gives 26. Empty or invalid
        /// text gives 0. With NumberStyles.HexNumber, an eight-digit value whose top bit is set
        /// parses as negative, so "FFFFFFFF" gives -1.
        /// </summary>
        public static int ST_HexNumber_R(string a)
        {
            if (string.IsNullOrEmpty(a))
            {
                return 0;
            }
            if (int.TryParse(a, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int value))
            {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// Identity parser, so GetAttr&lt;string&gt; returns the raw attribute text, or null when
        /// the attribute is missing.
        /// </summary>
        private static string ParseString(string a)
        {
            return a;
        }

        /// <summary>
        /// Turns null into an empty string so that SetAttributeValue writes an empty attribute.
        /// Passing null to SetAttributeValue would delete the attribute instead.
        /// </summary>
        private static string FormatString(string a)
        {
            return a ?? string.Empty;
        }

        /// <summary>
        /// Three spellings count as true. Everything else, including null and the false spellings,
        /// gives false, so a non-nullable bool cannot tell an explicit false from an unrecognised
        /// value.
        /// </summary>
        private static bool ParseBool(string a)
        {
            return a == Strings.Get(946320831) || a == Strings.Get(946277170) || a == Strings.Get(946306689);
        }

        /// <summary>
        /// True is written with the first of the three spellings ParseBool accepts; false is
        /// written with a single fixed spelling.
        /// </summary>
        private static string Format(bool a)
        {
            return a ? Strings.Get(946320831) : Strings.Get(946291142);
        }

        /// <summary>
        /// Gives a three-valued result: three spellings mean true, three mean false, and any other
        /// text gives null. This is the bool? parser, so GetAttr&lt;bool?&gt; reports unrecognised
        /// text as null, the same as a missing attribute.
        /// </summary>
        public static bool? ST_NullableBool_R(string a)
        {
            if (a == Strings.Get(946320831) || a == Strings.Get(946277170) || a == Strings.Get(946306689))
            {
                return true;
            }
            if (a == Strings.Get(946291142) || a == Strings.Get(946277316) || a == Strings.Get(946306911))
            {
                return false;
            }
            return null;
        }

        /// <summary>
        /// Null is written as false rather than being left out, using the same two spellings as
        /// Format(bool).
        /// </summary>
        private static string Format(bool? a)
        {
            return a.GetValueOrDefault(false) ? Strings.Get(946320831) : Strings.Get(946291142);
        }

        /// <summary>
        /// Tries three parses in turn. First an integer in the current culture; then a double in
        /// the culture named by the Strings.Get key, truncated toward zero, so 12.9 becomes 12 and
        /// -12.9 becomes -12. Last, the text is read as a unit measure whose points are converted
        /// to twips. Null or unparseable text reaches the measure step and ends as 0.
        /// </summary>
        private static int ParseInt(string a)
        {
            if (int.TryParse(a, out int value))
            {
                return value;
            }
            if (double.TryParse(a, NumberStyles.Any, CultureInfo.GetCultureInfo(Strings.Get(945972082)), out double number))
            {
                return (int)number;
            }
            // A twip is one twentieth of a point, so a measure that ST_UniversalMeasure_R reads as
            // 1.5 points becomes 30 twips. The cast truncates any fraction.
            return (int)LengthUnitConverter.Convert(ST_UniversalMeasure_R(a), LengthUnit.Point, LengthUnit.Twip);
        }

        private static string Format(int a)
        {
            return a.ToString();
        }

        /// <summary>
        /// Uses the same three steps as ParseInt, but a zero from the measure step is reported as
        /// null. So unparseable text and a measure of zero both read as absent. The literal "0"
        /// still parses to 0 in the first step.
        /// </summary>
        private static int? ParseNullableInt(string a)
        {
            if (int.TryParse(a, out int value))
            {
                return value;
            }
            if (double.TryParse(a, NumberStyles.Any, CultureInfo.GetCultureInfo(Strings.Get(945972082)), out double number))
            {
                return (int)number;
            }
            value = (int)LengthUnitConverter.Convert(ST_UniversalMeasure_R(a), LengthUnit.Point, LengthUnit.Twip);
            if (value == 0)
            {
                return null;
            }
            return value;
        }

        /// <summary>
        /// A null value writes the same text that Format(bool) writes for false.
        /// </summary>
        private static string Format(int? a)
        {
            return a.HasValue ? a.ToString() : Strings.Get(946291142);
        }

        /// <summary>
        /// Parses a long in the current culture; failure, including null input, gives 0.
        /// </summary>
        private static long ParseLong(string a)
        {
            return long.TryParse(a, out long value) ? value : 0L;
        }

        private static string Format(long a)
        {
            return a.ToString();
        }

        /// <summary>
        /// Unlike ParseLong, a failed parse gives null instead of 0, so callers can tell bad text
        /// from a real zero.
        /// </summary>
        private static long? ParseNullableLong(string a)
        {
            if (long.TryParse(a, out long value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// A null value writes the same text that Format(bool) writes for false.
        /// </summary>
        private static string Format(long? a)
        {
            return a.HasValue ? a.ToString() : Strings.Get(946291142);
        }

        /// <summary>
        /// Depends entirely on the explicit string conversion defined on ST_Percentage; any
        /// validation, and what happens on bad text, belongs to that conversion.
        /// </summary>
        private static ST_Percentage? ParsePercentage(string a)
        {
            return (ST_Percentage)a;
        }

        /// <summary>
        /// A null percentage is written as the text of ST_Percentage(0) instead of being left out.
        /// </summary>
        private static string Format(ST_Percentage? a)
        {
            return (string)a.GetValueOrDefault(new ST_Percentage(0d));
        }

        /// <summary>
        /// Depends on the explicit string conversion defined on ST_TextScale.
        /// </summary>
        private static ST_TextScale? ParseTextScale(string a)
        {
            return (ST_TextScale)a;
        }

        /// <summary>
        /// A null text scale is written as the text of ST_TextScale(0).
        /// </summary>
        private static string Format(ST_TextScale? a)
        {
            return (string)a.GetValueOrDefault(new ST_TextScale(0d));
        }

        /// <summary>
        /// Justify and Right each accept two spellings. Unrecognised text, including null, falls
        /// back to Left.
        /// </summary>
        private static HorizontalAlignment ParseHorizontalAlignment(string a)
        {
            if (a == Strings.Get(945972089) || a == Strings.Get(945971974))
            {
                return HorizontalAlignment.Justify;
            }
            if (a == Strings.Get(946238636))
            {
                return HorizontalAlignment.Center;
            }
            if (a == Strings.Get(945971989) || a == Strings.Get(946156677))
            {
                return HorizontalAlignment.Right;
            }
            return HorizontalAlignment.Left;
        }

        /// <summary>
        /// Writes one spelling per value. For Right it uses the second spelling the parser accepts,
        /// so a Right read with the other spelling is written back in this form. Left and any
        /// unlisted value share the default keyword, which the parser maps to Left through its
        /// fallback.
        /// </summary>
        private static string Format(HorizontalAlignment a)
        {
            switch (a)
            {
                case HorizontalAlignment.Justify:
                    return Strings.Get(945972089);
                case HorizontalAlignment.Center:
                    return Strings.Get(946238636);
                case HorizontalAlignment.Right:
                    return Strings.Get(946156677);
                default:
                    return Strings.Get(946246100);
            }
        }

        /// <summary>
        /// Delegates to the explicit string conversion defined on HighlightColor.
        /// </summary>
        private static HighlightColor ParseHighlightColor(string a)
        {
            return (HighlightColor)a;
        }

        /// <summary>
        /// Writing depends on HighlightColor.ToString producing text that the conversion in
        /// ParseHighlightColor accepts.
        /// </summary>
        private static string Format(HighlightColor a)
        {
            return a.ToString();
        }

        /// <summary>
        /// Maps each recognised keyword to one BorderStyle; unrecognised text gives null. None and
        /// Nil have different keywords.
        /// </summary>
        private static BorderStyle? ParseBorderStyle(string a)
        {
            if (a == Strings.Get(946279700)) return BorderStyle.None;
            if (a == Strings.Get(946178284)) return BorderStyle.Single;
            if (a == Strings.Get(946159568)) return BorderStyle.Double;
            if (a == Strings.Get(945972003)) return BorderStyle.Triple;
            if (a == Strings.Get(946159587)) return BorderStyle.Dotted;
            if (a == Strings.Get(946159598)) return BorderStyle.Dashed;
            if (a == Strings.Get(945972014)) return BorderStyle.DotDash;
            if (a == Strings.Get(945972024)) return BorderStyle.DotDotDash;
            if (a == Strings.Get(945972175)) return BorderStyle.Wave;
            if (a == Strings.Get(945972180)) return BorderStyle.DoubleWave;
            if (a == Strings.Get(945972203)) return BorderStyle.DashDotStroked;
            if (a == Strings.Get(945972222)) return BorderStyle.DashSmallGap;
            if (a == Strings.Get(945972115)) return BorderStyle.Inset;
            if (a == Strings.Get(945972127)) return BorderStyle.Outset;
            if (a == Strings.Get(945972138)) return BorderStyle.Thick;
            if (a == Strings.Get(945972150)) return BorderStyle.ThickThinLargeGap;
            if (a == Strings.Get(945971278)) return BorderStyle.ThickThinMediumGap;
            if (a == Strings.Get(945971301)) return BorderStyle.ThickThinSmallGap;
            if (a == Strings.Get(945971325)) return BorderStyle.ThinThickLargeGap;
            if (a == Strings.Get(945971221)) return BorderStyle.ThinThickMediumGap;
            if (a == Strings.Get(945971244)) return BorderStyle.ThinThickSmallGap;
            if (a == Strings.Get(945971396)) return BorderStyle.ThinThickThinLargeGap;
            if (a == Strings.Get(945971424)) return BorderStyle.ThinThickThinMediumGap;
            if (a == Strings.Get(945971331)) return BorderStyle.ThinThickThinSmallGap;
            if (a == Strings.Get(945971359)) return BorderStyle.Emboss3D;
            if (a == Strings.Get(945971372)) return BorderStyle.Engrave3D;
            if (a == Strings.Get(945971520)) return BorderStyle.Nil;
            return null;
        }

        /// <summary>
        /// Inverse of ParseBorderStyle, using the same keyword for each value. A null style, and
        /// any value not listed, writes Nil's keyword.
        /// </summary>
        private static string Format(BorderStyle? a)
        {
            switch (a.GetValueOrDefault(BorderStyle.Nil))
            {
                case BorderStyle.Single: return Strings.Get(946178284);
                case BorderStyle.Double: return Strings.Get(946159568);
                case BorderStyle.Triple: return Strings.Get(945972003);
                case BorderStyle.Dotted: return Strings.Get(946159587);
                case BorderStyle.Dashed: return Strings.Get(946159598);
                case BorderStyle.DotDash: return Strings.Get(945972014);
                case BorderStyle.DotDotDash: return Strings.Get(945972024);
                case BorderStyle.Wave: return Strings.Get(945972175);
                case BorderStyle.DoubleWave: return Strings.Get(945972180);
                case BorderStyle.DashDotStroked: return Strings.Get(945972203);
                case BorderStyle.DashSmallGap: return Strings.Get(945972222);
                case BorderStyle.Inset: return Strings.Get(945972115);
                case BorderStyle.Outset: return Strings.Get(945972127);
                case BorderStyle.Thick: return Strings.Get(945972138);
                case BorderStyle.ThickThinLargeGap: return Strings.Get(945972150);
                case BorderStyle.ThickThinMediumGap: return Strings.Get(945971278);
                case BorderStyle.ThickThinSmallGap: return Strings.Get(945971301);
                case BorderStyle.ThinThickLargeGap: return Strings.Get(945971325);
                case BorderStyle.ThinThickMediumGap: return Strings.Get(945971221);
                case BorderStyle.ThinThickSmallGap: return Strings.Get(945971244);
                case BorderStyle.ThinThickThinLargeGap: return Strings.Get(945971396);
                case BorderStyle.ThinThickThinMediumGap: return Strings.Get(945971424);
                case BorderStyle.ThinThickThinSmallGap: return Strings.Get(945971331);
                case BorderStyle.Emboss3D: return Strings.Get(945971359);
                case BorderStyle.Engrave3D: return Strings.Get(945971372);
                case BorderStyle.None: return Strings.Get(946279700);
                default: return Strings.Get(945971520);
            }
        }

        /// <summary>
        /// Only one keyword selects Subscript; every other string, including null, gives
        /// Superscript.
        /// </summary>
        private static SubSuperScript ParseSubSuperScript(string a)
        {
            return a == Strings.Get(945971534) ? SubSuperScript.Subscript : SubSuperScript.Superscript;
        }

        /// <summary>
        /// The enum's default value writes the first keyword and every other value writes the
        /// second.
        /// </summary>
        private static string Format(SubSuperScript a)
        {
            return a == default(SubSuperScript) ? Strings.Get(945971534) : Strings.Get(945971550);
        }

        /// <summary>
        /// Unlike the non-nullable parser, text that matches neither keyword gives null.
        /// </summary>
        private static SubSuperScript? ParseNullableSubSuperScript(string a)
        {
            if (a == Strings.Get(945971534))
            {
                return SubSuperScript.Subscript;
            }
            if (a == Strings.Get(945971550))
            {
                return SubSuperScript.Superscript;
            }
            return null;
        }

        /// <summary>
        /// Null is treated as the enum default and written with the first keyword.
        /// </summary>
        private static string Format(SubSuperScript? a)
        {
            return a.GetValueOrDefault() == default(SubSuperScript) ? Strings.Get(945971534) : Strings.Get(945971550);
        }

        /// <summary>
        /// Unrecognised or null text gives Multiple, so the nullable result is never null.
        /// </summary>
        private static LineSpacingRule? ParseLineSpacingRule(string a)
        {
            if (a == Strings.Get(945971564))
            {
                return LineSpacingRule.AtLeast;
            }
            if (a == Strings.Get(946201210))
            {
                return LineSpacingRule.Exactly;
            }
            return LineSpacingRule.Multiple;
        }

        /// <summary>
        /// Null and Multiple write the same keyword.
        /// </summary>
        private static string Format(LineSpacingRule? a)
        {
            switch (a.GetValueOrDefault(LineSpacingRule.Multiple))
            {
                case LineSpacingRule.AtLeast: return Strings.Get(945971564);
                case LineSpacingRule.Exactly: return Strings.Get(946201210);
                default: return Strings.Get(946240604);
            }
        }

        /// <summary>
        /// Unrecognised text gives LeftToRight, never null.
        /// </summary>
        private static ST_TextDirection? ParseStTextDirection(string a)
        {
            if (a == Strings.Get(945971582)) return ST_TextDirection.LeftToRightRotated;
            if (a == Strings.Get(945971460)) return ST_TextDirection.RightToLeft;
            if (a == Strings.Get(945971475)) return ST_TextDirection.RightToLeftRotated;
            if (a == Strings.Get(945971481)) return ST_TextDirection.TopToBottom;
            if (a == Strings.Get(945971488)) return ST_TextDirection.TopToBottomRotated;
            return ST_TextDirection.LeftToRight;
        }

        /// <summary>
        /// LeftToRight and null write a keyword that the parser does not test; it still maps back
        /// to LeftToRight through the parser's fallback.
        /// </summary>
        private static string Format(ST_TextDirection? a)
        {
            switch (a.GetValueOrDefault(ST_TextDirection.LeftToRight))
            {
                case ST_TextDirection.LeftToRightRotated: return Strings.Get(945971582);
                case ST_TextDirection.RightToLeft: return Strings.Get(945971460);
                case ST_TextDirection.RightToLeftRotated: return Strings.Get(945971475);
                case ST_TextDirection.TopToBottom: return Strings.Get(945971481);
                case ST_TextDirection.TopToBottomRotated: return Strings.Get(945971488);
                default: return Strings.Get(945971502);
            }
        }

        /// <summary>
        /// Also used by ParseVerticalAlignment. Unrecognised text gives Top. The keyword for Both
        /// is the same one ParseHorizontalAlignment maps to Justify.
        /// </summary>
        private static ST_VerticalJc ParseVerticalJc(string a)
        {
            if (a == Strings.Get(945972089)) return ST_VerticalJc.Both;
            if (a == Strings.Get(946307976)) return ST_VerticalJc.Bottom;
            if (a == Strings.Get(946238636)) return ST_VerticalJc.Center;
            return ST_VerticalJc.Top;
        }

        /// <summary>
        /// Top and any unlisted value write a keyword that ParseVerticalJc does not test; the
        /// parser's fallback still maps it back to Top.
        /// </summary>
        private static string Format(ST_VerticalJc a)
        {
            switch (a)
            {
                case ST_VerticalJc.Both: return Strings.Get(945972089);
                case ST_VerticalJc.Bottom: return Strings.Get(946307976);
                case ST_VerticalJc.Center: return Strings.Get(946238636);
                default: return Strings.Get(946246113);
            }
        }

        /// <summary>
        /// Left and Right each accept two spellings. Unrecognised text gives None rather than null.
        /// </summary>
        private static TabStopAlignment? ParseTabStopAlignment(string a)
        {
            if (a == Strings.Get(946246100) || a == Strings.Get(945971509)) return TabStopAlignment.Left;
            if (a == Strings.Get(946238636)) return TabStopAlignment.Center;
            if (a == Strings.Get(946156677) || a == Strings.Get(945971989)) return TabStopAlignment.Right;
            if (a == Strings.Get(946233927)) return TabStopAlignment.Decimal;
            if (a == Strings.Get(946225184)) return TabStopAlignment.Bar;
            if (a == Strings.Get(946308702)) return TabStopAlignment.List;
            return TabStopAlignment.None;
        }

        /// <summary>
        /// Null and None write the same keyword; Left and Right use the first of their two parser
        /// spellings.
        /// </summary>
        private static string Format(TabStopAlignment? a)
        {
            switch (a.GetValueOrDefault(TabStopAlignment.None))
            {
                case TabStopAlignment.Left: return Strings.Get(946246100);
                case TabStopAlignment.Center: return Strings.Get(946238636);
                case TabStopAlignment.Right: return Strings.Get(946156677);
                case TabStopAlignment.Decimal: return Strings.Get(946233927);
                case TabStopAlignment.Bar: return Strings.Get(946225184);
                case TabStopAlignment.List: return Strings.Get(946308702);
                default: return Strings.Get(945971649);
            }
        }

        /// <summary>
        /// Unrecognised text gives null, unlike several neighbouring parsers that fall back to a
        /// value.
        /// </summary>
        private static TabCharacterLeader? ParseTabLeader(string a)
        {
            if (a == Strings.Get(946279700)) return TabCharacterLeader.None;
            if (a == Strings.Get(946270146)) return TabCharacterLeader.Dot;
            if (a == Strings.Get(945971661)) return TabCharacterLeader.Hyphen;
            if (a == Strings.Get(945971672)) return TabCharacterLeader.Underscore;
            return null;
        }

        /// <summary>
        /// Null and None write the keyword that ParseTabLeader maps back to None.
        /// </summary>
        private static string Format(TabCharacterLeader? a)
        {
            switch (a.GetValueOrDefault(TabCharacterLeader.None))
            {
                case TabCharacterLeader.Dot: return Strings.Get(946270146);
                case TabCharacterLeader.Hyphen: return Strings.Get(945971661);
                case TabCharacterLeader.Underscore: return Strings.Get(945971672);
                default: return Strings.Get(946279700);
            }
        }

        /// <summary>
        /// Tests in a fixed order: first the keyword that gives Color.Auto, then hexadecimal RGB,
        /// then the named-colour table, so a name made only of hex digits would be read as a
        /// number. For example, "FF0000" parses to 16711680; adding -16777216 (0xFF000000) gives
        /// 0xFFFF0000, an opaque colour with alpha 255. Anything else gives null.
        /// </summary>
        private static Color? ParseColor(string a)
        {
            if (a == Strings.Get(946240604))
            {
                return Color.Auto;
            }
            if (int.TryParse(a, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb))
            {
                return new Color(-16777216 + rgb);
            }
            if (ColorMap.Contains(a))
            {
                return ColorMap.GetColor(a);
            }
            return null;
        }

        /// <summary>
        /// Null, empty and automatic colours all write the Color.Auto keyword. Otherwise alpha is
        /// dropped and R, G and B are packed as 0xRRGGBB; for example, R=255, G=128, B=0 gives
        /// 16744448. That number is then formatted with the format string from Strings.Get.
        /// </summary>
        private static string Format(Color? a)
        {
            Color color = a.GetValueOrDefault(Color.Empty);
            if (color.IsEmpty || color.IsAuto)
            {
                return Strings.Get(946240604);
            }
            return ((color.R << 16) + (color.G << 8) + color.B).ToString(Strings.Get(945971695));
        }

        /// <summary>
        /// Unrecognised text gives Auto, never null.
        /// </summary>
        private static Tables.TableWidthUnit? ParseTableWidthUnit(string a)
        {
            if (a == Strings.Get(945971702)) return Tables.TableWidthUnit.Percentage;
            if (a == Strings.Get(945971708)) return Tables.TableWidthUnit.Point;
            return Tables.TableWidthUnit.Auto;
        }

        /// <summary>
        /// Null and Auto write the same keyword that ParseColor maps to Color.Auto.
        /// </summary>
        private static string Format(Tables.TableWidthUnit? a)
        {
            switch (a.GetValueOrDefault(Tables.TableWidthUnit.Auto))
            {
                case Tables.TableWidthUnit.Point: return Strings.Get(945971708);
                case Tables.TableWidthUnit.Percentage: return Strings.Get(945971702);
                default: return Strings.Get(946240604);
            }
        }

        /// <summary>
        /// Unrecognised text gives LeftToRight.
        /// </summary>
        private static TextDirection? ParseTextDirection(string a)
        {
            if (a == Strings.Get(945971594)) return TextDirection.TopToBottom;
            if (a == Strings.Get(945971607)) return TextDirection.BottomToTop;
            return TextDirection.LeftToRight;
        }

        /// <summary>
        /// Null and LeftToRight write a keyword the parser does not test; the parser's fallback
        /// still reads it back as LeftToRight.
        /// </summary>
        private static string Format(TextDirection? a)
        {
            switch (a.GetValueOrDefault(TextDirection.LeftToRight))
            {
                case TextDirection.TopToBottom: return Strings.Get(945971594);
                case TextDirection.BottomToTop: return Strings.Get(945971607);
                default: return Strings.Get(945971612);
            }
        }

        /// <summary>
        /// Reuses the vertical justification keywords. Both has no VerticalAlignment counterpart,
        /// so it becomes Top, as does unrecognised text.
        /// </summary>
        private static VerticalAlignment ParseVerticalAlignment(string a)
        {
            switch (ParseVerticalJc(a))
            {
                case ST_VerticalJc.Bottom: return VerticalAlignment.Bottom;
                case ST_VerticalJc.Center: return VerticalAlignment.Center;
                default: return VerticalAlignment.Top;
            }
        }

        /// <summary>
        /// Converts back through ST_VerticalJc, so both properties share one keyword set. Any value
        /// other than Center and Bottom writes Top.
        /// </summary>
        private static string Format(VerticalAlignment a)
        {
            ST_VerticalJc jc;
            if (a == VerticalAlignment.Center)
            {
                jc = ST_VerticalJc.Center;
            }
            else if (a == VerticalAlignment.Bottom)
            {
                jc = ST_VerticalJc.Bottom;
            }
            else
            {
                jc = ST_VerticalJc.Top;
            }
            return Format(jc);
        }

        /// <summary>
        /// Unrecognised text gives null. The AtLeast and Exact keywords are the same ones
        /// LineSpacingRule uses, and the Auto keyword is the one that gives Color.Auto.
        /// </summary>
        private static HeightRule? ParseHeightRule(string a)
        {
            if (a == Strings.Get(945971564)) return HeightRule.AtLeast;
            if (a == Strings.Get(946201210)) return HeightRule.Exact;
            if (a == Strings.Get(946240604)) return HeightRule.Auto;
            return null;
        }

        /// <summary>
        /// Null writes the Auto keyword.
        /// </summary>
        private static string Format(HeightRule? a)
        {
            switch (a.GetValueOrDefault(HeightRule.Auto))
            {
                case HeightRule.AtLeast: return Strings.Get(945971564);
                case HeightRule.Exact: return Strings.Get(946201210);
                default: return Strings.Get(946240604);
            }
        }

        /// <summary>
        /// Only one keyword selects Fixed; everything else gives Autofit.
        /// </summary>
        private static ST_TblLayoutType ParseTableLayout(string a)
        {
            return a == Strings.Get(946201107) ? ST_TblLayoutType.Fixed : ST_TblLayoutType.Autofit;
        }

        /// <summary>
        /// The enum's default value writes the keyword that ParseTableLayout maps to Fixed; any
        /// other value writes the second keyword.
        /// </summary>
        private static string Format(ST_TblLayoutType a)
        {
            return a == default(ST_TblLayoutType) ? Strings.Get(946201107) : Strings.Get(945971625);
        }

        /// <summary>
        /// Unrecognised text gives Text.
        /// </summary>
        private static ST_HAnchor? ParseHAnchor(string a)
        {
            if (a == Strings.Get(945971643)) return ST_HAnchor.Margin;
            if (a == Strings.Get(945972806)) return ST_HAnchor.Page;
            return ST_HAnchor.Text;
        }

        /// <summary>
        /// Text and null write a keyword that ParseVAnchor also maps to Text.
        /// </summary>
        private static string Format(ST_HAnchor? a)
        {
            switch (a.GetValueOrDefault(ST_HAnchor.Text))
            {
                case ST_HAnchor.Margin: return Strings.Get(945971643);
                case ST_HAnchor.Page: return Strings.Get(945972806);
                default: return Strings.Get(946292762);
            }
        }

        /// <summary>
        /// Eight keywords. Unrecognised text falls back to Page, the same value the formatter uses
        /// for null, so the result is never null.
        /// </summary>
        private static HorizontalPositionAnchor? ParseHorizontalPositionAnchor(string a)
        {
            if (a == Strings.Get(945971643)) return HorizontalPositionAnchor.Margin;
            if (a == Strings.Get(945972806)) return HorizontalPositionAnchor.Page;
            if (a == Strings.Get(946146728)) return HorizontalPositionAnchor.Column;
            if (a == Strings.Get(945972819)) return HorizontalPositionAnchor.Character;
            if (a == Strings.Get(945972835)) return HorizontalPositionAnchor.LeftMargin;
            if (a == Strings.Get(945972850)) return HorizontalPositionAnchor.RightMargin;
            if (a == Strings.Get(945972736)) return HorizontalPositionAnchor.InsideMargin;
            if (a == Strings.Get(945972757)) return HorizontalPositionAnchor.OutsideMargin;
            return HorizontalPositionAnchor.Page;
        }

        private static string Format(HorizontalPositionAnchor? a)
        {
            switch (a.GetValueOrDefault(HorizontalPositionAnchor.Page))
            {
                case HorizontalPositionAnchor.Margin: return Strings.Get(945971643);
                case HorizontalPositionAnchor.Page: return Strings.Get(945972806);
                case HorizontalPositionAnchor.Column: return Strings.Get(946146728);
                case HorizontalPositionAnchor.Character: return Strings.Get(945972819);
                case HorizontalPositionAnchor.LeftMargin: return Strings.Get(945972835);
                case HorizontalPositionAnchor.RightMargin: return Strings.Get(945972850);
                case HorizontalPositionAnchor.InsideMargin: return Strings.Get(945972736);
                case HorizontalPositionAnchor.OutsideMargin: return Strings.Get(945972757);
                default: return Strings.Get(945972806);
            }
        }

        /// <summary>
        /// Unrecognised text gives Margin. The Page and Margin keywords are shared with ST_HAnchor.
        /// </summary>
        private static ST_VAnchor? ParseVAnchor(string a)
        {
            if (a == Strings.Get(945972806)) return ST_VAnchor.Page;
            if (a == Strings.Get(946292762)) return ST_VAnchor.Text;
            return ST_VAnchor.Margin;
        }

        private static string Format(ST_VAnchor? a)
        {
            switch (a.GetValueOrDefault(ST_VAnchor.Margin))
            {
                case ST_VAnchor.Page: return Strings.Get(945972806);
                case ST_VAnchor.Text: return Strings.Get(946292762);
                default: return Strings.Get(945971643);
            }
        }

        /// <summary>
        /// Mirrors ParseHorizontalPositionAnchor with the vertical set, including the same Inside
        /// and Outside margin keywords. Unrecognised text falls back to Page.
        /// </summary>
        private static VerticalPositionAnchor? ParseVerticalPositionAnchor(string a)
        {
            if (a == Strings.Get(945971643)) return VerticalPositionAnchor.Margin;
            if (a == Strings.Get(945972806)) return VerticalPositionAnchor.Page;
            if (a == Strings.Get(945972777)) return VerticalPositionAnchor.Paragraph;
            if (a == Strings.Get(945972793)) return VerticalPositionAnchor.Line;
            if (a == Strings.Get(945972934)) return VerticalPositionAnchor.TopMargin;
            if (a == Strings.Get(945972950)) return VerticalPositionAnchor.BottomMargin;
            if (a == Strings.Get(945972736)) return VerticalPositionAnchor.InsideMargin;
            if (a == Strings.Get(945972757)) return VerticalPositionAnchor.OutsideMargin;
            return VerticalPositionAnchor.Page;
        }

        private static string Format(VerticalPositionAnchor? a)
        {
            switch (a.GetValueOrDefault(VerticalPositionAnchor.Page))
            {
                case VerticalPositionAnchor.Margin: return Strings.Get(945971643);
                case VerticalPositionAnchor.Page: return Strings.Get(945972806);
                case VerticalPositionAnchor.Paragraph: return Strings.Get(945972777);
                case VerticalPositionAnchor.Line: return Strings.Get(945972793);
                case VerticalPositionAnchor.TopMargin: return Strings.Get(945972934);
                case VerticalPositionAnchor.BottomMargin: return Strings.Get(945972950);
                case VerticalPositionAnchor.InsideMargin: return Strings.Get(945972736);
                case VerticalPositionAnchor.OutsideMargin: return Strings.Get(945972757);
                default: return Strings.Get(945972806);
            }
        }

        /// <summary>
        /// Unrecognised text gives Left. The Center and Right keywords are shared with the other
        /// alignment parsers.
        /// </summary>
        private static HorizontalPositionType? ParseHorizontalPositionType(string a)
        {
            if (a == Strings.Get(946238636)) return HorizontalPositionType.Center;
            if (a == Strings.Get(945972971)) return HorizontalPositionType.Inside;
            if (a == Strings.Get(945972982)) return HorizontalPositionType.Outside;
            if (a == Strings.Get(946156677)) return HorizontalPositionType.Right;
            return HorizontalPositionType.Left;
        }

        /// <summary>
        /// Null writes Left's keyword.
        /// </summary>
        private static string Format(HorizontalPositionType? a)
        {
            switch (a.GetValueOrDefault(HorizontalPositionType.Left))
            {
                case HorizontalPositionType.Center: return Strings.Get(946238636);
                case HorizontalPositionType.Inside: return Strings.Get(945972971);
                case HorizontalPositionType.Outside: return Strings.Get(945972982);
                case HorizontalPositionType.Right: return Strings.Get(946156677);
                default: return Strings.Get(946246100);
            }
        }

        /// <summary>
        /// Unrecognised text gives Top. The Inside and Outside keywords are shared with
        /// ParseHorizontalPositionType.
        /// </summary>
        private static VerticalPositionType? ParseVerticalPositionType(string a)
        {
            if (a == Strings.Get(946307976)) return VerticalPositionType.Bottom;
            if (a == Strings.Get(946238636)) return VerticalPositionType.Center;
            if (a == Strings.Get(945972971)) return VerticalPositionType.Inside;
            if (a == Strings.Get(945972982)) return VerticalPositionType.Outside;
            return VerticalPositionType.Top;
        }

        /// <summary>
        /// Top and null write the same keyword that Format(ST_VerticalJc) uses for Top.
        /// </summary>
        private static string Format(VerticalPositionType? a)
        {
            switch (a.GetValueOrDefault(VerticalPositionType.Top))
            {
                case VerticalPositionType.Bottom: return Strings.Get(946307976);
                case VerticalPositionType.Center: return Strings.Get(946238636);
                case VerticalPositionType.Inside: return Strings.Get(945972971);
                case VerticalPositionType.Outside: return Strings.Get(945972982);
                default: return Strings.Get(946246113);
            }
        }

        /// <summary>
        /// Unrecognised text gives NewSection. The Continuous keyword is shared with SectionStart
        /// and NoteNumbering.
        /// </summary>
        private static LineNumberRestartSetting ParseLineNumberRestart(string a)
        {
            if (a == Strings.Get(945972864)) return LineNumberRestartSetting.Continuous;
            if (a == Strings.Get(945972887)) return LineNumberRestartSetting.NewPage;
            return LineNumberRestartSetting.NewSection;
        }

        private static string Format(LineNumberRestartSetting a)
        {
            switch (a)
            {
                case LineNumberRestartSetting.Continuous: return Strings.Get(945972864);
                case LineNumberRestartSetting.NewPage: return Strings.Get(945972887);
                default: return Strings.Get(945972897);
            }
        }

        /// <summary>
        /// Only one keyword selects Landscape; everything else, including null, gives Portrait.
        /// </summary>
        private static Orientation ParseOrientation(string a)
        {
            return a == Strings.Get(945972912) ? Orientation.Landscape : Orientation.Portrait;
        }

        private static string Format(Orientation a)
        {
            return a == Orientation.Landscape ? Strings.Get(945972912) : Strings.Get(945973056);
        }

        /// <summary>
        /// Wraps the nullable parser so that unrecognised text becomes None instead of null.
        /// </summary>
        private static NumberStyle ParseNumberStyle(string a)
        {
            return ParseNullableNumberStyle(a) ?? NumberStyle.None;
        }

        /// <summary>
        /// The cast to NumberStyle? routes both forms through one switch. Without the cast,
        /// overload resolution would pick this same method and it would recurse without end.
        /// </summary>
        private static string Format(NumberStyle a)
        {
            return Format((NumberStyle?)a);
        }

        /// <summary>
        /// Eleven keywords, each mapped to one value. Decimal's keyword is the same one
        /// TabStopAlignment uses for Decimal. Unrecognised text gives null.
        /// </summary>
        private static NumberStyle? ParseNullableNumberStyle(string a)
        {
            if (a == Strings.Get(946233927)) return NumberStyle.Decimal;
            if (a == Strings.Get(945973073)) return NumberStyle.Bullet;
            if (a == Strings.Get(945973084)) return NumberStyle.UpperRoman;
            if (a == Strings.Get(945973107)) return NumberStyle.UpperLetter;
            if (a == Strings.Get(945972993)) return NumberStyle.LowerRoman;
            if (a == Strings.Get(945973008)) return NumberStyle.LowerLetter;
            if (a == Strings.Get(945973030)) return NumberStyle.Ordinal;
            if (a == Strings.Get(945973040)) return NumberStyle.CardinalText;
            if (a == Strings.Get(945973189)) return NumberStyle.OrdinalText;
            if (a == Strings.Get(945973211)) return NumberStyle.DecimalZero;
            if (a == Strings.Get(945973225)) return NumberStyle.Chicago;
            return null;
        }

        /// <summary>
        /// Null and None write the keyword that other parsers in this class map to None.
        /// </summary>
        private static string Format(NumberStyle? a)
        {
            switch (a.GetValueOrDefault(NumberStyle.None))
            {
                case NumberStyle.Decimal: return Strings.Get(946233927);
                case NumberStyle.Bullet: return Strings.Get(945973073);
                case NumberStyle.UpperRoman: return Strings.Get(945973084);
                case NumberStyle.UpperLetter: return Strings.Get(945973107);
                case NumberStyle.LowerRoman: return Strings.Get(945972993);
                case NumberStyle.LowerLetter: return Strings.Get(945973008);
                case NumberStyle.Ordinal: return Strings.Get(945973030);
                case NumberStyle.CardinalText: return Strings.Get(945973040);
                case NumberStyle.OrdinalText: return Strings.Get(945973189);
                case NumberStyle.DecimalZero: return Strings.Get(945973211);
                case NumberStyle.Chicago: return Strings.Get(945973225);
                default: return Strings.Get(946279700);
            }
        }

        /// <summary>
        /// Unrecognised text gives null. The Character and Paragraph keywords are shared with the
        /// position anchor parsers.
        /// </summary>
        private static StyleType? ParseStyleType(string a)
        {
            if (a == Strings.Get(945972819)) return StyleType.Character;
            if (a == Strings.Get(945972777)) return StyleType.Paragraph;
            if (a == Strings.Get(945973243)) return StyleType.List;
            if (a == Strings.Get(946159979)) return StyleType.Table;
            return null;
        }

        /// <summary>
        /// Null writes Table's keyword rather than being left out.
        /// </summary>
        private static string Format(StyleType? a)
        {
            switch (a.GetValueOrDefault(StyleType.Table))
            {
                case StyleType.Character: return Strings.Get(945972819);
                case StyleType.Paragraph: return Strings.Get(945972777);
                case StyleType.List: return Strings.Get(945973243);
                default: return Strings.Get(946159979);
            }
        }

        /// <summary>
        /// Unrecognised text gives WholeTable.
        /// </summary>
        private static Tables.TableStyleFormatType ParseTableStyleFormatType(string a)
        {
            if (a == Strings.Get(945973131)) return Tables.TableStyleFormatType.OddBandedRows;
            if (a == Strings.Get(945973147)) return Tables.TableStyleFormatType.OddBandedColumns;
            if (a == Strings.Get(945973163)) return Tables.TableStyleFormatType.EvenBandedRows;
            if (a == Strings.Get(945973179)) return Tables.TableStyleFormatType.EvenBandedColumns;
            if (a == Strings.Get(945972299)) return Tables.TableStyleFormatType.FirstColumn;
            if (a == Strings.Get(945972308)) return Tables.TableStyleFormatType.FirstRow;
            if (a == Strings.Get(945972325)) return Tables.TableStyleFormatType.LastColumn;
            if (a == Strings.Get(945972343)) return Tables.TableStyleFormatType.LastRow;
            if (a == Strings.Get(945972225)) return Tables.TableStyleFormatType.TopRightCell;
            if (a == Strings.Get(945972236)) return Tables.TableStyleFormatType.TopLeftCell;
            if (a == Strings.Get(945972255)) return Tables.TableStyleFormatType.BottomRightCell;
            if (a == Strings.Get(945972266)) return Tables.TableStyleFormatType.BottomLeftCell;
            return Tables.TableStyleFormatType.WholeTable;
        }

        /// <summary>
        /// WholeTable writes its own keyword; the parser does not test it but maps it back to
        /// WholeTable through its fallback.
        /// </summary>
        private static string Format(Tables.TableStyleFormatType a)
        {
            switch (a)
            {
                case Tables.TableStyleFormatType.OddBandedRows: return Strings.Get(945973131);
                case Tables.TableStyleFormatType.OddBandedColumns: return Strings.Get(945973147);
                case Tables.TableStyleFormatType.EvenBandedRows: return Strings.Get(945973163);
                case Tables.TableStyleFormatType.EvenBandedColumns: return Strings.Get(945973179);
                case Tables.TableStyleFormatType.FirstColumn: return Strings.Get(945972299);
                case Tables.TableStyleFormatType.FirstRow: return Strings.Get(945972308);
                case Tables.TableStyleFormatType.LastColumn: return Strings.Get(945972325);
                case Tables.TableStyleFormatType.LastRow: return Strings.Get(945972343);
                case Tables.TableStyleFormatType.TopRightCell: return Strings.Get(945972225);
                case Tables.TableStyleFormatType.TopLeftCell: return Strings.Get(945972236);
                case Tables.TableStyleFormatType.BottomRightCell: return Strings.Get(945972255);
                case Tables.TableStyleFormatType.BottomLeftCell: return Strings.Get(945972266);
                default: return Strings.Get(945972277);
            }
        }

        /// <summary>
        /// Delegates lookup entirely to Figures.GetFigure.
        /// </summary>
        private static Drawing.Figure? ParseFigure(string a)
        {
            return Figures.GetFigure(a);
        }

        /// <summary>
        /// Null is treated as Rectangle. If the name lookup returns null or empty, Rectangle's name
        /// is written instead, so the attribute is not left empty.
        /// </summary>
        private static string Format(Drawing.Figure? a)
        {
            string name = Figures.GetName(a.GetValueOrDefault(Drawing.Figure.Rectangle));
            if (string.IsNullOrEmpty(name))
            {
                name = Figures.GetName(Drawing.Figure.Rectangle);
            }
            return name;
        }

        /// <summary>
        /// Dot, Dash, DashDot and DashDotDot each accept several spellings. Unrecognised text gives
        /// Solid. Dot's first spelling is the same keyword used for TabCharacterLeader.Dot.
        /// </summary>
        private static Drawing.LineDashStyle? ParseLineDashStyle(string a)
        {
            if (a == Strings.Get(946270170)) return Drawing.LineDashStyle.Solid;
            if (a == Strings.Get(946270146) || a == Strings.Get(946269259)) return Drawing.LineDashStyle.Dot;
            if (a == Strings.Get(946270005) || a == Strings.Get(946270182) || a == Strings.Get(946270102)) return Drawing.LineDashStyle.Dash;
            if (a == Strings.Get(946270152) || a == Strings.Get(946270193) || a == Strings.Get(946270112)) return Drawing.LineDashStyle.DashDot;
            if (a == Strings.Get(946270081) || a == Strings.Get(946270135)) return Drawing.LineDashStyle.DashDotDot;
            return Drawing.LineDashStyle.Solid;
        }

        /// <summary>
        /// Writes the first spelling the parser accepts for each value; null and Solid write
        /// Solid's keyword.
        /// </summary>
        private static string Format(Drawing.LineDashStyle? a)
        {
            switch (a.GetValueOrDefault(Drawing.LineDashStyle.Solid))
            {
                case Drawing.LineDashStyle.Dot: return Strings.Get(946270146);
                case Drawing.LineDashStyle.Dash: return Strings.Get(946270005);
                case Drawing.LineDashStyle.DashDot: return Strings.Get(946270152);
                case Drawing.LineDashStyle.DashDotDot: return Strings.Get(946270081);
                default: return Strings.Get(946270170);
            }
        }

        /// <summary>
        /// Unrecognised text gives Flat.
        /// </summary>
        private static Drawing.LineCapStyle? ParseLineCapStyle(string a)
        {
            if (a == Strings.Get(946269294)) return Drawing.LineCapStyle.Round;
            if (a == Strings.Get(946269300)) return Drawing.LineCapStyle.Square;
            return Drawing.LineCapStyle.Flat;
        }

        /// <summary>
        /// Flat and null write a keyword the parser does not test; the parser's fallback still
        /// gives Flat.
        /// </summary>
        private static string Format(Drawing.LineCapStyle? a)
        {
            switch (a.GetValueOrDefault(Drawing.LineCapStyle.Flat))
            {
                case Drawing.LineCapStyle.Round: return Strings.Get(946269294);
                case Drawing.LineCapStyle.Square: return Strings.Get(946269300);
                default: return Strings.Get(946269187);
            }
        }

        /// <summary>
        /// Unrecognised text gives Top.
        /// </summary>
        private static Drawing.TextAnchoringType? ParseTextAnchoring(string a)
        {
            if (a == Strings.Get(946238791)) return Drawing.TextAnchoringType.Bottom;
            if (a == Strings.Get(946238630)) return Drawing.TextAnchoringType.Center;
            if (a == Strings.Get(946269005)) return Drawing.TextAnchoringType.Distributed;
            if (a == Strings.Get(946269018)) return Drawing.TextAnchoringType.Justified;
            return Drawing.TextAnchoringType.Top;
        }

        /// <summary>
        /// Top and null write a keyword the parser does not test; the parser's fallback still gives
        /// Top.
        /// </summary>
        private static string Format(Drawing.TextAnchoringType? a)
        {
            switch (a.GetValueOrDefault(Drawing.TextAnchoringType.Top))
            {
                case Drawing.TextAnchoringType.Bottom: return Strings.Get(946238791);
                case Drawing.TextAnchoringType.Center: return Strings.Get(946238630);
                case Drawing.TextAnchoringType.Distributed: return Strings.Get(946269005);
                case Drawing.TextAnchoringType.Justified: return Strings.Get(946269018);
                default: return Strings.Get(946285762);
            }
        }

        /// <summary>
        /// Only one keyword gives Clip; everything else gives Overflow.
        /// </summary>
        private static Drawing.TextHorizontalOverflowType? ParseTextHorizontalOverflow(string a)
        {
            if (a == Strings.Get(945972420))
            {
                return Drawing.TextHorizontalOverflowType.Clip;
            }
            return Drawing.TextHorizontalOverflowType.Overflow;
        }

        /// <summary>
        /// Null is treated as Overflow.
        /// </summary>
        private static string Format(Drawing.TextHorizontalOverflowType? a)
        {
            if (a.GetValueOrDefault(Drawing.TextHorizontalOverflowType.Overflow) == Drawing.TextHorizontalOverflowType.Clip)
            {
                return Strings.Get(945972420);
            }
            return Strings.Get(945972433);
        }

        /// <summary>
        /// Shares the Clip keyword with the horizontal parser and adds Ellipsis. Unrecognised text
        /// gives Overflow.
        /// </summary>
        private static Drawing.TextVerticalOverflowType? ParseTextVerticalOverflow(string a)
        {
            if (a == Strings.Get(945972420)) return Drawing.TextVerticalOverflowType.Clip;
            if (a == Strings.Get(945972450)) return Drawing.TextVerticalOverflowType.Ellipsis;
            return Drawing.TextVerticalOverflowType.Overflow;
        }

        private static string Format(Drawing.TextVerticalOverflowType? a)
        {
            switch (a.GetValueOrDefault(Drawing.TextVerticalOverflowType.Overflow))
            {
                case Drawing.TextVerticalOverflowType.Clip: return Strings.Get(945972420);
                case Drawing.TextVerticalOverflowType.Ellipsis: return Strings.Get(945972450);
                default: return Strings.Get(945972433);
            }
        }

        /// <summary>
        /// Unrecognised text gives Nothing.
        /// </summary>
        private static ListTrailingCharacter ParseListTrailingCharacter(string a)
        {
            if (a == Strings.Get(945972467)) return ListTrailingCharacter.Tab;
            if (a == Strings.Get(945972473)) return ListTrailingCharacter.Space;
            return ListTrailingCharacter.Nothing;
        }

        private static string Format(ListTrailingCharacter a)
        {
            switch (a)
            {
                case ListTrailingCharacter.Tab: return Strings.Get(945972467);
                case ListTrailingCharacter.Space: return Strings.Get(945972473);
                default: return Strings.Get(945972357);
            }
        }

        /// <summary>
        /// Unrecognised text gives Begin. End's keyword is the same one ParseHorizontalAlignment
        /// accepts as its second Right spelling.
        /// </summary>
        private static ST_FldCharType? ParseFieldCharType(string a)
        {
            if (a == Strings.Get(945971989)) return ST_FldCharType.End;
            if (a == Strings.Get(945972375)) return ST_FldCharType.Separate;
            return ST_FldCharType.Begin;
        }

        private static string Format(ST_FldCharType? a)
        {
            switch (a.GetValueOrDefault(ST_FldCharType.Begin))
            {
                case ST_FldCharType.End: return Strings.Get(945971989);
                case ST_FldCharType.Separate: return Strings.Get(945972375);
                default: return Strings.Get(945972384);
            }
        }

        /// <summary>
        /// Unrecognised text gives RegularText. The Date keyword is shared with DateStorageFormat.
        /// </summary>
        private static FormTextType ParseFormTextType(string a)
        {
            if (a == Strings.Get(946155742)) return FormTextType.Number;
            if (a == Strings.Get(946233963)) return FormTextType.Date;
            if (a == Strings.Get(945972396)) return FormTextType.CurrentTime;
            if (a == Strings.Get(945972546)) return FormTextType.CurrentDate;
            if (a == Strings.Get(945972560)) return FormTextType.Calculation;
            return FormTextType.RegularText;
        }

        private static string Format(FormTextType a)
        {
            switch (a)
            {
                case FormTextType.Number: return Strings.Get(946155742);
                case FormTextType.Date: return Strings.Get(946233963);
                case FormTextType.CurrentTime: return Strings.Get(945972396);
                case FormTextType.CurrentDate: return Strings.Get(945972546);
                case FormTextType.Calculation: return Strings.Get(945972560);
                default: return Strings.Get(945972583);
            }
        }

        /// <summary>
        /// Unrecognised text gives Default.
        /// </summary>
        private static ST_HdrFtr ParseHeaderFooter(string a)
        {
            if (a == Strings.Get(946201796)) return ST_HdrFtr.Even;
            if (a == Strings.Get(945972593)) return ST_HdrFtr.First;
            return ST_HdrFtr.Default;
        }

        private static string Format(ST_HdrFtr a)
        {
            switch (a)
            {
                case ST_HdrFtr.Even: return Strings.Get(946201796);
                case ST_HdrFtr.First: return Strings.Get(945972593);
                default: return Strings.Get(945972605);
            }
        }

        /// <summary>
        /// Most underline kinds accept several spellings. Unrecognised text gives None rather than
        /// null. Dashed's first spelling is the same keyword Format writes for LineDashStyle.Dash.
        /// </summary>
        private static UnderlineType? ParseUnderlineType(string a)
        {
            if (a == Strings.Get(946178284)) return UnderlineType.Single;
            if (a == Strings.Get(946159568)) return UnderlineType.Double;
            if (a == Strings.Get(946159587) || a == Strings.Get(945972495)) return UnderlineType.Dotted;
            if (a == Strings.Get(946270005) || a == Strings.Get(945972509) || a == Strings.Get(945972531) || a == Strings.Get(945972540)) return UnderlineType.Dashed;
            if (a == Strings.Get(945972014) || a == Strings.Get(945972688)) return UnderlineType.DotDash;
            if (a == Strings.Get(945972024) || a == Strings.Get(945972709)) return UnderlineType.DotDotDash;
            if (a == Strings.Get(945972175) || a == Strings.Get(945972735)) return UnderlineType.Wave;
            if (a == Strings.Get(945972623)) return UnderlineType.DoubleWave;
            if (a == Strings.Get(945972638)) return UnderlineType.UnderlineNonSpaceCharactersOnly;
            return UnderlineType.None;
        }

        /// <summary>
        /// Writes the first spelling the parser accepts for each value; null and None write the
        /// common None keyword.
        /// </summary>
        private static string Format(UnderlineType? a)
        {
            switch (a.GetValueOrDefault(UnderlineType.None))
            {
                case UnderlineType.Single: return Strings.Get(946178284);
                case UnderlineType.Double: return Strings.Get(946159568);
                case UnderlineType.Dotted: return Strings.Get(946159587);
                case UnderlineType.Dashed: return Strings.Get(946270005);
                case UnderlineType.DotDash: return Strings.Get(945972014);
                case UnderlineType.DotDotDash: return Strings.Get(945972024);
                case UnderlineType.Wave: return Strings.Get(945972175);
                case UnderlineType.DoubleWave: return Strings.Get(945972623);
                case UnderlineType.UnderlineNonSpaceCharactersOnly: return Strings.Get(945972638);
                default: return Strings.Get(946279700);
            }
        }

        /// <summary>
        /// Only one keyword gives Restart; everything else, including an empty value, gives
        /// Continue. A missing attribute never reaches this parser and reads as null through
        /// GetAttr.
        /// </summary>
        private static ST_Merge? ParseMerge(string a)
        {
            if (a == Strings.Get(945972650))
            {
                return ST_Merge.Restart;
            }
            return ST_Merge.Continue;
        }

        /// <summary>
        /// Null is treated as Continue.
        /// </summary>
        private static string Format(ST_Merge? a)
        {
            if (a.GetValueOrDefault(ST_Merge.Continue) == ST_Merge.Restart)
            {
                return Strings.Get(945972650);
            }
            return Strings.Get(945972660);
        }

        /// <summary>
        /// Unrecognised text gives LineBreak. The ColumnBreak and PageBreak keywords are shared
        /// with the position anchor keywords.
        /// </summary>
        private static SpecialCharacterType? ParseSpecialCharacter(string a)
        {
            if (a == Strings.Get(946146728)) return SpecialCharacterType.ColumnBreak;
            if (a == Strings.Get(945972806)) return SpecialCharacterType.PageBreak;
            return SpecialCharacterType.LineBreak;
        }

        private static string Format(SpecialCharacterType? a)
        {
            switch (a.GetValueOrDefault(SpecialCharacterType.LineBreak))
            {
                case SpecialCharacterType.PageBreak: return Strings.Get(945972806);
                case SpecialCharacterType.ColumnBreak: return Strings.Get(946146728);
                default: return Strings.Get(945973829);
            }
        }

        /// <summary>
        /// This type is read-only: it is registered with no formatter. Unrecognised text gives
        /// null.
        /// </summary>
        private static ST_Theme? ParseTheme(string a)
        {
            if (a == Strings.Get(945973850)) return ST_Theme.MajorAscii;
            if (a == Strings.Get(945973865)) return ST_Theme.MajorBidi;
            if (a == Strings.Get(945973881)) return ST_Theme.MajorEastAsia;
            if (a == Strings.Get(945973773)) return ST_Theme.MajorHAnsi;
            if (a == Strings.Get(945973788)) return ST_Theme.MinorAscii;
            if (a == Strings.Get(945973811)) return ST_Theme.MinorBidi;
            if (a == Strings.Get(945973955)) return ST_Theme.MinorEastAsia;
            if (a == Strings.Get(945973975)) return ST_Theme.MinorHAnsi;
            return null;
        }

        /// <summary>
        /// Dark and light colours each accept four spellings, and the two hyperlink colours two
        /// each. Unrecognised text gives None rather than null. This type is registered without a
        /// formatter.
        /// </summary>
        private static ST_ThemeColor? ParseThemeColor(string a)
        {
            if (a == Strings.Get(946257745)) return ST_ThemeColor.Accent1;
            if (a == Strings.Get(946257763)) return ST_ThemeColor.Accent2;
            if (a == Strings.Get(946257773)) return ST_ThemeColor.Accent3;
            if (a == Strings.Get(946257791)) return ST_ThemeColor.Accent4;
            if (a == Strings.Get(946257673)) return ST_ThemeColor.Accent5;
            if (a == Strings.Get(946257691)) return ST_ThemeColor.Accent6;
            if (a == Strings.Get(945973990) || a == Strings.Get(946253230) || a == Strings.Get(945974002) || a == Strings.Get(946254463)) return ST_ThemeColor.Dark1;
            if (a == Strings.Get(945974014) || a == Strings.Get(946253236) || a == Strings.Get(945973898) || a == Strings.Get(946254341)) return ST_ThemeColor.Dark2;
            if (a == Strings.Get(945973910) || a == Strings.Get(946254402) || a == Strings.Get(945973921) || a == Strings.Get(946253210)) return ST_ThemeColor.Light1;
            if (a == Strings.Get(945973943) || a == Strings.Get(946254408) || a == Strings.Get(945974082) || a == Strings.Get(946253216)) return ST_ThemeColor.Light2;
            if (a == Strings.Get(945974096) || a == Strings.Get(946254385)) return ST_ThemeColor.FollowedHyperlink;
            if (a == Strings.Get(946166207) || a == Strings.Get(946254422)) return ST_ThemeColor.Hyperlink;
            return ST_ThemeColor.None;
        }

        /// <summary>
        /// Unrecognised text gives null; None has its own keyword.
        /// </summary>
        private static ZoomType? ParseZoomType(string a)
        {
            if (a == Strings.Get(946228620)) return ZoomType.BestFit;
            if (a == Strings.Get(945974120)) return ZoomType.FullPage;
            if (a == Strings.Get(945974137)) return ZoomType.TextFit;
            if (a == Strings.Get(946279700)) return ZoomType.None;
            return null;
        }

        /// <summary>
        /// Null and None write the same keyword.
        /// </summary>
        private static string Format(ZoomType? a)
        {
            switch (a.GetValueOrDefault(ZoomType.None))
            {
                case ZoomType.BestFit: return Strings.Get(946228620);
                case ZoomType.FullPage: return Strings.Get(945974120);
                case ZoomType.TextFit: return Strings.Get(945974137);
                default: return Strings.Get(946279700);
            }
        }

        /// <summary>
        /// Unrecognised text gives null.
        /// </summary>
        private static CharacterSpacingControl? ParseCharacterSpacingControl(string a)
        {
            if (a == Strings.Get(945974027)) return CharacterSpacingControl.CompressPunctuation;
            if (a == Strings.Get(945974049)) return CharacterSpacingControl.CompressPunctuationAndJapaneseKana;
            if (a == Strings.Get(945974216)) return CharacterSpacingControl.DoNotCompress;
            return null;
        }

        /// <summary>
        /// Null writes DoNotCompress's keyword.
        /// </summary>
        private static string Format(CharacterSpacingControl? a)
        {
            switch (a.GetValueOrDefault(CharacterSpacingControl.DoNotCompress))
            {
                case CharacterSpacingControl.CompressPunctuation: return Strings.Get(945974027);
                case CharacterSpacingControl.CompressPunctuationAndJapaneseKana: return Strings.Get(945974049);
                default: return Strings.Get(945974216);
            }
        }

        /// <summary>
        /// Unrecognised text gives null. The Margin keyword is shared with the anchor parsers.
        /// </summary>
        private static AbsolutePositionTabAnchor? ParseTabAnchor(string a)
        {
            if (a == Strings.Get(945974236)) return AbsolutePositionTabAnchor.Indent;
            if (a == Strings.Get(945971643)) return AbsolutePositionTabAnchor.Margin;
            return null;
        }

        /// <summary>
        /// Null is replaced by Margin before the comparison. The enum's default value then writes
        /// the first keyword, and every other value writes Margin's keyword.
        /// </summary>
        private static string Format(AbsolutePositionTabAnchor? a)
        {
            if (a.GetValueOrDefault(AbsolutePositionTabAnchor.Margin) == default(AbsolutePositionTabAnchor))
            {
                return Strings.Get(945974236);
            }
            return Strings.Get(945971643);
        }

        /// <summary>
        /// Unrecognised text gives null.
        /// </summary>
        private static AbsolutePositionTabAlignment? ParseTabAlignment(string a)
        {
            if (a == Strings.Get(946238636)) return AbsolutePositionTabAlignment.Center;
            if (a == Strings.Get(946246100)) return AbsolutePositionTabAlignment.Left;
            if (a == Strings.Get(946156677)) return AbsolutePositionTabAlignment.Right;
            return null;
        }

        /// <summary>
        /// Null and Left write Left's keyword.
        /// </summary>
        private static string Format(AbsolutePositionTabAlignment? a)
        {
            switch (a.GetValueOrDefault(AbsolutePositionTabAlignment.Left))
            {
                case AbsolutePositionTabAlignment.Center: return Strings.Get(946238636);
                case AbsolutePositionTabAlignment.Right: return Strings.Get(946156677);
                default: return Strings.Get(946246100);
            }
        }

        /// <summary>
        /// Unrecognised text gives null. The Left and Right keywords are shared with the alignment
        /// parsers.
        /// </summary>
        private static Drawing.WrapSide? ParseWrapSide(string a)
        {
            if (a == Strings.Get(945974255)) return Drawing.WrapSide.Both;
            if (a == Strings.Get(945974271)) return Drawing.WrapSide.Largest;
            if (a == Strings.Get(946246100)) return Drawing.WrapSide.Left;
            if (a == Strings.Get(946156677)) return Drawing.WrapSide.Right;
            return null;
        }

        /// <summary>
        /// Null and Both write Both's keyword.
        /// </summary>
        private static string Format(Drawing.WrapSide? a)
        {
            switch (a.GetValueOrDefault(Drawing.WrapSide.Both))
            {
                case Drawing.WrapSide.Largest: return Strings.Get(945974271);
                case Drawing.WrapSide.Left: return Strings.Get(946246100);
                case Drawing.WrapSide.Right: return Strings.Get(946156677);
                default: return Strings.Get(945974255);
            }
        }

        /// <summary>
        /// Unrecognised text gives null.
        /// </summary>
        private static SectionStart? ParseSectionStart(string a)
        {
            if (a == Strings.Get(945974153)) return SectionStart.NewPage;
            if (a == Strings.Get(945974170)) return SectionStart.NewColumn;
            if (a == Strings.Get(945972864)) return SectionStart.Continuous;
            if (a == Strings.Get(945974185)) return SectionStart.EvenPage;
            if (a == Strings.Get(945974202)) return SectionStart.OddPage;
            return null;
        }

        /// <summary>
        /// Null and NewPage write NewPage's keyword.
        /// </summary>
        private static string Format(SectionStart? a)
        {
            switch (a.GetValueOrDefault(SectionStart.NewPage))
            {
                case SectionStart.Continuous: return Strings.Get(945972864);
                case SectionStart.EvenPage: return Strings.Get(945974185);
                case SectionStart.OddPage: return Strings.Get(945974202);
                case SectionStart.NewColumn: return Strings.Get(945974170);
                default: return Strings.Get(945974153);
            }
        }

        /// <summary>
        /// None has no keyword here, so None's text, like any unrecognised text, reads as null.
        /// </summary>
        private static EditingRestrictionType? ParseEditingRestriction(string a)
        {
            if (a == Strings.Get(946175535)) return EditingRestrictionType.Comments;
            if (a == Strings.Get(945973316)) return EditingRestrictionType.FillingForms;
            if (a == Strings.Get(945973328)) return EditingRestrictionType.NoChanges;
            if (a == Strings.Get(945973345)) return EditingRestrictionType.TrackedChanges;
            return null;
        }

        /// <summary>
        /// Null and None write the common None keyword.
        /// </summary>
        private static string Format(EditingRestrictionType? a)
        {
            switch (a.GetValueOrDefault(EditingRestrictionType.None))
            {
                case EditingRestrictionType.Comments: return Strings.Get(946175535);
                case EditingRestrictionType.FillingForms: return Strings.Get(945973316);
                case EditingRestrictionType.NoChanges: return Strings.Get(945973328);
                case EditingRestrictionType.TrackedChanges: return Strings.Get(945973345);
                default: return Strings.Get(946279700);
            }
        }

        /// <summary>
        /// Unrecognised text gives null.
        /// </summary>
        private static NoteLocation? ParseNoteLocation(string a)
        {
            if (a == Strings.Get(945973364)) return NoteLocation.BottomOfPage;
            if (a == Strings.Get(945973259)) return NoteLocation.BelowText;
            if (a == Strings.Get(945973273)) return NoteLocation.EndOfSection;
            if (a == Strings.Get(945973291)) return NoteLocation.EndOfDocument;
            return null;
        }

        /// <summary>
        /// Null and BottomOfPage write the same keyword.
        /// </summary>
        private static string Format(NoteLocation? a)
        {
            switch (a.GetValueOrDefault(NoteLocation.BottomOfPage))
            {
                case NoteLocation.BelowText: return Strings.Get(945973259);
                case NoteLocation.EndOfSection: return Strings.Get(945973273);
                case NoteLocation.EndOfDocument: return Strings.Get(945973291);
                default: return Strings.Get(945973364);
            }
        }

        /// <summary>
        /// Unrecognised text gives null.
        /// </summary>
        private static NoteNumbering? ParseNoteNumbering(string a)
        {
            if (a == Strings.Get(945972864)) return NoteNumbering.Continuous;
            if (a == Strings.Get(945973302)) return NoteNumbering.RestartEachPage;
            if (a == Strings.Get(945973447)) return NoteNumbering.RestartEachSection;
            return null;
        }

        /// <summary>
        /// Null and Continuous write the keyword that LineNumberRestartSetting also uses for
        /// Continuous.
        /// </summary>
        private static string Format(NoteNumbering? a)
        {
            switch (a.GetValueOrDefault(NoteNumbering.Continuous))
            {
                case NoteNumbering.RestartEachSection: return Strings.Get(945973447);
                case NoteNumbering.RestartEachPage: return Strings.Get(945973302);
                default: return Strings.Get(945972864);
            }
        }

        /// <summary>
        /// None is not recognised, so its keyword reads as null.
        /// </summary>
        private static DropCapPosition? ParseDropCapPosition(string a)
        {
            if (a == Strings.Get(945973456)) return DropCapPosition.Normal;
            if (a == Strings.Get(945971643)) return DropCapPosition.Margin;
            return null;
        }

        /// <summary>
        /// Null and None write the common None keyword.
        /// </summary>
        private static string Format(DropCapPosition? a)
        {
            switch (a.GetValueOrDefault(DropCapPosition.None))
            {
                case DropCapPosition.Normal: return Strings.Get(945973456);
                case DropCapPosition.Margin: return Strings.Get(945971643);
                default: return Strings.Get(946279700);
            }
        }

        /// <summary>
        /// Only ComplexScript and EastAsian are recognised; any other text, including HighAnsi's,
        /// gives null.
        /// </summary>
        private static FontHint? ParseFontHint(string a)
        {
            if (a == Strings.Get(946273143)) return FontHint.ComplexScript;
            if (a == Strings.Get(945973469)) return FontHint.EastAsian;
            return null;
        }

        /// <summary>
        /// Null and HighAnsi write the keyword that ST_HdrFtr uses for Default.
        /// </summary>
        private static string Format(FontHint? a)
        {
            switch (a.GetValueOrDefault(FontHint.HighAnsi))
            {
                case FontHint.ComplexScript: return Strings.Get(946273143);
                case FontHint.EastAsian: return Strings.Get(945973469);
                default: return Strings.Get(945972605);
            }
        }

        /// <summary>
        /// Unrecognised text gives null; None has a keyword of its own.
        /// </summary>
        private static Drawing.PathFillMode? ParsePathFillMode(string a)
        {
            if (a == Strings.Get(946279700)) return Drawing.PathFillMode.None;
            if (a == Strings.Get(945973486)) return Drawing.PathFillMode.Darken;
            if (a == Strings.Get(945973497)) return Drawing.PathFillMode.DarkenLess;
            if (a == Strings.Get(945973384)) return Drawing.PathFillMode.Lighten;
            if (a == Strings.Get(945973402)) return Drawing.PathFillMode.LightenLess;
            return null;
        }

        /// <summary>
        /// Listed values round-trip with the parser's keywords; values outside the list write a
        /// separate keyword.
        /// </summary>
        private static string Format(Drawing.PathFillMode? a)
        {
            switch (a.GetValueOrDefault(Drawing.PathFillMode.None))
            {
                case Drawing.PathFillMode.None: return Strings.Get(946279700);
                case Drawing.PathFillMode.Darken: return Strings.Get(945973486);
                case Drawing.PathFillMode.DarkenLess: return Strings.Get(945973497);
                case Drawing.PathFillMode.Lighten: return Strings.Get(945973384);
                case Drawing.PathFillMode.LightenLess: return Strings.Get(945973402);
                default: return Strings.Get(946257628);
            }
        }

        /// <summary>
        /// Unrecognised text gives null.
        /// </summary>
        private static Drawing.LineEndType? ParseLineEndType(string a)
        {
            if (a == Strings.Get(946279700)) return Drawing.LineEndType.None;
            if (a == Strings.Get(946272607)) return Drawing.LineEndType.Arrow;
            if (a == Strings.Get(946272619)) return Drawing.LineEndType.Diamond;
            if (a == Strings.Get(946272629)) return Drawing.LineEndType.Oval;
            if (a == Strings.Get(946272514)) return Drawing.LineEndType.StealthArrow;
            if (a == Strings.Get(946272524)) return Drawing.LineEndType.TriangleArrow;
            return null;
        }

        /// <summary>
        /// Null and None write the common None keyword.
        /// </summary>
        private static string Format(Drawing.LineEndType? a)
        {
            switch (a.GetValueOrDefault(Drawing.LineEndType.None))
            {
                case Drawing.LineEndType.Arrow: return Strings.Get(946272607);
                case Drawing.LineEndType.Diamond: return Strings.Get(946272619);
                case Drawing.LineEndType.Oval: return Strings.Get(946272629);
                case Drawing.LineEndType.StealthArrow: return Strings.Get(946272514);
                case Drawing.LineEndType.TriangleArrow: return Strings.Get(946272524);
                default: return Strings.Get(946279700);
            }
        }

        /// <summary>
        /// Unrecognised text gives null.
        /// </summary>
        private static Drawing.LineEndLength? ParseLineEndLength(string a)
        {
            if (a == Strings.Get(946269960)) return Drawing.LineEndLength.Large;
            if (a == Strings.Get(946272548)) return Drawing.LineEndLength.Medium;
            if (a == Strings.Get(946272541)) return Drawing.LineEndLength.Small;
            return null;
        }

        /// <summary>
        /// Null becomes Medium. The enum's default value writes the keyword the parser maps to
        /// Small, Large writes its own keyword, and everything else writes Medium's.
        /// </summary>
        private static string Format(Drawing.LineEndLength? a)
        {
            Drawing.LineEndLength length = a.GetValueOrDefault(Drawing.LineEndLength.Medium);
            if (length == default(Drawing.LineEndLength))
            {
                return Strings.Get(946272541);
            }
            if (length == Drawing.LineEndLength.Large)
            {
                return Strings.Get(946269960);
            }
            return Strings.Get(946272548);
        }

        /// <summary>
        /// Unrecognised text gives null; Text has no keyword here. The Date keyword is shared with
        /// FormTextType.Date.
        /// </summary>
        private static CustomMarkups.DateStorageFormat? ParseDateStorageFormat(string a)
        {
            if (a == Strings.Get(946233963)) return CustomMarkups.DateStorageFormat.Date;
            if (a == Strings.Get(945973416)) return CustomMarkups.DateStorageFormat.DateTime;
            return null;
        }

        /// <summary>
        /// Text and null write the keyword that ST_HAnchor uses for Text.
        /// </summary>
        private static string Format(CustomMarkups.DateStorageFormat? a)
        {
            switch (a.GetValueOrDefault(CustomMarkups.DateStorageFormat.Text))
            {
                case CustomMarkups.DateStorageFormat.Date: return Strings.Get(946233963);
                case CustomMarkups.DateStorageFormat.DateTime: return Strings.Get(945973416);
                default: return Strings.Get(946292762);
            }
        }

        /// <summary>
        /// Recognises twelve named calendars plus None; any other text gives null.
        /// </summary>
        private static CustomMarkups.CalendarType? ParseCalendarType(string a)
        {
            if (a == Strings.Get(945973433)) return CustomMarkups.CalendarType.GregorianEnglish;
            if (a == Strings.Get(945973583)) return CustomMarkups.CalendarType.GregorianMiddleEastFrench;
            if (a == Strings.Get(945973607)) return CustomMarkups.CalendarType.GregorianArabic;
            if (a == Strings.Get(945973625)) return CustomMarkups.CalendarType.Hijri;
            if (a == Strings.Get(945973509)) return CustomMarkups.CalendarType.Hebrew;
            if (a == Strings.Get(945973520)) return CustomMarkups.CalendarType.Taiwan;
            if (a == Strings.Get(945973539)) return CustomMarkups.CalendarType.Japan;
            if (a == Strings.Get(945973551)) return CustomMarkups.CalendarType.Thai;
            if (a == Strings.Get(945973556)) return CustomMarkups.CalendarType.Korean;
            if (a == Strings.Get(945973696)) return CustomMarkups.CalendarType.Saka;
            if (a == Strings.Get(945973709)) return CustomMarkups.CalendarType.GregorianTransliteratedEnglish;
            if (a == Strings.Get(945973738)) return CustomMarkups.CalendarType.GregorianTransliteratedFrench;
            if (a == Strings.Get(946279700)) return CustomMarkups.CalendarType.None;
            return null;
        }

        /// <summary>
        /// Each listed calendar writes the keyword it is parsed from. Null and unlisted values,
        /// including Gregorian, write a separate default keyword.
        /// </summary>
        private static string Format(CustomMarkups.CalendarType? a)
        {
            switch (a.GetValueOrDefault(CustomMarkups.CalendarType.Gregorian))
            {
                case CustomMarkups.CalendarType.GregorianEnglish: return Strings.Get(945973433);
                case CustomMarkups.CalendarType.GregorianMiddleEastFrench: return Strings.Get(945973583);
                case CustomMarkups.CalendarType.GregorianArabic: return Strings.Get(945973607);
                case CustomMarkups.CalendarType.Hijri: return Strings.Get(945973625);
                case CustomMarkups.CalendarType.Hebrew: return Strings.Get(945973509);
                case CustomMarkups.CalendarType.Taiwan: return Strings.Get(945973520);
                case CustomMarkups.CalendarType.Japan: return Strings.Get(945973539);
                case CustomMarkups.CalendarType.Thai: return Strings.Get(945973551);
                case CustomMarkups.CalendarType.Korean: return Strings.Get(945973556);
                case CustomMarkups.CalendarType.Saka: return Strings.Get(945973696);
                case CustomMarkups.CalendarType.GregorianTransliteratedEnglish: return Strings.Get(945973709);
                case CustomMarkups.CalendarType.GregorianTransliteratedFrench: return Strings.Get(945973738);
                case CustomMarkups.CalendarType.None: return Strings.Get(946279700);
                default: return Strings.Get(945973632);
            }
        }

        /// <summary>
        /// Only StartEndTag and None are recognised; other text gives null.
        /// </summary>
        private static CustomMarkups.ContentControlDisplayMode? ParseDisplayMode(string a)
        {
            if (a == Strings.Get(945973648)) return CustomMarkups.ContentControlDisplayMode.StartEndTag;
            if (a == Strings.Get(946246293)) return CustomMarkups.ContentControlDisplayMode.None;
            return null;
        }

        /// <summary>
        /// BoundingBox and null write an empty string. SetAttr therefore leaves an empty attribute
        /// on the element rather than removing it.
        /// </summary>
        private static string Format(CustomMarkups.ContentControlDisplayMode? a)
        {
            switch (a.GetValueOrDefault(CustomMarkups.ContentControlDisplayMode.BoundingBox))
            {
                case CustomMarkups.ContentControlDisplayMode.None: return Strings.Get(946246293);
                case CustomMarkups.ContentControlDisplayMode.StartEndTag: return Strings.Get(945973648);
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Each call converts the method group Format to ValueFormatter&lt;T&gt;, and overload
        /// resolution picks the overload whose parameter type is exactly T. A non-null formatter
        /// therefore needs a matching Format overload for every registered T. Nullable and
        /// non-nullable forms need separate registrations because they are separate dictionary
        /// keys.
        /// </summary>
        private static void RegisterSimpleTypes()
        {
            Register<bool>(ParseBool, Format);
            Register<bool?>(ST_NullableBool_R, Format);
            Register<int>(ParseInt, Format);
            Register<int?>(ParseNullableInt, Format);
            Register<long>(ParseLong, Format);
            Register<long?>(ParseNullableLong, Format);
            Register<ST_Percentage?>(ParsePercentage, Format);
            Register<ST_TextScale?>(ParseTextScale, Format);
            Register<string>(ParseString, FormatString);
            Register<HorizontalAlignment>(ParseHorizontalAlignment, Format);
            Register<BorderStyle?>(ParseBorderStyle, Format);
            Register<HighlightColor>(ParseHighlightColor, Format);
            Register<SubSuperScript>(ParseSubSuperScript, Format);
            Register<SubSuperScript?>(ParseNullableSubSuperScript, Format);
            Register<LineSpacingRule?>(ParseLineSpacingRule, Format);
            Register<ST_TextDirection?>(ParseStTextDirection, Format);
            Register<ST_VerticalJc>(ParseVerticalJc, Format);
            Register<TabStopAlignment?>(ParseTabStopAlignment, Format);
            Register<TabCharacterLeader?>(ParseTabLeader, Format);
            Register<Color?>(ParseColor, Format);
            Register<Tables.TableWidthUnit?>(ParseTableWidthUnit, Format);
            Register<TextDirection?>(ParseTextDirection, Format);
            Register<VerticalAlignment>(ParseVerticalAlignment, Format);
            Register<HeightRule?>(ParseHeightRule, Format);
            Register<ST_TblLayoutType>(ParseTableLayout, Format);
            Register<ST_HAnchor?>(ParseHAnchor, Format);
            Register<HorizontalPositionAnchor?>(ParseHorizontalPositionAnchor, Format);
            Register<ST_VAnchor?>(ParseVAnchor, Format);
            Register<VerticalPositionAnchor?>(ParseVerticalPositionAnchor, Format);
            Register<HorizontalPositionType?>(ParseHorizontalPositionType, Format);
            Register<VerticalPositionType?>(ParseVerticalPositionType, Format);
            Register<LineNumberRestartSetting>(ParseLineNumberRestart, Format);
            Register<Orientation>(ParseOrientation, Format);
            Register<NumberStyle>(ParseNumberStyle, Format);
            Register<NumberStyle?>(ParseNullableNumberStyle, Format);
            Register<StyleType?>(ParseStyleType, Format);
            Register<Tables.TableStyleFormatType>(ParseTableStyleFormatType, Format);
            Register<Drawing.Figure?>(ParseFigure, Format);
            Register<Drawing.LineDashStyle?>(ParseLineDashStyle, Format);
            Register<Drawing.LineCapStyle?>(ParseLineCapStyle, Format);
            Register<Drawing.TextAnchoringType?>(ParseTextAnchoring, Format);
            Register<Drawing.TextHorizontalOverflowType?>(ParseTextHorizontalOverflow, Format);
            Register<Drawing.TextVerticalOverflowType?>(ParseTextVerticalOverflow, Format);
            Register<ListTrailingCharacter>(ParseListTrailingCharacter, Format);
            Register<ST_FldCharType?>(ParseFieldCharType, Format);
            Register<FormTextType>(ParseFormTextType, Format);
            Register<ST_HdrFtr>(ParseHeaderFooter, Format);
            Register<UnderlineType?>(ParseUnderlineType, Format);
            Register<ST_Merge?>(ParseMerge, Format);
            Register<SpecialCharacterType?>(ParseSpecialCharacter, Format);
            // A null formatter leaves these two theme types readable but not writable.
            Register<ST_ThemeColor?>(ParseThemeColor, null);
            Register<ST_Theme?>(ParseTheme, null);
            Register<ZoomType?>(ParseZoomType, Format);
            Register<CharacterSpacingControl?>(ParseCharacterSpacingControl, Format);
            Register<AbsolutePositionTabAlignment?>(ParseTabAlignment, Format);
            Register<AbsolutePositionTabAnchor?>(ParseTabAnchor, Format);
            Register<Drawing.WrapSide?>(ParseWrapSide, Format);
            Register<SectionStart?>(ParseSectionStart, Format);
            Register<EditingRestrictionType?>(ParseEditingRestriction, Format);
            Register<NoteLocation?>(ParseNoteLocation, Format);
            Register<NoteNumbering?>(ParseNoteNumbering, Format);
            Register<DropCapPosition?>(ParseDropCapPosition, Format);
            Register<FontHint?>(ParseFontHint, Format);
            Register<Drawing.PathFillMode?>(ParsePathFillMode, Format);
            Register<Drawing.LineEndType?>(ParseLineEndType, Format);
            Register<Drawing.LineEndLength?>(ParseLineEndLength, Format);
            Register<CustomMarkups.DateStorageFormat?>(ParseDateStorageFormat, Format);
            Register<CustomMarkups.CalendarType?>(ParseCalendarType, Format);
            Register<CustomMarkups.ContentControlDisplayMode?>(ParseDisplayMode, Format);
        }

        /// <summary>
        /// Writes the style keyword first. Width, space and colour are written only when the
        /// style's underlying integer is positive. For style codes up to 25, the width is
        /// multiplied by 8 before truncation, so 0.75 gives 6; higher codes write the width
        /// truncated without scaling. Spacing is truncated to an integer.
        /// </summary>
        private static void WriteBorder(XElement a, XNamespace b, SingleBorder c)
        {
            SetAttr<BorderStyle?>(a, b, Strings.Get(946239387), c.Style);
            if ((int)c.Style > 0)
            {
                int width = (int)c.Style <= 25 ? (int)(c.Width * 8d) : (int)c.Width;
                SetAttr<int>(a, b, Strings.Get(946263622), width);
                SetAttr<int>(a, b, Strings.Get(945972473), (int)c.Spacing);
                SetAttr<Color?>(a, b, Strings.Get(946321224), c.Color);
            }
        }

        /// <summary>
        /// Alignment comes from the val attribute and the leader from its own attribute; either one
        /// missing or unrecognised ends as None. The position is read as integer twips, 0 when
        /// missing, and divided by 20 to give points, so 1440 gives 72.
        /// </summary>
        private static TabStop ReadTabStop(XElement a, XNamespace b)
        {
            TabStopAlignment alignment = GetValAttr<TabStopAlignment?>(a, b).GetValueOrDefault(TabStopAlignment.None);
            TabCharacterLeader leader = GetAttr<TabCharacterLeader?>(a, b, Strings.Get(945973661)).GetValueOrDefault(TabCharacterLeader.None);
            return new TabStop(GetAttr<int>(a, b, Strings.Get(946271074)) / 20d, alignment, leader);
        }

        /// <summary>
        /// Inverse of ReadTabStop. It writes all three attributes every time, converting the
        /// position back to twips and truncating it.
        /// </summary>
        private static void WriteTabStop(XElement a, XNamespace b, TabStop c)
        {
            SetAttr<TabStopAlignment?>(a, b, Strings.Get(946239387), c.Alignment);
            SetAttr<TabCharacterLeader?>(a, b, Strings.Get(945973661), c.Leader);
            SetAttr<int>(a, b, Strings.Get(946271074), (int)LengthUnitConverter.FromPoint(c.Position, LengthUnit.Twip));
        }

        /// <summary>
        /// A missing or unrecognised unit gives Auto with a value of 0. For points, the integer
        /// twips are divided by 20, so 2880 gives 144. For percentages, the raw text is read so
        /// that both stored forms can be handled.
        /// </summary>
        private static Tables.TableWidth ReadTableWidth(XElement a, XNamespace b)
        {
            Tables.TableWidthUnit unit = GetAttr<Tables.TableWidthUnit?>(a, b, Strings.Get(946319779)).GetValueOrDefault(Tables.TableWidthUnit.Auto);
            double value = 0d;
            if (unit == Tables.TableWidthUnit.Point)
            {
                value = GetAttr<int>(a, b, Strings.Get(946225602)) / 20d;
            }
            else if (unit == Tables.TableWidthUnit.Percentage)
            {
                string text = GetAttr<string>(a, b, Strings.Get(946225602));
                if (!string.IsNullOrEmpty(text))
                {
                    double divisor = 1d;
                    // When the text ends with the checked suffix, trailing '%' characters are
                    // removed and the number is used as a whole percentage. Otherwise the number
                    // is in fiftieths of a percent and is divided by 50, so "2500" gives 50.
                    // Unparseable text leaves the value at 0.
                    if (text.EndsWith(Strings.Get(946245645)))
                    {
                        text = text.TrimEnd('%');
                    }
                    else
                    {
                        divisor = 50d;
                    }
                    if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double number))
                    {
                        value = number / divisor;
                    }
                }
            }
            return new Tables.TableWidth(value, unit);
        }

        /// <summary>
        /// Writes the unit first, then the width attribute: points converted to twips, or
        /// percentages times 50 and truncated, so 33.3 gives 1665. Any other unit writes 0.
        /// Percentages are written without a suffix, so ReadTableWidth reads them back by dividing
        /// by 50.
        /// </summary>
        private static void WriteTableWidth(XElement a, XNamespace b, Tables.TableWidth c)
        {
            SetAttr<Tables.TableWidthUnit?>(a, b, Strings.Get(946319779), c.Unit);
            switch (c.Unit)
            {
                case Tables.TableWidthUnit.Point:
                    SetAttr<int>(a, b, Strings.Get(946225602), (int)LengthUnitConverter.FromPoint(c.Value, LengthUnit.Twip));
                    return;
                case Tables.TableWidthUnit.Percentage:
                    SetAttr<int?>(a, b, Strings.Get(946225602), (int)(c.Value * 50d));
                    return;
            }
            SetAttr<int>(a, b, Strings.Get(946225602), 0);
        }

        /// <summary>
        /// A missing or unrecognised rule becomes AtLeast. The height comes from the val attribute
        /// in twips, 0 when missing, divided by 20 to give points.
        /// </summary>
        private static Tables.TableRowHeight ReadRowHeight(XElement a, XNamespace b)
        {
            HeightRule rule = GetAttr<HeightRule?>(a, b, Strings.Get(945973672)).GetValueOrDefault(HeightRule.AtLeast);
            return new Tables.TableRowHeight(GetValAttr<int>(a, b) / 20d, rule);
        }

        /// <summary>
        /// The rule attribute is written every time. The height value is written only when the rule
        /// is not the enum's default value.
        /// </summary>
        private static void WriteRowHeight(XElement a, XNamespace b, Tables.TableRowHeight c)
        {
            SetAttr<HeightRule?>(a, b, Strings.Get(945973672), c.Rule);
            if (c.Rule != default(HeightRule))
            {
                SetValAttr<int>(a, b, (int)LengthUnitConverter.FromPoint(c.Value, LengthUnit.Twip));
            }
        }

        /// <summary>
        /// Reads from two sources. A hexadecimal val attribute takes precedence; if it is missing,
        /// blank or not valid hex, six boolean attributes are read instead. Each boolean that is
        /// missing or unrecognised reads as false.
        /// </summary>
        private static Tables.TableStyleOptions ReadStyleOptions(XElement a, XNamespace b)
        {
            Tables.TableStyleOptions options = Tables.TableStyleOptions.None;
            string hex = GetValAttr<string>(a, b);
            if (!string.IsNullOrWhiteSpace(hex) && int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int flags))
            {
                // Moves bits 5 to 12 down to bits 0 to 7. The low four bits are kept as they are,
                // bits 4 and 5 (16 and 32) are inverted, and higher bits are dropped. For example,
                // "04A0" is 1184; 1184 >> 5 is 37; 37 & 15 is 5; ~37 & 48 is 16; so the result is
                // 21.
                flags = flags >> 5 & 255;
                return (Tables.TableStyleOptions)(flags & 15 | ~flags & 48);
            }
            if (GetAttr<bool?>(a, b, Strings.Get(945973684)).GetValueOrDefault(false))
            {
                options |= Tables.TableStyleOptions.FirstColumn;
            }
            if (GetAttr<bool?>(a, b, Strings.Get(945972308)).GetValueOrDefault(false))
            {
                options |= Tables.TableStyleOptions.FirstRow;
            }
            if (GetAttr<bool?>(a, b, Strings.Get(945974858)).GetValueOrDefault(false))
            {
                options |= Tables.TableStyleOptions.LastColumn;
            }
            if (GetAttr<bool?>(a, b, Strings.Get(945972343)).GetValueOrDefault(false))
            {
                options |= Tables.TableStyleOptions.LastRow;
            }
            // The banding flags are added when their attributes are false or missing, because
            // these two attributes carry the opposite sense. WriteStyleOptions and the ~flags step
            // above apply the same inversion.
            if (!GetAttr<bool?>(a, b, Strings.Get(945974873)).GetValueOrDefault(false))
            {
                options |= Tables.TableStyleOptions.BandedRows;
            }
            if (!GetAttr<bool?>(a, b, Strings.Get(945974891)).GetValueOrDefault(false))
            {
                options |= Tables.TableStyleOptions.BandedColumns;
            }
            return options;
        }

        /// <summary>
        /// Writes all six boolean attributes and never the hexadecimal val form. The last two are
        /// inverted, so false in the XML means the banding flag is set, matching ReadStyleOptions.
        /// </summary>
        private static void WriteStyleOptions(XElement a, XNamespace b, Tables.TableStyleOptions c)
        {
            SetAttr<bool>(a, b, Strings.Get(945973684), (c & Tables.TableStyleOptions.FirstColumn) == Tables.TableStyleOptions.FirstColumn);
            SetAttr<bool>(a, b, Strings.Get(945972308), (c & Tables.TableStyleOptions.FirstRow) == Tables.TableStyleOptions.FirstRow);
            SetAttr<bool>(a, b, Strings.Get(945974858), (c & Tables.TableStyleOptions.LastColumn) == Tables.TableStyleOptions.LastColumn);
            SetAttr<bool>(a, b, Strings.Get(945972343), (c & Tables.TableStyleOptions.LastRow) == Tables.TableStyleOptions.LastRow);
            SetAttr<bool>(a, b, Strings.Get(945974873), (c & Tables.TableStyleOptions.BandedRows) != Tables.TableStyleOptions.BandedRows);
            SetAttr<bool>(a, b, Strings.Get(945974891), (c & Tables.TableStyleOptions.BandedColumns) != Tables.TableStyleOptions.BandedColumns);
        }

        /// <summary>
        /// Reads the width attribute from the xmlns.w namespace as integer twips and divides by 20
        /// to give points. A missing or unparseable width gives 0.
        /// </summary>
        private static Tables.TableColumn ReadTableColumn(XElement a, XNamespace b)
        {
            return new Tables.TableColumn(GetAttr<int?>(a, xmlns.w, Strings.Get(946225602)).GetValueOrDefault(0) / 20d);
        }

        /// <summary>
        /// Converts the preferred width from points to twips and truncates it.
        /// </summary>
        private static void WriteTableColumn(XElement a, XNamespace b, Tables.TableColumn c)
        {
            SetAttr<int?>(a, b, Strings.Get(946225602), (int)LengthUnitConverter.FromPoint(c.PreferredWidth, LengthUnit.Twip));
        }

        /// <summary>
        /// SingleBorder gets only a writer, so GetComplexProperty&lt;SingleBorder&gt; throws
        /// NotImplementedException.
        /// </summary>
        private static void RegisterComplexTypes()
        {
            RegisterComplex<SingleBorder>(null, WriteBorder);
            RegisterComplex<TabStop>(ReadTabStop, WriteTabStop);
            RegisterComplex<Tables.TableWidth>(ReadTableWidth, WriteTableWidth);
            RegisterComplex<Tables.TableRowHeight>(ReadRowHeight, WriteRowHeight);
            RegisterComplex<Tables.TableStyleOptions>(ReadStyleOptions, WriteStyleOptions);
            RegisterComplex<Tables.TableColumn>(ReadTableColumn, WriteTableColumn);
        }

        /// <summary>
        /// An unregistered T throws NotImplementedException. The 'as' cast cannot fail for a
        /// registered type, because Register&lt;T&gt; stored a ValueParser&lt;T&gt; under
        /// typeof(T).
        /// </summary>
        private static T Parse<T>(string value)
        {
            if (!parsers.TryGetValue(typeof(T), out Delegate parser))
            {
                throw new NotImplementedException();
            }
            return (parser as ValueParser<T>)(value);
        }

        /// <summary>
        /// Works like Parse&lt;T&gt; but with the formatter table, so ST_Theme? and ST_ThemeColor?
        /// throw here.
        /// </summary>
        private static string FormatValue<T>(T value)
        {
            if (!formatters.TryGetValue(typeof(T), out Delegate formatter))
            {
                throw new NotImplementedException();
            }
            return (formatter as ValueFormatter<T>)(value);
        }

        /// <summary>
        /// Public entry for parsing text that does not come from an attribute; it throws the same
        /// exception for unregistered types.
        /// </summary>
        public static T StringAsT<T>(string a)
        {
            return Parse<T>(a);
        }

        /// <summary>
        /// Public entry for formatting a value outside any element; it throws
        /// NotImplementedException for types with no formatter.
        /// </summary>
        public static string TAsString<T>(T a)
        {
            return FormatValue(a);
        }

        /// <summary>
        /// Looks for the namespaced attribute first. If that is missing, it takes the first
        /// attribute in document order whose local name matches, in any namespace, so prefixed and
        /// unprefixed forms are both read. A missing attribute returns default(T) without calling
        /// the parser, so fallbacks such as Left or Auto do not apply; enums read as their zero
        /// value and nullable types as null.
        /// </summary>
        public static T GetAttr<T>(XElement a, XNamespace b, string c)
        {
            XAttribute attribute = a.Attribute(XName.Get(c, b.NamespaceName));
            if (attribute == null)
            {
                attribute = a.Attributes().FirstOrDefault(x => x.Name.LocalName == c);
            }
            if (attribute == null)
            {
                return default(T);
            }
            return Parse<T>(attribute.Value);
        }

        /// <summary>
        /// Only an attribute with no namespace is matched; there is no local-name fallback.
        /// </summary>
        public static T GetAttr<T>(XElement a, string b)
        {
            XAttribute attribute = a.Attribute(XName.Get(b));
            if (attribute == null)
            {
                return default(T);
            }
            return Parse<T>(attribute.Value);
        }

        /// <summary>
        /// Same lookup order as the namespaced GetAttr, with the val attribute name fixed.
        /// </summary>
        public static T GetValAttr<T>(XElement a, XNamespace b)
        {
            XAttribute attribute = a.Attribute(XName.Get(Strings.Get(946239387), b.NamespaceName));
            if (attribute == null)
            {
                attribute = a.Attributes().FirstOrDefault(x => x.Name.LocalName == Strings.Get(946239387));
            }
            if (attribute == null)
            {
                return default(T);
            }
            return Parse<T>(attribute.Value);
        }

        /// <summary>
        /// Looks only for a val attribute with no namespace.
        /// </summary>
        public static T GetValAttr<T>(XElement a)
        {
            XAttribute attribute = a.Attribute(XName.Get(Strings.Get(946239387)));
            if (attribute == null)
            {
                return default(T);
            }
            return Parse<T>(attribute.Value);
        }

        /// <summary>
        /// Applies the registered reader to the element itself. An unregistered type throws
        /// whatever the element contains.
        /// </summary>
        public static T GetComplexProperty<T>(XElement a, XNamespace b)
        {
            if (!complexReaders.TryGetValue(typeof(T), out Delegate reader))
            {
                throw new NotImplementedException();
            }
            return (reader as ComplexReader<T>)(a, b);
        }

        /// <summary>
        /// Takes the first child element named b in namespace c. The attribute must be in the same
        /// namespace; there is no local-name fallback. A missing child or attribute returns
        /// default(T).
        /// </summary>
        public static T GetAttr<T>(XElement a, string b, XNamespace c, string g)
        {
            XElement element = a.Element(XName.Get(b, c.NamespaceName));
            if (element == null)
            {
                return default(T);
            }
            XAttribute attribute = element.Attribute(XName.Get(g, c.NamespaceName));
            if (attribute == null)
            {
                return default(T);
            }
            return Parse<T>(attribute.Value);
        }

        /// <summary>
        /// Looks up both the child element and its attribute with no namespace.
        /// </summary>
        public static T GetAttr<T>(XElement a, string b, string c)
        {
            XElement element = a.Element(XName.Get(b));
            if (element == null)
            {
                return default(T);
            }
            XAttribute attribute = element.Attribute(XName.Get(c));
            if (attribute == null)
            {
                return default(T);
            }
            return Parse<T>(attribute.Value);
        }

        /// <summary>
        /// The child element and its val attribute are both looked up in namespace c.
        /// </summary>
        public static T GetValAttr<T>(XElement a, string b, XNamespace c)
        {
            XElement element = a.Element(XName.Get(b, c.NamespaceName));
            if (element == null)
            {
                return default(T);
            }
            XAttribute attribute = element.Attribute(XName.Get(Strings.Get(946239387), c.NamespaceName));
            if (attribute == null)
            {
                return default(T);
            }
            return Parse<T>(attribute.Value);
        }

        /// <summary>
        /// The child element is in namespace c but its val attribute is in namespace g, so the two
        /// can differ.
        /// </summary>
        public static T GetValAttr<T>(XElement a, string b, XNamespace c, XNamespace g)
        {
            XElement element = a.Element(XName.Get(b, c.NamespaceName));
            if (element == null)
            {
                return default(T);
            }
            XAttribute attribute = element.Attribute(XName.Get(Strings.Get(946239387), g.NamespaceName));
            if (attribute == null)
            {
                return default(T);
            }
            return Parse<T>(attribute.Value);
        }

        /// <summary>
        /// Looks up both the child element and its val attribute with no namespace.
        /// </summary>
        public static T GetValAttr<T>(XElement a, string b)
        {
            XElement element = a.Element(XName.Get(b));
            if (element == null)
            {
                return default(T);
            }
            XAttribute attribute = element.Attribute(XName.Get(Strings.Get(946239387)));
            if (attribute == null)
            {
                return default(T);
            }
            return Parse<T>(attribute.Value);
        }

        /// <summary>
        /// A missing child returns default(T) before the registry is consulted. An unregistered
        /// type therefore throws only when the child exists. The reader receives the child together
        /// with namespace c.
        /// </summary>
        public static T GetComplexProperty<T>(XElement a, string b, XNamespace c)
        {
            XElement element = a.Element(XName.Get(b, c.NamespaceName));
            if (element == null)
            {
                return default(T);
            }
            if (!complexReaders.TryGetValue(typeof(T), out Delegate reader))
            {
                throw new NotImplementedException();
            }
            return (reader as ComplexReader<T>)(element, c);
        }

        /// <summary>
        /// Formats the value before touching the element, so an unregistered type throws and leaves
        /// the element unchanged. SetAttributeValue replaces any existing attribute of the same
        /// name, and a null from a formatter would remove it.
        /// </summary>
        public static void SetAttr<T>(XElement a, XNamespace b, string c, T g)
        {
            string text = FormatValue(g);
            a.SetAttributeValue(XName.Get(c, b.NamespaceName), text);
        }

        /// <summary>
        /// Same as the namespaced SetAttr, but the attribute name has no namespace.
        /// </summary>
        public static void SetAttr<T>(XElement a, string b, T c)
        {
            string text = FormatValue(c);
            a.SetAttributeValue(XName.Get(b), text);
        }

        /// <summary>
        /// The val attribute is placed in the same namespace b that is passed in.
        /// </summary>
        public static void SetValAttr<T>(XElement a, XNamespace b, T c)
        {
            SetAttr<T>(a, b, Strings.Get(946239387), c);
        }

        /// <summary>
        /// Writes a val attribute with no namespace.
        /// </summary>
        public static void SetValAttr<T>(XElement a, T b)
        {
            SetAttr<T>(a, Strings.Get(946239387), b);
        }

        /// <summary>
        /// The writer fills the element passed in. An unregistered type throws before any attribute
        /// is written.
        /// </summary>
        public static void SetComplexAttr<T>(XElement a, XNamespace b, T c)
        {
            if (!complexWriters.TryGetValue(typeof(T), out Delegate writer))
            {
                throw new NotImplementedException();
            }
            (writer as ComplexWriter<T>)(a, b, c);
        }

        /// <summary>
        /// The attribute is set before the new element is appended, so if formatting throws, a is
        /// left unchanged. The element becomes the last child of a, and it is returned so callers
        /// can add more attributes. The element and its attribute share namespace b.
        /// </summary>
        public static XElement AddProperty<T>(XElement a, XNamespace b, string c, string g, T h)
        {
            XElement element = new XElement(XName.Get(c, b.NamespaceName));
            SetAttr<T>(element, b, g, h);
            a.Add(element);
            return element;
        }

        /// <summary>
        /// Same as the namespaced AddProperty, but neither the element nor the attribute has a
        /// namespace.
        /// </summary>
        public static XElement AddProperty<T>(XElement a, string b, string c, T g)
        {
            XElement element = new XElement(XName.Get(b));
            SetAttr<T>(element, c, g);
            a.Add(element);
            return element;
        }

        /// <summary>
        /// The element is in namespace b and its val attribute in namespace g, for properties whose
        /// attribute namespace differs from the element's.
        /// </summary>
        public static XElement AddValProperty<T>(XElement a, XNamespace b, string c, XNamespace g, T h)
        {
            XElement element = new XElement(XName.Get(c, b.NamespaceName));
            SetAttr<T>(element, g, Strings.Get(946239387), h);
            a.Add(element);
            return element;
        }

        /// <summary>
        /// The element and its val attribute share namespace b.
        /// </summary>
        public static XElement AddValProperty<T>(XElement a, XNamespace b, string c, T g)
        {
            XElement element = new XElement(XName.Get(c, b.NamespaceName));
            SetAttr<T>(element, b, Strings.Get(946239387), g);
            a.Add(element);
            return element;
        }

        /// <summary>
        /// Neither the element nor its val attribute has a namespace.
        /// </summary>
        public static XElement AddValProperty<T>(XElement a, string b, T c)
        {
            XElement element = new XElement(XName.Get(b));
            SetAttr<T>(element, Strings.Get(946239387), c);
            a.Add(element);
            return element;
        }

        /// <summary>
        /// The complex writer fills the new element before it is appended. If T has no writer, the
        /// exception leaves a unchanged.
        /// </summary>
        public static XElement AddComplexProperty<T>(XElement a, XNamespace b, string c, T g)
        {
            XElement element = new XElement(XName.Get(c, b.NamespaceName));
            SetComplexAttr<T>(element, b, g);
            a.Add(element);
            return element;
        }

        /// <summary>
        /// Register relies on converting Format and Parse method groups to these delegate types, so
        /// their signatures decide which overload each registration binds to.
        /// </summary>
        private delegate string ValueFormatter<T>(T value);

        /// <summary>
        /// The namespace is passed on so that readers build attribute names in the same namespace
        /// as the element they read.
        /// </summary>
        private delegate T ComplexReader<T>(XElement element, XNamespace ns);

        private delegate T ValueParser<T>(string value);

        /// <summary>
        /// Writers receive the element's namespace so they can name their attributes to match it.
        /// </summary>
        private delegate void ComplexWriter<T>(XElement element, XNamespace ns, T value);
    }
}
