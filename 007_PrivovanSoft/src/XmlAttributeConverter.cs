/*
 * Turns typed formatting values into XML attribute text and back, and reads or writes a few
 * compound values as whole XElement contents. A static constructor fills four dictionaries keyed
 * by exact System.Type: parsers, formatters, element readers and element writers. Each public
 * generic entry point looks up its delegate by typeof(T) and throws NotSupportedException when
 * none is registered. Most value pairs map fixed EmbeddedStrings texts to enum members, fall back
 * to a default member or null on unknown text, and write one chosen text per member. Read helpers
 * locate an attribute, directly or on a child, and hand its text to ParseValue; write helpers
 * format through FormatValue and set the attribute, optionally on a newly appended child.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// Converts formatting values to and from XML attributes and elements.
/// </summary>
internal static class XmlAttributeConverter
{
    /// <summary>
    /// Maps a target type to its ValueParser&lt;T&gt;. ParseValue casts the stored delegate back
    /// using the same T, and RegisterValue&lt;T&gt; adds under typeof(T), so a key and its delegate
    /// type always agree.
    /// </summary>
    private static Dictionary<Type, Delegate> parsers;
    /// <summary>
    /// Maps a target type to its ValueFormatter&lt;T&gt;. CalendarMonth? and FyTag? have no entry
    /// because they are registered with a null formatter.
    /// </summary>
    private static Dictionary<Type, Delegate> formatters;
    /// <summary>
    /// Element readers keyed by type. Border2 has no entry, so ReadElement&lt;Border2&gt; and
    /// ReadChildElement&lt;Border2&gt; throw NotSupportedException.
    /// </summary>
    private static Dictionary<Type, Delegate> elementReaders;
    /// <summary>
    /// Element writers keyed by type. Every one of the six registered element types has an entry
    /// here.
    /// </summary>
    private static Dictionary<Type, Delegate> elementWriters;

    /// <summary>
    /// Runs once, before any static member is used. If a registration throws, for example on a
    /// duplicate type key, the type fails to initialize, and every later call into the class throws
    /// TypeInitializationException.
    /// </summary>
    static XmlAttributeConverter()
    {
        // The dictionaries are created before the two Register calls because RegisterValue and
        // RegisterElement add to them directly. Calling registration first would throw
        // NullReferenceException.
        formatters = new Dictionary<Type, Delegate>();
        parsers = new Dictionary<Type, Delegate>();
        elementWriters = new Dictionary<Type, Delegate>();
        elementReaders = new Dictionary<Type, Delegate>();
        RegisterValueConverters();
        RegisterElementConverters();
    }

    #region Delegate

    /// <summary>
    /// Represents a method that writes a value into an element.
    /// </summary>
    private delegate void ElementWriter<T>(XElement element, XNamespace ns, T value);

    /// <summary>
    /// Represents a method that reads a value from an element.
    /// </summary>
    private delegate T ElementReader<T>(XElement element, XNamespace ns);

    /// <summary>
    /// Represents a method that converts a value to a string value.
    /// </summary>
    private delegate string ValueFormatter<T>(T value);

    /// <summary>
    /// Represents a method that parses a string.
    /// </summary>
    private delegate T ValueParser<T>(string value);

    #endregion

    #region Inits

    /// <summary>
    /// Adds a parser and a formatter under typeof(T). A null delegate is skipped, which leaves that
    /// direction unsupported. Dictionary.Add throws ArgumentException when the type is already
    /// present, so each type can be registered only once. T and T? are different keys, which is why
    /// int and int?, or ByToggle and ByToggle?, each have their own pair.
    /// </summary>
    private static void RegisterValue<T>(ValueParser<T> parser, ValueFormatter<T> formatter)
    {
        if (parser != null)
            parsers.Add(typeof(T), parser);
        if (formatter != null)
            formatters.Add(typeof(T), formatter);
    }

    /// <summary>
    /// Uses the same scheme for element converters. A null reader or writer leaves that direction
    /// unregistered instead of storing null, so lookups fail with NotSupportedException rather than
    /// a null delegate call.
    /// </summary>
    private static void RegisterElement<T>(ElementReader<T> reader, ElementWriter<T> writer)
    {
        if (reader != null)
            elementReaders.Add(typeof(T), reader);
        if (writer != null)
            elementWriters.Add(typeof(T), writer);
    }

    /// <summary>
    /// Every line passes the overloaded method group Format. The compiler picks the Format overload
    /// whose parameter type matches ValueFormatter&lt;T&gt;. Adding a new type therefore needs a
    /// Format overload with exactly that parameter type, nullable or not, or the call will not
    /// compile.
    /// </summary>
    private static void RegisterValueConverters()
    {
        RegisterValue<bool>(ParseBool, Format);
        RegisterValue<bool?>(ParseNullableBool, Format);
        RegisterValue<int>(ParseInt, Format);
        RegisterValue<int?>(ParseNullableInt, Format);
        RegisterValue<long>(ParseLong, Format);
        RegisterValue<long?>(ParseNullableLong, Format);
        RegisterValue<DimensionValue?>(ParseDimension, Format);
        RegisterValue<Percentage?>(ParsePercentage, Format);
        RegisterValue<string>(ParseString, Format);
        RegisterValue<HorizontalAlign>(ParseHorizontalAlign, Format);
        RegisterValue<EdgeKind?>(ParseEdgeKind, Format);
        RegisterValue<NameValue2>(ParseNameValue, Format);
        RegisterValue<ByToggle>(ParseByToggle, Format);
        RegisterValue<ByToggle?>(ParseNullableByToggle, Format);
        RegisterValue<AlignmentMode?>(ParseAlignmentMode, Format);
        RegisterValue<FyKind?>(ParseFyKind, Format);
        RegisterValue<AyKind>(ParseAyKind, Format);
        RegisterValue<AngleUnit?>(ParseAngleUnit, Format);
        RegisterValue<BcKind?>(ParseBcKind, Format);
        RegisterValue<Color?>(ParseColor, Format);
        RegisterValue<LengthUnit?>(ParseLengthUnit, Format);
        RegisterValue<FontWeight2?>(ParseFontWeight, Format);
        RegisterValue<BreakKind2>(ParseBreakKind2, Format);
        RegisterValue<CellKind?>(ParseCellKind, Format);
        RegisterValue<RyToggle>(ParseRyToggle, Format);
        RegisterValue<WyKind?>(ParseWyKind, Format);
        RegisterValue<AlignmentKind?>(ParseAlignmentKind, Format);
        RegisterValue<SyKind?>(ParseSyKind, Format);
        RegisterValue<Fill?>(ParseFill, Format);
        RegisterValue<AlignKind?>(ParseAlignKind, Format);
        RegisterValue<AxisAlign?>(ParseAxisAlign, Format);
        RegisterValue<KzKind>(ParseKzKind, Format);
        RegisterValue<CqFlag>(ParseCqFlag, Format);
        RegisterValue<BorderStyle2>(ParseBorderStyle, Format);
        RegisterValue<BorderStyle2?>(ParseNullableBorderStyle, Format);
        RegisterValue<AcKind?>(ParseAcKind, Format);
        RegisterValue<SeriesKind>(ParseSeriesKind, Format);
        RegisterValue<AutoFitKind?>(ParseAutoFitKind, Format);
        RegisterValue<DashStyle?>(ParseDashStyle, Format);
        RegisterValue<KkKind?>(ParseKkKind, Format);
        RegisterValue<Alignment7?>(ParseAlignment7, Format);
        RegisterValue<AnchorMode?>(ParseAnchorMode, Format);
        RegisterValue<EwKind?>(ParseEwKind, Format);
        RegisterValue<ILineStyle>(ParseLineStyle, Format);
        RegisterValue<FieldCharType?>(ParseFieldCharType, Format);
        RegisterValue<QwKind>(ParseQwKind, Format);
        RegisterValue<YyKind>(ParseYyKind, Format);
        RegisterValue<Alignment2?>(ParseAlignment2, Format);
        RegisterValue<MergeKind?>(ParseMergeKind, Format);
        RegisterValue<BreakKind?>(ParseBreakKind, Format);
        // These two types get a parser only. FormatValue, WriteAttribute and every Append helper
        // throw NotSupportedException for CalendarMonth? and FyTag?.
        RegisterValue<CalendarMonth?>(ParseCalendarMonth, null);
        RegisterValue<FyTag?>(ParseFyTag, null);
        RegisterValue<DqKind?>(ParseDqKind, Format);
        RegisterValue<F8Kind?>(ParseF8Kind, Format);
        RegisterValue<C8Kind?>(ParseC8Kind, Format);
        RegisterValue<A8Flag?>(ParseA8Flag, Format);
        RegisterValue<Alignment5?>(ParseAlignment5, Format);
        RegisterValue<DisplayType?>(ParseDisplayType, Format);
        RegisterValue<IwKind?>(ParseIwKind, Format);
        RegisterValue<DisplayMode?>(ParseDisplayMode, Format);
        RegisterValue<AzKind?>(ParseAzKind, Format);
        RegisterValue<OwKind?>(ParseOwKind, Format);
        RegisterValue<QwMode?>(ParseQwMode, Format);
        RegisterValue<ControlPointMode?>(ParseControlPointMode, Format);
        RegisterValue<Alignment4?>(ParseAlignment4, Format);
        RegisterValue<JkKind?>(ParseJkKind, Format);
        RegisterValue<EyKind?>(ParseEyKind, Format);
        RegisterValue<KyKind?>(ParseKyKind, Format);
        RegisterValue<Orientation?>(ParseOrientation, Format);
    }

    /// <summary>
    /// Border2 can only be written. AngleValue, Alignment, MeasureValue, PositionFlags and
    /// ChildItem can be read through ReadElement and also written through WriteElement.
    /// </summary>
    private static void RegisterElementConverters()
    {
        RegisterElement<Border2>(null, WriteBorder);
        RegisterElement<AngleValue>(ReadAngleValue, WriteAngleValue);
        RegisterElement<Alignment>(ReadAlignment, WriteAlignment);
        RegisterElement<MeasureValue>(ReadMeasure, WriteMeasure);
        RegisterElement<PositionFlags>(ReadPositionFlags, WritePositionFlags);
        RegisterElement<ChildItem>(ReadChildItem, WriteChildItem);
    }

    #endregion

    #region Numbers

    /// <summary>
    /// Converts a string with an optional unit suffix to points.
    /// </summary>
    public static double ParseDoubleWithUnit(string value)
    {
        // Null, empty or whitespace-only input yields 0 instead of an exception.
        if (string.IsNullOrWhiteSpace(value))
            return 0d;

        double result;
        // Only text longer than two characters can carry a suffix. A short value such as "12" goes
        // straight to the plain parse at the end.
        if (value.Length > 2)
        {
            // The number part always drops the last two characters, whichever suffix then matches.
            // A matching branch therefore parses everything before those two characters.
            string number = value.Substring(0, value.Length - 2);

            // Local helper shared by every suffix branch. The TryParse result is ignored, so an
            // unparseable number part returns 0 and does not fall through to the later suffixes or
            // the plain parse.
            double ParseNumber()
            {
                double.TryParse(number, NumberStyles.Any, CultureInfo.InvariantCulture, out double parsed);
                return parsed;
            }

            // Suffixes are tested in this order, and the first EndsWith match wins. This first
            // branch returns the parsed number with no conversion. The later branches convert it
            // to points through UnitConverter2.ToPoints with the named unit.
            if (value.EndsWith(EmbeddedStrings.GetString(-1352021029)))
                return ParseNumber();
            if (value.EndsWith(EmbeddedStrings.GetString(-1352021170)))
                return UnitConverter2.ToPoints(ParseNumber(), UnitKind.Inch);
            if (value.EndsWith(EmbeddedStrings.GetString(-1352021177)))
                return UnitConverter2.ToPoints(ParseNumber(), UnitKind.Centimeter);
            if (value.EndsWith(EmbeddedStrings.GetString(-1352021124)))
                return UnitConverter2.ToPoints(ParseNumber(), UnitKind.Millimeter);
            if (value.EndsWith(EmbeddedStrings.GetString(-1352021050)))
                return UnitConverter2.ToPoints(ParseNumber(), UnitKind.Pica);
            // A second suffix text also maps to UnitKind.Pica, so either spelling gives the same
            // points value.
            if (value.EndsWith(EmbeddedStrings.GetString(-1351910435)))
                return UnitConverter2.ToPoints(ParseNumber(), UnitKind.Pica);
            if (value.EndsWith(EmbeddedStrings.GetString(-1352021131)))
                return UnitConverter2.ToPoints(ParseNumber(), UnitKind.Pixel);
            if (value.EndsWith(EmbeddedStrings.GetString(-1351910446)))
                return UnitConverter2.ToPoints(ParseNumber(), UnitKind.Twip);
            // The last suffix divides by 65536 instead of calling UnitConverter2. For example, a
            // number part of 131072 yields 2.
            if (value.EndsWith(EmbeddedStrings.GetString(-1351910453)))
                return ParseNumber() / 65536d;
        }

        // Reached when no suffix matched or the text is two characters or shorter. Text that still
        // fails to parse, such as a number followed by an unknown suffix, returns 0.
        if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            return result;
        return 0d;
    }

    /// <summary>
    /// Converts a hexadecimal string to an integer, or 0.
    /// </summary>
    public static int ParseHexInt(string value)
    {
        // Empty input and anything TryParse rejects both return 0, so a stored 0 cannot be told
        // apart from a failure. HexNumber accepts bare digits without a prefix. "1F" gives 31, and
        // "FFFFFFFF" gives -1 because eight digits fill all 32 bits.
        if (string.IsNullOrEmpty(value))
            return 0;
        if (int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int result))
            return result;
        return 0;
    }

    #endregion

    #region Parse and create

    // string

    private static string ParseString(string value)
    {
        // Returns the attribute text unchanged. ReadAttribute<string> therefore yields null only
        // when the attribute is absent, and an empty string when it is present but empty.
        return value;
    }

    private static string Format(string value)
    {
        // A null string is written as an empty attribute value. Passing null on would make
        // SetAttributeValue remove the attribute.
        return value ?? string.Empty;
    }

    // bool

    private static bool ParseBool(string value)
    {
        // Three texts count as true. Any other text, including null or a false spelling, is false,
        // so this parser cannot tell false from unknown.
        return value == EmbeddedStrings.GetString(-1351913231) || value == EmbeddedStrings.GetString(-1352035337) || value == EmbeddedStrings.GetString(-1352009832);
    }

    private static string Format(bool value)
    {
        // True writes the first of the accepted true texts, and false writes a single false text
        // that ParseBool reads back as false.
        return value ? EmbeddedStrings.GetString(-1351913231) : EmbeddedStrings.GetString(-1352016283);
    }

    /// <summary>
    /// Converts a string to a flag value.
    /// </summary>
    public static bool? ParseNullableBool(string value)
    {
        // Unlike ParseBool, this separates three true texts from three false texts. Any other text
        // gives null, so callers can distinguish an explicit false from an unrecognised value.
        if (value == EmbeddedStrings.GetString(-1351913231) || value == EmbeddedStrings.GetString(-1352035337) || value == EmbeddedStrings.GetString(-1352009832))
            return true;

        if (value == EmbeddedStrings.GetString(-1352016283) || value == EmbeddedStrings.GetString(-1352035389) || value == EmbeddedStrings.GetString(-1352009839))
            return false;

        return null;
    }

    private static string Format(bool? value)
    {
        // Null is written the same way as false, so a null value reads back as false, not null,
        // after a write and re-read.
        return value.GetValueOrDefault(false) ? EmbeddedStrings.GetString(-1351913231) : EmbeddedStrings.GetString(-1352016283);
    }

    // int

    private static int ParseInt(string value)
    {
        // Tries three readings in order. First a plain integer in the current culture. Then a
        // double in a culture named by EmbeddedStrings, truncated toward zero. Finally a
        // unit-suffixed length converted from points to twips and truncated. Text that none of
        // these read gives 0 from the last step.
        if (int.TryParse(value, out int number))
            return number;
        // The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
        if (double.TryParse(value, NumberStyles.Any, CultureInfo.GetCultureInfo(EmbeddedStrings.GetString(-1351910464)), out double fraction))
            return (int)fraction;
        // ParseDoubleWithUnit returns points. Converting points to twips here means a suffixed
        // length is stored as a twip count.
        return (int)UnitConverter2.ConvertUnits(ParseDoubleWithUnit(value), UnitKind.Point, UnitKind.Twip);
    }

    private static string Format(int value)
    {
        return value.ToString();
    }

    /// <summary>
    /// Follows ParseInt step for step and differs only in how it treats a zero from the unit
    /// fallback.
    /// </summary>
    private static int? ParseNullableInt(string value)
    {
        if (int.TryParse(value, out int number))
            return number;
        if (double.TryParse(value, NumberStyles.Any, CultureInfo.GetCultureInfo(EmbeddedStrings.GetString(-1351910464)), out double fraction))
            return (int)fraction;

        number = (int)UnitConverter2.ConvertUnits(ParseDoubleWithUnit(value), UnitKind.Point, UnitKind.Twip);
        // Only the unit fallback can give null. Empty or unreadable text converts to 0 and becomes
        // null. An explicit "0" is accepted earlier by int.TryParse and stays 0.
        if (number == 0)
            return null;
        return number;
    }

    private static string Format(int? value)
    {
        // Null is written as the same text that Format(bool) writes for false.
        return value.HasValue ? value.ToString() : EmbeddedStrings.GetString(-1352016283);
    }

    // long

    private static long ParseLong(string value)
    {
        // Accepts only plain integers in the current culture. Any other text, including decimals,
        // suffixed lengths and null, gives 0 rather than an exception.
        if (!long.TryParse(value, out long number))
            return 0L;
        return number;
    }

    private static string Format(long value)
    {
        return value.ToString();
    }

    private static long? ParseNullableLong(string value)
    {
        // The nullable variant returns null instead of 0 for text that is not a plain integer, so
        // a missing number and a zero stay distinct.
        if (!long.TryParse(value, out long number))
            return null;
        return number;
    }

    private static string Format(long? value)
    {
        // Null is written as the same false text used by the int? and bool formatters.
        return value.HasValue ? value.ToString() : EmbeddedStrings.GetString(-1352016283);
    }

    // measures

    private static DimensionValue? ParseDimension(string value)
    {
        // The conversion is done by DimensionValue's explicit string operator, and how it treats
        // bad text is decided there.
        return (DimensionValue)value;
    }

    private static string Format(DimensionValue? value)
    {
        // Null writes the text of a zero DimensionValue, so null and zero look the same once
        // written.
        return (string)value.GetValueOrDefault(new DimensionValue(0d));
    }

    private static Percentage? ParsePercentage(string value)
    {
        // Follows the dimension pair: the explicit operator parses the text, and a null value is
        // written as a zero Percentage.
        return (Percentage)value;
    }

    private static string Format(Percentage? value)
    {
        return (string)value.GetValueOrDefault(new Percentage(0d));
    }

    private static NameValue2 ParseNameValue(string value)
    {
        // Parsing goes through NameValue2's explicit string operator, and writing goes through its
        // ToString.
        return (NameValue2)value;
    }

    private static string Format(NameValue2 value)
    {
        return value.ToString();
    }

    // enums

    private static HorizontalAlign ParseHorizontalAlign(string value)
    {
        // Two texts each select Justify and Right. Any other text, including null, falls back to
        // Left.
        if (value == EmbeddedStrings.GetString(-1352009580) || value == EmbeddedStrings.GetString(-1352007771))
            return HorizontalAlign.Justify;
        if (value == EmbeddedStrings.GetString(-1352013960))
            return HorizontalAlign.Center;
        if (value == EmbeddedStrings.GetString(-1352012581) || value == EmbeddedStrings.GetString(-1352009615))
            return HorizontalAlign.Right;
        return HorizontalAlign.Left;
    }

    /// <summary>
    /// Right is written with the second of its two accepted texts. Left is written with a text the
    /// parser never tests, but that text still reaches the Left fallback, so every member reads
    /// back unchanged.
    /// </summary>
    private static string Format(HorizontalAlign value)
    {
        switch (value)
        {
            case HorizontalAlign.Justify:
                return EmbeddedStrings.GetString(-1352009580);
            case HorizontalAlign.Center:
                return EmbeddedStrings.GetString(-1352013960);
            case HorizontalAlign.Right:
                return EmbeddedStrings.GetString(-1352009615);
            default:
                return EmbeddedStrings.GetString(-1352009606);
        }
    }

    /// <summary>
    /// Checks 27 fixed texts one at a time, and each maps to a single member. Unknown text returns
    /// null rather than a default member, so a caller can see that the style was unrecognised.
    /// </summary>
    private static EdgeKind? ParseEdgeKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352009287)) return EdgeKind.None;
        if (value == EmbeddedStrings.GetString(-1351910407)) return EdgeKind.Wave;
        if (value == EmbeddedStrings.GetString(-1351912267)) return EdgeKind.Single;
        if (value == EmbeddedStrings.GetString(-1352013835)) return EdgeKind.Double;
        if (value == EmbeddedStrings.GetString(-1351910420)) return EdgeKind.Triple;
        if (value == EmbeddedStrings.GetString(-1352013850)) return EdgeKind.Dotted;
        if (value == EmbeddedStrings.GetString(-1352014309)) return EdgeKind.Dashed;
        if (value == EmbeddedStrings.GetString(-1352008878)) return EdgeKind.Outset;
        if (value == EmbeddedStrings.GetString(-1351910431)) return EdgeKind.DotDash;
        if (value == EmbeddedStrings.GetString(-1351910893)) return EdgeKind.DotDotDash;
        if (value == EmbeddedStrings.GetString(-1351910912)) return EdgeKind.DoubleWave;
        if (value == EmbeddedStrings.GetString(-1351910863)) return EdgeKind.DashDotStroked;
        if (value == EmbeddedStrings.GetString(-1351910822)) return EdgeKind.DashSmallGap;
        if (value == EmbeddedStrings.GetString(-1351910839)) return EdgeKind.ThreeDEmboss;
        if (value == EmbeddedStrings.GetString(-1352008866)) return EdgeKind.Inset;
        if (value == EmbeddedStrings.GetString(-1352014996)) return EdgeKind.Thick;
        if (value == EmbeddedStrings.GetString(-1351910796)) return EdgeKind.ThickThinLargeGap;
        if (value == EmbeddedStrings.GetString(-1351910756)) return EdgeKind.ThickThinSmallGap;
        if (value == EmbeddedStrings.GetString(-1351910780)) return EdgeKind.ThinThickLargeGap;
        if (value == EmbeddedStrings.GetString(-1351910740)) return EdgeKind.ThinThickSmallGap;
        if (value == EmbeddedStrings.GetString(-1351910700)) return EdgeKind.ThickThinMediumGap;
        if (value == EmbeddedStrings.GetString(-1351910659)) return EdgeKind.ThinThickMediumGap;
        if (value == EmbeddedStrings.GetString(-1351910686)) return EdgeKind.ThinThickThinLargeGap;
        if (value == EmbeddedStrings.GetString(-1351916282)) return EdgeKind.ThinThickThinSmallGap;
        if (value == EmbeddedStrings.GetString(-1351916246)) return EdgeKind.ThinThickThinMediumGap;
        if (value == EmbeddedStrings.GetString(-1351916209)) return EdgeKind.ThreeDEngrave;
        if (value == EmbeddedStrings.GetString(-1351916165)) return EdgeKind.Nil;
        return null;
    }

    private static string Format(EdgeKind? value)
    {
        // Null maps to Nil before the switch, so a null style writes Nil's text. Any member
        // without a case also falls to that default.
        switch (value.GetValueOrDefault(EdgeKind.Nil))
        {
            case EdgeKind.Single: return EmbeddedStrings.GetString(-1351912267);
            case EdgeKind.Double: return EmbeddedStrings.GetString(-1352013835);
            case EdgeKind.Triple: return EmbeddedStrings.GetString(-1351910420);
            case EdgeKind.Dotted: return EmbeddedStrings.GetString(-1352013850);
            case EdgeKind.Dashed: return EmbeddedStrings.GetString(-1352014309);
            case EdgeKind.DotDash: return EmbeddedStrings.GetString(-1351910431);
            case EdgeKind.DotDotDash: return EmbeddedStrings.GetString(-1351910893);
            case EdgeKind.Wave: return EmbeddedStrings.GetString(-1351910407);
            case EdgeKind.DoubleWave: return EmbeddedStrings.GetString(-1351910912);
            case EdgeKind.DashDotStroked: return EmbeddedStrings.GetString(-1351910863);
            case EdgeKind.DashSmallGap: return EmbeddedStrings.GetString(-1351910822);
            case EdgeKind.Inset: return EmbeddedStrings.GetString(-1352008866);
            case EdgeKind.Outset: return EmbeddedStrings.GetString(-1352008878);
            case EdgeKind.Thick: return EmbeddedStrings.GetString(-1352014996);
            case EdgeKind.ThickThinLargeGap: return EmbeddedStrings.GetString(-1351910796);
            case EdgeKind.ThickThinMediumGap: return EmbeddedStrings.GetString(-1351910700);
            case EdgeKind.ThickThinSmallGap: return EmbeddedStrings.GetString(-1351910756);
            case EdgeKind.ThinThickLargeGap: return EmbeddedStrings.GetString(-1351910780);
            case EdgeKind.ThinThickMediumGap: return EmbeddedStrings.GetString(-1351910659);
            case EdgeKind.ThinThickSmallGap: return EmbeddedStrings.GetString(-1351910740);
            case EdgeKind.ThinThickThinLargeGap: return EmbeddedStrings.GetString(-1351910686);
            case EdgeKind.ThinThickThinMediumGap: return EmbeddedStrings.GetString(-1351916246);
            case EdgeKind.ThinThickThinSmallGap: return EmbeddedStrings.GetString(-1351916282);
            case EdgeKind.ThreeDEmboss: return EmbeddedStrings.GetString(-1351910839);
            case EdgeKind.ThreeDEngrave: return EmbeddedStrings.GetString(-1351916209);
            case EdgeKind.None: return EmbeddedStrings.GetString(-1352009287);
            default: return EmbeddedStrings.GetString(-1351916165);
        }
    }

    /// <summary>
    /// Only one exact text means Off. Every other text, including an empty string, reads as On.
    /// </summary>
    private static ByToggle ParseByToggle(string value)
    {
        return value == EmbeddedStrings.GetString(-1351916175) ? ByToggle.Off : ByToggle.On;
    }

    private static string Format(ByToggle value)
    {
        return value == ByToggle.Off ? EmbeddedStrings.GetString(-1351916175) : EmbeddedStrings.GetString(-1351916191);
    }

    /// <summary>
    /// The nullable variant accepts exactly the two texts the formatters write and returns null for
    /// anything else.
    /// </summary>
    private static ByToggle? ParseNullableByToggle(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351916175)) return ByToggle.Off;
        if (value == EmbeddedStrings.GetString(-1351916191)) return ByToggle.On;
        return null;
    }

    private static string Format(ByToggle? value)
    {
        // For null, GetValueOrDefault gives default(ByToggle). Whether that writes the Off text or
        // the On text depends on which member has the enum's zero value.
        return value.GetValueOrDefault() == ByToggle.Off ? EmbeddedStrings.GetString(-1351916175) : EmbeddedStrings.GetString(-1351916191);
    }

    /// <summary>
    /// Never returns null: unknown text becomes Auto. The Auto text the formatter writes is not
    /// among the two tested here, but it still reads back as Auto through the fallback.
    /// </summary>
    private static AlignmentMode? ParseAlignmentMode(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351916145)) return AlignmentMode.Twips;
        if (value == EmbeddedStrings.GetString(-1351916159)) return AlignmentMode.Percent;
        return AlignmentMode.Auto;
    }

    private static string Format(AlignmentMode? value)
    {
        switch (value.GetValueOrDefault(AlignmentMode.Auto))
        {
            case AlignmentMode.Twips: return EmbeddedStrings.GetString(-1351916145);
            case AlignmentMode.Percent: return EmbeddedStrings.GetString(-1351916159);
            default: return EmbeddedStrings.GetString(-1352009300);
        }
    }

    /// <summary>
    /// Five texts map to members, and anything else becomes None. None is written with a text this
    /// parser does not test, and that text again yields None.
    /// </summary>
    private static FyKind? ParseFyKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351916107)) return FyKind.Top;
        if (value == EmbeddedStrings.GetString(-1351916117)) return FyKind.Center;
        if (value == EmbeddedStrings.GetString(-1351916128)) return FyKind.Baseline;
        if (value == EmbeddedStrings.GetString(-1351916074)) return FyKind.Bottom;
        if (value == EmbeddedStrings.GetString(-1351916081)) return FyKind.Auto;
        return FyKind.None;
    }

    private static string Format(FyKind? value)
    {
        switch (value.GetValueOrDefault(FyKind.None))
        {
            case FyKind.Top: return EmbeddedStrings.GetString(-1351916107);
            case FyKind.Center: return EmbeddedStrings.GetString(-1351916117);
            case FyKind.Baseline: return EmbeddedStrings.GetString(-1351916128);
            case FyKind.Bottom: return EmbeddedStrings.GetString(-1351916074);
            case FyKind.Auto: return EmbeddedStrings.GetString(-1351916081);
            default: return EmbeddedStrings.GetString(-1351916091);
        }
    }

    /// <summary>
    /// Both shares its text with HorizontalAlign.Justify, and Center shares HorizontalAlign's
    /// Center text. Anything else, including the Top text the formatter writes, reads as Top.
    /// </summary>
    private static AyKind ParseAyKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352009580)) return AyKind.Both;
        if (value == EmbeddedStrings.GetString(-1352014164)) return AyKind.Bottom;
        if (value == EmbeddedStrings.GetString(-1352013960)) return AyKind.Center;
        return AyKind.Top;
    }

    private static string Format(AyKind value)
    {
        switch (value)
        {
            case AyKind.Both: return EmbeddedStrings.GetString(-1352009580);
            case AyKind.Bottom: return EmbeddedStrings.GetString(-1352014164);
            case AyKind.Center: return EmbeddedStrings.GetString(-1352013960);
            default: return EmbeddedStrings.GetString(-1352009813);
        }
    }

    /// <summary>
    /// Right accepts the same two texts as HorizontalAlign.Right. Left accepts the text
    /// HorizontalAlign writes for Left plus one more. Unknown text yields Clear, never null.
    /// </summary>
    private static AngleUnit? ParseAngleUnit(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352009606)) return AngleUnit.Left;
        if (value == EmbeddedStrings.GetString(-1352012633)) return AngleUnit.Left;
        if (value == EmbeddedStrings.GetString(-1352013960)) return AngleUnit.Center;
        if (value == EmbeddedStrings.GetString(-1352009615)) return AngleUnit.Right;
        if (value == EmbeddedStrings.GetString(-1352012581)) return AngleUnit.Right;
        if (value == EmbeddedStrings.GetString(-1352015202)) return AngleUnit.Decimal;
        if (value == EmbeddedStrings.GetString(-1351916038)) return AngleUnit.Bar;
        if (value == EmbeddedStrings.GetString(-1351916048)) return AngleUnit.Number;
        return AngleUnit.Clear;
    }

    private static string Format(AngleUnit? value)
    {
        // Left and Right write the first of their two texts. Clear and null write a text the
        // parser leaves to its Clear fallback.
        switch (value.GetValueOrDefault(AngleUnit.Clear))
        {
            case AngleUnit.Left: return EmbeddedStrings.GetString(-1352009606);
            case AngleUnit.Center: return EmbeddedStrings.GetString(-1352013960);
            case AngleUnit.Right: return EmbeddedStrings.GetString(-1352009615);
            case AngleUnit.Decimal: return EmbeddedStrings.GetString(-1352015202);
            case AngleUnit.Bar: return EmbeddedStrings.GetString(-1351916038);
            case AngleUnit.Number: return EmbeddedStrings.GetString(-1351916048);
            default: return EmbeddedStrings.GetString(-1352017177);
        }
    }

    /// <summary>
    /// Four texts are recognised, and anything else returns null. ReadAngleValue turns that null
    /// into BcKind.None.
    /// </summary>
    private static BcKind? ParseBcKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352009287)) return BcKind.None;
        if (value == EmbeddedStrings.GetString(-1351916058)) return BcKind.Dot;
        if (value == EmbeddedStrings.GetString(-1351916516)) return BcKind.Hyphen;
        if (value == EmbeddedStrings.GetString(-1351916527)) return BcKind.Underscore;
        return null;
    }

    private static string Format(BcKind? value)
    {
        // Null and None both write None's text, which the parser reads back as None.
        switch (value.GetValueOrDefault(BcKind.None))
        {
            case BcKind.Dot: return EmbeddedStrings.GetString(-1351916058);
            case BcKind.Hyphen: return EmbeddedStrings.GetString(-1351916516);
            case BcKind.Underscore: return EmbeddedStrings.GetString(-1351916527);
            default: return EmbeddedStrings.GetString(-1352009287);
        }
    }

    /// <summary>
    /// Tests in order: the auto text, then a hexadecimal integer, then a name known to ColorNames.
    /// A value that parses as hexadecimal never reaches the name lookup. Unrecognised text gives
    /// null.
    /// </summary>
    private static Color? ParseColor(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352009300))
            return Color.Auto;
        // The hex value is added to -16777216, which is 0xFF000000 as a signed int. For example,
        // "FF8000" parses to 16744448 and yields -32768.
        if (int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb))
            return new Color(-16777216 + rgb);
        if (ColorNames.ContainsColor(value))
            return ColorNames.GetColor(value);
        return null;
    }

    private static string Format(Color? value)
    {
        // Null becomes Color.Empty. Empty and auto colors both write the auto text, so an empty
        // color reads back as Color.Auto.
        Color color = value.GetValueOrDefault(Color.Empty);
        if (color.IsEmpty() || color.IsAuto())
            return EmbeddedStrings.GetString(-1352009300);
        // Packs red, green and blue into one integer with red highest. Red 255, green 128, blue 0
        // gives 16744448, which the format string from EmbeddedStrings then turns into text.
        return ((color.Red() << 16) + (color.Green() << 8) + color.Blue()).ToString(EmbeddedStrings.GetString(-1351916482));
    }

    /// <summary>
    /// Unknown text becomes Auto. The Percent and Twips texts differ from those AlignmentMode and
    /// CellKind use for members of the same names, while the Auto text the formatter writes is
    /// shared with them.
    /// </summary>
    private static LengthUnit? ParseLengthUnit(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351916489)) return LengthUnit.Percent;
        if (value == EmbeddedStrings.GetString(-1351916499)) return LengthUnit.Twips;
        return LengthUnit.Auto;
    }

    private static string Format(LengthUnit? value)
    {
        switch (value.GetValueOrDefault(LengthUnit.Auto))
        {
            case LengthUnit.Twips: return EmbeddedStrings.GetString(-1351916499);
            case LengthUnit.Percent: return EmbeddedStrings.GetString(-1351916489);
            default: return EmbeddedStrings.GetString(-1352009300);
        }
    }

    /// <summary>
    /// Two texts select Bold and Light. Anything else is Normal, including the Normal text the
    /// formatter writes.
    /// </summary>
    private static FontWeight2? ParseFontWeight(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351916509)) return FontWeight2.Bold;
        if (value == EmbeddedStrings.GetString(-1351916458)) return FontWeight2.Light;
        return FontWeight2.Normal;
    }

    private static string Format(FontWeight2? value)
    {
        switch (value.GetValueOrDefault(FontWeight2.Normal))
        {
            case FontWeight2.Bold: return EmbeddedStrings.GetString(-1351916509);
            case FontWeight2.Light: return EmbeddedStrings.GetString(-1351916458);
            default: return EmbeddedStrings.GetString(-1351916467);
        }
    }

    /// <summary>
    /// Reuses the AyKind texts. Bottom and Center map across, while Top, Both and any unknown text
    /// all become BreakKind2.Top.
    /// </summary>
    private static BreakKind2 ParseBreakKind2(string value)
    {
        switch (ParseAyKind(value))
        {
            case AyKind.Bottom: return BreakKind2.Bottom;
            case AyKind.Center: return BreakKind2.Center;
            default: return BreakKind2.Top;
        }
    }

    /// <summary>
    /// Maps each member to its AyKind counterpart and lets Format(AyKind) choose the text, so the
    /// two types always share spellings.
    /// </summary>
    private static string Format(BreakKind2 value)
    {
        AyKind vertical;
        switch (value)
        {
            case BreakKind2.Center:
                vertical = AyKind.Center;
                break;
            case BreakKind2.Bottom:
                vertical = AyKind.Bottom;
                break;
            default:
                vertical = AyKind.Top;
                break;
        }
        return Format(vertical);
    }

    /// <summary>
    /// Uses the same three texts as AlignmentMode, but unknown text returns null instead of Auto.
    /// ReadMeasure then substitutes Twips, not Auto.
    /// </summary>
    private static CellKind? ParseCellKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351916145)) return CellKind.Twips;
        if (value == EmbeddedStrings.GetString(-1351916159)) return CellKind.Percent;
        if (value == EmbeddedStrings.GetString(-1352009300)) return CellKind.Auto;
        return null;
    }

    private static string Format(CellKind? value)
    {
        switch (value.GetValueOrDefault(CellKind.Auto))
        {
            case CellKind.Twips: return EmbeddedStrings.GetString(-1351916145);
            case CellKind.Percent: return EmbeddedStrings.GetString(-1351916159);
            default: return EmbeddedStrings.GetString(-1352009300);
        }
    }

    /// <summary>
    /// One exact text means Off, and every other text reads as On.
    /// </summary>
    private static RyToggle ParseRyToggle(string value)
    {
        return value == EmbeddedStrings.GetString(-1352008852) ? RyToggle.Off : RyToggle.On;
    }

    private static string Format(RyToggle value)
    {
        return value == RyToggle.Off ? EmbeddedStrings.GetString(-1352008852) : EmbeddedStrings.GetString(-1351916480);
    }

    /// <summary>
    /// Unknown text becomes Text. Margin and Page use the same texts as in AlignmentKind, SyKind
    /// and Fill.
    /// </summary>
    private static WyKind? ParseWyKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352016523)) return WyKind.Margin;
        if (value == EmbeddedStrings.GetString(-1352009558)) return WyKind.Page;
        return WyKind.Text;
    }

    private static string Format(WyKind? value)
    {
        switch (value.GetValueOrDefault(WyKind.Text))
        {
            case WyKind.Margin: return EmbeddedStrings.GetString(-1352016523);
            case WyKind.Page: return EmbeddedStrings.GetString(-1352009558);
            default: return EmbeddedStrings.GetString(-1352015407);
        }
    }

    /// <summary>
    /// Eight texts are tested, and anything else falls back to Page. Page is also the member the
    /// formatter uses for null.
    /// </summary>
    private static AlignmentKind? ParseAlignmentKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352016523)) return AlignmentKind.Margin;
        if (value == EmbeddedStrings.GetString(-1352009558)) return AlignmentKind.Page;
        if (value == EmbeddedStrings.GetString(-1352009515)) return AlignmentKind.Column;
        if (value == EmbeddedStrings.GetString(-1351916430)) return AlignmentKind.Character;
        if (value == EmbeddedStrings.GetString(-1351916446)) return AlignmentKind.LeftMargin;
        if (value == EmbeddedStrings.GetString(-1351916397)) return AlignmentKind.RightMargin;
        if (value == EmbeddedStrings.GetString(-1351916415)) return AlignmentKind.InsideMargin;
        if (value == EmbeddedStrings.GetString(-1351916372)) return AlignmentKind.OutsideMargin;
        return AlignmentKind.Page;
    }

    private static string Format(AlignmentKind? value)
    {
        switch (value.GetValueOrDefault(AlignmentKind.Page))
        {
            case AlignmentKind.Margin: return EmbeddedStrings.GetString(-1352016523);
            case AlignmentKind.Page: return EmbeddedStrings.GetString(-1352009558);
            case AlignmentKind.Column: return EmbeddedStrings.GetString(-1352009515);
            case AlignmentKind.Character: return EmbeddedStrings.GetString(-1351916430);
            case AlignmentKind.LeftMargin: return EmbeddedStrings.GetString(-1351916446);
            case AlignmentKind.RightMargin: return EmbeddedStrings.GetString(-1351916397);
            case AlignmentKind.InsideMargin: return EmbeddedStrings.GetString(-1351916415);
            case AlignmentKind.OutsideMargin: return EmbeddedStrings.GetString(-1351916372);
            default: return EmbeddedStrings.GetString(-1352009558);
        }
    }

    /// <summary>
    /// Unknown text becomes Margin, and null is likewise written with Margin's text.
    /// </summary>
    private static SyKind? ParseSyKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352009558)) return SyKind.Page;
        if (value == EmbeddedStrings.GetString(-1352015407)) return SyKind.Text;
        return SyKind.Margin;
    }

    private static string Format(SyKind? value)
    {
        switch (value.GetValueOrDefault(SyKind.Margin))
        {
            case SyKind.Page: return EmbeddedStrings.GetString(-1352009558);
            case SyKind.Text: return EmbeddedStrings.GetString(-1352015407);
            default: return EmbeddedStrings.GetString(-1352016523);
        }
    }

    /// <summary>
    /// Eight texts are tested, two of them shared with AlignmentKind's inside and outside margins.
    /// Unknown text and null both resolve to Page.
    /// </summary>
    private static Fill? ParseFill(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352016523)) return Fill.Margin;
        if (value == EmbeddedStrings.GetString(-1352009558)) return Fill.Page;
        if (value == EmbeddedStrings.GetString(-1351916328)) return Fill.Paragraph;
        if (value == EmbeddedStrings.GetString(-1352009178)) return Fill.Line;
        if (value == EmbeddedStrings.GetString(-1351916344)) return Fill.TopMargin;
        if (value == EmbeddedStrings.GetString(-1351916296)) return Fill.BottomMargin;
        if (value == EmbeddedStrings.GetString(-1351916415)) return Fill.InsideMargin;
        if (value == EmbeddedStrings.GetString(-1351916372)) return Fill.OutsideMargin;
        return Fill.Page;
    }

    private static string Format(Fill? value)
    {
        switch (value.GetValueOrDefault(Fill.Page))
        {
            case Fill.Margin: return EmbeddedStrings.GetString(-1352016523);
            case Fill.Page: return EmbeddedStrings.GetString(-1352009558);
            case Fill.Paragraph: return EmbeddedStrings.GetString(-1351916328);
            case Fill.Line: return EmbeddedStrings.GetString(-1352009178);
            case Fill.TopMargin: return EmbeddedStrings.GetString(-1351916344);
            case Fill.BottomMargin: return EmbeddedStrings.GetString(-1351916296);
            case Fill.InsideMargin: return EmbeddedStrings.GetString(-1351916415);
            case Fill.OutsideMargin: return EmbeddedStrings.GetString(-1351916372);
            default: return EmbeddedStrings.GetString(-1352009558);
        }
    }

    /// <summary>
    /// Center, Inside, Outside and Right are tested, and everything else is Left. Left is written
    /// with the text HorizontalAlign writes for Left.
    /// </summary>
    private static AlignKind? ParseAlignKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352013960)) return AlignKind.Center;
        if (value == EmbeddedStrings.GetString(-1352015008)) return AlignKind.Inside;
        if (value == EmbeddedStrings.GetString(-1352014955)) return AlignKind.Outside;
        if (value == EmbeddedStrings.GetString(-1352009615)) return AlignKind.Right;
        return AlignKind.Left;
    }

    private static string Format(AlignKind? value)
    {
        switch (value.GetValueOrDefault(AlignKind.Left))
        {
            case AlignKind.Center: return EmbeddedStrings.GetString(-1352013960);
            case AlignKind.Inside: return EmbeddedStrings.GetString(-1352015008);
            case AlignKind.Outside: return EmbeddedStrings.GetString(-1352014955);
            case AlignKind.Right: return EmbeddedStrings.GetString(-1352009615);
            default: return EmbeddedStrings.GetString(-1352009606);
        }
    }

    /// <summary>
    /// Unknown text becomes Top. The Top text written here is the same one Format(AyKind) writes
    /// for Top.
    /// </summary>
    private static AxisAlign? ParseAxisAlign(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352014164)) return AxisAlign.Bottom;
        if (value == EmbeddedStrings.GetString(-1352013960)) return AxisAlign.Center;
        if (value == EmbeddedStrings.GetString(-1352015008)) return AxisAlign.Inside;
        if (value == EmbeddedStrings.GetString(-1352014955)) return AxisAlign.Outside;
        return AxisAlign.Top;
    }

    private static string Format(AxisAlign? value)
    {
        switch (value.GetValueOrDefault(AxisAlign.Top))
        {
            case AxisAlign.Bottom: return EmbeddedStrings.GetString(-1352014164);
            case AxisAlign.Center: return EmbeddedStrings.GetString(-1352013960);
            case AxisAlign.Inside: return EmbeddedStrings.GetString(-1352015008);
            case AxisAlign.Outside: return EmbeddedStrings.GetString(-1352014955);
            default: return EmbeddedStrings.GetString(-1352009813);
        }
    }

    /// <summary>
    /// Two texts select Start and Middle. Anything else, including the End text the formatter
    /// writes, is End.
    /// </summary>
    private static KzKind ParseKzKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351916313)) return KzKind.Start;
        if (value == EmbeddedStrings.GetString(-1351915756)) return KzKind.Middle;
        return KzKind.End;
    }

    private static string Format(KzKind value)
    {
        switch (value)
        {
            case KzKind.Start: return EmbeddedStrings.GetString(-1351916313);
            case KzKind.Middle: return EmbeddedStrings.GetString(-1351915756);
            default: return EmbeddedStrings.GetString(-1351915770);
        }
    }

    /// <summary>
    /// One exact text means On. Every other text, including the formatter's Off text, reads as Off.
    /// </summary>
    private static CqFlag ParseCqFlag(string value)
    {
        return value == EmbeddedStrings.GetString(-1352011970) ? CqFlag.On : CqFlag.Off;
    }

    private static string Format(CqFlag value)
    {
        return value == CqFlag.On ? EmbeddedStrings.GetString(-1352011970) : EmbeddedStrings.GetString(-1352012017);
    }

    /// <summary>
    /// Eleven texts select members. Unknown text is None, whose written text is not tested here but
    /// still returns None through the fallback.
    /// </summary>
    private static BorderStyle2 ParseBorderStyle(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352015202)) return BorderStyle2.Decimal;
        if (value == EmbeddedStrings.GetString(-1351915685)) return BorderStyle2.Bullet;
        if (value == EmbeddedStrings.GetString(-1351915700)) return BorderStyle2.UpperRoman;
        if (value == EmbeddedStrings.GetString(-1351915670)) return BorderStyle2.UpperLetter;
        if (value == EmbeddedStrings.GetString(-1351915651)) return BorderStyle2.LowerRoman;
        if (value == EmbeddedStrings.GetString(-1351915624)) return BorderStyle2.LowerLetter;
        if (value == EmbeddedStrings.GetString(-1351915721)) return BorderStyle2.Ordinal;
        if (value == EmbeddedStrings.GetString(-1351915614)) return BorderStyle2.CardinalText;
        if (value == EmbeddedStrings.GetString(-1351915642)) return BorderStyle2.OrdinalText;
        if (value == EmbeddedStrings.GetString(-1351915596)) return BorderStyle2.DecimalZero;
        if (value == EmbeddedStrings.GetString(-1351915735)) return BorderStyle2.Chicago;
        return BorderStyle2.None;
    }

    private static string Format(BorderStyle2 value)
    {
        switch (value)
        {
            case BorderStyle2.Decimal: return EmbeddedStrings.GetString(-1352015202);
            case BorderStyle2.Bullet: return EmbeddedStrings.GetString(-1351915685);
            case BorderStyle2.UpperRoman: return EmbeddedStrings.GetString(-1351915700);
            case BorderStyle2.UpperLetter: return EmbeddedStrings.GetString(-1351915670);
            case BorderStyle2.LowerRoman: return EmbeddedStrings.GetString(-1351915651);
            case BorderStyle2.LowerLetter: return EmbeddedStrings.GetString(-1351915624);
            case BorderStyle2.Ordinal: return EmbeddedStrings.GetString(-1351915721);
            case BorderStyle2.CardinalText: return EmbeddedStrings.GetString(-1351915614);
            case BorderStyle2.OrdinalText: return EmbeddedStrings.GetString(-1351915642);
            case BorderStyle2.DecimalZero: return EmbeddedStrings.GetString(-1351915596);
            case BorderStyle2.Chicago: return EmbeddedStrings.GetString(-1351915735);
            default: return EmbeddedStrings.GetString(-1352009287);
        }
    }

    /// <summary>
    /// Turns None into null, so this variant never yields None. Both unknown text and the written
    /// None text read back as null.
    /// </summary>
    private static BorderStyle2? ParseNullableBorderStyle(string value)
    {
        BorderStyle2 style = ParseBorderStyle(value);
        if (style == BorderStyle2.None)
            return null;
        return style;
    }

    /// <summary>
    /// Null is routed through the non-nullable overload as None, which writes None's text.
    /// </summary>
    private static string Format(BorderStyle2? value)
    {
        return Format(value.GetValueOrDefault(BorderStyle2.None));
    }

    /// <summary>
    /// Four texts are recognised. Unknown text is null, while the formatter writes Numbering's text
    /// for null.
    /// </summary>
    private static AcKind? ParseAcKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351916430)) return AcKind.Character;
        if (value == EmbeddedStrings.GetString(-1351916328)) return AcKind.Paragraph;
        if (value == EmbeddedStrings.GetString(-1351915567)) return AcKind.Table;
        if (value == EmbeddedStrings.GetString(-1352009076)) return AcKind.Numbering;
        return null;
    }

    private static string Format(AcKind? value)
    {
        switch (value.GetValueOrDefault(AcKind.Numbering))
        {
            case AcKind.Character: return EmbeddedStrings.GetString(-1351916430);
            case AcKind.Paragraph: return EmbeddedStrings.GetString(-1351916328);
            case AcKind.Table: return EmbeddedStrings.GetString(-1351915567);
            default: return EmbeddedStrings.GetString(-1352009076);
        }
    }

    /// <summary>
    /// Twelve texts select parts of a table. Anything else, including the WholeTable text the
    /// formatter writes, is WholeTable. The FirstRow and LastRow texts are also used as attribute
    /// names by the PositionFlags reader and writer.
    /// </summary>
    private static SeriesKind ParseSeriesKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351915583)) return SeriesKind.Band1Vertical;
        if (value == EmbeddedStrings.GetString(-1351915535)) return SeriesKind.Band1Horizontal;
        if (value == EmbeddedStrings.GetString(-1351915551)) return SeriesKind.Band2Vertical;
        if (value == EmbeddedStrings.GetString(-1351916015)) return SeriesKind.Band2Horizontal;
        if (value == EmbeddedStrings.GetString(-1351916031)) return SeriesKind.FirstColumn;
        if (value == EmbeddedStrings.GetString(-1351915984)) return SeriesKind.FirstRow;
        if (value == EmbeddedStrings.GetString(-1351915997)) return SeriesKind.LastColumn;
        if (value == EmbeddedStrings.GetString(-1351915947)) return SeriesKind.LastRow;
        if (value == EmbeddedStrings.GetString(-1351915961)) return SeriesKind.TopRightCell;
        if (value == EmbeddedStrings.GetString(-1351915912)) return SeriesKind.TopLeftCell;
        if (value == EmbeddedStrings.GetString(-1351915923)) return SeriesKind.BottomRightCell;
        if (value == EmbeddedStrings.GetString(-1351915874)) return SeriesKind.BottomLeftCell;
        return SeriesKind.WholeTable;
    }

    private static string Format(SeriesKind value)
    {
        switch (value)
        {
            case SeriesKind.Band1Vertical: return EmbeddedStrings.GetString(-1351915583);
            case SeriesKind.Band1Horizontal: return EmbeddedStrings.GetString(-1351915535);
            case SeriesKind.Band2Vertical: return EmbeddedStrings.GetString(-1351915551);
            case SeriesKind.Band2Horizontal: return EmbeddedStrings.GetString(-1351916015);
            case SeriesKind.FirstColumn: return EmbeddedStrings.GetString(-1351916031);
            case SeriesKind.FirstRow: return EmbeddedStrings.GetString(-1351915984);
            case SeriesKind.LastColumn: return EmbeddedStrings.GetString(-1351915997);
            case SeriesKind.LastRow: return EmbeddedStrings.GetString(-1351915947);
            case SeriesKind.TopRightCell: return EmbeddedStrings.GetString(-1351915961);
            case SeriesKind.TopLeftCell: return EmbeddedStrings.GetString(-1351915912);
            case SeriesKind.BottomRightCell: return EmbeddedStrings.GetString(-1351915923);
            case SeriesKind.BottomLeftCell: return EmbeddedStrings.GetString(-1351915874);
            default: return EmbeddedStrings.GetString(-1351915885);
        }
    }

    /// <summary>
    /// Both directions are delegated to EnumNameTable, which decides how unknown text is handled.
    /// </summary>
    private static AutoFitKind? ParseAutoFitKind(string value)
    {
        return EnumNameTable.ToValue(value);
    }

    private static string Format(AutoFitKind? value)
    {
        // Null becomes default(AutoFitKind) before the lookup. A member without a name falls back
        // to the default member's name.
        string name = EnumNameTable.ToName(value.GetValueOrDefault());
        if (string.IsNullOrEmpty(name))
            name = EnumNameTable.ToName(default(AutoFitKind));
        return name;
    }

    /// <summary>
    /// Several texts map to each of Dot, Dash, DashDot and DashDotDot, and the first Dot text is
    /// the one BcKind uses for Dot. Unknown text is Solid, never null.
    /// </summary>
    private static DashStyle? ParseDashStyle(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352013887)) return DashStyle.Solid;
        if (value == EmbeddedStrings.GetString(-1351916058)) return DashStyle.Dot;
        if (value == EmbeddedStrings.GetString(-1351915904)) return DashStyle.Dot;
        if (value == EmbeddedStrings.GetString(-1351915866)) return DashStyle.Dash;
        if (value == EmbeddedStrings.GetString(-1351915851)) return DashStyle.Dash;
        if (value == EmbeddedStrings.GetString(-1351915811)) return DashStyle.Dash;
        if (value == EmbeddedStrings.GetString(-1351915825)) return DashStyle.DashDot;
        if (value == EmbeddedStrings.GetString(-1351915839)) return DashStyle.DashDot;
        if (value == EmbeddedStrings.GetString(-1351915791)) return DashStyle.DashDot;
        if (value == EmbeddedStrings.GetString(-1351917282)) return DashStyle.DashDotDot;
        if (value == EmbeddedStrings.GetString(-1351917299)) return DashStyle.DashDotDot;
        if (value == EmbeddedStrings.GetString(-1351917255)) return DashStyle.DashDotDot;
        return DashStyle.Solid;
    }

    private static string Format(DashStyle? value)
    {
        // Dot, Dash and DashDot write the first text their parser line accepts for them, so an
        // alias read in is written back in that form.
        switch (value.GetValueOrDefault(DashStyle.Solid))
        {
            case DashStyle.Dot: return EmbeddedStrings.GetString(-1351916058);
            case DashStyle.Dash: return EmbeddedStrings.GetString(-1351915866);
            case DashStyle.DashDot: return EmbeddedStrings.GetString(-1351915825);
            // DashDotDot is written with a text that the parser also checks.
            case DashStyle.DashDotDot: return EmbeddedStrings.GetString(-1351917255);
            default: return EmbeddedStrings.GetString(-1352013887);
        }
    }

    /// <summary>
    /// AtLeast and Exact have one text each. Anything else, including the Auto text the formatter
    /// writes, is Auto.
    /// </summary>
    private static KkKind? ParseKkKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351917274)) return KkKind.AtLeast;
        if (value == EmbeddedStrings.GetString(-1351917220)) return KkKind.Exact;
        return KkKind.Auto;
    }

    private static string Format(KkKind? value)
    {
        switch (value.GetValueOrDefault(KkKind.Auto))
        {
            case KkKind.AtLeast: return EmbeddedStrings.GetString(-1351917274);
            case KkKind.Exact: return EmbeddedStrings.GetString(-1351917220);
            default: return EmbeddedStrings.GetString(-1352012310);
        }
    }

    /// <summary>
    /// Four texts select Option1 to Option4. Unknown text and the Default text the formatter writes
    /// both read as Default.
    /// </summary>
    private static Alignment7? ParseAlignment7(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352034401)) return Alignment7.Option1;
        if (value == EmbeddedStrings.GetString(-1351917227)) return Alignment7.Option2;
        if (value == EmbeddedStrings.GetString(-1351917237)) return Alignment7.Option3;
        if (value == EmbeddedStrings.GetString(-1351917186)) return Alignment7.Option4;
        return Alignment7.Default;
    }

    private static string Format(Alignment7? value)
    {
        switch (value.GetValueOrDefault(Alignment7.Default))
        {
            case Alignment7.Option1: return EmbeddedStrings.GetString(-1352034401);
            case Alignment7.Option2: return EmbeddedStrings.GetString(-1351917227);
            case Alignment7.Option3: return EmbeddedStrings.GetString(-1351917237);
            case Alignment7.Option4: return EmbeddedStrings.GetString(-1351917186);
            default: return EmbeddedStrings.GetString(-1352133684);
        }
    }

    /// <summary>
    /// One exact text selects Option1, and everything else is Default. EwKind uses the same texts
    /// for its Option1 and Default.
    /// </summary>
    private static AnchorMode? ParseAnchorMode(string value)
    {
        return value == EmbeddedStrings.GetString(-1352007694) ? AnchorMode.Option1 : AnchorMode.Default;
    }

    private static string Format(AnchorMode? value)
    {
        return value.GetValueOrDefault(AnchorMode.Default) == AnchorMode.Option1 ? EmbeddedStrings.GetString(-1352007694) : EmbeddedStrings.GetString(-1352023655);
    }

    /// <summary>
    /// Adds a second option text to the AnchorMode pattern. Unknown text is Default.
    /// </summary>
    private static EwKind? ParseEwKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352007694)) return EwKind.Option1;
        if (value == EmbeddedStrings.GetString(-1351917195)) return EwKind.Option2;
        return EwKind.Default;
    }

    private static string Format(EwKind? value)
    {
        switch (value.GetValueOrDefault(EwKind.Default))
        {
            case EwKind.Option1: return EmbeddedStrings.GetString(-1352007694);
            case EwKind.Option2: return EmbeddedStrings.GetString(-1351917195);
            default: return EmbeddedStrings.GetString(-1352023655);
        }
    }

    /// <summary>
    /// Tab and Space have one text each, and anything else is Nothing. The Space text also names
    /// the spacing attribute in WriteBorder.
    /// </summary>
    private static ILineStyle ParseLineStyle(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351917212)) return ILineStyle.Tab;
        if (value == EmbeddedStrings.GetString(-1352008713)) return ILineStyle.Space;
        return ILineStyle.Nothing;
    }

    private static string Format(ILineStyle value)
    {
        switch (value)
        {
            case ILineStyle.Tab: return EmbeddedStrings.GetString(-1351917212);
            case ILineStyle.Space: return EmbeddedStrings.GetString(-1352008713);
            default: return EmbeddedStrings.GetString(-1351917158);
        }
    }

    /// <summary>
    /// End uses the text that HorizontalAlign and AngleUnit accept as an alternative for Right.
    /// Unknown text and the written Begin text both read as Begin.
    /// </summary>
    private static FieldCharType? ParseFieldCharType(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352012581)) return FieldCharType.End;
        if (value == EmbeddedStrings.GetString(-1352012620)) return FieldCharType.Separate;
        return FieldCharType.Begin;
    }

    private static string Format(FieldCharType? value)
    {
        switch (value.GetValueOrDefault(FieldCharType.Begin))
        {
            case FieldCharType.End: return EmbeddedStrings.GetString(-1352012581);
            case FieldCharType.Separate: return EmbeddedStrings.GetString(-1352012620);
            default: return EmbeddedStrings.GetString(-1351917172);
        }
    }

    /// <summary>
    /// Option4 is tested before Option3, and the formatter lists them in the same order. Unknown
    /// text becomes Default.
    /// </summary>
    private static QwKind ParseQwKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352067966)) return QwKind.Option1;
        if (value == EmbeddedStrings.GetString(-1352067996)) return QwKind.Option2;
        if (value == EmbeddedStrings.GetString(-1351917184)) return QwKind.Option4;
        if (value == EmbeddedStrings.GetString(-1351917138)) return QwKind.Option3;
        if (value == EmbeddedStrings.GetString(-1351917092)) return QwKind.Option5;
        return QwKind.Default;
    }

    private static string Format(QwKind value)
    {
        switch (value)
        {
            case QwKind.Option1: return EmbeddedStrings.GetString(-1352067966);
            case QwKind.Option2: return EmbeddedStrings.GetString(-1352067996);
            case QwKind.Option4: return EmbeddedStrings.GetString(-1351917184);
            case QwKind.Option3: return EmbeddedStrings.GetString(-1351917138);
            case QwKind.Option5: return EmbeddedStrings.GetString(-1351917092);
            default: return EmbeddedStrings.GetString(-1351917107);
        }
    }

    /// <summary>
    /// Two texts select Option1 and Option2. Anything else, including the written default text, is
    /// Default.
    /// </summary>
    private static YyKind ParseYyKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352010233)) return YyKind.Option1;
        if (value == EmbeddedStrings.GetString(-1351906770)) return YyKind.Option2;
        return YyKind.Default;
    }

    private static string Format(YyKind value)
    {
        switch (value)
        {
            case YyKind.Option1: return EmbeddedStrings.GetString(-1352010233);
            case YyKind.Option2: return EmbeddedStrings.GetString(-1351906770);
            default: return EmbeddedStrings.GetString(-1352015490);
        }
    }

    /// <summary>
    /// Seventeen texts collapse onto ten members. The first line maps the text EdgeKind uses for
    /// Thick to Single, and extra spellings map to Dotted, Dash, DotDash, DotDotDash and Wave.
    /// Unknown text becomes None.
    /// </summary>
    private static Alignment2? ParseAlignment2(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352014996)) return Alignment2.Single;
        if (value == EmbeddedStrings.GetString(-1351917057)) return Alignment2.Words;
        if (value == EmbeddedStrings.GetString(-1351912267)) return Alignment2.Single;
        if (value == EmbeddedStrings.GetString(-1352013835)) return Alignment2.Double;
        if (value == EmbeddedStrings.GetString(-1352013850)) return Alignment2.Dotted;
        if (value == EmbeddedStrings.GetString(-1351917069)) return Alignment2.Dotted;
        if (value == EmbeddedStrings.GetString(-1351917087)) return Alignment2.Dash;
        if (value == EmbeddedStrings.GetString(-1351915866)) return Alignment2.Dash;
        if (value == EmbeddedStrings.GetString(-1351910407)) return Alignment2.Wave;
        if (value == EmbeddedStrings.GetString(-1351910893)) return Alignment2.DotDotDash;
        if (value == EmbeddedStrings.GetString(-1351917479)) return Alignment2.WavyDouble;
        if (value == EmbeddedStrings.GetString(-1351917553)) return Alignment2.Dash;
        if (value == EmbeddedStrings.GetString(-1351917506)) return Alignment2.Dash;
        if (value == EmbeddedStrings.GetString(-1351910431)) return Alignment2.DotDash;
        if (value == EmbeddedStrings.GetString(-1351917526)) return Alignment2.DotDash;
        if (value == EmbeddedStrings.GetString(-1351917498)) return Alignment2.DotDotDash;
        if (value == EmbeddedStrings.GetString(-1351917456)) return Alignment2.Wave;
        return Alignment2.None;
    }

    private static string Format(Alignment2? value)
    {
        // Only one text is written per member, mostly the text EdgeKind writes for the matching
        // style. An alias read in therefore comes out in that single form on the next write.
        switch (value.GetValueOrDefault(Alignment2.None))
        {
            case Alignment2.Single: return EmbeddedStrings.GetString(-1351912267);
            case Alignment2.Double: return EmbeddedStrings.GetString(-1352013835);
            case Alignment2.Dotted: return EmbeddedStrings.GetString(-1352013850);
            case Alignment2.Dash: return EmbeddedStrings.GetString(-1351915866);
            case Alignment2.DotDash: return EmbeddedStrings.GetString(-1351910431);
            case Alignment2.DotDotDash: return EmbeddedStrings.GetString(-1351910893);
            case Alignment2.Wave: return EmbeddedStrings.GetString(-1351910407);
            case Alignment2.WavyDouble: return EmbeddedStrings.GetString(-1351917479);
            case Alignment2.Words: return EmbeddedStrings.GetString(-1351917057);
            default: return EmbeddedStrings.GetString(-1352009287);
        }
    }

    /// <summary>
    /// One exact text is Restart. Every other text, including the written Continue text, reads as
    /// Continue.
    /// </summary>
    private static MergeKind? ParseMergeKind(string value)
    {
        return value == EmbeddedStrings.GetString(-1351917472) ? MergeKind.Restart : MergeKind.Continue;
    }

    private static string Format(MergeKind? value)
    {
        return value.GetValueOrDefault(MergeKind.Continue) == MergeKind.Restart ? EmbeddedStrings.GetString(-1351917472) : EmbeddedStrings.GetString(-1351917422);
    }

    /// <summary>
    /// Column and Page share their texts with AlignmentKind. Anything else becomes TextWrapping.
    /// </summary>
    private static BreakKind? ParseBreakKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352009515)) return BreakKind.Column;
        if (value == EmbeddedStrings.GetString(-1352009558)) return BreakKind.Page;
        return BreakKind.TextWrapping;
    }

    private static string Format(BreakKind? value)
    {
        switch (value.GetValueOrDefault(BreakKind.TextWrapping))
        {
            case BreakKind.Page: return EmbeddedStrings.GetString(-1352009558);
            case BreakKind.Column: return EmbeddedStrings.GetString(-1352009515);
            default: return EmbeddedStrings.GetString(-1351917435);
        }
    }

    /// <summary>
    /// Eight texts select members, and unknown text gives null. This type is registered with no
    /// formatter, so it can be read but not written.
    /// </summary>
    private static FyTag? ParseFyTag(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351917392)) return FyTag.MajorAscii;
        if (value == EmbeddedStrings.GetString(-1351917407)) return FyTag.MajorHAnsi;
        if (value == EmbeddedStrings.GetString(-1351917362)) return FyTag.MinorAscii;
        if (value == EmbeddedStrings.GetString(-1351917313)) return FyTag.MinorHAnsi;
        if (value == EmbeddedStrings.GetString(-1351917332)) return FyTag.MajorBidi;
        if (value == EmbeddedStrings.GetString(-1351916772)) return FyTag.MinorBidi;
        if (value == EmbeddedStrings.GetString(-1351916788)) return FyTag.MajorEastAsia;
        if (value == EmbeddedStrings.GetString(-1351916744)) return FyTag.MinorEastAsia;
        return null;
    }

    /// <summary>
    /// Twenty-six texts map onto twelve members. Dark1, Dark2, Light1 and Light2 accept four texts
    /// each, and Hyperlink and FollowedHyperlink two each. Unknown text returns None, not null. No
    /// formatter is registered.
    /// </summary>
    private static CalendarMonth? ParseCalendarMonth(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351916764)) return CalendarMonth.Accent1;
        if (value == EmbeddedStrings.GetString(-1351916714)) return CalendarMonth.Accent2;
        if (value == EmbeddedStrings.GetString(-1351916728)) return CalendarMonth.Accent3;
        if (value == EmbeddedStrings.GetString(-1351916678)) return CalendarMonth.Accent4;
        if (value == EmbeddedStrings.GetString(-1351916692)) return CalendarMonth.Accent5;
        if (value == EmbeddedStrings.GetString(-1351916642)) return CalendarMonth.Accent6;
        if (value == EmbeddedStrings.GetString(-1351916656)) return CalendarMonth.Dark1;
        if (value == EmbeddedStrings.GetString(-1351916668)) return CalendarMonth.Dark2;
        if (value == EmbeddedStrings.GetString(-1351916616)) return CalendarMonth.Dark1;
        if (value == EmbeddedStrings.GetString(-1351916628)) return CalendarMonth.Dark2;
        if (value == EmbeddedStrings.GetString(-1351916640)) return CalendarMonth.Hyperlink;
        if (value == EmbeddedStrings.GetString(-1351916588)) return CalendarMonth.Dark1;
        if (value == EmbeddedStrings.GetString(-1351916598)) return CalendarMonth.Dark2;
        if (value == EmbeddedStrings.GetString(-1351916608)) return CalendarMonth.Dark1;
        if (value == EmbeddedStrings.GetString(-1351916554)) return CalendarMonth.Dark2;
        if (value == EmbeddedStrings.GetString(-1351916564)) return CalendarMonth.Light1;
        if (value == EmbeddedStrings.GetString(-1351916574)) return CalendarMonth.Light2;
        if (value == EmbeddedStrings.GetString(-1351917032)) return CalendarMonth.Light1;
        if (value == EmbeddedStrings.GetString(-1351917042)) return CalendarMonth.Light2;
        if (value == EmbeddedStrings.GetString(-1351917052)) return CalendarMonth.Light1;
        if (value == EmbeddedStrings.GetString(-1351916999)) return CalendarMonth.Light2;
        if (value == EmbeddedStrings.GetString(-1351917014)) return CalendarMonth.Light1;
        if (value == EmbeddedStrings.GetString(-1351916968)) return CalendarMonth.Light2;
        if (value == EmbeddedStrings.GetString(-1351916986)) return CalendarMonth.FollowedHyperlink;
        if (value == EmbeddedStrings.GetString(-1351916946)) return CalendarMonth.FollowedHyperlink;
        if (value == EmbeddedStrings.GetString(-1351916959)) return CalendarMonth.Hyperlink;
        return CalendarMonth.None;
    }

    /// <summary>
    /// Tests three option texts plus the None text. Unknown text is null, and null writes None's
    /// text.
    /// </summary>
    private static DqKind? ParseDqKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351916911)) return DqKind.Option2;
        if (value == EmbeddedStrings.GetString(-1351916925)) return DqKind.Option1;
        if (value == EmbeddedStrings.GetString(-1351916878)) return DqKind.Option3;
        if (value == EmbeddedStrings.GetString(-1352009287)) return DqKind.None;
        return null;
    }

    private static string Format(DqKind? value)
    {
        switch (value.GetValueOrDefault(DqKind.None))
        {
            case DqKind.Option2: return EmbeddedStrings.GetString(-1351916911);
            case DqKind.Option1: return EmbeddedStrings.GetString(-1351916925);
            case DqKind.Option3: return EmbeddedStrings.GetString(-1351916878);
            default: return EmbeddedStrings.GetString(-1352009287);
        }
    }

    /// <summary>
    /// Unknown text is null, while null is written with the Default text, which reads back as
    /// Default.
    /// </summary>
    private static F8Kind? ParseF8Kind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351916892)) return F8Kind.Option1;
        if (value == EmbeddedStrings.GetString(-1351916854)) return F8Kind.Option2;
        if (value == EmbeddedStrings.GetString(-1351916829)) return F8Kind.Default;
        return null;
    }

    private static string Format(F8Kind? value)
    {
        switch (value.GetValueOrDefault(F8Kind.Default))
        {
            case F8Kind.Option1: return EmbeddedStrings.GetString(-1351916892);
            case F8Kind.Option2: return EmbeddedStrings.GetString(-1351916854);
            default: return EmbeddedStrings.GetString(-1351916829);
        }
    }

    /// <summary>
    /// Tests two texts. Unknown text is null, and null is written as Margin.
    /// </summary>
    private static A8Flag? ParseA8Flag(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351914225)) return A8Flag.Default;
        if (value == EmbeddedStrings.GetString(-1352016523)) return A8Flag.Margin;
        return null;
    }

    private static string Format(A8Flag? value)
    {
        return value.GetValueOrDefault(A8Flag.Margin) == A8Flag.Default ? EmbeddedStrings.GetString(-1351914225) : EmbeddedStrings.GetString(-1352016523);
    }

    /// <summary>
    /// Uses the Left, Center and Right texts shared with HorizontalAlign. Unknown text is null, and
    /// null writes Left.
    /// </summary>
    private static C8Kind? ParseC8Kind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352013960)) return C8Kind.Center;
        if (value == EmbeddedStrings.GetString(-1352009606)) return C8Kind.Left;
        if (value == EmbeddedStrings.GetString(-1352009615)) return C8Kind.Right;
        return null;
    }

    private static string Format(C8Kind? value)
    {
        switch (value.GetValueOrDefault(C8Kind.Left))
        {
            case C8Kind.Center: return EmbeddedStrings.GetString(-1352013960);
            case C8Kind.Right: return EmbeddedStrings.GetString(-1352009615);
            default: return EmbeddedStrings.GetString(-1352009606);
        }
    }

    /// <summary>
    /// Unknown text is null. Null and BothSides write the same text, so null reads back as
    /// BothSides.
    /// </summary>
    private static Alignment5? ParseAlignment5(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351914240)) return Alignment5.BothSides;
        if (value == EmbeddedStrings.GetString(-1351914192)) return Alignment5.Largest;
        if (value == EmbeddedStrings.GetString(-1352009606)) return Alignment5.Left;
        if (value == EmbeddedStrings.GetString(-1352009615)) return Alignment5.Right;
        return null;
    }

    private static string Format(Alignment5? value)
    {
        switch (value.GetValueOrDefault(Alignment5.BothSides))
        {
            case Alignment5.Largest: return EmbeddedStrings.GetString(-1351914192);
            case Alignment5.Left: return EmbeddedStrings.GetString(-1352009606);
            case Alignment5.Right: return EmbeddedStrings.GetString(-1352009615);
            default: return EmbeddedStrings.GetString(-1351914240);
        }
    }

    /// <summary>
    /// Option2 shares its text with KzKind.Start and AzKind.Default. Unknown text is null, and null
    /// writes Default.
    /// </summary>
    private static DisplayType? ParseDisplayType(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351914206)) return DisplayType.Default;
        if (value == EmbeddedStrings.GetString(-1351914155)) return DisplayType.Option1;
        if (value == EmbeddedStrings.GetString(-1351916313)) return DisplayType.Option2;
        if (value == EmbeddedStrings.GetString(-1351914174)) return DisplayType.Option3;
        if (value == EmbeddedStrings.GetString(-1351914123)) return DisplayType.Option4;
        return null;
    }

    private static string Format(DisplayType? value)
    {
        switch (value.GetValueOrDefault(DisplayType.Default))
        {
            case DisplayType.Option2: return EmbeddedStrings.GetString(-1351916313);
            case DisplayType.Option3: return EmbeddedStrings.GetString(-1351914174);
            case DisplayType.Option4: return EmbeddedStrings.GetString(-1351914123);
            case DisplayType.Option1: return EmbeddedStrings.GetString(-1351914155);
            default: return EmbeddedStrings.GetString(-1351914206);
        }
    }

    /// <summary>
    /// Four texts select options, and none of them selects None. The None text the formatter writes
    /// for null or None therefore reads back as null.
    /// </summary>
    private static IwKind? ParseIwKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351914137)) return IwKind.Option2;
        if (value == EmbeddedStrings.GetString(-1351914090)) return IwKind.Option3;
        if (value == EmbeddedStrings.GetString(-1351914102)) return IwKind.Option4;
        if (value == EmbeddedStrings.GetString(-1351914051)) return IwKind.Option1;
        return null;
    }

    private static string Format(IwKind? value)
    {
        switch (value.GetValueOrDefault(IwKind.None))
        {
            case IwKind.Option2: return EmbeddedStrings.GetString(-1351914137);
            case IwKind.Option3: return EmbeddedStrings.GetString(-1351914090);
            case IwKind.Option4: return EmbeddedStrings.GetString(-1351914102);
            case IwKind.Option1: return EmbeddedStrings.GetString(-1351914051);
            default: return EmbeddedStrings.GetString(-1352009287);
        }
    }

    /// <summary>
    /// Four texts are recognised, and unknown text is null. Null writes the Default text, which
    /// reads back as Default.
    /// </summary>
    private static DisplayMode? ParseDisplayMode(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351914074)) return DisplayMode.Default;
        if (value == EmbeddedStrings.GetString(-1351914025)) return DisplayMode.Option1;
        if (value == EmbeddedStrings.GetString(-1351914043)) return DisplayMode.Option3;
        if (value == EmbeddedStrings.GetString(-1351913993)) return DisplayMode.Option2;
        return null;
    }

    private static string Format(DisplayMode? value)
    {
        switch (value.GetValueOrDefault(DisplayMode.Default))
        {
            case DisplayMode.Option1: return EmbeddedStrings.GetString(-1351914025);
            case DisplayMode.Option3: return EmbeddedStrings.GetString(-1351914043);
            case DisplayMode.Option2: return EmbeddedStrings.GetString(-1351913993);
            default: return EmbeddedStrings.GetString(-1351914074);
        }
    }

    /// <summary>
    /// Default uses the same text as KzKind.Start. Unknown text is null, and null writes Default.
    /// </summary>
    private static AzKind? ParseAzKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351916313)) return AzKind.Default;
        if (value == EmbeddedStrings.GetString(-1351914008)) return AzKind.Option2;
        if (value == EmbeddedStrings.GetString(-1351914469)) return AzKind.Option1;
        return null;
    }

    private static string Format(AzKind? value)
    {
        switch (value.GetValueOrDefault(AzKind.Default))
        {
            case AzKind.Option1: return EmbeddedStrings.GetString(-1351914469);
            case AzKind.Option2: return EmbeddedStrings.GetString(-1351914008);
            default: return EmbeddedStrings.GetString(-1351916313);
        }
    }

    /// <summary>
    /// Margin shares its text with WyKind. None writes the shared None text, which this parser does
    /// not test, so it reads back as null.
    /// </summary>
    private static OwKind? ParseOwKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352029040)) return OwKind.Option1;
        if (value == EmbeddedStrings.GetString(-1352016523)) return OwKind.Margin;
        return null;
    }

    private static string Format(OwKind? value)
    {
        switch (value.GetValueOrDefault(OwKind.None))
        {
            case OwKind.Option1: return EmbeddedStrings.GetString(-1352029040);
            case OwKind.Margin: return EmbeddedStrings.GetString(-1352016523);
            default: return EmbeddedStrings.GetString(-1352009287);
        }
    }

    /// <summary>
    /// Two texts are recognised. The Default text written for null is the one YyKind writes for its
    /// default, and it reads back as null here.
    /// </summary>
    private static QwMode? ParseQwMode(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352010664)) return QwMode.Option1;
        if (value == EmbeddedStrings.GetString(-1351914486)) return QwMode.Option2;
        return null;
    }

    private static string Format(QwMode? value)
    {
        switch (value.GetValueOrDefault(QwMode.Default))
        {
            case QwMode.Option1: return EmbeddedStrings.GetString(-1352010664);
            case QwMode.Option2: return EmbeddedStrings.GetString(-1351914486);
            default: return EmbeddedStrings.GetString(-1352015490);
        }
    }

    /// <summary>
    /// Tests five texts, None among them, and unknown text is null. The formatter's default branch
    /// covers members without a case.
    /// </summary>
    private static ControlPointMode? ParseControlPointMode(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352009287)) return ControlPointMode.None;
        if (value == EmbeddedStrings.GetString(-1352011884)) return ControlPointMode.Option4;
        if (value == EmbeddedStrings.GetString(-1351914435)) return ControlPointMode.Option5;
        if (value == EmbeddedStrings.GetString(-1352011827)) return ControlPointMode.Option2;
        if (value == EmbeddedStrings.GetString(-1351914454)) return ControlPointMode.Option3;
        return null;
    }

    private static string Format(ControlPointMode? value)
    {
        switch (value.GetValueOrDefault(ControlPointMode.None))
        {
            case ControlPointMode.None: return EmbeddedStrings.GetString(-1352009287);
            case ControlPointMode.Option4: return EmbeddedStrings.GetString(-1352011884);
            case ControlPointMode.Option5: return EmbeddedStrings.GetString(-1351914435);
            case ControlPointMode.Option2: return EmbeddedStrings.GetString(-1352011827);
            case ControlPointMode.Option3: return EmbeddedStrings.GetString(-1351914454);
            default: return EmbeddedStrings.GetString(-1351914408);
        }
    }

    /// <summary>
    /// Tests None plus five options. Unknown text is null, and null writes None's text.
    /// </summary>
    private static Alignment4? ParseAlignment4(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352009287)) return Alignment4.None;
        if (value == EmbeddedStrings.GetString(-1351914417)) return Alignment4.Option1;
        if (value == EmbeddedStrings.GetString(-1351914429)) return Alignment4.Option2;
        if (value == EmbeddedStrings.GetString(-1351914379)) return Alignment4.Option3;
        if (value == EmbeddedStrings.GetString(-1351914392)) return Alignment4.Option4;
        if (value == EmbeddedStrings.GetString(-1351914342)) return Alignment4.Option5;
        return null;
    }

    private static string Format(Alignment4? value)
    {
        switch (value.GetValueOrDefault(Alignment4.None))
        {
            case Alignment4.Option1: return EmbeddedStrings.GetString(-1351914417);
            case Alignment4.Option2: return EmbeddedStrings.GetString(-1351914429);
            case Alignment4.Option3: return EmbeddedStrings.GetString(-1351914379);
            case Alignment4.Option4: return EmbeddedStrings.GetString(-1351914392);
            case Alignment4.Option5: return EmbeddedStrings.GetString(-1351914342);
            default: return EmbeddedStrings.GetString(-1352009287);
        }
    }

    /// <summary>
    /// Unknown text is null. Null writes Option1's text, not Default's.
    /// </summary>
    private static JkKind? ParseJkKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351914355)) return JkKind.Option2;
        if (value == EmbeddedStrings.GetString(-1351914366)) return JkKind.Option1;
        if (value == EmbeddedStrings.GetString(-1351914312)) return JkKind.Default;
        return null;
    }

    private static string Format(JkKind? value)
    {
        switch (value.GetValueOrDefault(JkKind.Option1))
        {
            case JkKind.Default: return EmbeddedStrings.GetString(-1351914312);
            case JkKind.Option2: return EmbeddedStrings.GetString(-1351914355);
            default: return EmbeddedStrings.GetString(-1351914366);
        }
    }

    /// <summary>
    /// Only Primary and Secondary are parsed. The formatter's Text default writes a text for which
    /// this parser returns null.
    /// </summary>
    private static EyKind? ParseEyKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1352067996)) return EyKind.Primary;
        if (value == EmbeddedStrings.GetString(-1351914319)) return EyKind.Secondary;
        return null;
    }

    private static string Format(EyKind? value)
    {
        switch (value.GetValueOrDefault(EyKind.Text))
        {
            case EyKind.Primary: return EmbeddedStrings.GetString(-1352067996);
            case EyKind.Secondary: return EmbeddedStrings.GetString(-1351914319);
            default: return EmbeddedStrings.GetString(-1352015407);
        }
    }

    /// <summary>
    /// Tests thirteen texts, None included, and unknown text is null. Default and members without a
    /// case write a text this parser does not test.
    /// </summary>
    private static KyKind? ParseKyKind(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351914336)) return KyKind.Option2;
        if (value == EmbeddedStrings.GetString(-1351914290)) return KyKind.Option3;
        if (value == EmbeddedStrings.GetString(-1351914250)) return KyKind.Option1;
        if (value == EmbeddedStrings.GetString(-1351914272)) return KyKind.Option7;
        if (value == EmbeddedStrings.GetString(-1352092565)) return KyKind.Option6;
        if (value == EmbeddedStrings.GetString(-1351913668)) return KyKind.Option12;
        if (value == EmbeddedStrings.GetString(-1351913708)) return KyKind.Option8;
        if (value == EmbeddedStrings.GetString(-1351913679)) return KyKind.Option13;
        if (value == EmbeddedStrings.GetString(-1351913720)) return KyKind.Option9;
        if (value == EmbeddedStrings.GetString(-1351913692)) return KyKind.Option11;
        if (value == EmbeddedStrings.GetString(-1351913637)) return KyKind.Option4;
        if (value == EmbeddedStrings.GetString(-1351913602)) return KyKind.Option5;
        if (value == EmbeddedStrings.GetString(-1352009287)) return KyKind.None;
        return null;
    }

    private static string Format(KyKind? value)
    {
        switch (value.GetValueOrDefault(KyKind.Default))
        {
            case KyKind.Option2: return EmbeddedStrings.GetString(-1351914336);
            case KyKind.Option3: return EmbeddedStrings.GetString(-1351914290);
            case KyKind.Option1: return EmbeddedStrings.GetString(-1351914250);
            case KyKind.Option7: return EmbeddedStrings.GetString(-1351914272);
            case KyKind.Option6: return EmbeddedStrings.GetString(-1352092565);
            case KyKind.Option12: return EmbeddedStrings.GetString(-1351913668);
            case KyKind.Option8: return EmbeddedStrings.GetString(-1351913708);
            case KyKind.Option13: return EmbeddedStrings.GetString(-1351913679);
            case KyKind.Option9: return EmbeddedStrings.GetString(-1351913720);
            case KyKind.Option11: return EmbeddedStrings.GetString(-1351913692);
            case KyKind.Option4: return EmbeddedStrings.GetString(-1351913637);
            case KyKind.Option5: return EmbeddedStrings.GetString(-1351913602);
            case KyKind.None: return EmbeddedStrings.GetString(-1352009287);
            default: return EmbeddedStrings.GetString(-1351913628);
        }
    }

    /// <summary>
    /// Two texts select Landscape and Portrait, and unknown text is null.
    /// </summary>
    private static Orientation? ParseOrientation(string value)
    {
        if (value == EmbeddedStrings.GetString(-1351913580)) return Orientation.Landscape;
        if (value == EmbeddedStrings.GetString(-1352014447)) return Orientation.Portrait;
        return null;
    }

    private static string Format(Orientation? value)
    {
        // Default and any member without a case write an empty string. SetAttributeValue keeps an
        // empty attribute rather than removing it.
        switch (value.GetValueOrDefault(Orientation.Default))
        {
            case Orientation.Portrait: return EmbeddedStrings.GetString(-1352014447);
            case Orientation.Landscape: return EmbeddedStrings.GetString(-1351913580);
            default: return string.Empty;
        }
    }

    #endregion

    #region Elements

    /// <summary>
    /// Always writes the style attribute. Size, space and color follow only for styles ordered
    /// after Nil in EdgeKind. Color is skipped when empty, so an existing color attribute on the
    /// element is left untouched.
    /// </summary>
    private static void WriteBorder(XElement element, XNamespace ns, Border2 border)
    {
        WriteAttribute<EdgeKind?>(element, ns, EmbeddedStrings.GetString(-1351910977), border.Style());
        if (border.Style() > EdgeKind.Nil)
        {
            // Styles ordered at or before Inset store eight times the width, and later styles
            // store the width itself. A width of 0.75 gives 6 in the first group and 0 in the
            // second, because the cast truncates.
            int size = border.Style() <= EdgeKind.Inset ? (int)(border.Width() * 8d) : (int)border.Width();
            WriteAttribute<int>(element, ns, EmbeddedStrings.GetString(-1351913589), size);
            // Space is truncated to an integer with no unit conversion, unlike the twip
            // conversions used by the other writers.
            WriteAttribute<int>(element, ns, EmbeddedStrings.GetString(-1352008713), (int)border.Space());
            if (!border.Color().IsEmpty())
                WriteAttribute<Color?>(element, ns, EmbeddedStrings.GetString(-1352011963), border.Color());
        }
    }

    /// <summary>
    /// Reads the alignment from the value attribute, the leader from its own attribute, and the
    /// position as an integer divided by 20, so 1440 gives 72. A missing alignment is Clear, a
    /// missing or unknown leader is None, and a missing position is 0.
    /// </summary>
    private static AngleValue ReadAngleValue(XElement element, XNamespace ns)
    {
        AngleUnit alignment = ReadDefaultAttribute<AngleUnit?>(element, ns).GetValueOrDefault(AngleUnit.Clear);
        BcKind leader = ReadAttribute<BcKind?>(element, ns, EmbeddedStrings.GetString(-1351913600)).GetValueOrDefault(BcKind.None);
        return new AngleValue(ReadAttribute<int>(element, ns, EmbeddedStrings.GetString(-1351913547)) / 20d, alignment, leader);
    }

    /// <summary>
    /// Mirrors the reader. The position is converted from points with UnitConverter2.FromPoints to
    /// twips and truncated, and the reader divides that integer by 20 again.
    /// </summary>
    private static void WriteAngleValue(XElement element, XNamespace ns, AngleValue tab)
    {
        WriteAttribute<AngleUnit?>(element, ns, EmbeddedStrings.GetString(-1351910977), tab.Alignment());
        WriteAttribute<BcKind?>(element, ns, EmbeddedStrings.GetString(-1351913600), tab.Leader());
        WriteAttribute<int>(element, ns, EmbeddedStrings.GetString(-1351913547), (int)UnitConverter2.FromPoints(tab.Position(), UnitKind.Twip));
    }

    /// <summary>
    /// The unit decides how the shared amount attribute is read. Twips divides the integer by 20,
    /// and Percent parses text. Auto, or a missing or unknown unit, leaves the amount at 0.
    /// </summary>
    private static Alignment ReadAlignment(XElement element, XNamespace ns)
    {
        LengthUnit unit = ReadAttribute<LengthUnit?>(element, ns, EmbeddedStrings.GetString(-1352025658)).GetValueOrDefault(LengthUnit.Auto);
        double amount = 0d;

        if (unit == LengthUnit.Twips)
        {
            amount = ReadAttribute<int>(element, ns, EmbeddedStrings.GetString(-1351912079)) / 20d;
        }
        else if (unit == LengthUnit.Percent)
        {
            string text = ReadAttribute<string>(element, ns, EmbeddedStrings.GetString(-1351912079));
            if (!string.IsNullOrEmpty(text))
            {
                double divisor = 1d;
                // A trailing percent sign means the number is already a percentage, with divisor
                // 1, so "50%" gives 50. Without the sign the number is in fiftieths, so "2500"
                // gives 50. TrimEnd strips every trailing percent sign.
                if (text.EndsWith(EmbeddedStrings.GetString(-1352019626)))
                    text = text.TrimEnd('%');
                else
                    divisor = 50d;

                // This uses the invariant culture. A text that fails to parse leaves the amount at
                // 0, and the unit stays Percent.
                if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out double parsed))
                    amount = parsed / divisor;
            }
        }

        return new Alignment(amount, unit);
    }

    /// <summary>
    /// Always writes the unit first. Percent writes the value times 50, truncated and without a
    /// percent sign, so ReadAlignment divides by 50 again; 12.5 writes 625. Auto writes an amount
    /// of 0.
    /// </summary>
    private static void WriteAlignment(XElement element, XNamespace ns, Alignment alignment)
    {
        WriteAttribute<LengthUnit?>(element, ns, EmbeddedStrings.GetString(-1352025658), alignment.Unit());
        switch (alignment.Unit())
        {
            case LengthUnit.Twips:
                WriteAttribute<int>(element, ns, EmbeddedStrings.GetString(-1351912079), (int)UnitConverter2.FromPoints(alignment.Value(), UnitKind.Twip));
                return;
            case LengthUnit.Percent:
                WriteAttribute<int?>(element, ns, EmbeddedStrings.GetString(-1351912079), (int)(alignment.Value() * 50d));
                return;
            default:
                WriteAttribute<int>(element, ns, EmbeddedStrings.GetString(-1351912079), 0);
                return;
        }
    }

    /// <summary>
    /// A missing or unknown kind becomes Twips. The value attribute is divided by 20 and is 0 when
    /// absent, which is what an Auto measure written by WriteMeasure leaves behind.
    /// </summary>
    private static MeasureValue ReadMeasure(XElement element, XNamespace ns)
    {
        CellKind kind = ReadAttribute<CellKind?>(element, ns, EmbeddedStrings.GetString(-1351913557)).GetValueOrDefault(CellKind.Twips);
        return new MeasureValue(ReadDefaultAttribute<int>(element, ns) / 20d, kind);
    }

    private static void WriteMeasure(XElement element, XNamespace ns, MeasureValue measure)
    {
        WriteAttribute<CellKind?>(element, ns, EmbeddedStrings.GetString(-1351913557), measure.Kind());
        // Auto writes no value attribute, so a value already on the element is left in place.
        if (measure.Kind() != CellKind.Auto)
            WriteDefaultAttribute<int>(element, ns, (int)UnitConverter2.FromPoints(measure.Value(), UnitKind.Twip));
    }

    /// <summary>
    /// A hexadecimal value attribute takes priority. When it is present and parses, the flags come
    /// from it alone, and the six boolean attributes are not read.
    /// </summary>
    private static PositionFlags ReadPositionFlags(XElement element, XNamespace ns)
    {
        PositionFlags flags = default(PositionFlags);
        string hex = ReadDefaultAttribute<string>(element, ns);
        if (!string.IsNullOrWhiteSpace(hex) && int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int bits))
        {
            // Shifts out the low five bits and keeps eight. The low four result bits pass through,
            // bits 4 and 5 are inverted, and higher bits are dropped. For "04A0" (1184), the shift
            // gives 37 (binary 100101), and 5 | 16 gives 21.
            bits = bits >> 5 & 255;
            return (PositionFlags)(bits & 15 | ~bits & 48);
        }

        if (ReadAttribute<bool?>(element, ns, EmbeddedStrings.GetString(-1351913505)).GetValueOrDefault(false))
            flags |= PositionFlags.FirstColumn;
        if (ReadAttribute<bool?>(element, ns, EmbeddedStrings.GetString(-1351915984)).GetValueOrDefault(false))
            flags |= PositionFlags.FirstRow;
        if (ReadAttribute<bool?>(element, ns, EmbeddedStrings.GetString(-1351913523)).GetValueOrDefault(false))
            flags |= PositionFlags.LastColumn;
        if (ReadAttribute<bool?>(element, ns, EmbeddedStrings.GetString(-1351915947)).GetValueOrDefault(false))
            flags |= PositionFlags.LastRow;
        // The last two attributes are inverted: the flag is set when the attribute is false or
        // missing. An element with none of the six attributes therefore yields HorizontalBand |
        // VerticalBand.
        if (!ReadAttribute<bool?>(element, ns, EmbeddedStrings.GetString(-1351913478)).GetValueOrDefault(false))
            flags |= PositionFlags.HorizontalBand;
        if (!ReadAttribute<bool?>(element, ns, EmbeddedStrings.GetString(-1351913492)).GetValueOrDefault(false))
            flags |= PositionFlags.VerticalBand;
        return flags;
    }

    /// <summary>
    /// Always writes all six booleans, with the two band attributes inverted to match the reader.
    /// It never writes the hexadecimal form, so flags read from hex are written back as booleans.
    /// </summary>
    private static void WritePositionFlags(XElement element, XNamespace ns, PositionFlags flags)
    {
        WriteAttribute<bool>(element, ns, EmbeddedStrings.GetString(-1351913505), (flags & PositionFlags.FirstColumn) == PositionFlags.FirstColumn);
        WriteAttribute<bool>(element, ns, EmbeddedStrings.GetString(-1351915984), (flags & PositionFlags.FirstRow) == PositionFlags.FirstRow);
        WriteAttribute<bool>(element, ns, EmbeddedStrings.GetString(-1351913523), (flags & PositionFlags.LastColumn) == PositionFlags.LastColumn);
        WriteAttribute<bool>(element, ns, EmbeddedStrings.GetString(-1351915947), (flags & PositionFlags.LastRow) == PositionFlags.LastRow);
        WriteAttribute<bool>(element, ns, EmbeddedStrings.GetString(-1351913478), (flags & PositionFlags.HorizontalBand) != PositionFlags.HorizontalBand);
        WriteAttribute<bool>(element, ns, EmbeddedStrings.GetString(-1351913492), (flags & PositionFlags.VerticalBand) != PositionFlags.VerticalBand);
    }

    /// <summary>
    /// Looks up the amount attribute in XmlNamespaces.DefaultNamespace, with ReadAttribute's
    /// local-name fallback, and divides the integer by 20. A missing attribute gives 0.
    /// </summary>
    private static ChildItem ReadChildItem(XElement element, XNamespace ns)
    {
        return new ChildItem(ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351912079)).GetValueOrDefault(0) / 20d);
    }

    private static void WriteChildItem(XElement element, XNamespace ns, ChildItem item)
    {
        // Writes the amount in the given namespace as int?, converting points to twips with
        // truncation.
        WriteAttribute<int?>(element, ns, EmbeddedStrings.GetString(-1351912079), (int)UnitConverter2.FromPoints(item.Value(), UnitKind.Twip));
    }

    #endregion

    #region Make

    /// <summary>
    /// Converts a string to a value of the specified type.
    /// </summary>
    public static T ParseValue<T>(string value)
    {
        // The lookup uses the exact typeof(T), so ParseValue<int> and ParseValue<int?> reach
        // different parsers. An unregistered type, including a base or interface type, throws
        // NotSupportedException. The cast cannot fail, because registration stored a
        // ValueParser<T> under the same T.
        if (!parsers.TryGetValue(typeof(T), out Delegate parser))
            throw new NotSupportedException();

        return (parser as ValueParser<T>).Invoke(value);
    }

    /// <summary>
    /// Converts a value to its string representation.
    /// </summary>
    public static string FormatValue<T>(T value)
    {
        // Also uses an exact-type lookup. CalendarMonth? and FyTag?, registered with a null
        // formatter, throw here just like unregistered types.
        if (!formatters.TryGetValue(typeof(T), out Delegate formatter))
            throw new NotSupportedException();

        return (formatter as ValueFormatter<T>).Invoke(value);
    }

    /// <summary>
    /// Converts the XML attribute value to its type, looking up the attribute by namespace and then by local name.
    /// </summary>
    public static T ReadAttribute<T>(XElement element, XNamespace ns, string name)
    {
        // First tries the exact qualified name. Failing that, it takes the first attribute in
        // document order with that local name, in any namespace. A missing attribute returns
        // default(T) without calling the parser, so a missing ByToggle is the enum's zero value,
        // not On.
        XAttribute attribute = element.Attribute(XName.Get(name, ns.NamespaceName))
            ?? element.Attributes().FirstOrDefault(a => a.Name.LocalName == name);

        if (attribute == null)
            return default(T);

        return ParseValue<T>(attribute.Value);
    }

    /// <summary>
    /// Converts the value of the attribute without namespace to its type.
    /// </summary>
    public static T ReadAttributeByName<T>(XElement element, string name)
    {
        // Matches only an attribute with no namespace, and there is no local-name fallback.
        XAttribute attribute = element.Attribute(XName.Get(name));
        if (attribute == null)
            return default(T);

        return ParseValue<T>(attribute.Value);
    }

    /// <summary>
    /// Converts the value attribute of the element to its type.
    /// </summary>
    public static T ReadDefaultAttribute<T>(XElement element, XNamespace ns)
    {
        // Uses the same two-step lookup as ReadAttribute, with the fixed value-attribute name
        // taken from EmbeddedStrings.
        string name = EmbeddedStrings.GetString(-1351910977);
        XAttribute attribute = element.Attribute(XName.Get(name, ns.NamespaceName))
            ?? element.Attributes().FirstOrDefault(a => a.Name.LocalName == EmbeddedStrings.GetString(-1351910977));

        if (attribute == null)
            return default(T);

        return ParseValue<T>(attribute.Value);
    }

    /// <summary>
    /// Converts the value attribute without namespace to its type.
    /// </summary>
    public static T ReadUnqualifiedValue<T>(XElement element)
    {
        // Reads only the unqualified value attribute. A missing attribute gives default(T).
        XAttribute attribute = element.Attribute(XName.Get(EmbeddedStrings.GetString(-1351910977)));
        if (attribute == null)
            return default(T);

        return ParseValue<T>(attribute.Value);
    }

    /// <summary>
    /// Parses a single XML element to its value.
    /// </summary>
    public static T ReadElement<T>(XElement element, XNamespace ns)
    {
        // Looks up the reader by exact type and passes the element and namespace through
        // unchanged. Border2 and unregistered types throw NotSupportedException.
        if (!elementReaders.TryGetValue(typeof(T), out Delegate reader))
            throw new NotSupportedException();

        return (reader as ElementReader<T>).Invoke(element, ns);
    }

    /// <summary>
    /// Returns the value of the attribute of the child element with the specified names.
    /// </summary>
    public static T ReadChildAttribute<T>(XElement element, string name, XNamespace ns, string attributeName)
    {
        // Takes the first child with the qualified name, and the attribute must be in that same
        // namespace, with no local-name fallback. A missing child or attribute gives default(T).
        XElement child = element.Element(XName.Get(name, ns.NamespaceName));
        if (child == null)
            return default(T);

        XAttribute attribute = child.Attribute(XName.Get(attributeName, ns.NamespaceName));
        if (attribute == null)
            return default(T);

        return ParseValue<T>(attribute.Value);
    }

    /// <summary>
    /// Returns the value of the attribute of the child element with the specified local names.
    /// </summary>
    public static T ReadChildAttributeNoNs<T>(XElement element, string name, string attributeName)
    {
        // Both the child name and the attribute name are matched without a namespace.
        XElement child = element.Element(XName.Get(name));
        if (child == null)
            return default(T);

        XAttribute attribute = child.Attribute(XName.Get(attributeName));
        if (attribute == null)
            return default(T);

        return ParseValue<T>(attribute.Value);
    }

    /// <summary>
    /// Returns the value attribute of the child element in the specified namespace.
    /// </summary>
    public static T ReadChildValue<T>(XElement element, string name, XNamespace ns)
    {
        // The child and its value attribute must both be in ns. Either one missing gives
        // default(T).
        XElement child = element.Element(XName.Get(name, ns.NamespaceName));
        if (child == null)
            return default(T);

        XAttribute attribute = child.Attribute(XName.Get(EmbeddedStrings.GetString(-1351910977), ns.NamespaceName));
        if (attribute == null)
            return default(T);

        return ParseValue<T>(attribute.Value);
    }

    /// <summary>
    /// Returns the value attribute of the child element, with separate element and attribute namespaces.
    /// </summary>
    public static T ReadChildValueInNamespace<T>(XElement element, string name, XNamespace elementNs, XNamespace attributeNs)
    {
        // The element and attribute namespaces can differ, for example a namespaced element
        // carrying an attribute from another namespace.
        XElement child = element.Element(XName.Get(name, elementNs.NamespaceName));
        if (child == null)
            return default(T);

        XAttribute attribute = child.Attribute(XName.Get(EmbeddedStrings.GetString(-1351910977), attributeNs.NamespaceName));
        if (attribute == null)
            return default(T);

        return ParseValue<T>(attribute.Value);
    }

    /// <summary>
    /// Returns the value attribute of the child element without namespace.
    /// </summary>
    public static T ReadChildDefaultValue<T>(XElement element, string name)
    {
        // Matches the child and its value attribute without a namespace. Either one missing gives
        // default(T).
        XElement child = element.Element(XName.Get(name));
        if (child == null)
            return default(T);

        XAttribute attribute = child.Attribute(XName.Get(EmbeddedStrings.GetString(-1351910977)));
        if (attribute == null)
            return default(T);

        return ParseValue<T>(attribute.Value);
    }

    /// <summary>
    /// Parses the child element with the specified name to its value.
    /// </summary>
    public static T ReadChildElement<T>(XElement element, string name, XNamespace ns)
    {
        // A missing child yields default(T), which is null for reference types. Otherwise the
        // child itself is parsed by the registered element reader with the same namespace.
        XElement child = element.Element(XName.Get(name, ns.NamespaceName));
        if (child == null)
            return default(T);

        return ReadElement<T>(child, ns);
    }

    #endregion

    #region Set

    /// <summary>
    /// Sets the attribute in the specified namespace to the specified value.
    /// </summary>
    public static void WriteAttribute<T>(XElement element, XNamespace ns, string name, T value)
    {
        // Formats through FormatValue, which throws for unregistered types before the element is
        // touched. SetAttributeValue then replaces an attribute of that name or adds one. A null
        // text would remove it instead.
        string text = FormatValue(value);
        element.SetAttributeValue(XName.Get(name, ns.NamespaceName), text);
    }

    /// <summary>
    /// Sets the attribute without namespace to the specified value.
    /// </summary>
    public static void WriteAttributeNoNs<T>(XElement element, string name, T value)
    {
        // Same as WriteAttribute, but with an unqualified attribute name.
        string text = FormatValue(value);
        element.SetAttributeValue(XName.Get(name), text);
    }

    /// <summary>
    /// Sets the value attribute in the specified namespace.
    /// </summary>
    public static void WriteDefaultAttribute<T>(XElement element, XNamespace ns, T value)
    {
        // Writes the fixed value-attribute name that ReadDefaultAttribute reads back.
        WriteAttribute(element, ns, EmbeddedStrings.GetString(-1351910977), value);
    }

    /// <summary>
    /// Sets the value attribute without namespace.
    /// </summary>
    public static void WriteUnqualifiedValue<T>(XElement element, T value)
    {
        WriteAttributeNoNs(element, EmbeddedStrings.GetString(-1351910977), value);
    }

    /// <summary>
    /// Writes the specified value into the XML element.
    /// </summary>
    public static void WriteElement<T>(XElement element, XNamespace ns, T value)
    {
        // The writer adds attributes to the element it is given and does not create one. An
        // unregistered type, such as one with only a reader, throws NotSupportedException before
        // anything is written.
        if (!elementWriters.TryGetValue(typeof(T), out Delegate writer))
            throw new NotSupportedException();

        (writer as ElementWriter<T>).Invoke(element, ns, value);
    }

    /// <summary>
    /// Adds a new child element with the specified attribute and value.
    /// </summary>
    public static XElement AppendChildAttribute<T>(XElement parent, XNamespace ns, string name, string attributeName, T value)
    {
        // The new element and its attribute share ns. Formatting happens before parent.Add, so a
        // type that cannot be formatted throws and leaves parent unchanged. The element is
        // returned so callers can add further attributes or children.
        XElement element = new XElement(XName.Get(name, ns.NamespaceName));
        WriteAttribute(element, ns, attributeName, value);
        parent.Add(element);
        return element;
    }

    /// <summary>
    /// Adds a new child element without namespace with the specified attribute and value.
    /// </summary>
    public static XElement AppendChildAttributeNoNs<T>(XElement parent, string name, string attributeName, T value)
    {
        // Both the element and the attribute are unqualified. The element is attached to parent
        // only after the attribute is written.
        XElement element = new XElement(XName.Get(name));
        WriteAttributeNoNs(element, attributeName, value);
        parent.Add(element);
        return element;
    }

    /// <summary>
    /// Adds a new child element whose value attribute is in a separate namespace.
    /// </summary>
    public static XElement AppendChildValueInNamespace<T>(XElement parent, XNamespace ns, string name, XNamespace attributeNs, T value)
    {
        // The element name uses ns, while the value attribute uses attributeNs.
        XElement element = new XElement(XName.Get(name, ns.NamespaceName));
        WriteAttribute(element, attributeNs, EmbeddedStrings.GetString(-1351910977), value);
        parent.Add(element);
        return element;
    }

    /// <summary>
    /// Adds a new child element with the value attribute.
    /// </summary>
    public static XElement AppendChildValue<T>(XElement parent, XNamespace ns, string name, T value)
    {
        // Creates an element in ns whose value attribute is also in ns, which is the form
        // ReadChildValue reads.
        XElement element = new XElement(XName.Get(name, ns.NamespaceName));
        WriteAttribute(element, ns, EmbeddedStrings.GetString(-1351910977), value);
        parent.Add(element);
        return element;
    }

    /// <summary>
    /// Adds a new child element without namespace with the value attribute.
    /// </summary>
    public static XElement AppendChildValueNoNs<T>(XElement parent, string name, T value)
    {
        // Creates the unqualified form that ReadChildDefaultValue reads back.
        XElement element = new XElement(XName.Get(name));
        WriteAttributeNoNs(element, EmbeddedStrings.GetString(-1351910977), value);
        parent.Add(element);
        return element;
    }

    /// <summary>
    /// Adds a new child element written from the specified value.
    /// </summary>
    public static XElement AppendChildElement<T>(XElement parent, XNamespace ns, string name, T value)
    {
        // A new element in ns is filled by the registered element writer before being attached. An
        // unregistered type throws before anything is added to parent.
        XElement element = new XElement(XName.Get(name, ns.NamespaceName));
        WriteElement(element, ns, value);
        parent.Add(element);
        return element;
    }

    #endregion
}
