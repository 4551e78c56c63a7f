/*
 * Presents a NodeList2 obtained from bic as a list of DictionaryBackedMap entries. On read it
 * wraps each stored HashDictionary, and on write it stores the element produced from each map.
 * When no backing list exists, enumeration yields nothing and indexed access or removal throws.
 * Appending, or inserting at index 0, obtains a list from GetSecondary instead. The owner learns
 * about emptying through the onCleared callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class DictionaryList : DynamicList<DictionaryBackedMap>, IList, ICollection, IEnumerable, IList<DictionaryBackedMap>, ICollection<DictionaryBackedMap>, IEnumerable<DictionaryBackedMap>
{
	/// <summary>
	/// Invoked when RemoveAt2 empties the backing list and every time GetCount runs.
	/// </summary>
	private readonly Action onCleared;

	internal DictionaryList(Func<NodeList2> getList, Func<TreeNodeBase> createList, Action onCleared)
		: base(getList, createList)
	{
		this.onCleared = onCleared;
	}

	[SpecialName]
	internal override TreeNodeBase GetPrimary()
	{
		// This list has no primary node, so calling this always throws.
		throw new NotSupportedException();
	}

	private protected override IEnumerable<DictionaryBackedMap> CreateEnumerator()
	{
		NodeList2 items = bic() as NodeList2;
		if (items == null)
		{
			yield break;
		}
		// Snapshots dkm and the count; if either changes between yields, the next step throws
		// instead of reading shifted or missing items.
		var version = dkm;
		int count = items.Count;
		for (int index = 0; index < count; index++)
		{
			if (version != dkm || count != items.Count)
			{
				throw ExceptionFactory.InvalidStateDefault();
			}
			yield return DictionaryBackedMap.Z((HashDictionary)ValueHelpers.C(items, index, ValueKind.Dictionary));
		}
	}

	private protected override DictionaryBackedMap GetItemAt(int index)
	{
		if (bic() is not NodeList2 list)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351775113));
		}
		return DictionaryBackedMap.Z((HashDictionary)ValueHelpers.C(list, index, ValueKind.Dictionary));
	}

	private protected override void AppendItem(DictionaryBackedMap item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775126));
		}
		if (!(bic() is NodeList2 list))
		{
			list = (NodeList2)GetSecondary();
		}
		// The list stores the element derived from the map, not the wrapper itself, so reads must
		// wrap it again with DictionaryBackedMap.Z.
		list.Add(((ClonableNode)ElementExtensions2.AsYhElement((DeferredBase)item)).GetEmpty());
	}

	private protected override void InsertItem(int index, DictionaryBackedMap item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775135));
		}
		if (!(bic() is NodeList2 list))
		{
			// A newly obtained list is empty, so 0 is the only valid position when none existed.
			if (index != 0)
			{
				throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351775084));
			}
			list = (NodeList2)GetSecondary();
		}
		list.Insert(index, ((ClonableNode)ElementExtensions2.AsYhElement((DeferredBase)item)).GetEmpty());
	}

	private protected override void RemoveAt2(int index)
	{
		NodeList2 list = (NodeList2)bic();
		if (list == null)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351775093));
		}
		list.RemoveAt(index);
		// Removing the last remaining item, for example the only entry of a one-item list, hands
		// cleanup to the owner.
		if (list.Count == 0)
		{
			onCleared();
		}
	}

	private protected override void GetCount()
	{
		onCleared();
	}

	public DictionaryBackedMap AddEntry(br kind, string name, string text, Er factory)
	{
		DictionaryBackedMap entry;
		// With a factory, the entry comes from it and the empty-name check below does not apply.
		if (factory != null)
		{
			entry = factory.Z(name).Value;
		}
		else
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775042));
			}
			entry = DictionaryBackedMap.ogw();
			entry.ohb();
			entry.u(name);
		}
		// Kind is applied on both paths, and text only when it is non-null, before the entry is
		// added.
		entry.Z(kind);
		if (text != null)
		{
			entry.ogp().Z(text);
		}
		Add(entry);
		return entry;
	}

	public DictionaryBackedMap AddExistingEntry(br kind, string name, string text, Er factory)
	{
		DictionaryBackedMap entry;
		if (factory != null)
		{
			entry = factory.u(name).Value;
		}
		else
		{
			entry = DictionaryBackedMap.ogz(name);
		}
		entry.Z(kind);
		if (text != null)
		{
			entry.ogp().Z(text);
		}
		Add(entry);
		return entry;
	}
}
