/*
 * Converts date values between a local-time text form and a count of milliseconds from the
 * FilterBase.emy instant, and keeps stepped changes within optional lower and upper bounds.
 * ParseIsoDate is the single parser behind reading, converting and stepping, while FormatDate is
 * the single writer. Parsed text always carries DateTimeKind.Local, and FormatDate turns any value
 * back into local time before writing it.
 */
using System;
using System.Globalization;

internal sealed class DateConverter : FilterBase
{
    public DateConverter(IInputElement input, string type)
        : base(input, type, true)
    {
    }

    public override FilterFlags CreateRecord(FilterInput input)
    {
        string x = loy().X;
        DateTime? consolidatedTimeFromTimestamp = ParseIsoDate(x);
        DateTime? consolidatedTimeFromTimestamp2 = ParseIsoDate(loy().I);
        DateTime? consolidatedTimeFromTimestamp3 = ParseIsoDate(loy().O);
        return Z(input, x, consolidatedTimeFromTimestamp, consolidatedTimeFromTimestamp2, consolidatedTimeFromTimestamp3);
    }

    public override double? ToMilliseconds(string value)
    {
        DateTime? dateTime = ParseIsoDate(value);
        if (dateTime.HasValue)
        {
            DateTime result = dateTime.Value;
            // Parsed values carry DateTimeKind.Local, so they are shifted to UTC before emy is
            // subtracted.
            result = result.ToUniversalTime();
            return result.Subtract(FilterBase.emy).TotalMilliseconds;
        }
        return null;
    }

    public override string FromMilliseconds(double value)
    {
        DateTime consolidatedTimeFromTimestamp = FilterBase.emy.AddMilliseconds(value);
        return FormatDate(consolidatedTimeFromTimestamp);
    }

    public override DateTime? ParseDate(string value)
    {
        return ParseIsoDate(value);
    }

    public override string FormatDate(DateTime value)
    {
        // The date part and the time part are formatted separately with the invariant culture and
        // then joined by a separator string.
        value = value.ToLocalTime();
        string arg = string.Format(CultureInfo.InvariantCulture, EmbeddedStrings.GetString(-1352067235), value.Year, value.Month, value.Day);
        string arg2 = string.Format(CultureInfo.InvariantCulture, EmbeddedStrings.GetString(-1352067202), value.Hour, value.Minute, value.Second, value.Millisecond);
        return arg + EmbeddedStrings.GetString(-1352067171) + arg2;
    }

    public override void ApplyOffset(int steps)
    {
        DateTime? dateTime = ParseIsoDate(loy().X);
        if (dateTime.HasValue)
        {
            // Example: if loz() gives 1000 and steps is -3, the candidate moves 3000 ms earlier.
            DateTime dateTime2 = dateTime.Value.AddMilliseconds(loz() * steps);
            DateTime? dateTime3 = ParseIsoDate(loy().I);
            DateTime? dateTime4 = ParseIsoDate(loy().O);
            // A missing bound counts as open; a candidate outside either bound is dropped and G
            // keeps its old value.
            if (!dateTime3.HasValue || dateTime3.Value <= dateTime2)
            {
                if (!dateTime4.HasValue || dateTime4.Value >= dateTime2)
                {
                    loy().G = dateTime2;
                }
            }
        }
    }

    protected override double GetLowerBound()
    {
        return 0.0;
    }

    protected override double GetSecondsPerMinute()
    {
        return 60.0;
    }

    protected override double GetMillisecondsPerSecond()
    {
        return 1000.0;
    }

    protected static DateTime? ParseIsoDate(string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            // num is the index just past the year digits, and month and day are fixed two-digit
            // fields after one separator each. For a four-digit year, month is read at index 5,
            // day at index 8, the character at 10 is tested, and the time starts at 11.
            int num = FilterBase.lpb(value);
            if (FilterBase.Z(value, num))
            {
                int year = int.Parse(value.Substring(0, num), CultureInfo.InvariantCulture);
                int month = int.Parse(value.Substring(num + 1, 2), CultureInfo.InvariantCulture);
                int day = int.Parse(value.Substring(num + 4, 2), CultureInfo.InvariantCulture);
                num += 6;
                // The day, month and year are checked before they reach the DateTime constructor,
                // which throws on an impossible date.
                if (FilterBase.Z(day, month, year) && FilterBase.Z(value[num]))
                {
                    num++;
                    TimeSpan? time = FilterBase.Z(value, ref num);
                    DateTime result = new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Local);
                    if (time.HasValue)
                    {
                        result = result.Add(time.Value);
                        // Any text left over after the time makes the whole value invalid.
                        if (num == value.Length)
                        {
                            return result;
                        }
                    }
                }
            }
        }
        return null;
    }
}
