/// <summary>
/// Immutable holder of three strings fixed at construction; each getter returns its string exactly
/// as it was given, null included.
/// </summary>
internal sealed class StringTriple
{
	private readonly string first;

	private readonly string second;

	private readonly string third;

	public StringTriple(string first, string second, string third)
	{
		this.first = first;
		this.second = second;
		this.third = third;
	}

	public string GetFirst()
	{
		return first;
	}

	public string GetThird()
	{
		return third;
	}

	public string GetSecond()
	{
		return second;
	}
}
