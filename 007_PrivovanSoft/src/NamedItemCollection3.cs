/*
 * Collection of named items owned by a DocumentModel that keeps names unique regardless of case.
 * Inserting or replacing attaches the new item through SetGroup(this), and replacing or removing
 * detaches the old item. An item that already has a group is refused.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

internal sealed class NamedItemCollection3 : Collection<NamedItem>
{
	private readonly DocumentModel owner;

	internal NamedItemCollection3(DocumentModel owner)
	{
		this.owner = owner;
	}
	internal DocumentModel Owner()
	{
		return owner;
	}
	public NamedItem this[string name]
	{
		get
		{
			// A null or empty name gives null; otherwise the result is the first case-insensitive
			// match, or null.
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			return this.FirstOrDefault(item => string.Equals(name, item.GetName(), StringComparison.InvariantCultureIgnoreCase));
		}
	}
	protected override void InsertItem(int index, NamedItem item)
	{
		if (item == null)
		{
			throw new ArgumentNullException();
		}
		if (item.GetGroup() != null)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351909802));
		}
		// Unnamed items skip the duplicate check, so several of them may coexist.
		if (item.GetName() != null && this.Any(other => string.Equals(other.GetName(), item.GetName(), StringComparison.InvariantCultureIgnoreCase)))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351909870));
		}
		item.SetGroup(this);
		base.InsertItem(index, item);
	}
	protected override void SetItem(int index, NamedItem item)
	{
		if (item == null)
		{
			throw new ArgumentNullException();
		}
		// Putting an item back into its own slot also throws here, since its group is already set.
		if (item.GetGroup() != null)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351909802));
		}
		NamedItem previous = base[index];
		// The item being replaced is excluded, so for example "TOTAL" may replace "Total" at the
		// same index.
		if (item.GetName() != null && this.Any(other => (object)other != (object)previous && string.Equals(other.GetName(), item.GetName(), StringComparison.InvariantCultureIgnoreCase)))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351909870));
		}
		previous.SetGroup(null);
		item.SetGroup(this);
		base.SetItem(index, item);
	}
	protected override void RemoveItem(int index)
	{
		base[index].SetGroup(null);
		base.RemoveItem(index);
	}
}
