/// <summary>
/// A list of BoundedCounter triples stored in the inherited fll list. The copy constructor rebuilds
/// each entry from its value, step and limit, so the copy and the source share no entries.
/// </summary>
internal sealed class RangeCollection : RangeCollectionBase
{
	internal RangeCollection()
	{
	}

	internal RangeCollection(RangeCollection other)
	{
		System.Collections.IEnumerator enumerator = other.fll.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				BoundedCounter sb = (BoundedCounter)enumerator.Current;
				fll.Add(new BoundedCounter(sb.GetValue(), sb.GetStep(), sb.GetLimit()));
			}
		}
		finally
		{
			if (enumerator is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
	}

	internal override IntTriple CreateRange(int first, int second, int third)
	{
		return new BoundedCounter(first, second, third);
	}

	public void AddFullRow(int row)
	{
		// A full row is stored as the triple (row, 0, 16383).
		this.Z(new BoundedCounter(row, 0, 16383));
	}

	public void AddRange(int first, int second, int third)
	{
		this.Z(new BoundedCounter(first, second, third));
	}

	public BoundedCounter this[int index]
	{
		get
		{
			return (BoundedCounter)fll[index];
		}
		set
		{
			fll[index] = value;
		}
	}
}
