/*
 * Turns date-time strings into UTC DateTime values and milliseconds from FilterBase.emy, and back,
 * for a FilterBase built with flag true. CreateValue, AdjustDate and the conversions all go
 * through ParseDateTime, so any string it rejects becomes null everywhere. AdjustDate treats the
 * parsed loy().I and loy().O as inclusive lower and upper bounds.
 */
using System;
using System.Globalization;

internal sealed class DateTimeValueConverter : FilterBase
{
	public DateTimeValueConverter(IInputElement element, string name)
		: base(element, name, true)
	{
	}

	public override FilterFlags CreateValue(FilterInput input)
	{
		string text = loy().X;
		DateTime? dateTime = ParseDateTime(text);
		DateTime? minimum = ParseDateTime(loy().I);
		DateTime? maximum = ParseDateTime(loy().O);
		return Z(input, text, dateTime, minimum, maximum);
	}

	/// <summary>
	/// Milliseconds since FilterBase.emy, or null when the text does not parse.
	/// </summary>
	public override double? ToMilliseconds(string text)
	{
		DateTime? dateTime = ParseDateTime(text);
		if (!dateTime.HasValue)
		{
			return null;
		}
		return (dateTime - FilterBase.emy)?.TotalMilliseconds;
	}

	/// <summary>
	/// Inverse of ToMilliseconds: adds the milliseconds to FilterBase.emy and formats the result.
	/// </summary>
	public override string FormatFromMilliseconds(double milliseconds)
	{
		DateTime dateTime = FilterBase.emy.AddMilliseconds(milliseconds);
		return FormatDateTime(dateTime);
	}

	public override DateTime? ParseDate(string text)
	{
		return ParseDateTime(text);
	}

	/// <summary>
	/// Date and time parts are each formatted with the invariant culture, then joined with embedded
	/// separator strings.
	/// </summary>
	public override string FormatDateTime(DateTime value)
	{
		string text = string.Format(CultureInfo.InvariantCulture, EmbeddedStrings.GetString(-1352067235), value.Year, value.Month, value.Day);
		string text2 = string.Format(CultureInfo.InvariantCulture, EmbeddedStrings.GetString(-1352067202), value.Hour, value.Minute, value.Second, value.Millisecond);
		return text + EmbeddedStrings.GetString(-1352067171) + text2 + EmbeddedStrings.GetString(-1352067179);
	}

	/// <summary>
	/// Moves the X value by loz()*steps milliseconds. The new value is stored in G only if it stays
	/// within any parsed I/O bounds; otherwise, or if X does not parse, nothing changes.
	/// </summary>
	public override void AdjustDate(int steps)
	{
		DateTime? dateTime = ParseDateTime(loy().X);
		if (!dateTime.HasValue)
		{
			return;
		}
		DateTime dateTime2 = dateTime.Value.AddMilliseconds(loz() * steps);
		DateTime? minimum = ParseDateTime(loy().I);
		if (!minimum.HasValue || minimum.Value <= dateTime2)
		{
			DateTime? maximum = ParseDateTime(loy().O);
			if (!maximum.HasValue || maximum.Value >= dateTime2)
			{
				loy().G = dateTime2;
			}
		}
	}

	protected override double GetBaseValue()
	{
		return 0.0;
	}

	protected override double GetMaxValue()
	{
		return 60.0;
	}

	protected override double GetMillisecondsPerUnit()
	{
		return 1000.0;
	}

	protected static DateTime? ParseDateTime(string text)
	{
		DateTime value;
		if (!string.IsNullOrEmpty(text))
		{
			// num is the index where the year digits end. The month is read from num+1 and the day
			// from num+4, two characters each.
			int num = FilterBase.lpb(text);
			if (FilterBase.Z(text, num))
			{
				int num2 = int.Parse(text.Substring(0, num), CultureInfo.InvariantCulture);
				int num3 = int.Parse(text.Substring(num + 1, 2), CultureInfo.InvariantCulture);
				int day = int.Parse(text.Substring(num + 4, 2), CultureInfo.InvariantCulture);
				// With a 4-character year, num becomes 10, the position of the date-time
				// separator.
				num += 6;
				if (FilterBase.Z(day, num3, num2) && FilterBase.Z(text[num]))
				{
					// A space separator is only accepted when a zone suffix follows the time.
					bool flag = text[num++] == ' ';
					TimeSpan? ts = FilterBase.Z(text, ref num);
					// FilterBase.Z advances num past the time. If it yields no time, the method
					// falls through to null.
					value = new DateTime(num2, num3, day, 0, 0, 0, DateTimeKind.Utc);
					if (ts.HasValue)
					{
						value = value.Add(ts.Value);
						if (num == text.Length)
						{
							if (flag)
							{
								return null;
							}
							return value;
						}
						if (text[num] != 'Z')
						{
							if (HasTimeZoneOffset(text, num))
							{
								int num4 = int.Parse(text.Substring(num + 1, 2), CultureInfo.InvariantCulture);
								int num5 = int.Parse(text.Substring(num + 4, 2), CultureInfo.InvariantCulture);
								TimeSpan value2 = new TimeSpan(num4, num5, 0);
								// The offset is taken back off to give UTC, so "+02:00" moves
								// the value two hours earlier.
								if (text[num] == '+')
								{
									value = value.Subtract(value2);
								}
								else
								{
									if (text[num] != '-')
									{
										return null;
									}
									value = value.Add(value2);
								}
							}
							else
							{
								return null;
							}
						}
						else
						{
							// 'Z' must be the last character. ToUniversalTime leaves this Utc-kind
							// value unchanged.
							if (num + 1 != text.Length)
							{
								return null;
							}
							value = value.ToUniversalTime();
						}
						return value;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The offset must be exactly the last six characters: a sign, two characters, ':' and two
	/// more, all checked with CharClassifier.I.
	/// </summary>
	private static bool HasTimeZoneOffset(string text, int position)
	{
		if (position == text.Length - 6 && CharClassifier.I(text[position + 1]) && CharClassifier.I(text[position + 2]) && text[position + 3] == ':' && CharClassifier.I(text[position + 4]))
		{
			return CharClassifier.I(text[position + 5]);
		}
		return false;
	}
}
