/// <summary>
/// Pairs two ValueGroup instances and labels them by their K9FgZ text. Label returns only the
/// primary text unless secondary is a different object whose text is non-empty and not equal to it.
/// In that case both texts are joined by a fixed separator.
/// </summary>
sealed class CompositeName3: ExpressionBase, INode
{
	private readonly ValueGroup primary;

	private readonly ValueGroup secondary;

	public CompositeName3(ValueGroup primary, ValueGroup secondary)
	{
		this.primary = primary;
		this.secondary = secondary;
	}

	public ValueGroup Primary()
	{
		return primary;
	}

	public ValueGroup Secondary()
	{
		return secondary;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Label()
	{
		string text = primary.K9FgZ();
		if (primary != secondary)
		{
			string text2 = secondary.K9FgZ();
			if (!string.IsNullOrEmpty(text2) && text != text2)
			{
				return text + EmbeddedStrings.GetString(-1352013764) + text2;
			}
		}
		return text;
	}
}
