using System;
using System.Globalization;

internal sealed class YearMonthParser : FilterBase
{
	public YearMonthParser(IInputElement element, string name)
		: base(element, name, true)
	{
	}

	public override FilterFlags ResolveRange(FilterInput input)
	{
		string x = loy().X;
		DateTime? dateTime = ParseYearMonth(x);
		DateTime? dateTime2 = ParseYearMonth(loy().I);
		DateTime? dateTime3 = ParseYearMonth(loy().O);
		return Z(input, x, dateTime, dateTime2, dateTime3);
	}

	public override double? ParseValue(string text)
	{
		DateTime? dateTime = ParseYearMonth(text);
		if (dateTime.HasValue)
		{
			// Counts months since January 1970: 2024-03 gives (2024-1970)*12 + (3-1) = 650, and
			// earlier dates give negative values.
			return (dateTime.Value.Year - 1970) * 12 + (dateTime.Value.Month - 1);
		}
		return null;
	}

	public override string FromMonthIndex(double value)
	{
		DateTime dateTime = emy.AddMonths((int)value);
		return FormatValue(dateTime);
	}

	public override DateTime? ParseDate(string text)
	{
		return ParseYearMonth(text);
	}

	public override string FormatValue(DateTime value)
	{
		return string.Format(CultureInfo.InvariantCulture, EmbeddedStrings.GetString(-1352067538), value.Year, value.Month);
	}

	public override void ShiftValue(int steps)
	{
		DateTime? dateTime = ParseYearMonth(loy().X);
		if (!dateTime.HasValue)
		{
			return;
		}
		DateTime dateTime2 = dateTime.Value.AddMilliseconds(loz() * steps);
		DateTime? dateTime3 = ParseYearMonth(loy().I);
		DateTime? dateTime4 = ParseYearMonth(loy().O);
		if (dateTime3.HasValue && dateTime3.Value > dateTime2)
		{
			return;
		}
		if (dateTime4.HasValue)
		{
			DateTime? dateTime5 = dateTime4;
			DateTime dateTime6 = dateTime2;
			if (!(dateTime5.GetValueOrDefault() < dateTime6 && dateTime5.HasValue))
			{
				loy().G = dateTime2;
			}
		}
		else
		{
			loy().G = dateTime2;
		}
	}

	protected override double GetMinimum()
	{
		return 0.0;
	}

	protected override double GetStep()
	{
		return 1.0;
	}

	protected override double GetScale()
	{
		return 1.0;
	}

	protected static DateTime? ParseYearMonth(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			int num = FilterBase.lpb(text);
			// HasMonthSuffix treats num as the index of the '-' separator; the year is the text
			// before it and the month the two characters after it. A date is built only when
			// FilterBase.Z(1, month, year) holds.
			if (HasMonthSuffix(text, num))
			{
				int year = int.Parse(text.Substring(0, num), CultureInfo.InvariantCulture);
				int month = int.Parse(text.Substring(num + 1), CultureInfo.InvariantCulture);
				if (FilterBase.Z(1, month, year))
				{
					return new DateTime(year, month, 1, 0, 0, 0, 0, DateTimeKind.Utc);
				}
			}
		}
		return null;
	}

	private static bool HasMonthSuffix(string text, int separator)
	{
		// Requires at least four characters before the separator and exactly two after it, so
		// 2024-3 and 2024-003 both fail.
		if (separator >= 4 && separator == text.Length - 3 && text[separator] == '-' && CharClassifier.I(text[separator + 1]))
		{
			return CharClassifier.I(text[separator + 2]);
		}
		return false;
	}
}
