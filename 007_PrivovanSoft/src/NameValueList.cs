/*
 * Presents an array stored under Symbol.JL as a list of FirstSecondPair items. Each stored entry
 * is either a bare string, used when the first part is empty, or a two-element array holding the
 * second part and then the first. Reads rebuild a pair from either form. The nested
 * ElementListCache reads or creates that array on the ehn element. Removal and clearing drop the
 * JL key from the ehm element once the array is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class NameValueList : DynamicList<FirstSecondPair>, IList, ICollection, IEnumerable, IList<FirstSecondPair>, ICollection<FirstSecondPair>, IEnumerable<FirstSecondPair>
{
	private sealed partial class ElementListCache
	{
		public ElementListCache()
		{
		}

		internal TreeNodeBase GetCachedValues()
		{
			// Resolves the JL entry of the ehn element as an array.
			return (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)ehn), Symbol.JL, true, ValueKind.Array);
		}

		internal TreeNodeBase CreateCachedValues()
		{
			NodeList2 values = NodeList2.GetEmpty();
			// Stores the new empty array on the element so later lookups resolve it.
			ElementExtensions2.AsYhElement((DeferredBase)ehn)[Symbol.JL] = values;
			return values;
		}
	}

	private protected override IEnumerable<FirstSecondPair> CreateEnumerator()
	{
		NodeList2 items = ((DeferredBase)this).GetOrCreateResult() as NodeList2;
		if (items == null)
		{
			yield break;
		}
		// Any change to dkm or the item count between yields makes the next step throw.
		var version = dkm;
		int count = items.Count;
		for (int index = 0; index < count; index++)
		{
			if (version != dkm || count != items.Count)
			{
				throw ExceptionFactory.InvalidStateDefault();
			}
			VisitableNode item = ValueHelpers.C(items, index, ValueKind.String, ValueKind.Array);
			if (item is NodeList2 pair)
			{
				// A nested array is read as element 1 and then element 0, the reverse of the order
				// AppendItem writes it.
				yield return new FirstSecondPair(ValueHelpers.Z<StringValue>(pair, 1, StringValue.bth).ToString(), ValueHelpers.Z<StringValue>(pair, 0, StringValue.bth).ToString());
			}
			else
			{
				// A bare string entry yields a pair built from that single string.
				yield return new FirstSecondPair(((StringValue)item).ToString());
			}
		}
	}

	private protected override FirstSecondPair GetItemAt(int index)
	{
		NodeList2 list = ElementExtensions2.AsQhFromOi(this);
		if (list == null)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351756519));
		}
		VisitableNode value = ValueHelpers.C(list, index, ValueKind.String, ValueKind.Array);
		if (value is NodeList2 pair)
		{
			return new FirstSecondPair(ValueHelpers.Z<StringValue>(pair, 1, StringValue.bth).ToString(), ValueHelpers.Z<StringValue>(pair, 0, StringValue.bth).ToString());
		}
		return new FirstSecondPair(((StringValue)value).ToString());
	}

	private protected override void AppendItem(FirstSecondPair item)
	{
		NodeList2 list = ((DeferredBase)this).GetOrCreateResult() as NodeList2;
		if (list == null)
		{
			list = (NodeList2)GetSecondary();
		}
		else if (this.Any((FirstSecondPair existing) => string.Equals(existing.GetSecond(), item.GetSecond())))
		{
			// Reached when an existing item has an equal second part; string.Equals compares
			// ordinally and treats two nulls as equal.
			throw ExceptionFactory.InvalidOperationEnumerating();
		}
		// Example: first "" with second "x" is stored as "x", while first "a" with second "x" is
		// stored as ["x","a"]; a null second part becomes "".
		list.Add(string.IsNullOrEmpty(item.GetFirst()) ? StringValue.Z(item.GetSecond() ?? string.Empty) : NodeList2.FromArray(StringValue.Z(item.GetSecond() ?? string.Empty), StringValue.Z(item.GetFirst() ?? string.Empty)));
	}

	private protected override void InsertItem(int index, FirstSecondPair item)
	{
		NodeList2 list = ((DeferredBase)this).GetOrCreateResult() as NodeList2;
		if (list == null)
		{
			// Without an array only position 0 fits, since the array obtained from GetSecondary
			// starts empty.
			if (index != 0)
			{
				throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351756532));
			}
			list = (NodeList2)GetSecondary();
		}
		else if (this.Any((FirstSecondPair existing) => string.Equals(existing.GetSecond(), item.GetSecond())))
		{
			throw ExceptionFactory.InvalidOperationEnumerating();
		}
		list.Insert(index, string.IsNullOrEmpty(item.GetFirst()) ? StringValue.Z(item.GetSecond() ?? string.Empty) : NodeList2.FromArray(StringValue.Z(item.GetSecond() ?? string.Empty), StringValue.Z(item.GetFirst() ?? string.Empty)));
	}

	private protected override void RemoveAt2(int index)
	{
		NodeList2 list = ElementExtensions2.AsQhFromOi(this);
		if (list == null)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351756541));
		}
		list.RemoveAt(index);
		if (list.Count == 0)
		{
			// Dropping the key after the last removal means no empty array is left on the element.
			ElementExtensions2.AsYhElement((DeferredBase)ehm).Remove(Symbol.JL);
		}
	}

	private protected override void GetCount()
	{
		if (!(ElementExtensions2.AsQhFromOi(this) is NodeList2 list))
		{
			return;
		}
		// Empties the array and then removes its key, so a later read finds no list at all.
		list.Clear();
		ElementExtensions2.AsYhElement((DeferredBase)ehm).Remove(Symbol.JL);
	}

	public FirstSecondPair AddEntry(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			// The single-argument form requires a non-empty name and stores the item with no first
			// part.
			throw ExceptionFactory.ArgumentFormatted(EmbeddedStrings.GetString(-1352025634));
		}
		FirstSecondPair entry = new FirstSecondPair(name);
		Add(entry);
		return entry;
	}

	public FirstSecondPair AddEntry(string name, string value)
	{
		if (string.IsNullOrEmpty(name))
		{
			throw ExceptionFactory.ArgumentFormatted(EmbeddedStrings.GetString(-1352025634));
		}
		if (string.IsNullOrEmpty(value))
		{
			throw ExceptionFactory.ArgumentFormatted(EmbeddedStrings.GetString(-1351756490));
		}
		// Passes value before name, and both must be non-empty, so the item is stored in the
		// two-element array form.
		FirstSecondPair entry = new FirstSecondPair(value, name);
		Add(entry);
		return entry;
	}
}
