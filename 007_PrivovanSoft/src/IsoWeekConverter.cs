using System;
using System.Globalization;

internal sealed class IsoWeekConverter : FilterBase
{
    public IsoWeekConverter(IInputElement element, string name) : base(element, name, true) {}

    public override FilterFlags GetFlagsFor(FilterInput input)
    {
        var text        = GetSource().ValueText;
        var value       = IsoWeekConverter.ParseNumber(text);
        var minimumText = GetSource().MinimumText;
        var minimum     = IsoWeekConverter.ParseNumber(minimumText);
        var maximumText = GetSource().MaximumText;
        var maximum     = IsoWeekConverter.ParseNumber(maximumText);
        return this.GetDateFlags(input, text, value, minimum, maximum);
    }

    /// <summary>
    /// Converts a date string to a time span value.
    /// </summary>
    /// <param name="text">The string value</param>
    /// <returns>
    /// A time span value, whereby the time is returned as an offset from the Unix epoch,
    /// in milliseconds. 
    /// </returns>
    public override double? ParseToNumber(string text)
    {
        var dt = IsoWeekConverter.ParseNumber(text);
        if (dt.HasValue)
        {
            return dt.Value.Subtract(FilterBase.UnixEpoch).TotalMilliseconds;
        }

        return null;
    }

    /// <summary>
    /// Converts a time span value to a date string.
    /// </summary>
    /// <param name="value">
    /// A time span value, whereby the time is returned as an offset from the Unix epoch,
    /// in milliseconds.
    /// </param>
    /// <returns>The converted string.</returns>
    public override string FormatNumber(double value)
    {
        var date = FilterBase.UnixEpoch.AddMilliseconds(value);
        return this.FormatDate(date);
    }

    /// <summary>
    /// Converts a PDF string representing a date using the format of ISO 8601 into a date object.
    /// </summary>
    /// <param name="text">The string value.</param>
    /// <returns>A date object.</returns>
    public override DateTime? TryParseDate(string text) => IsoWeekConverter.ParseNumber(text);

    /// <summary>
    /// Converts a date object into a PDF string using the format of ISO 8601.
    /// </summary>
    /// <param name="date">A date object.</param>
    /// <returns>The string value.</returns>
    public override string FormatDate(DateTime date)
    {
        // ISO weeks, as ParseNumber reads them, so 1 January 2021 (a Friday) is in week 53 of 2020.
        var week = ISOWeek.GetWeekOfYear(date);
        // Invariant culture keeps the year and week digits unlocalized.
        return string.Format(CultureInfo.InvariantCulture, EmbeddedStrings.GetString(-1352067496),
                             ISOWeek.GetYear(date), week);
    }

    /// <summary>
    /// Increments the date/time value by a specified amount.
    /// </summary>
    /// <param name="steps">The amount to increment.</param>
    public override void FormatInteger(int steps)
    {
        var dt = IsoWeekConverter.ParseNumber(GetSource().ValueText);
        if (dt.HasValue)
        {
            // Each step moves by GetScaleFactor milliseconds; nothing happens if the current value
            // does not parse.
            var date        = dt.Value.AddMilliseconds(this.GetScaleFactor() * steps);
            var minimumText = GetSource().MinimumText;
            var minimum     = IsoWeekConverter.ParseNumber(minimumText);
            var maximumText = GetSource().MaximumText;
            var maximum     = IsoWeekConverter.ParseNumber(maximumText);
            // A missing bound does not restrict; a date outside either bound is dropped and the
            // stored value stays unchanged.
            if (!minimum.HasValue || !(minimum.Value > date))
            {
                if (!maximum.HasValue || !(maximum.Value < date))
                {
                    GetSource().DateValue = date;
                }
            }
        }
    }

    /// <summary>
    /// Minus three days in milliseconds: 3 × 86,400,000 = 259,200,000. The week multiplier below is
    /// 7 × 86,400,000.
    /// </summary>
    protected override double GetDefaultOffset() => -2.592e+08;

    protected override double GetDefaultDivisor() => 1d;

    /// <summary>
    /// Gets the week length, in milliseconds.
    /// </summary>
    protected override double GetDefaultMultiplier() => 6.048e+08;

    /// <summary>
    /// Accepts four or more year digits, a hyphen, 'W' and exactly two week digits; anything else,
    /// null or empty gives null.
    /// </summary>
    protected static DateTime? ParseNumber(string text)
    {
        if (string.IsNullOrEmpty(text)) return null;
        var digits = FilterBase.CountDigits(text);
        if (IsoWeekConverter.IsWeekFormat(text, digits))
        {
            var year    = int.Parse(text.Substring(0, digits));
            // Week numbers become zero-based so week 1 adds no days.
            var week    = int.Parse(text.Substring(digits + 2)) - 1;
            if (FilterBase.IsValidDayOfYear(week, year))
            {
                var date = new DateTime(year, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
                var dayOfWeek = date.DayOfWeek;
                // Moves to the Monday that starts week 1: the one on or before 1 January when it falls
                // Monday to Thursday, else the one after it; Sunday is 0 in DayOfWeek, hence the
                // separate +1. If 1 January is a Thursday (4), 1 - 4 = -3 days.
                if (dayOfWeek == DayOfWeek.Sunday)
                {
                    date = date.AddDays(1);
                }
                else if (dayOfWeek > DayOfWeek.Monday)
                {
                    date = date.AddDays(dayOfWeek >= DayOfWeek.Friday ? 8 - (int)dayOfWeek : 1 - (int)dayOfWeek);
                }
                // Week 3 lands 14 days after that Monday. The result keeps Utc kind.
                var result = date.AddDays(7 * week);

                return result;
            }
        }

        return null;
    }

    private static bool IsWeekFormat(string text, int digits) =>
        digits >= 4 && digits == text.Length - 4 && text[digits] == '-' && text[digits + 1] == 'W' &&
        CharClassifier.IsAsciiDigit(text[digits + 2]) && CharClassifier.IsAsciiDigit(text[digits + 3]);
}
