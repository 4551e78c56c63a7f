/// <summary>
/// Reads text from the input, passes its length to Validator.Z, then wraps it.
/// </summary>
internal sealed class TextResourceFactory : IValueFactory
{
	public TextResourceFactory()
	{
	}

	public ParseResult Create(ParseInput input)
	{
		string text = input.hac();
		Validator.Z(input, text.Length);
		return new NamedResource(text);
	}
}
