/*
 * Exposes the dictionary stored under gS in the style's element as a list of key and PropertyValue
 * pairs. Every access resolves gS again, so enumeration, Count and index lookups reflect the
 * current dictionary. Entries keyed IU, and entries holding non-dictionary values, are hidden from
 * the list. IU can be neither added nor removed through it. Only appending is allowed: replacing
 * by index is not supported, and insertion works only at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class ValueMapList : ListBase<KeyValuePair<Symbol, PropertyValue>>, IList<KeyValuePair<Symbol, PropertyValue>>, ICollection<KeyValuePair<Symbol, PropertyValue>>, IEnumerable<KeyValuePair<Symbol, PropertyValue>>, IEnumerable, IList, ICollection
{
	private readonly PdfMarkupStyle _style;

	internal ValueMapList(PdfMarkupStyle style)
	{
		_style = style;
	}

	[SpecialName]
	internal override TreeNodeBase GetPrimary()
	{
		return null;
	}

	private protected override int GetCount()
	{
		// Recounts by enumerating, so each call costs a full pass over the dictionary.
		return Enumerable.Count(CreateEnumerator());
	}

	private protected override bool IsReadOnlyCore()
	{
		return false;
	}

	[IndexerName("Item")]
	public PropertyValue this[Symbol key]
	{
		get
		{
			if (key == null)
			{
				throw new ArgumentNullException(EmbeddedStrings.GetString(-1351781037));
			}
			// A missing gS dictionary and a key without a dictionary value both yield null rather
			// than throwing.
			if (!(DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(_style), Symbol.gS, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary entries))
			{
				return null;
			}
			if (!(DictionaryChain.GetResolvedValue(entries, key, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary entry))
			{
				return null;
			}
			return PropertyValue.Z(entry);
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(EmbeddedStrings.GetString(-1351781050));
			}
			// Setting works as remove then append, so an existing key is replaced rather than
			// added twice.
			Remove(key);
			AppendItem(new KeyValuePair<Symbol, PropertyValue>(key, value));
		}
	}

	private protected override IEnumerable<KeyValuePair<Symbol, PropertyValue>> CreateEnumerator()
	{
		if (!(DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(_style), Symbol.gS, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary entries))
		{
			return Enumerable.Empty<KeyValuePair<Symbol, PropertyValue>>();
		}
		// Count and positional access both use this filtered sequence, which keeps their indexes
		// consistent.
		return from entry in entries
		where !Symbol.IU.Equals(entry.Key()) && entry.Value().CanMerge() is HashDictionary
		select new KeyValuePair<Symbol, PropertyValue>(entry.Key(), PropertyValue.Z((HashDictionary)entry.Value().CanMerge()));
	}

	private protected override void SetItemAt(int index, KeyValuePair<Symbol, PropertyValue> item)
	{
		throw ExceptionFactory.NotSupportedDefault();
	}

	private protected override void InsertItem(int index, KeyValuePair<Symbol, PropertyValue> item)
	{
		// Only index == Count, that is an append, is accepted.
		if (index != Count)
		{
			throw ExceptionFactory.NotSupportedDefault();
		}
		AppendItem(item);
	}

	private protected override void AppendItem(KeyValuePair<Symbol, PropertyValue> item)
	{
		if (item.Key == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775920));
		}
		if (item.Value == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775930));
		}
		// IU is reserved and is never stored through this list.
		if (item.Key.Equals(Symbol.IU))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351780995));
		}
		if (!(DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(_style), Symbol.gS, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary entries))
		{
			// The gS dictionary is created on the first append and stored through
			// WithReadOnly(true).
			entries = HashDictionary.CreateDefault();
			ElementExtensions2.AsYhElement(_style)[Symbol.gS] = entries.WithReadOnly(true);
		}
		// The stored value is the element's GetEmpty() result when that is non-null, and otherwise
		// the element itself.
		entries.Add(item.Key, (((ClonableNode)ElementExtensions2.AsYhElement(item.Value)).GetEmpty() != null) ? ((ClonableNode)ElementExtensions2.AsYhElement(item.Value)).GetEmpty() : ElementExtensions2.AsYhElement(item.Value));
	}

	private protected override void RemoveAt2(int index)
	{
		// The key is found by its position in the filtered enumeration; reaching it means gS
		// resolved, which the cast below relies on.
		KeyValuePair<Symbol, PropertyValue> keyValuePair = base[index];
		((HashDictionary)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(_style), Symbol.gS, true, new ValueKind[] { ValueKind.Dictionary })).Remove(keyValuePair.Key);
	}

	public KeyValuePair<Symbol, PropertyValue> Add(ValueSource source, string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780961));
		}
		// The key is built from name with Symbol.FromText, and the same name is passed to
		// PropertyValue.Z.
		KeyValuePair<Symbol, PropertyValue> result = new KeyValuePair<Symbol, PropertyValue>(Symbol.FromText(name), PropertyValue.Z(source, name));
		AppendItem(result);
		return result;
	}

	public bool ContainsKey(Symbol key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780974));
		}
		// Checks the raw dictionary, so unlike enumeration it also reports IU and keys with
		// non-dictionary values.
		return DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(_style), Symbol.gS, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary entries && entries.ContainsKey(key);
	}

	public bool Remove(Symbol key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780983));
		}
		// IU is never removed and reports false, as does a missing gS dictionary.
		if (Symbol.IU.Equals(key))
		{
			return false;
		}
		if (!(DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(_style), Symbol.gS, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary entries))
		{
			return false;
		}
		return entries.Remove(key);
	}
}
