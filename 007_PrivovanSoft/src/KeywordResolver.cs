/// <summary>
/// Resolves a token only when it matches the stored keyword, producing a KeyedHandler that carries
/// the keyword and value; otherwise it returns null.
/// </summary>
internal sealed class KeywordResolver<TValue> : IResolver
{
	private readonly string keyword;

	private readonly TValue value;

	public KeywordResolver(string keyword, TValue value)
	{
		this.keyword = keyword;
		this.value = value;
	}

	public INode Resolve(TokenReader2 reader)
	{
		if (CssValueParser.ReadKeywordMatch(reader, keyword))
		{
			return (INode)new KeyedHandler<TValue>(keyword, value);
		}
		return null;
	}
}
