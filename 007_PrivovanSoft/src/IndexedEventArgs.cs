/*
 * Carries event data: a name, visibility and lock flags, an index and an owner. Only the owner can
 * be replaced after construction. SetOwner rejects null. When the index is 0 or more, it also
 * rejects an owner whose Source().Lookup of that index has no value, so a check-free owner needs
 * an index of -1 or less.
 */
using System;

internal sealed class IndexedEventArgs : System.EventArgs
{
	private readonly string name;
	private readonly bool isVisible;
	private readonly bool isLocked;
	private readonly int index;
	private ShapeKey owner;

	internal IndexedEventArgs(string name, bool isVisible, bool isLocked, int index, ShapeKey owner)
	{
		this.name = name;
		this.isVisible = isVisible;
		this.isLocked = isLocked;
		this.index = index;
		this.owner = owner;
	}

	public string GetName() { return name; }

	public bool GetIsVisible() { return isVisible; }

	public bool GetIsLocked() { return this.isLocked; }

	public int GetIndex() { return this.index; }

	public ShapeKey GetOwner() { return this.owner; }

	public void SetOwner(ShapeKey owner)
	{
		if (owner == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351943272));
		}

		if (GetIndex() > -1)
		{
			if (!owner.Source().Lookup(GetIndex()).HasValue)
			{
				// The message text embeds the index converted to a char, not its decimal digits.
				throw new ArgumentException(EmbeddedStrings.GetString(-1351943281) + (char)(GetIndex()) + EmbeddedStrings.GetString(-1351943175));
			}
		}

		this.owner = owner;
	}
}
