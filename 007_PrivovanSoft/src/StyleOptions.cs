/// <summary>
/// Six optional settings compared by value: two instances are equal when every field matches, and a
/// null field equals only null.
/// </summary>
internal sealed class StyleOptions : ReferenceCounted
{
	public bool? enabled;
	public MeasureValue? mode;
	public bool? visible;
	public bool? locked;
	public int? index;
	public int? count;

	public StyleOptions()
	{
	}

	public override int GetHashCode()
	{
		// Each field adds both its HasValue flag and its value's hash, so equal instances hash
		// alike.
		return HashCombiner.Combine(new int[]
		{
			enabled.HasValue.GetHashCode(), enabled.GetHashCode(),
			mode.HasValue.GetHashCode(), mode.GetHashCode(),
			visible.HasValue.GetHashCode(), visible.GetHashCode(),
			locked.HasValue.GetHashCode(), locked.GetHashCode(),
			index.HasValue.GetHashCode(), index.GetHashCode(),
			count.HasValue.GetHashCode(), count.GetHashCode()
		});
	}

	public override bool Equals(object obj)
	{
		if ((object)this == obj)
		{
			return true;
		}
		StyleOptions other = obj as StyleOptions;
		if (other == null)
		{
			return false;
		}
		return enabled == other.enabled
			&& mode == other.mode
			&& visible == other.visible
			&& locked == other.locked
			&& index == other.index
			&& count == other.count;
	}

	public StyleOptions GetOwner()
	{
		// Returns a new instance with the same field values, which compares equal to this one.
		return new StyleOptions() { enabled = enabled, mode = mode, visible = visible, locked = locked, index = index, count = count };
	}
}
