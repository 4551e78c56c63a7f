/// <summary>
/// Adds right and bottom values to the four integers its base takes, and ToString appends both
/// after the base text. The parameterless constructor leaves both at 0.
/// </summary>
internal sealed class ExtendedRegion : ObjectBase
{
	public int right;

	public int bottom;

	public ExtendedRegion(int baseX, int baseY, int baseWidth, int baseHeight, int right, int bottom)
		: base(baseX, baseY, baseWidth, baseHeight)
	{
		this.right = right;
		this.bottom = bottom;
	}

	public ExtendedRegion()
	{
	}

	public override string ToString()
	{
		return base.ToString() + StringDecoder.Z(-1320810859) + right.ToString() + StringDecoder.Z(-1320810841) + bottom.ToString();
	}
}
