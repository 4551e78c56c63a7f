/*
 * Holds keyed entries, finds them by key with static Equals, so two null keys match, and throws
 * when an added entry's key is already present.
 */
using System;
using System.Linq;

internal sealed class UniqueKeyCollection : OwnedList<KeyedEntry>
{
	internal UniqueKeyCollection(VisualNode owner)
		: base(owner, new ElementKind[] { ElementKind.KeyedEntry })
	{
	}

	public KeyedEntry this[Key key]
	{
		get
		{
			return this.FirstOrDefault(entry => Equals(entry.EntryKey(), key));
		}
	}

	protected override void Attach(int index, VisualNode item)
	{
		if (this[(item as KeyedEntry).EntryKey()] != null)
		{
			throw new InvalidOperationException(StringTable.Get(683399550));
		}
		base.Attach(index, item);
	}
}
