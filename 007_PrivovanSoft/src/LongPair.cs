/// <summary>
/// Mutable pair of longs with value equality: Equals compares both fields of another LongPair, and
/// GetHashCode XORs their hashes so equal pairs hash alike.
/// </summary>
internal sealed class LongPair
{
	public long First;

	public long Second;

	public LongPair()
	{
		First = 0L;
		Second = 0L;
	}

	public LongPair(long first, long second)
	{
		this.First = first;
		this.Second = second;
	}

	public LongPair(LongPair other)
	{
		this.First = other.First;
		Second = other.Second;
	}

	public override bool Equals(object obj)
	{
		LongPair other = obj as LongPair;
		if (other == null)
		{
			return false;
		}
		return other.First == this.First && other.Second == Second;
	}

	public override int GetHashCode()
	{
		return First.GetHashCode() ^ Second.GetHashCode();
	}
}
