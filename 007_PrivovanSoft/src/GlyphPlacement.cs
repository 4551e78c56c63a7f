/// <summary>
/// Immutable value. For example, (3, 1.5, 2, 0) prints as "3 v1.5 w2 s0", with decimals formatted
/// in the current culture.
/// </summary>
internal readonly struct GlyphPlacement
{
	private readonly int first;

	private readonly double second;

	private readonly double third;

	private readonly double fourth;

	public GlyphPlacement(int first, double second, double third, double fourth)
	{
		this.first = first;
		this.second = second;
		this.third = third;
		this.fourth = fourth;
	}

	public int GetFirst()
	{
		return this.first;
	}

	public double GetSecond()
	{
		return this.second;
	}

	public double GetThird()
	{
		return this.third;
	}

	public double GetFourth()
	{
		return this.fourth;
	}

	public override string ToString()
	{
		return $"{GetFirst()} v{GetSecond()} w{GetThird()} s{GetFourth()}";
	}
}
