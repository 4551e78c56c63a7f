using System;

internal sealed class DateValueConverter : FilterBase
{
	public DateValueConverter(IInputElement element, string type)
		: base(element, type, true)
	{
	}

	public override FilterFlags CreateRecord(FilterInput input)
	{
		string value = loy().X;
		DateTime? dateTime = ParseIsoDate(value);
		DateTime? dateTime2 = ParseIsoDate(loy().I);
		DateTime? dateTime3 = ParseIsoDate(loy().O);
		return Z(input, value, dateTime, dateTime2, dateTime3);
	}

	public override double? ParseNumber(string text)
	{
		DateTime? dateTime = ParseIsoDate(text);
		if (!dateTime.HasValue)
		{
			return null;
		}
		return dateTime.Value.Subtract(emy).TotalMilliseconds;
	}

	public override string FromMilliseconds(double milliseconds)
	{
		DateTime date = emy.AddMilliseconds(milliseconds);
		return FormatDate(date);
	}

	public override DateTime? ParseDate(string text)
	{
		return ParseIsoDate(text);
	}

	public override string FormatDate(DateTime date)
	{
		// Year, month and day go to an embedded format string with the invariant culture, so the
		// output does not depend on the current culture.
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, EmbeddedStrings.GetString(-1352067235), date.Year, date.Month, date.Day);
	}

	public override void AdjustByOffset(int steps)
	{
		DateTime? dateTime = ParseIsoDate(loy().X);
		if (dateTime.HasValue)
		{
			DateTime dateTime2 = dateTime.Value.AddMilliseconds((double)loz() * (double)steps);
			DateTime? dateTime3 = ParseIsoDate(loy().I);
			DateTime? dateTime4 = ParseIsoDate(loy().O);
			if ((!dateTime3.HasValue || !(dateTime3.Value > dateTime2)) && (!dateTime4.HasValue || !(dateTime4.Value < dateTime2)))
			{
				loy().G = dateTime2;
			}
		}
	}

	protected override double MinimumValue()
	{
		return 0.0;
	}

	protected override double StepSize()
	{
		return 1.0;
	}

	protected override double MaximumValue()
	{
		return 86400000.0;
	}

	protected static DateTime? ParseIsoDate(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			int num = lpb(text);
			if (IsIsoDateShape(text, num))
			{
				int year = int.Parse(text.Substring(0, num), System.Globalization.CultureInfo.InvariantCulture);
				int month = int.Parse(text.Substring(num + 1, 2), System.Globalization.CultureInfo.InvariantCulture);
				int day = int.Parse(text.Substring(num + 4, 2), System.Globalization.CultureInfo.InvariantCulture);
				if (FilterBase.Z(day, month, year))
				{
					return new DateTime(year, month, day, 0, 0, 0, 0, DateTimeKind.Utc);
				}
			}
		}
		return null;
	}

	private static bool IsIsoDateShape(string text, int index)
	{
		// The dash index must equal Length - 6, so exactly -MM-DD follows it. For a 10-character
		// text the index is 4, the smallest allowed.
		if (index >= 4 && index == text.Length - 6 && text[index] == '-' && CharClassifier.I(text[index + 1]) && CharClassifier.I(text[index + 2]) && text[index + 3] == '-' && CharClassifier.I(text[index + 4]))
		{
			return CharClassifier.I(text[index + 5]);
		}
		return false;
	}
}
