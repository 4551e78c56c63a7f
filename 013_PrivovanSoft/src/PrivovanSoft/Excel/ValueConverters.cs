/*
 * Converts attribute text from drawing XML into typed values and back, using two static
 * dictionaries keyed by target type: one holds parse delegates and one holds format delegates, and
 * the static constructor fills both once. The public getters find an attribute on an XElement,
 * pick the parser registered for exactly T, and run it on the attribute's text. When the attribute
 * is absent they return default(T) and call no parser. Most parsers fall back to a fixed value on
 * unknown text and a few return null. ParseLength turns unit-suffixed text into points, which the
 * integer parsers then convert to twips.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using PrivovanSoft.Excel.Drawing;

using SkiaSharp;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Converts XML attribute values to typed values and back.
    /// </summary>
    internal sealed class ValueConverters
    {
        /// <summary>
        /// Maps typeof(T) to a ParseFunc&lt;T&gt;, stored as Delegate; the getters cast the entry
        /// back to ParseFunc&lt;T&gt;, which works because Register&lt;T&gt; stored it under that
        /// same type.
        /// </summary>
        private static Dictionary<Type, Delegate> parsers;
        /// <summary>
        /// Maps typeof(T) to a FormatFunc&lt;T&gt;; SchemeColorName? has no entry here because its
        /// formatter is registered as null.
        /// </summary>
        private static Dictionary<Type, Delegate> formatters;
        /// <summary>
        /// The dictionaries must be created before RegisterAll runs, since Register adds straight
        /// into them.
        /// </summary>
        static ValueConverters()
        {
            formatters = new Dictionary<Type, Delegate>();
            parsers = new Dictionary<Type, Delegate>();

            RegisterAll();
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each type may be registered only once; a
        /// null delegate leaves that direction out of its dictionary.
        /// </summary>
        private static void Register<T>(ParseFunc<T> parse, FormatFunc<T> format)
        {
            if (parse != null)
            {
                parsers.Add(typeof(T), parse);
            }
            if (format != null)
            {
                formatters.Add(typeof(T), format);
            }
        }

        /// <summary>
        /// Overload resolution picks the Format overload whose parameter matches T, so bool and
        /// int? get different formatters even though each call passes the bare name Format.
        /// </summary>
        private static void RegisterAll()
        {
            Register<bool>(ParseBool, Format);
            Register<int>(ParseInt, Format);
            Register<int?>(ParseNullableInt, Format);
            Register<Measure?>(ParseMeasure, Format);
            Register<string>(ParseString, FormatString);
            Register<Figure?>(ParseFigure, Format);
            Register<SKColor?>(ParseColor, Format);
            // Passing null here registers a parser with no matching formatter.
            Register<SchemeColorName?>(ParseSchemeColor, null);
            Register<LineDashStyle?>(ParseDashStyle, Format);
            Register<LineCapStyle?>(ParseCapStyle, Format);
            Register<TextAnchoringType?>(ParseAnchoring, Format);
            Register<TextHorizontalOverflowType?>(ParseHorizontalOverflow, Format);
            Register<TextVerticalOverflowType?>(ParseVerticalOverflow, Format);
            Register<LineEndType?>(ParseLineEndType, Format);
            Register<LineEndLength?>(ParseLineEndLength, Format);
        }

        /// <summary>
        /// Only two table strings are recognised; any other text, including null, gives Overflow
        /// rather than null.
        /// </summary>
        private static TextVerticalOverflowType? ParseVerticalOverflow(string value)
        {
            if (value == StringTable.Z(401674926))
            {
                return TextVerticalOverflowType.Clip;
            }
            if (value == StringTable.Z(401837090))
            {
                return TextVerticalOverflowType.Ellipsis;
            }
            return TextVerticalOverflowType.Overflow;
        }

        /// <summary>
        /// Null formats as Overflow, whose string is not tested by the parser; it still parses back
        /// to Overflow through the parser's fallback.
        /// </summary>
        private static string Format(TextVerticalOverflowType? value)
        {
            switch (value.GetValueOrDefault(TextVerticalOverflowType.Overflow))
            {
                case TextVerticalOverflowType.Clip:
                    return StringTable.Z(401674926);
                case TextVerticalOverflowType.Ellipsis:
                    return StringTable.Z(401837090);
                default:
                    return StringTable.Z(401681632);
            }
        }

        /// <summary>
        /// Only Clip is recognised; every other value, null included, gives Overflow.
        /// </summary>
        private static TextHorizontalOverflowType? ParseHorizontalOverflow(string value)
        {
            if (value == StringTable.Z(401674926))
            {
                return TextHorizontalOverflowType.Clip;
            }
            return TextHorizontalOverflowType.Overflow;
        }

        private static string Format(TextHorizontalOverflowType? value)
        {
            if (value.GetValueOrDefault(TextHorizontalOverflowType.Overflow) == TextHorizontalOverflowType.Clip)
            {
                return StringTable.Z(401674926);
            }
            return StringTable.Z(401681632);
        }

        /// <summary>
        /// Four table strings select Bottom, Center, Distributed or Justified; anything else, null
        /// included, yields Top.
        /// </summary>
        private static TextAnchoringType? ParseAnchoring(string value)
        {
            if (value == StringTable.Z(401701602))
            {
                return TextAnchoringType.Bottom;
            }
            if (value == StringTable.Z(401837058))
            {
                return TextAnchoringType.Center;
            }
            if (value == StringTable.Z(401837064))
            {
                return TextAnchoringType.Distributed;
            }
            if (value == StringTable.Z(401837079))
            {
                return TextAnchoringType.Justified;
            }
            return TextAnchoringType.Top;
        }

        /// <summary>
        /// Null and Top both write the default string, which the parser does not test but maps back
        /// to Top through its fallback.
        /// </summary>
        private static string Format(TextAnchoringType? value)
        {
            switch (value.GetValueOrDefault(TextAnchoringType.Top))
            {
                case TextAnchoringType.Bottom:
                    return StringTable.Z(401701602);
                case TextAnchoringType.Center:
                    return StringTable.Z(401837058);
                case TextAnchoringType.Distributed:
                    return StringTable.Z(401837064);
                case TextAnchoringType.Justified:
                    return StringTable.Z(401837079);
                default:
                    return StringTable.Z(401669814);
            }
        }

        /// <summary>
        /// Three different table strings count as true; any other text, including null, is false.
        /// </summary>
        private static bool ParseBool(string value)
        {
            if (!(value == StringTable.Z(401841589)) && !(value == StringTable.Z(401702730)))
            {
                return value == StringTable.Z(401676996);
            }
            return true;
        }

        /// <summary>
        /// True writes the first string the parser accepts, so the value round-trips; false writes
        /// the same string Format(int?) uses for null.
        /// </summary>
        private static string Format(bool value)
        {
            if (!value)
            {
                return StringTable.Z(401683257);
            }
            return StringTable.Z(401841589);
        }

        private static string ParseString(string value)
        {
            return value;
        }

        /// <summary>
        /// Null becomes an empty string, so a missing string never formats as null.
        /// </summary>
        private static string FormatString(string value)
        {
            if (value != null)
            {
                return value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Works like ParseInt, except that a zero coming out of the length fallback becomes null.
        /// A plain "0" passes the first int.TryParse and still returns 0.
        /// </summary>
        private static int? ParseNullableInt(string value)
        {
            int result;
            // int.TryParse without a provider uses the current culture.
            if (!int.TryParse(value, out result))
            {
                // The double parse uses the culture named by a table string and truncates toward
                // zero, so 2.7 becomes 2 and -2.7 becomes -2.
                if (!double.TryParse(value, NumberStyles.Any, CultureInfo.GetCultureInfo(StringTable.Z(401839748)), out var number))
                {
                    // Last resort: ParseLength gives points (0 for unreadable text), and Convert
                    // turns them into twips before truncation.
                    result = (int)LengthConverter.Convert(ParseLength(value), LengthUnit.Point, LengthUnit.Twip);
                    if (result == 0)
                    {
                        return null;
                    }
                    return result;
                }
                return (int)number;
            }
            return result;
        }

        /// <summary>
        /// Null writes the same table string Format(bool) writes for false.
        /// </summary>
        private static string Format(int? value)
        {
            if (value.HasValue)
            {
                return value.ToString();
            }
            return StringTable.Z(401683257);
        }

        /// <summary>
        /// Unlike most parsers here, unknown text gives null instead of a default member.
        /// </summary>
        private static LineEndType? ParseLineEndType(string value)
        {
            if (value == StringTable.Z(401675493))
            {
                return LineEndType.None;
            }
            if (value == StringTable.Z(401834244))
            {
                return LineEndType.Arrow;
            }
            if (value == StringTable.Z(401834256))
            {
                return LineEndType.Diamond;
            }
            if (value == StringTable.Z(401834274))
            {
                return LineEndType.Oval;
            }
            if (value == StringTable.Z(401834281))
            {
                return LineEndType.StealthArrow;
            }
            if (value == StringTable.Z(401834299))
            {
                return LineEndType.TriangleArrow;
            }
            return null;
        }

        /// <summary>
        /// Null and None both write the None string, which the parser maps back to None.
        /// </summary>
        private static string Format(LineEndType? value)
        {
            switch (value.GetValueOrDefault(LineEndType.None))
            {
                case LineEndType.Arrow:
                    return StringTable.Z(401834244);
                case LineEndType.Diamond:
                    return StringTable.Z(401834256);
                case LineEndType.Oval:
                    return StringTable.Z(401834274);
                case LineEndType.StealthArrow:
                    return StringTable.Z(401834281);
                case LineEndType.TriangleArrow:
                    return StringTable.Z(401834299);
                default:
                    return StringTable.Z(401675493);
            }
        }

        /// <summary>
        /// Only three strings are recognised; anything else gives null.
        /// </summary>
        private static LineEndLength? ParseLineEndLength(string value)
        {
            if (value == StringTable.Z(401834442))
            {
                return LineEndLength.Large;
            }
            if (value == StringTable.Z(401834451))
            {
                return LineEndLength.Medium;
            }
            if (value == StringTable.Z(401834457))
            {
                return LineEndLength.Small;
            }
            return null;
        }

        /// <summary>
        /// Null counts as Medium, so only Small and Large get their own strings and every other
        /// value falls through to the Medium string.
        /// </summary>
        private static string Format(LineEndLength? value)
        {
            LineEndLength length = value.GetValueOrDefault(LineEndLength.Medium);
            if (length != LineEndLength.Small)
            {
                if (length == LineEndLength.Large)
                {
                    return StringTable.Z(401834442);
                }
            }
            else
            {
                return StringTable.Z(401834457);
            }
            return StringTable.Z(401834451);
        }

        /// <summary>
        /// Round and Square have their own strings; anything else, null included, is Flat.
        /// </summary>
        private static LineCapStyle? ParseCapStyle(string value)
        {
            if (value == StringTable.Z(401837167))
            {
                return LineCapStyle.Round;
            }
            if (value == StringTable.Z(401837173))
            {
                return LineCapStyle.Square;
            }
            return LineCapStyle.Flat;
        }

        private static string Format(LineCapStyle? value)
        {
            switch (value.GetValueOrDefault(LineCapStyle.Flat))
            {
                case LineCapStyle.Round:
                    return StringTable.Z(401837167);
                case LineCapStyle.Square:
                    return StringTable.Z(401837173);
                default:
                    return StringTable.Z(401670326);
            }
        }

        /// <summary>
        /// Several table strings can map to one style; anything unrecognised, null included, is
        /// Solid.
        /// </summary>
        private static LineDashStyle? ParseDashStyle(string value)
        {
            if (value == StringTable.Z(401672861))
            {
                return LineDashStyle.Solid;
            }
            // Either of two strings gives Dot; the Dash, DashDot and DashDotDot groups below work
            // the same way.
            if (value == StringTable.Z(401836207) || value == StringTable.Z(401837009))
            {
                return LineDashStyle.Dot;
            }
            if (value == StringTable.Z(401837039) || value == StringTable.Z(401837026) || value == StringTable.Z(401837050))
            {
                return LineDashStyle.Dash;
            }
            if (value == StringTable.Z(401836950) || value == StringTable.Z(401836966) || value == StringTable.Z(401836932))
            {
                return LineDashStyle.DashDot;
            }
            if (value == StringTable.Z(401836983) || value == StringTable.Z(401837130))
            {
                return LineDashStyle.DashDotDot;
            }
            return LineDashStyle.Solid;
        }

        /// <summary>
        /// Each style writes one of the strings its parser group accepts (for DashDot the third
        /// one), so formatted output parses back to the same style.
        /// </summary>
        private static string Format(LineDashStyle? value)
        {
            switch (value.GetValueOrDefault(LineDashStyle.Solid))
            {
                case LineDashStyle.Dot:
                    return StringTable.Z(401836207);
                case LineDashStyle.Dash:
                    return StringTable.Z(401837039);
                case LineDashStyle.DashDot:
                    return StringTable.Z(401836932);
                case LineDashStyle.DashDotDot:
                    return StringTable.Z(401836983);
                default:
                    return StringTable.Z(401672861);
            }
        }

        /// <summary>
        /// Accent1 to Accent6 each match a single string. Dark1, Dark2, Light1 and Light2 each
        /// accept four strings, the hyperlink names two each, and Placeholder one. Unknown text
        /// gives None rather than null.
        /// </summary>
        private static SchemeColorName? ParseSchemeColor(string value)
        {
            if (value == StringTable.Z(401837677))
            {
                return SchemeColorName.Accent1;
            }
            if (value == StringTable.Z(401837695))
            {
                return SchemeColorName.Accent2;
            }
            if (value == StringTable.Z(401837577))
            {
                return SchemeColorName.Accent3;
            }
            if (value == StringTable.Z(401837595))
            {
                return SchemeColorName.Accent4;
            }
            if (value == StringTable.Z(401837605))
            {
                return SchemeColorName.Accent5;
            }
            if (value == StringTable.Z(401837623))
            {
                return SchemeColorName.Accent6;
            }
            if (value == StringTable.Z(401837761) || value == StringTable.Z(401837785) || value == StringTable.Z(401837821) || value == StringTable.Z(401837713))
            {
                return SchemeColorName.Dark1;
            }
            if (value == StringTable.Z(401837773) || value == StringTable.Z(401837797) || value == StringTable.Z(401837707) || value == StringTable.Z(401837727))
            {
                return SchemeColorName.Dark2;
            }
            if (value == StringTable.Z(401837733) || value == StringTable.Z(401837753) || value == StringTable.Z(401837901) || value == StringTable.Z(401837931))
            {
                return SchemeColorName.Light1;
            }
            if (value == StringTable.Z(401837747) || value == StringTable.Z(401837895) || value == StringTable.Z(401837918) || value == StringTable.Z(401837945))
            {
                return SchemeColorName.Light2;
            }
            if (value == StringTable.Z(401837839) || value == StringTable.Z(401837863))
            {
                return SchemeColorName.FollowedHyperlink;
            }
            if (value == StringTable.Z(401837878) || value == StringTable.Z(401837809))
            {
                return SchemeColorName.Hyperlink;
            }
            if (value == StringTable.Z(401774384))
            {
                return SchemeColorName.Placeholder;
            }
            return SchemeColorName.None;
        }

        /// <summary>
        /// The table string tested first maps to SKColor.Empty, and Format writes that same string
        /// for Empty, so the pair round-trips.
        /// </summary>
        private static SKColor? ParseColor(string value)
        {
            if (value == StringTable.Z(401675504))
            {
                return SKColor.Empty;
            }
            // Hex text is parsed with the invariant culture before the named-colour check, so any
            // text that reads as hex never reaches ColorParser.
            if (int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var rgb))
            {
                // Adding -16777216 (0xFF000000) puts full alpha above the parsed RGB bits, so
                // "FF0000" (16711680) becomes 0xFFFF0000, the uint ARGB form SKColor takes.
                return new SKColor((uint)(-16777216 + rgb));
            }
            // ColorParser.kya must accept the text before ColorParser.Z is called; if it does not,
            // the result is null.
            if (ColorParser.kya(value))
            {
                return ColorParser.Z(value);
            }
            return null;
        }

        /// <summary>
        /// Null counts as Empty. Any other colour writes only its red, green and blue bytes as one
        /// packed number, so alpha is not written.
        /// </summary>
        private static string Format(SKColor? value)
        {
            SKColor color = value.GetValueOrDefault(SKColor.Empty);
            if (!color.Equals(SKColor.Empty))
            {
                // Red is shifted into bits 16–23 and green into bits 8–15, which is the inverse of
                // the packing the hex branch of ParseColor reads.
                return ((color.Red << 16) + (color.Green << 8) + color.Blue).ToString(StringTable.Z(401836375));
            }
            return StringTable.Z(401675504);
        }

        /// <summary>
        /// Relies on Measure's explicit conversion from string; the result is never null, even for
        /// null input.
        /// </summary>
        private static Measure? ParseMeasure(string value)
        {
            return (Measure)value;
        }

        /// <summary>
        /// Null formats as a Measure of 0.0 through Measure's explicit conversion to string.
        /// </summary>
        private static string Format(Measure? value)
        {
            return (string)value.GetValueOrDefault(new Measure(0.0));
        }

        /// <summary>
        /// Returns a length in points. Blank or null text gives 0, text of more than two characters
        /// is tested for each unit suffix in turn, and anything else is parsed as a bare number.
        /// </summary>
        public static double ParseLength(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return 0.0;
            }
            double number = 0.0;
            // Every suffix branch drops the last two characters and parses the rest with the
            // invariant culture; if that parse fails the number stays 0, so the result is 0 (or 0
            // converted).
            if (value.Length > 2)
            {
                if (value.EndsWith(StringTable.Z(401680034)))
                {
                    // This suffix returns the number unchanged, as a length already in points.
                    double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out number);
                    return number;
                }
                if (value.EndsWith(StringTable.Z(401679913)))
                {
                    double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out number);
                    return LengthConverter.ToPoints(number, LengthUnit.Centimeter);
                }
                if (value.EndsWith(StringTable.Z(401679926)))
                {
                    double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out number);
                    return LengthConverter.ToPoints(number, LengthUnit.Millimeter);
                }
                if (value.EndsWith(StringTable.Z(401679935)))
                {
                    double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out number);
                    return LengthConverter.ToPoints(number, LengthUnit.Inch);
                }
                if (value.EndsWith(StringTable.Z(401680049)))
                {
                    double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out number);
                    return LengthConverter.ToPoints(number, LengthUnit.Pica);
                }
                // A second suffix is also read as picas, so two spellings give the same result.
                if (value.EndsWith(StringTable.Z(401839849)))
                {
                    double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out number);
                    return LengthConverter.ToPoints(number, LengthUnit.Pica);
                }
                if (value.EndsWith(StringTable.Z(401680068)))
                {
                    double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out number);
                    return LengthConverter.ToPoints(number, LengthUnit.Pixel);
                }
                if (value.EndsWith(StringTable.Z(401839862)))
                {
                    double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out number);
                    return LengthConverter.ToPoints(number, LengthUnit.Twip);
                }
                // This suffix divides the number by 65536: text with 131072 before the suffix
                // yields 2.0.
                if (value.EndsWith(StringTable.Z(401839871)))
                {
                    double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out number);
                    return number / 65536.0;
                }
            }
            // Reached for text of two characters or less, such as "12", and for longer text with
            // no known suffix; unreadable text gives 0.
            if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            return 0.0;
        }

        /// <summary>
        /// Tries three readings in order: a current-culture integer, a double in the table-named
        /// culture truncated toward zero, and finally a length converted from points to twips.
        /// </summary>
        private static int ParseInt(string value)
        {
            int result;
            if (!int.TryParse(value, out result))
            {
                double number;
                if (!double.TryParse(value, NumberStyles.Any, CultureInfo.GetCultureInfo(StringTable.Z(401839748)), out number))
                {
                    // Text that none of the readings understands ends up as 0 here, because
                    // ParseLength returns 0 for it.
                    return (int)LengthConverter.Convert(ParseLength(value), LengthUnit.Point, LengthUnit.Twip);
                }
                return (int)number;
            }
            return result;
        }

        private static string Format(int value)
        {
            return value.ToString();
        }

        /// <summary>
        /// FigureNameMap decides the result for unknown names; this method adds no fallback of its
        /// own.
        /// </summary>
        private static Figure? ParseFigure(string value)
        {
            return FigureNameMap.FindFigure(value);
        }

        /// <summary>
        /// Null counts as Rectangle, and if the map has no name for a figure the Rectangle name is
        /// written instead, so the output is never taken from an empty name.
        /// </summary>
        private static string Format(Figure? value)
        {
            string text = FigureNameMap.GetFigureName(value.GetValueOrDefault(Figure.Rectangle));
            if (string.IsNullOrEmpty(text))
            {
                text = FigureNameMap.GetFigureName(Figure.Rectangle);
            }
            return text;
        }

        /// <summary>
        /// Looks for the attribute with a fixed local name inside the given namespace first, then
        /// in any namespace.
        /// </summary>
        public static T GetQualifiedAttribute<T>(XElement element, XNamespace ns)
        {
            XAttribute xAttribute = element.Attribute(XName.Get(StringTable.Z(401839307), ns.NamespaceName));
            if (xAttribute == null)
            {
                // The fallback takes the first attribute in document order whose local name
                // matches, whatever its namespace.
                xAttribute = element.Attributes().FirstOrDefault((XAttribute attribute) => attribute.Name.LocalName == StringTable.Z(401839307));
            }
            if (xAttribute == null)
            {
                // An absent attribute returns default(T) without any parser: null for nullable
                // types, false for bool and 0 for int.
                return default(T);
            }
            // The lookup uses exactly typeof(T), so int and int? reach different parsers, and a
            // type RegisterAll never registered throws NotImplementedException.
            if (!parsers.TryGetValue(typeof(T), out var parser))
            {
                throw new NotImplementedException();
            }
            // The parser receives the raw attribute text; any trimming or fallback is left to the
            // parser itself.
            return (parser as ParseFunc<T>)(xAttribute.Value);
        }

        /// <summary>
        /// Same fixed local name as GetQualifiedAttribute, but only in no namespace, with no
        /// fallback to other namespaces.
        /// </summary>
        public static T GetAttribute<T>(XElement element)
        {
            XAttribute xAttribute = element.Attribute(XName.Get(StringTable.Z(401839307)));
            if (xAttribute == null)
            {
                return default(T);
            }
            if (!parsers.TryGetValue(typeof(T), out var parser))
            {
                throw new NotImplementedException();
            }
            return (parser as ParseFunc<T>)(xAttribute.Value);
        }

        /// <summary>
        /// Like GetQualifiedAttribute, but with a caller-supplied local name: namespace match
        /// first, then the first attribute in any namespace with that local name.
        /// </summary>
        public static T GetNamedAttribute<T>(XElement element, XNamespace ns, string name)
        {
            XAttribute xAttribute = element.Attribute(XName.Get(name, ns.NamespaceName));
            if (xAttribute == null)
            {
                xAttribute = element.Attributes().FirstOrDefault((XAttribute attribute) => attribute.Name.LocalName == name);
            }
            if (xAttribute == null)
            {
                return default(T);
            }
            if (!parsers.TryGetValue(typeof(T), out var parser))
            {
                throw new NotImplementedException();
            }
            return (parser as ParseFunc<T>)(xAttribute.Value);
        }

        /// <summary>
        /// Matches the caller's name in no namespace only, so a namespaced attribute with the same
        /// local name is not found.
        /// </summary>
        public static T GetAttributeByName<T>(XElement element, string name)
        {
            XAttribute xAttribute = element.Attribute(XName.Get(name));
            if (xAttribute == null)
            {
                return default(T);
            }
            if (!parsers.TryGetValue(typeof(T), out var parser))
            {
                throw new NotImplementedException();
            }
            return (parser as ParseFunc<T>)(xAttribute.Value);
        }

        /// <summary>
        /// The getters cast entries of the parsers dictionary to this delegate type, so every
        /// registered parser must be stored as exactly this type for T.
        /// </summary>
        private delegate T ParseFunc<T>(string value);

        private delegate string FormatFunc<T>(T value);
    }
}
