/*
 * Base for filters built on an IInputElement source, with a label and an optional flag. Number and
 * date hooks default to "no value", and format hooks default to throwing DomException with code
 * 11, so subclasses override only the conversions they support. Step checks combine GetScaleFactor
 * with GetBaseValue and TryParseNumber. Static helpers validate time and date parts against the
 * invariant culture's calendar and build FilterFlags bit sets.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal abstract class FilterBase
{
    /// <summary>
    /// Unix epoch as a UTC DateTime.
    /// </summary>
    protected static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Only text matching this pattern reaches double.Parse in ParseNumber.
    /// </summary>
    protected static readonly Regex NumberPattern = new Regex(EmbeddedStrings.GetString(-1352067300));

    private readonly IInputElement source;

    private readonly bool isOptional;

    private readonly string label;

    public FilterBase(IInputElement source, string label, bool isOptional)
    {
        this.source = source;
        this.isOptional = isOptional;
        this.label = label;
    }

    public string GetLabel()
    {
        return label;
    }

    public bool GetIsOptional()
    {
        return isOptional;
    }

    public IInputElement GetSource()
    {
        return source;
    }

    public virtual bool Accepts(StyledNode node)
    {
        return true;
    }

    public virtual FilterFlags GetFlagsFor(FilterInput input)
    {
        return GetFlags(input);
    }

    public virtual double? TryParseNumber(string value)
    {
        return null;
    }

    public virtual string FormatNumber(double value)
    {
        throw new DomException((ErrorCode2)11);
    }

    public virtual DateTime? TryParseDate(string value)
    {
        return null;
    }

    public virtual string FormatDate(DateTime value)
    {
        throw new DomException((ErrorCode2)11);
    }

    /// <summary>
    /// Passes the source's t, X and M to the builder as one named entry.
    /// </summary>
    public virtual void WriteTo(PayloadBuilder builder)
    {
        builder.SetNamedEntry(source.t, source.X, source.M);
    }

    public virtual void FormatInteger(int value)
    {
        throw new DomException((ErrorCode2)11);
    }

    /// <summary>
    /// True when the parsed X minus the base is not a whole multiple of the scale. For example,
    /// base 1 and scale 2 give false for "7" and true for "8". A zero scale always gives false. An
    /// X that fails to parse gives true, because the lifted comparison of null with 0.0 is unequal.
    /// </summary>
    protected bool HasNonZeroRemainder()
    {
        return GetScaleFactor() != 0.0 && (TryParseNumber(source.X) - GetBaseValue()) % GetScaleFactor() != 0.0;
    }

    /// <summary>
    /// An empty x, or one that fails to parse or is not positive, falls back to divisor times
    /// multiplier. HeaderKey08 gives 0, which disables the remainder check. Otherwise x is scaled,
    /// so "5" with a multiplier of 1000 gives 5000.
    /// </summary>
    protected double GetScaleFactor()
    {
        string x = source.x;
        if (string.IsNullOrEmpty(x))
        {
            return GetDefaultDivisor() * GetDefaultMultiplier();
        }
        if (StringUtil.EqualsIgnoreCase(x, HeaderKeys.HeaderKey08))
        {
            return 0.0;
        }
        double? num = ParseNumber(x);
        if (!num.HasValue || num <= 0.0)
        {
            return GetDefaultDivisor() * GetDefaultMultiplier();
        }
        return num.Value * GetDefaultMultiplier();
    }

    /// <summary>
    /// The base comes from I, then from A, then from GetDefaultOffset, whichever parses first.
    /// </summary>
    private double GetBaseValue()
    {
        double? num = TryParseNumber(source.I);
        if (num.HasValue)
        {
            return num.Value;
        }
        num = TryParseNumber(source.A);
        if (num.HasValue)
        {
            return num.Value;
        }
        return GetDefaultOffset();
    }

    protected virtual double GetDefaultOffset()
    {
        return 0.0;
    }

    protected virtual double GetDefaultDivisor()
    {
        return 1.0;
    }

    protected virtual double GetDefaultMultiplier()
    {
        return 1.0;
    }

    /// <summary>
    /// Each true input toggles its own bit (b 256, U 16, y 8, Z 1, e 512); because the bits differ
    /// and start from zero, XOR acts as OR.
    /// </summary>
    protected static FilterFlags GetFlags(FilterInput input)
    {
        FilterFlags jP = (FilterFlags)0;
        if (input.b)
        {
            jP ^= (FilterFlags)256;
        }
        if (input.U)
        {
            jP ^= (FilterFlags)16;
        }
        if (input.y)
        {
            jP ^= (FilterFlags)8;
        }
        if (input.Z)
        {
            jP ^= (FilterFlags)1;
        }
        if (input.e)
        {
            jP ^= (FilterFlags)512;
        }
        return jP;
    }

    /// <summary>
    /// With a value, adds 32 below the minimum, 64 above the maximum and 128 for a step remainder.
    /// Without a value, adds 1 when the source's e is set and 256 when text was given.
    /// </summary>
    protected FilterFlags GetDateFlags(FilterInput input, string text, DateTime? value, DateTime? minimum, DateTime? maximum)
    {
        FilterFlags jP = (input.e ? ((FilterFlags)512) : ((FilterFlags)0));
        if (value.HasValue)
        {
            if (minimum.HasValue && value < minimum.Value)
            {
                jP ^= (FilterFlags)32;
            }
            if (maximum.HasValue && value > maximum.Value)
            {
                jP ^= (FilterFlags)64;
            }
            if (HasNonZeroRemainder())
            {
                jP ^= (FilterFlags)128;
            }
        }
        else
        {
            if (GetSource().e)
            {
                jP ^= (FilterFlags)1;
            }
            if (!string.IsNullOrEmpty(text))
            {
                jP ^= (FilterFlags)256;
            }
        }
        return jP;
    }

    /// <summary>
    /// Returns false for an empty pattern or value, and also when building or running the regex
    /// throws, since the exception is swallowed.
    /// </summary>
    protected static bool IsNotMatch(string pattern, string value)
    {
        if (!string.IsNullOrEmpty(pattern) && !string.IsNullOrEmpty(value))
        {
            try
            {
                return !new Regex(pattern, RegexOptions.CultureInvariant | RegexOptions.ECMAScript).IsMatch(value);
            }
            catch (Exception)
            {
            }
        }
        return false;
    }

    protected static double? ParseNumber(string value)
    {
        if (!string.IsNullOrEmpty(value) && NumberPattern.IsMatch(value))
        {
            return double.Parse(value, CultureInfo.InvariantCulture);
        }
        return null;
    }

    /// <summary>
    /// Reads HH:MM, then an optional :SS and an optional fraction, starting at index and advancing
    /// index past what was consumed. On failure index may already have moved. Hours must be 0-23
    /// and the other two pairs 0-59. For example, "12:34:56.5" from index 0 gives 12h 34m 56s 500ms
    /// and leaves index at 10.
    /// </summary>
    protected static TimeSpan? ParseTimeOfDay(string value, ref int index)
    {
        int num = index;
        int num2 = 0;
        int num3 = 0;
        if (value.Length >= 5 + num && CharClassifier.IsAsciiDigit(value[index++]) && CharClassifier.IsAsciiDigit(value[index++]) && value[index++] == ':')
        {
            int num4 = int.Parse(value.Substring(num, 2), CultureInfo.InvariantCulture);
            if (!IsValidHour(num4) || !CharClassifier.IsAsciiDigit(value[index++]) || !CharClassifier.IsAsciiDigit(value[index++]))
            {
                return null;
            }
            int num5 = int.Parse(value.Substring(3 + num, 2), CultureInfo.InvariantCulture);
            if (!IsValidSecond(num5))
            {
                return null;
            }
            if (value.Length >= 8 + num && value[index] == ':')
            {
                index++;
                if (!CharClassifier.IsAsciiDigit(value[index++]) || !CharClassifier.IsAsciiDigit(value[index++]))
                {
                    return null;
                }
                num2 = int.Parse(value.Substring(6 + num, 2), CultureInfo.InvariantCulture);
                if (!IsValidMinute(num2))
                {
                    return null;
                }
                if (index + 1 < value.Length && value[index] == '.')
                {
                    index++;
                    int num6 = index;
                    while (index < value.Length && CharClassifier.IsAsciiDigit(value[index]))
                    {
                        index++;
                    }
                    string text = value.Substring(num6, index - num6);
                    if (text.Length == 0)
                    {
                        return null;
                    }
                    // Up to three fraction digits are scaled to milliseconds, so "5" gives 500 and
                    // "123" gives 123.
                    num3 = int.Parse(text, CultureInfo.InvariantCulture) * (int)Math.Pow(10.0, 3 - text.Length);
                }
            }
            return new TimeSpan(0, num4, num5, num2, num3);
        }
        return null;
    }

    /// <summary>
    /// Week 1 starts on 1 January, and weeks run Monday to Sunday.
    /// </summary>
    protected static int GetWeekOfYear(DateTime date)
    {
        return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
    }

    protected static bool IsValidHour(int value)
    {
        if (value >= 0)
        {
            return value <= 23;
        }
        return false;
    }

    protected static bool IsValidMinute(int value)
    {
        if (value >= 0)
        {
            return value <= 59;
        }
        return false;
    }

    protected static bool IsValidSecond(int value)
    {
        if (value >= 0)
        {
            return value <= 59;
        }
        return false;
    }

    protected static bool IsValidMonth(int value)
    {
        if (value >= 1)
        {
            return value <= 12;
        }
        return false;
    }

    protected static bool IsValidYear(int value)
    {
        if (value >= 0)
        {
            return value <= 9999;
        }
        return false;
    }

    protected static bool IsValidDay(int day, int month, int year)
    {
        if (IsValidYear(year) && IsValidMonth(month))
        {
            System.Globalization.Calendar calendar = CultureInfo.InvariantCulture.Calendar;
            if (day >= 1)
            {
                return day <= calendar.GetDaysInMonth(year, month);
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Accepts values from 0 up to one less than the week number of 31 December in that year.
    /// </summary>
    protected static bool IsValidDayOfYear(int value, int year)
    {
        if (IsValidYear(year))
        {
            int num = GetWeekOfYear(new DateTime(year, 12, 31, 0, 0, 0, 0, DateTimeKind.Utc));
            if (value >= 0)
            {
                return value < num;
            }
            return false;
        }
        return false;
    }

    protected static bool IsDateSeparator(char c)
    {
        if (c != ' ')
        {
            return c == 'T';
        }
        return true;
    }

    /// <summary>
    /// Counts the leading ASCII digits, so "2024-01" gives 4.
    /// </summary>
    protected static int CountDigits(string value)
    {
        int num = 0;
        while (num < value.Length && CharClassifier.IsAsciiDigit(value[num]))
        {
            num++;
        }
        return num;
    }

    /// <summary>
    /// Needs at least four characters before index and thirteen from index onward, then checks for
    /// '-', two digits, '-', two digits. For example, "1999-12-31 00:00:00" at index 4 is true.
    /// </summary>
    protected static bool IsDateAt(string value, int index)
    {
        if (index >= 4 && index <= value.Length - 13 && value[index] == '-' && CharClassifier.IsAsciiDigit(value[index + 1]) && CharClassifier.IsAsciiDigit(value[index + 2]) && value[index + 3] == '-' && CharClassifier.IsAsciiDigit(value[index + 4]))
        {
            return CharClassifier.IsAsciiDigit(value[index + 5]);
        }
        return false;
    }
}
