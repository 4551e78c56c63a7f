/// <summary>
/// Keeps eight independent boolean flags, each with a pair of overloads: the no-argument form reads
/// the flag and the bool form writes it. The constructor sets starting values, and Clone produces
/// an independent copy with the same eight values.
/// </summary>
internal sealed class FlagSet
{
	private bool enabled;
	private bool visible;
	private bool locked;
	private bool readOnly;
	private bool selectable;
	private bool expanded;
	private bool hidden;
	private bool pinned;

	/// <summary>
	/// Starts with enabled, visible, readOnly, selectable and expanded set to true, and locked,
	/// hidden and pinned set to false. Going through a setter or assigning the field directly has
	/// the same effect here.
	/// </summary>
	public FlagSet()
	{
		this.enabled = true;
		this.IsVisible(true);
		this.locked = false;
		this.readOnly = true;
		this.selectable = true;
		this.IsExpanded(true);
		this.IsHidden(false);
		this.IsPinned(false);
    }

	public bool IsEnabled()
	{
		return this.enabled;
	}

	public void IsEnabled(bool value)
	{
		this.enabled = value;
    }

	public bool IsVisible()
	{
		return this.visible;
	}

	public void IsVisible(bool value)
	{
		this.visible = value;
    }

	public bool IsLocked()
	{
		return this.locked;
	}

	public void IsLocked(bool value)
	{
		this.locked = value;
    }

	public bool IsReadOnly()
	{
		return this.readOnly;
	}

	public void IsReadOnly(bool value)
	{
		this.readOnly = value;
	}

	public bool IsSelectable()
	{
		return this.selectable;
	}

	public void IsSelectable(bool value)
	{
		this.selectable = value;
	}

	public bool IsExpanded()
	{
		return this.expanded;
    }

	public void IsExpanded(bool value)
	{
		this.expanded = value;
    }

	internal bool IsHidden()
	{
		return this.hidden;
	}

	internal void IsHidden(bool value)
	{
		this.hidden = value;
    }

	internal bool IsPinned()
	{
		return this.pinned;
	}

	internal void IsPinned(bool value)
	{
		this.pinned = value;
    }

	/// <summary>
	/// The new instance starts with the constructor's values, and then all eight are overwritten,
	/// so the copy matches this object exactly. A flag added to the class must also be copied here,
	/// or clones will carry its constructor value.
	/// </summary>
	internal FlagSet Clone()
	{
		FlagSet copy = new FlagSet();
		copy.IsEnabled(this.IsEnabled());
		copy.IsVisible(this.IsVisible());
		copy.IsLocked(this.IsLocked());
		copy.IsReadOnly(this.IsReadOnly());
		copy.IsSelectable(this.IsSelectable());
		copy.IsExpanded(this.IsExpanded());
		copy.IsHidden(this.IsHidden());
		copy.IsPinned(this.IsPinned());
		return copy;
	}
}
