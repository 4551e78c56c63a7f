/// <summary>
/// Wraps another factory and adds one character check after it. When the inner match succeeds and
/// input.haa() is false, the character from CharUtil.u must equal expected: on a match CharUtil.C
/// is called, otherwise the result becomes null. When haa() is true, the inner result passes
/// through unchanged.
/// </summary>
internal sealed class CharacterMatcher : IValueFactory
{
	private readonly IValueFactory inner;

	private readonly char expected;

	public CharacterMatcher(IValueFactory inner, char expected)
	{
		this.inner = inner;
		this.expected = expected;
	}

	public ParseResult Match(ParseInput input)
	{
		ParseResult result = this.inner.Match(input);
		if (result != null)
		{
			char current = CharUtil.u(input);
			if (!input.haa())
			{
				if (current == this.expected)
				{
					CharUtil.C(input);
				}
				else
				{
					result = null;
				}
			}
		}
		return result;
	}
}
