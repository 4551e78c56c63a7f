/// <summary>
/// Holds an IndexPairValue; the two-argument constructor hands it second before first.
/// </summary>
internal sealed class ContainerItem : ObjectBase
{
	public IndexPairValue IndexPair;

	public ContainerItem()
	{
		IndexPair = new IndexPairValue();
	}

	public ContainerItem(int first, int second)
	{
		this.IndexPair = new IndexPairValue(second, first);
	}

	public override string ToString()
	{
		return base.ToString() + ": " + IndexPair?.ToString();
	}
}
