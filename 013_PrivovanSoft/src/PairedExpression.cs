/// <summary>
/// Key that pairs two keys; Render joins their renderings with a fixed separator string, first then
/// second.
/// </summary>
internal sealed class PairedExpression : KeyBase, IKey
{
	private readonly IKey first;
	private readonly IKey second;

	public PairedExpression(IKey first, IKey second)
	{
		this.first = first;
		this.second = second;
	}

	public IKey First()
	{
		return first;
	}

	public IKey Second()
	{
		return second;
	}

	public string Render()
	{
		// Throws NullReferenceException if either part is null.
		return first.Render() + StringTable.Z(401671520) + second.Render();
	}
}
