/// <summary>
/// Abstract base whose subclasses only have to report a length through GetLength.
/// </summary>
internal abstract class IndexedItemBase
{
	public abstract int GetLength();
	protected IndexedItemBase()
	{
	}
}
