
/// <summary>
/// Wraps a double with implicit conversions to and from double, int and string. Text is read by
/// trimming spaces and percent signs from both ends and parsing the rest, and ToString appends a
/// fixed suffix.
/// </summary>
internal struct Percentage
{
	private double value;

	public Percentage(double value)
	{
		this.value = value;
	}

	public static implicit operator double(Percentage percentage)
	{
		return percentage.value;
	}

	public static implicit operator int(Percentage percentage)
	{
		// Truncates toward zero, so 49.9 gives 49.
		return (int)percentage.value;
	}

	public static implicit operator string(Percentage percentage)
	{
		return percentage.ToString();
	}

	public static implicit operator Percentage(double value)
	{
		return new Percentage(value);
	}

	public static implicit operator Percentage(int value)
	{
		return new Percentage(value);
	}

	public static implicit operator Percentage(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			// For example, " 50 %" parses as 50, while null, empty or unparseable text gives 0.
			text = text.Trim(new char[2] { ' ', '%' });
			if (double.TryParse(text, out var result))
			{
				return new Percentage(result);
			}
		}
		return new Percentage(0.0);
	}

	public override string ToString()
	{
		return value + EmbeddedStrings.GetString(-1352019626);
	}
}
