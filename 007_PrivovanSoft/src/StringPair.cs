/// <summary>
/// Mutable holder for two strings with matching getters and setters; both stay null until set.
/// </summary>
internal sealed class StringPair
{
	#region Fields and Properties

	string firstText;
	string secondText;

	public StringPair()
	{
	}

	public string GetFirstText()
	{
		return firstText;
	}

	public void SetFirstText(string value)
	{
		firstText = value;
	}

	public string GetSecondText()
	{
		return secondText;
	}

	public void SetSecondText(string value)
	{
		secondText = value;
	}

	#endregion
}
