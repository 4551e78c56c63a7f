/*
 * Ordered list of character runs that keeps each run's C back-reference pointing at the list it
 * was added to.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class ItemList3 : IEnumerable<CharacterRun>, IEnumerable
{
	internal ItemCollection2 Owner;

	private Collection<CharacterRun> items;

	internal ItemList3(ItemCollection2 owner)
	{
		this.Owner = owner;
		this.items = new Collection<CharacterRun>();
	}

	public int GetCount()
	{
		return this.items.Count;
	}

	public CharacterRun this[int index]
	{
		get
		{
			return this.items[index];
		}
	}

	public IEnumerator<CharacterRun> GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	internal void AddItem(CharacterRun item)
	{
		this.items.Add(item);
		item.C = this;
	}

	/// <summary>
	/// C is cleared even when the item was not in the list. AddItem does not reject duplicates.
	/// </summary>
	internal void RemoveItem(CharacterRun item)
	{
		this.items.Remove(item);
		item.C = null;
	}
}
