/// <summary>
/// Weak reference to a ResourceHandle whose hash is fixed at construction, so it stays stable after
/// the target is collected. If either side's target is dead, Equals reports that entry to the
/// registry through Expire unless it is detached, and returns false. Live targets are compared with
/// their own Equals.
/// </summary>
sealed class WeakEntry: System.WeakReference
{
	private int hashCode;

	private WeakRegistry registry;

	internal bool isDetached;

	public WeakEntry(WeakRegistry registry, ResourceHandle handle): base(handle)
	{
		this.registry = registry;
		hashCode = handle.GetHashCode();
	}

	public override int GetHashCode()
	{
		return hashCode;
	}

	public override bool Equals(object obj)
	{
		// An argument that is not a WeakEntry throws InvalidCastException.
		WeakEntry other = (WeakEntry)obj;
		if (this == other)
		{
			return true;
		}
		object self;
		try
		{
			self = Target;
		}
		catch (System.InvalidOperationException)
		{
			self = null;
		}
		if (self == null)
		{
			if (!isDetached)
			{
				registry.Expire(this);
			}
			return false;
		}
		object target;
		try
		{
			target = other.Target;
		}
		catch (System.InvalidOperationException)
		{
			target = null;
		}
		if (target == null)
		{
			if (!other.isDetached)
			{
				registry.Expire(other);
			}
			return false;
		}
		return self.Equals(target);
	}
}
