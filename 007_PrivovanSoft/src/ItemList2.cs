/// <summary>
/// A RangeCollectionBase whose records are BoundedCounter2 entries of index, offset and count. The
/// copy constructor rebuilds each record from another list, AddFullRange adds offset 0 with count
/// 1048575, and the indexer reads and writes records by position.
/// </summary>
internal sealed class ItemList2 : RangeCollectionBase
{
	internal ItemList2()
	{
	}

	internal ItemList2(ItemList2 other)
	{
		foreach (BoundedCounter2 item in other.records)
		{
			records.Add(new BoundedCounter2(item.Index(), item.Offset(), item.Count()));
		}
	}

	internal override IntTriple abFgZ(int first, int second, int third)
	{
		return new BoundedCounter2(first, second, third);
	}

	public void AddFullRange(int index)
	{
		this.Z(new BoundedCounter2(index, 0, 1048575));
	}

	public void AddRange(int index, int offset, int count)
	{
		this.Z(new BoundedCounter2(index, offset, count));
	}

	[System.Runtime.CompilerServices.IndexerName("Z")]
	public BoundedCounter2 this[int index]
	{
		get
		{
			return (BoundedCounter2)records[index];
		}
		set
		{
			records[index] = value;
		}
	}
}
