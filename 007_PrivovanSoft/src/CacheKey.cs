/// <summary>
/// Holds a column, a node entry and two long values, and compares them as a value key. Equals
/// compares the two references by identity and the longs by value, and GetHashCode mixes the same
/// four fields, so keys that are equal hash alike. The constructors set the longs directly, set
/// them to zero, derive them from the column width and node threshold, or copy another key.
/// </summary>
internal sealed class CacheKey
{
	private AutoSizeColumn source;

	private long offset;

	private NodeEntry target;

	private long limit;

	public CacheKey(AutoSizeColumn source, NodeEntry target, long offset, long limit)
	{
		this.source = source;
		this.target = target;
		this.offset = offset;
		this.limit = limit;
	}

	public CacheKey(AutoSizeColumn source, NodeEntry target, bool empty)
	{
		this.SetSource(source);
		this.SetTarget(target);
		if (empty)
		{
			this.SetOffset(0L);
			this.SetLimit(0L);
			return;
		}
		// Both derived values are truncated toward zero. For example, a width of 1.5 gives an
		// offset of 390, and a threshold of 2 gives a limit of 1484.
		this.offset = (long)((double)this.GetSource().GetWidth() * 260.0);
		this.SetLimit((long)((double)this.GetTarget().GetThreshold() * 742.0));
	}

	public CacheKey(CacheKey other)
	{
		this.SetSource(other.GetSource());
		this.SetOffset(other.GetOffset());
		this.SetTarget(other.GetTarget());
		this.SetLimit(other.GetLimit());
	}

	internal CacheKey()
	{
	}

	public override bool Equals(object obj)
	{
		CacheKey other = (CacheKey)obj;
		if ((object)this.GetSource() != (object)other.GetSource() || this.GetOffset() != other.GetOffset() || (object)this.GetTarget() != (object)other.GetTarget() || this.GetLimit() != other.GetLimit())
		{
			return false;
		}
		return true;
	}

	public override int GetHashCode()
	{
		int hash = 17;
		// Starts at 17 and multiplies by 31 before adding each field's hash, in the same field
		// order Equals uses; a null reference adds 0.
		hash = hash * 31 + ((this.GetSource() == null) ? 0 : this.GetSource().GetHashCode());
		hash = hash * 31 + this.GetOffset().GetHashCode();
		hash = hash * 31 + ((this.GetTarget() == null) ? 0 : this.GetTarget().GetHashCode());
		hash = hash * 31 + this.GetLimit().GetHashCode();
		return hash;
	}

	public AutoSizeColumn GetSource()
	{
		return this.source;
	}

	public void SetSource(AutoSizeColumn value)
	{
		this.source = value;
	}

	public long GetOffset()
	{
		return this.offset;
	}

	public void SetOffset(long value)
	{
		this.offset = value;
	}

	public NodeEntry GetTarget()
	{
		return this.target;
	}

	public void SetTarget(NodeEntry value)
	{
		this.target = value;
	}

	public long GetLimit()
	{
		return this.limit;
	}

	public void SetLimit(long value)
	{
		this.limit = value;
	}
}
