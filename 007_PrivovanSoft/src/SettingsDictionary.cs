/*
 * Presents the dictionary stored under d9 in the container as a list of key/value pairs, each
 * value a FormattableValue carrying a date, string or double plus an optional format. Nothing is
 * cached: count, enumeration, lookup and every change resolve d9 again, so the view follows the
 * container. An entry is stored either bare or as a nested dictionary holding the value under eg
 * and the format under fL. The key IU is hidden from enumeration, refused on add and ignored on
 * remove. Replacing by index throws, and insertion by index works only at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class SettingsDictionary : ListBase<KeyValuePair<Symbol, FormattableValue>>, IList, ICollection, IEnumerable, IList<KeyValuePair<Symbol, FormattableValue>>, ICollection<KeyValuePair<Symbol, FormattableValue>>, IEnumerable<KeyValuePair<Symbol, FormattableValue>> {
	private readonly HashDictionary container;
	/// <summary>
	/// The getter returns the default FormattableValue, not an exception, for an absent key. The
	/// setter removes the key before appending, so a set replaces the stored entry instead of
	/// adding a second one. The null-key check comes from RemoveKey.
	/// </summary>
	public FormattableValue this[Symbol key]
	{
		get
		{
			if (key == null)
			{
				throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780941));
			}
			FormattableValue result;
			if (!this.TryGetValue(key, out result))
			{
				return default(FormattableValue);
			}
			return result;
		}
		set
		{
			this.RemoveKey(key);
			AppendItem(new KeyValuePair<Symbol, FormattableValue>(key, value));
		}
	}
	internal SettingsDictionary(HashDictionary container)
	{
		this.container = container;
	}
	[SpecialName]
	internal override TreeNodeBase GetParent()
	{
		return null;
	}
	/// <summary>
	/// Count walks the whole decoded sequence on each call. It therefore excludes IU and any entry
	/// whose value is neither a string nor a number.
	/// </summary>
	private protected override int GetCount()
	{
		return CreateEnumerator().Count();
	}
	private protected override bool IsFixedSize()
	{
		return false;
	}
	private protected override IEnumerable<KeyValuePair<Symbol, FormattableValue>> CreateEnumerator()
	{
		// A missing d9 entry, or one that is not a dictionary, gives an empty sequence instead of
		// an error.
		HashDictionary info = DictionaryChain.GetResolvedValue(container, Symbol.d9, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
		if (info == null)
		{
			yield break;
		}
		foreach (NamedValue3 entry in ((IEnumerable<NamedValue3>)info).Where(pair => !Symbol.IU.Equals(pair.Key())))
		{
			string format = null;
			VisitableNode value;
			// A nested dictionary entry contributes its eg value and, if present as a string, its
			// fL format. A bare entry has no format.
			if (entry.Value() is HashDictionary entryDictionary)
			{
				value = DictionaryChain.GetResolvedValue(entryDictionary, Symbol.eg, true, new ValueKind[] { ValueKind.String, ValueKind.Number });
				if (DictionaryChain.GetResolvedValue(entryDictionary, Symbol.fL, true, new ValueKind[] { ValueKind.String }) is StringValue formatValue)
				{
					format = formatValue.ToString();
				}
			}
			else
			{
				value = entry.Value();
			}
			// A string that jli turns into a date becomes a date value, and any other string stays
			// text. Values of any other kind are skipped without error.
			if (value is StringValue text)
			{
				DateTimeOffset? date = text.jli();
				if (date.HasValue)
				{
					yield return new KeyValuePair<Symbol, FormattableValue>(entry.Key(), new FormattableValue(date.Value, format));
				}
				else
				{
					yield return new KeyValuePair<Symbol, FormattableValue>(entry.Key(), new FormattableValue(text.ToString(), format));
				}
			}
			else if (value is NumericValue number)
			{
				yield return new KeyValuePair<Symbol, FormattableValue>(entry.Key(), new FormattableValue(number.GetEmpty(), format));
			}
		}
	}
	private protected override void SetItemAt(int index, KeyValuePair<Symbol, FormattableValue> item)
	{
		throw ExceptionFactory.NotSupportedDefault();
	}
	/// <summary>
	/// Only index == Count is accepted. For example, with 3 entries, InsertAt(3, x) appends, while
	/// InsertAt(0, x) throws.
	/// </summary>
	private protected override void InsertAt(int index, KeyValuePair<Symbol, FormattableValue> item)
	{
		if (index != Count)
		{
			throw ExceptionFactory.NotSupportedDefault();
		}
		AppendItem(item);
	}
	/// <summary>
	/// Rejects a null key, a null payload and the reserved IU key before touching the container, so
	/// a failed call leaves d9 unchanged.
	/// </summary>
	private protected override void AppendItem(KeyValuePair<Symbol, FormattableValue> item)
	{
		if (item.Key == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775920));
		}
		if (item.Value.GetValue() == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351768370));
		}
		if (item.Key.Equals(Symbol.IU))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351780995));
		}
		HashDictionary info = DictionaryChain.GetResolvedValue(container, Symbol.d9, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
		// The first added entry creates the d9 dictionary and stores it in the container.
		if (info == null)
		{
			info = HashDictionary.CreateDefault();
			container[Symbol.d9] = info.WithReadOnly(true);
		}
		VisitableNode node;
		// A DateTimeOffset is stored as a string node and a double as a numeric node. Every other
		// payload is cast to string, which throws InvalidCastException for non-string types.
		if (item.Value.GetValue() is DateTimeOffset)
		{
			DateTimeOffset date = (DateTimeOffset)item.Value.GetValue();
			node = StringValue.Z(date);
		}
		else if (item.Value.GetValue() is double)
		{
			double num = (double)item.Value.GetValue();
			node = NumericValue.FromDouble(num);
		}
		else
		{
			node = StringValue.Z((string)item.Value.GetValue());
		}
		// The stored shape depends on the format. Without one, the node goes in bare; with one,
		// for example 3.0 with "0.00", a nested dictionary {eg: 3, fL: "0.00"} is stored.
		// CreateEnumerator and TryGetValue read both shapes.
		if (string.IsNullOrEmpty(item.Value.GetFormat()))
		{
			info.Add(item.Key, node);
			return;
		}
		HashDictionary entry = HashDictionary.CreateDefault();
		entry[Symbol.eg] = node;
		entry[Symbol.fL] = StringValue.Z(item.Value.GetFormat());
		info.Add(item.Key, entry);
	}
	private protected override void RemoveAt5(int index)
	{
		// The key is found through the list indexer, which decodes the sequence up to that
		// position, and is then removed from d9 by name.
		KeyValuePair<Symbol, FormattableValue> keyValuePair = this[index];
		HashDictionary info = (HashDictionary)DictionaryChain.GetResolvedValue(container, Symbol.d9, true, new ValueKind[] { ValueKind.Dictionary });
		info.Remove(keyValuePair.Key);
	}
	/// <summary>
	/// Unlike the indexer setter, this appends without first removing an existing entry for the
	/// key.
	/// </summary>
	public void SetValue(Symbol key, FormattableValue value)
	{
		AppendItem(new KeyValuePair<Symbol, FormattableValue>(key, value));
	}
	public bool ContainsKey(Symbol key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780954));
		}
		HashDictionary info = DictionaryChain.GetResolvedValue(container, Symbol.d9, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
		if (info == null)
		{
			return false;
		}
		return info.ContainsKey(key);
	}
	public bool RemoveKey(Symbol key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780899));
		}
		// The reserved IU key is never removed; the call reports false.
		if (Symbol.IU.Equals(key))
		{
			return false;
		}
		HashDictionary info = DictionaryChain.GetResolvedValue(container, Symbol.d9, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
		if (info == null)
		{
			return false;
		}
		return info.Remove(key);
	}
	/// <summary>
	/// Decodes one entry the same way CreateEnumerator does. A key whose resolved value is neither
	/// a string nor a number returns false with the default value, as if it were absent.
	/// </summary>
	public bool TryGetValue(Symbol key, out FormattableValue value)
	{
		if (key == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780912));
		}
		if (DictionaryChain.GetResolvedValue(container, Symbol.d9, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary info && info.TryGetValue(key, out VisitableNode node))
		{
			string format = null;
			if (node is HashDictionary entry)
			{
				node = DictionaryChain.GetResolvedValue(entry, Symbol.eg, true, new ValueKind[] { ValueKind.String, ValueKind.Number });
				if (DictionaryChain.GetResolvedValue(entry, Symbol.fL, true, new ValueKind[] { ValueKind.String }) is StringValue formatValue)
				{
					format = formatValue.ToString();
				}
			}
			if (node is StringValue text)
			{
				DateTimeOffset? date = text.jli();
				value = date.HasValue ? new FormattableValue(date.Value, format) : new FormattableValue(text.ToString(), format);
				return true;
			}
			if (node is NumericValue number)
			{
				value = new FormattableValue(number.GetEmpty(), format);
				return true;
			}
		}
		value = default(FormattableValue);
		return false;
	}
}
