/// <summary>
/// Wraps another resolver so that its match must be followed by the expected significant character,
/// which is then consumed. A different character turns the result into null, while end of input
/// keeps the inner result.
/// </summary>
internal sealed class CharMatcher : IResolver
{
	private readonly IResolver inner;

	private readonly char expected;

	public CharMatcher(IResolver inner, char expected)
	{
		this.inner = inner;
		this.expected = expected;
	}

	public INode Match(TokenReader2 reader)
	{
		INode result = inner.Match(reader);
		if (result != null)
		{
			char next = CharReader.PeekSignificantChar(reader);
			if (!reader.IsEnd())
			{
				if (next == expected)
				{
					CharReader.AdvanceSignificantChar(reader);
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
