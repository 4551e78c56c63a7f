/*
 * Exposes a dictionary entry of the owner as a list of string-keyed EntryProperties pairs stored
 * flat in one array, with each key at an even index and its value dictionary at the next odd
 * index. The array lives in a dictionary under Symbol.RF: ResolveArray finds it for reading,
 * EnsureArray creates it for the first write, and removing the last pair or clearing drops the RF
 * entry entirely. Reads take the array from GetOrCreateResult and treat anything other than a
 * NodeList2 as empty.
 */
using System.Collections.Generic;

internal sealed class DictionaryBackedMap : DeferredBase
{
	private sealed class EntryCollection : ListBase<KeyValuePair<StringValue, EntryProperties>>
	{
		private readonly DictionaryBackedMap owner;

		public EntryCollection(DictionaryBackedMap owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Returns the first array found in RF: UF, then F, then three fallbacks whose order
		/// depends on the platform (Mac, DOS, Unix on macOS; Unix, DOS, Mac on Linux; DOS, Mac,
		/// Unix elsewhere). It returns null when RF is missing or none of these keys holds an
		/// array.
		/// </summary>
		internal override TreeNodeBase ResolveArray()
		{
			HashDictionary files = (HashDictionary)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(owner), Symbol.RF, true, ValueKind.Dictionary);
			if (files == null)
			{
				return null;
			}
			if (DictionaryChain.GetResolvedValue(files, Symbol.UF, true, ValueKind.Array) is NodeList2 unicodeFiles)
			{
				return unicodeFiles;
			}
			if (DictionaryChain.GetResolvedValue(files, Symbol.F, true, ValueKind.Array) is NodeList2 plainFiles)
			{
				return plainFiles;
			}
			if (FontSources.IsMacOs())
			{
				if (DictionaryChain.GetResolvedValue(files, Symbol.Mac, true, ValueKind.Array) is NodeList2 macFirst)
				{
					return macFirst;
				}
				if (DictionaryChain.GetResolvedValue(files, Symbol.DOS, true, ValueKind.Array) is NodeList2 macSecond)
				{
					return macSecond;
				}
				if (DictionaryChain.GetResolvedValue(files, Symbol.Unix, true, ValueKind.Array) is NodeList2 macThird)
				{
					return macThird;
				}
			}
			else if (FontSources.IsLinux())
			{
				if (DictionaryChain.GetResolvedValue(files, Symbol.Unix, true, ValueKind.Array) is NodeList2 linuxFirst)
				{
					return linuxFirst;
				}
				if (DictionaryChain.GetResolvedValue(files, Symbol.DOS, true, ValueKind.Array) is NodeList2 linuxSecond)
				{
					return linuxSecond;
				}
				if (DictionaryChain.GetResolvedValue(files, Symbol.Mac, true, ValueKind.Array) is NodeList2 linuxThird)
				{
					return linuxThird;
				}
			}
			else
			{
				if (DictionaryChain.GetResolvedValue(files, Symbol.DOS, true, ValueKind.Array) is NodeList2 otherFirst)
				{
					return otherFirst;
				}
				if (DictionaryChain.GetResolvedValue(files, Symbol.Mac, true, ValueKind.Array) is NodeList2 otherSecond)
				{
					return otherSecond;
				}
				if (DictionaryChain.GetResolvedValue(files, Symbol.Unix, true, ValueKind.Array) is NodeList2 otherThird)
				{
					return otherThird;
				}
			}
			return null;
		}

		/// <summary>
		/// Creates RF if it is absent, then stores a new empty array under F, replacing any array
		/// already there, and returns that array.
		/// </summary>
		internal override TreeNodeBase EnsureArray()
		{
			HashDictionary files = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(owner), Symbol.RF, true, ValueKind.Dictionary) as HashDictionary;
			if (files == null)
			{
				files = HashDictionary.CreateDefault();
				ElementExtensions2.AsYhElement(owner)[Symbol.RF] = files;
			}
			NodeList2 items = NodeList2.GetEmpty();
			files[Symbol.F] = items;
			return items;
		}

		private protected override int GetCount()
		{
			if (!(((DeferredBase)this).GetOrCreateResult() is NodeList2 items))
			{
				return 0;
			}
			// An odd trailing item is ignored, so 5 items count as 2 pairs.
			return items.Count / 2;
		}

		private protected override IEnumerable<KeyValuePair<StringValue, EntryProperties>> GetPairs()
		{
			if (!(((DeferredBase)this).GetOrCreateResult() is NodeList2 table))
			{
				yield break;
			}
			var version = Version;
			int baseObjectCount = table.Count;
			// Rounds down to an even count so that a key without a value is never read; 7 items
			// give an end of 6 and three pairs.
			int end = baseObjectCount / 2 * 2;
			for (int i = 0; i < end; i += 2)
			{
				// Any change to Version or to the array length during enumeration makes the next
				// step throw instead of yielding misaligned pairs.
				if (version != Version || baseObjectCount != table.Count)
				{
					throw ExceptionFactory.InvalidStateDefault();
				}
				yield return new KeyValuePair<StringValue, EntryProperties>((StringValue)ValueHelpers.GetTypedItem(table, i, ValueKind.String), EntryProperties.Wrap((HashDictionary)ValueHelpers.GetTypedItem(table, i + 1, ValueKind.Dictionary)));
			}
		}

		private protected override void SetPair(int index, KeyValuePair<StringValue, EntryProperties> pair)
		{
			if (pair.Key == null)
			{
				throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351775920));
			}
			if (pair.Value == null)
			{
				throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351775930));
			}
			// With no array yet, only index 0 is accepted, and the array is then created under F.
			if (!(((DeferredBase)this).GetOrCreateResult() is NodeList2 items))
			{
				if (index != 0)
				{
					throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351775878));
				}
				items = (NodeList2)EnsureArray();
			}
			// Pair index maps to item index: pair 2 puts the key at 4 and the value at 5, which
			// shifts every later pair by two items. The value dictionary is marked read-only
			// before it is inserted.
			index *= 2;
			items.Insert(index, pair.Key);
			items.Insert(index + 1, ElementExtensions2.AsYhElement(pair.Value).WithReadOnly(true));
		}

		private protected override void RemovePairAt(int index)
		{
			if (!(ElementExtensions2.AsQhFromOi(this) is NodeList2 items))
			{
				throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351775887));
			}
			index *= 2;
			// Both removals use the same index because the first removal shifts the value down
			// into that slot.
			items.RemoveAt(index);
			items.RemoveAt(index);
			// Once the array is empty, the whole RF dictionary is removed from the owner.
			if (items.Count == 0)
			{
				ElementExtensions2.AsYhElement(owner).Remove(Symbol.RF);
			}
		}

		private protected override void ClearItems()
		{
			ElementExtensions2.AsYhElement(owner).Remove(Symbol.RF);
		}
	}
}
