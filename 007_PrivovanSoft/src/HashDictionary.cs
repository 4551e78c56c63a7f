/*
 * A mutable hash table that maps Symbol keys to VisitableNode values, keeps NamedValue3 entries in
 * singly linked ChainNode buckets, and serves them through generic and non-generic dictionary
 * interfaces. Inserts, replacements and removals locate a bucket by the same masked-hash
 * arithmetic. Before each real change they call ValidateWritable, then call Visit on the affected
 * value, passing this dictionary or null. A modCount counter is bumped on each change, so
 * EntryEnumerator and the key and value views throw if the table changes while they iterate.
 * Enumeration, serialization through Visit(BitPacker) and cloning all walk the buckets in array
 * order, so entries come out in hash layout order rather than insertion order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

internal sealed class HashDictionary : TreeNodeBase, IDictionary, ICollection, IEnumerable, IEnumerable<NamedValue3>, IDictionary<Symbol, VisitableNode>, ICollection<KeyValuePair<Symbol, VisitableNode>>, IEnumerable<KeyValuePair<Symbol, VisitableNode>>
{
	/// <summary>
	/// Threshold is capacity times this, truncated, so a 100-bucket table holds 75 entries before
	/// the next new key grows it.
	/// </summary>
	private const double LOAD_FACTOR = 0.75;

	/// <summary>
	/// A key lives in bucket (hash &amp; 0x7FFFFFFF) % arr.Length.
	/// </summary>
	private ChainNode[] arr;
	/// <summary>
	/// Counts entries across all chains; it rises only for new keys and falls only on removal.
	/// </summary>
	private int Size;
	private int threshold;
	/// <summary>
	/// Version stamp bumped on every insert, replacement or removal, but not when an overwrite
	/// stores an Equal value; enumerators compare it against their snapshot.
	/// </summary>
	private int modCount;
	/// <summary>
	/// Created on first request and cached, so repeated Keys/Values calls return the same view
	/// object.
	/// </summary>
	private KeyCollection keys;
	private ValueCollection values;

	bool IDictionary.IsFixedSize => IsReadOnly;
	/// <summary>
	/// The direct casts throw InvalidCastException for a non-Symbol key or a non-VisitableNode
	/// value, and a missing key yields VisitableNode.GetEmpty().
	/// </summary>
	object IDictionary.this[object key] { get => this[(Symbol)key]; set => this[(Symbol)key] = (VisitableNode)value; }

	private HashDictionary(int capacity)
	{
		arr = new ChainNode[capacity];
		// The truncation matters for tiny tables: capacity 1 gives threshold 0, so the first
		// insert rehashes to 3 buckets with threshold 2.
		threshold = (int)(capacity * LOAD_FACTOR);
	}

	#region IDictionary<K,V> Members
	void ICollection<KeyValuePair<Symbol, VisitableNode>>.Add(KeyValuePair<Symbol, VisitableNode> item) => Add(item.Key, item.Value);
	/// <summary>
	/// Pair membership needs the stored value to be the same instance, not merely Equal.
	/// </summary>
	bool ICollection<KeyValuePair<Symbol, VisitableNode>>.Contains(KeyValuePair<Symbol, VisitableNode> item) => TryGetValue(item.Key, out var v2) && ReferenceEquals(v2, item.Value);
	void ICollection<KeyValuePair<Symbol, VisitableNode>>.CopyTo(KeyValuePair<Symbol, VisitableNode>[] array, int index) { foreach (var kv in (IEnumerable<KeyValuePair<Symbol, VisitableNode>>)this) array[index++] = kv; }
	/// <summary>
	/// Removes only when the key maps to that exact value instance; a different value under the
	/// same key stays.
	/// </summary>
	bool ICollection<KeyValuePair<Symbol, VisitableNode>>.Remove(KeyValuePair<Symbol, VisitableNode> item) { if (((ICollection<KeyValuePair<Symbol, VisitableNode>>)this).Contains(item)) { Remove(item.Key); return true; } return false; }
	void IDictionary.Add(object key, object value) => Add((Symbol)key, (VisitableNode)value);
	bool IDictionary.Contains(object key) => ContainsKey((Symbol)key);
	IDictionaryEnumerator IDictionary.GetEnumerator() => new EntryEnumerator(this);
	IEnumerator IEnumerable.GetEnumerator() => new EntryEnumerator(this);
	IEnumerator<KeyValuePair<Symbol, VisitableNode>> IEnumerable<KeyValuePair<Symbol, VisitableNode>>.GetEnumerator() => new EntryEnumerator(this);
	IEnumerator<NamedValue3> IEnumerable<NamedValue3>.GetEnumerator() => new EntryEnumerator(this);
	ICollection<Symbol> IDictionary<Symbol, VisitableNode>.Keys => GetKeyCollection();
	ICollection<VisitableNode> IDictionary<Symbol, VisitableNode>.Values => GetValueCollection();
	ICollection IDictionary.Keys => GetKeyCollection();
	ICollection IDictionary.Values => GetValueCollection();
	/// <summary>
	/// "as" turns a non-Symbol key into null, which Remove rejects with ArgumentNullException,
	/// whereas the other IDictionary members fail on the cast.
	/// </summary>
	void IDictionary.Remove(object key) => Remove(key as Symbol);
	#endregion

	[SpecialName]
	public sealed override ValueKind CanMerge()
	{
		return ValueKind.Dictionary;
	}

	/// <summary>
	/// Returns the parent only when it is a PdfStreamObject, otherwise null.
	/// </summary>
	public PdfStreamObject GetEmpty()
	{
		return GetParent() as PdfStreamObject;
	}

	public VisitableNode this[Symbol key]
	{
		get
		{
			// An absent key yields VisitableNode.GetEmpty() instead of throwing; a null key still
			// throws inside TryGetValue.
			if (TryGetValue(key, out var v)) return v;
			return VisitableNode.GetEmpty();
		}
		set
		{
			if (key == null) throw new ArgumentNullException(EmbeddedStrings.GetString(-1351762562));
			if (value == null) throw new ArgumentNullException(EmbeddedStrings.GetString(-1351762571));
			// Passing false lets the setter overwrite an existing key, unlike Add.
			Insert(new NamedValue3(key, value), false);
		}
	}

	public override int Count => Size;

	public KeyCollection GetKeyCollection()
	{
		return keys ?? (keys = new KeyCollection(this));
	}

	public ValueCollection GetValueCollection()
	{
		return values ?? (values = new ValueCollection(this));
	}

	[SpecialName]
	internal override void ApplyValue(Document4 document)
	{
		if (document == null) return;
		// Only ClonableNode values receive the document; other values are skipped.
		foreach (ClonableNode v2 in GetValueCollection().OfType<ClonableNode>()) v2.ApplyValue(document);
	}

	[SpecialName]
	internal override bool ContainsIndirectReference()
	{
		// Stops at the first value that is a LazyNode or a nested TreeNodeBase reporting one, so
		// the check recurses through nested dictionaries.
		foreach (VisitableNode value in GetValueCollection())
			if (value is LazyNode || (value is TreeNodeBase node && node.ContainsIndirectReference())) return true;

		return false;
	}

	/// <summary>
	/// Grows to 2n+1 buckets, e.g. 100 becomes 201 with threshold 150. Existing ChainNode objects
	/// are relinked, not copied, each pushed onto the head of its new bucket.
	/// </summary>
	private void Rehash()
	{
		ChainNode[] old = arr;
		int oldCapacity = old.Length;
		int newCapacity = oldCapacity * 2 + 1;

		ChainNode[] newarr = new ChainNode[newCapacity];
		threshold = (int)(newCapacity * LOAD_FACTOR);
		arr = newarr;

		for (int j = oldCapacity; j-- > 0;)
		{
			for (ChainNode old2 = old[j]; old2 != null;)
			{
				ChainNode e = old2;
				// Next must be read before e.Next is overwritten below, or the rest of the old
				// chain would be lost.
				old2 = old2.Next;

				// Masking clears the sign bit so the remainder is never negative; a hash of -5
				// becomes 2147483643 before the modulo.
				int i = (e.Entry.Key().GetHashCode() & 0x7FFFFFFF) % newCapacity;
				e.Next = newarr[i];
				newarr[i] = e;
			}
		}
	}

	private ChainNode FindEntry(Symbol key)
	{
		int hash = key.GetHashCode();
		int i = (hash & 0x7FFFFFFF) % arr.Length;
		for (ChainNode e = arr[i]; e != null; e = e.Next)
		{
			// The hash comparison filters cheaply before Equals; the stored key's hash is
			// recomputed each time because ChainNode keeps no cached hash.
			if (e.Entry.Key().GetHashCode() == hash && e.Entry.Key().Equals(key))
			{
				return e;
			}
		}
		return null;
	}

	private void Insert(NamedValue3 entry, bool throwIfExists)
	{
		ChainNode e = FindEntry(entry.Key());
		if (e != null)
		{
			if (throwIfExists) throw new ArgumentException(EmbeddedStrings.GetString(-1351762584));
			// Overwriting with an Equal value does nothing: no writability check, no Visit and no
			// modCount bump, so open enumerators stay valid.
			if (e.Entry.Value().Equals(entry.Value())) return;

			ValidateWritable();
			// The new value is visited with this dictionary before the swap; the displaced value
			// gets no Visit(null) here, unlike in Remove.
			entry.Value().Visit(this);
			e.Entry = entry;
		}
		else
		{
			ValidateWritable();
			entry.Value().Visit(this);
			// Growing must precede the index computation below, because the index depends on
			// arr.Length.
			if (Size >= threshold) Rehash();

			int i = (entry.Key().GetHashCode() & 0x7FFFFFFF) % arr.Length;
			e = new ChainNode { Entry = entry, Next = arr[i] };
			arr[i] = e;
			Size++;
		}
		modCount++;
	}

	public void Add(Symbol key, VisitableNode value)
	{
		if (key == null) throw new ArgumentNullException(EmbeddedStrings.GetString(-1351762526));
		if (value == null) throw new ArgumentNullException(EmbeddedStrings.GetString(-1351762471));
		Insert(new NamedValue3(key, value), true);
	}

	/// <summary>
	/// Removes through Remove so each value gets Visit(null) and writability is checked. A fresh
	/// key enumeration each pass avoids the version check, because every Remove changes modCount.
	/// </summary>
	public void Clear()
	{
		while (Count > 0) Remove(GetKeyCollection().First());
	}

	public bool ContainsKey(Symbol key)
	{
		if (key == null) throw new ArgumentNullException(EmbeddedStrings.GetString(-1351762484));
		return FindEntry(key) != null;
	}

	public bool Remove(Symbol key)
	{
		if (key == null) throw new ArgumentNullException(EmbeddedStrings.GetString(-1351762493));
		int hash = key.GetHashCode();
		int index = (hash & 0x7FFFFFFF) % arr.Length;
		// Tracks the previous node so a match can be unlinked from the singly linked chain.
		ChainNode node = arr[index], previous = null;
		for (; node != null; node = node.Next)
		{
			if (node.Entry.Key().GetHashCode() == hash && node.Entry.Key().Equals(key))
			{
				// Reached only when the key exists, so removing an absent key from a locked
				// dictionary returns false instead of throwing.
				ValidateWritable();
				if (previous != null) previous.Next = node.Next;
				else arr[index] = node.Next;

				node.Entry.Value().Visit((ClonableNode)null);
				modCount++;
				Size--;
				return true;
			}
			previous = node;
		}
		return false;
	}

	public bool TryGetValue(Symbol key, [MaybeNullWhen(false)] out VisitableNode value)
	{
		if (key == null) throw new ArgumentNullException(EmbeddedStrings.GetString(-1351762442));
		ChainNode e = FindEntry(key);
		// On a miss the out value is VisitableNode.GetEmpty(), not null.
		if (e is null) { value = VisitableNode.GetEmpty(); return false; }
		value = e.Entry.Value();
		return true;
	}

	internal override VisitableNode CloneMapped(Func<LazyNode, VisitableNode> mapper)
	{
		// Builds a default-capacity copy. ClonableNode values are cloned recursively with the same
		// mapper, other values are shared, and Add cannot meet duplicates because source keys are
		// unique.
		var copy = CreateDefault();
		foreach (var kvp in ((IEnumerable<NamedValue3>)this).Select(x =>
		{
			var value = x.Value() as ClonableNode;
			return value is null ? x : new NamedValue3(x.Key(), value.CloneMapped(mapper));
		}))
			copy.Add(kvp.Key(), kvp.Value());

		return copy;
	}

	public new HashDictionary SetLocked(bool locked)
	{
		// Returns the result of Copy(locked), cast back to HashDictionary.
		return (HashDictionary)Copy(locked);
	}

	public new HashDictionary CloneWith(Func<LazyNode, VisitableNode> mapper)
	{
		return (HashDictionary)base.CloneWith(mapper);
	}

	public override string ToString()
	{
		return string.Format(EmbeddedStrings.GetString(-1351762451), Count);
	}

	public IEnumerator<NamedValue3> GetEntryEnumerator()
	{
		return new EntryEnumerator(this);
	}

	internal override void Visit(BitPacker writer)
	{
		// Writes each key then its value, adding a space only when the value is not delimited, and
		// ends with WriteRaw.
		writer.WriteNewLine();
		using (IEnumerator<NamedValue3> enumerator = GetEntryEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NamedValue3 current = enumerator.Current;
				current.Key().Visit(writer);
				if (!current.Value().IsDelimited()) writer.WriteSpace();
				current.Value().Visit(writer);
			}
		}
		writer.WriteRaw();
	}
	#region Static Methods
	public static HashDictionary CreateDefault()
	{
		return CreateWithCapacity(100);
	}

	public static HashDictionary CreateWithCapacity(int capacity)
	{
		// Negative capacity throws; zero falls back to 100 buckets, the same as CreateDefault.
		if (capacity < 0) throw ExceptionFactory.OutOfRangeCapacity(new object[]
		{
			EmbeddedStrings.GetString(-1351762913),
			capacity,
			0
		});
		return new HashDictionary((capacity == 0) ? 100 : capacity);
	}

	public static HashDictionary FromEntries(IEnumerable<NamedValue3> entries)
	{
		if (entries == null) throw new ArgumentNullException(EmbeddedStrings.GetString(-1351762930));
		HashDictionary dictionaryObject = CreateDefault();
		foreach (NamedValue3 kvpair in entries)
		{
			HashDictionary dictionaryObject2 = dictionaryObject;
			Symbol that = kvpair.Key();
			ClonableNode node = kvpair.Value() as ClonableNode;
			// A ClonableNode that already has a parent is replaced by Copy(true) before insertion;
			// a repeated key makes Add throw ArgumentException.
			dictionaryObject2.Add(that, (node != null && node.GetParent() != null) ? node.Copy(true) : kvpair.Value());
		}
		return dictionaryObject;
	}
	#endregion

	public static HashDictionary FromEntries(NamedValue3[] entries)
	{
		return FromEntries((IEnumerable<NamedValue3>)entries);
	}

	/// <summary>
	/// Read-only live view of the owner's keys. Count and enumeration read the dictionary directly,
	/// and the mutators and Contains throw NotSupportedException.
	/// </summary>
	internal sealed class KeyCollection : ICollection, IEnumerable, ICollection<Symbol>, IEnumerable<Symbol>
	{
		private readonly HashDictionary dictionary;

		public int Count { get { return dictionary.Count; } }
		bool ICollection<Symbol>.IsReadOnly => true;
		bool ICollection.IsSynchronized => false;
		object ICollection.SyncRoot => null;

		void ICollection<Symbol>.Add(Symbol item) => throw new NotSupportedException();
		void ICollection<Symbol>.Clear() => throw new NotSupportedException();
		bool ICollection<Symbol>.Contains(Symbol item) => throw new NotSupportedException();
		public IEnumerator<Symbol> GetEnumerator()
		{
			// Captured at the first MoveNext, since this is an iterator, and checked after every
			// step on top of EntryEnumerator's own check.
			var initModification = dictionary.modCount;
			using (var enumerator = dictionary.GetEntryEnumerator())
			{
				while (enumerator.MoveNext())
				{
					var entry = enumerator.Current;
					if (dictionary.modCount != initModification) throw ExceptionFactory.InvalidStateDefault();
					yield return entry.Key();
				}
			}
		}
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		bool ICollection<Symbol>.Remove(Symbol item) => throw new NotSupportedException();
		/// <summary>
		/// A non-Symbol array makes this cast throw InvalidCastException.
		/// </summary>
		void ICollection.CopyTo(Array array, int index) => CopyTo((Symbol[])array, index);

		internal KeyCollection(HashDictionary owner)
		{
			dictionary = owner;
		}

		public void CopyTo(Symbol[] array, int index)
		{
			foreach (Symbol key in this)
				array[index++] = key;
		}
	}

	/// <summary>
	/// Read-only live view of the owner's values, built like KeyCollection.
	/// </summary>
	internal sealed class ValueCollection : ICollection, IEnumerable, ICollection<VisitableNode>, IEnumerable<VisitableNode>
	{
		private readonly HashDictionary dictionary;

		public int Count { get { return dictionary.Count; } }
		bool ICollection<VisitableNode>.IsReadOnly => true;
		bool ICollection.IsSynchronized => false;
		object ICollection.SyncRoot => null;

		void ICollection<VisitableNode>.Add(VisitableNode item) => throw new NotSupportedException();
		void ICollection<VisitableNode>.Clear() => throw new NotSupportedException();
		bool ICollection<VisitableNode>.Contains(VisitableNode item) => throw new NotSupportedException();
		public IEnumerator<VisitableNode> GetEnumerator()
		{
			var initModification = dictionary.modCount;
			using (var enumerator = dictionary.GetEntryEnumerator())
			{
				while (enumerator.MoveNext())
				{
					var entry = enumerator.Current;
					if (dictionary.modCount != initModification) throw ExceptionFactory.InvalidStateDefault();
					yield return entry.Value();
				}
			}
		}
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		bool ICollection<VisitableNode>.Remove(VisitableNode item) => throw new NotSupportedException();
		/// <summary>
		/// A non-VisitableNode array makes this cast throw InvalidCastException.
		/// </summary>
		void ICollection.CopyTo(Array array, int index) => CopyTo((VisitableNode[])array, index);

		internal ValueCollection(HashDictionary owner)
		{
			dictionary = owner;
		}

		public void CopyTo(VisitableNode[] array, int index)
		{
			foreach (VisitableNode val in this)
				array[index++] = val;
		}
	}

	/// <summary>
	/// Walks buckets in index order and each chain from head to tail. When returned through the
	/// interfaces it is boxed, so its position lives in that box.
	/// </summary>
	private struct EntryEnumerator : IDictionaryEnumerator, IEnumerator, IEnumerator<NamedValue3>, IDisposable, IEnumerator<VisitableNode>, IEnumerator<KeyValuePair<Symbol, VisitableNode>>
	{
		private HashDictionary dictionary;
		private int index;
		private ChainNode current;
		private int version;

		internal EntryEnumerator(HashDictionary owner)
		{
			dictionary = owner;
			index = -1;
			current = null;
			// Any later change to modCount makes MoveNext throw.
			version = owner.modCount;
		}

		public NamedValue3 Current => current.Entry;
		object IEnumerator.Current => current.Entry;
		VisitableNode IEnumerator<VisitableNode>.Current => Current.Key();
		KeyValuePair<Symbol, VisitableNode> IEnumerator<KeyValuePair<Symbol, VisitableNode>>.Current => new KeyValuePair<Symbol, VisitableNode>(Current.Key(), Current.Value());
		DictionaryEntry IDictionaryEnumerator.Entry => new DictionaryEntry(Current.Key(), Current.Value());
		object IDictionaryEnumerator.Key => Current.Key();
		object IDictionaryEnumerator.Value => Current.Value();

		public void Dispose() { dictionary = null; current = null; }

		/// <summary>
		/// With arr[0] empty and arr[1] holding one node, the first call lands on arr[0] (null),
		/// moves to arr[1] and breaks returning true. The second call follows Next to null, scans
		/// the remaining buckets and returns false.
		/// </summary>
		public bool MoveNext()
		{
			bool advance = true;
			while (true)
			{
				if (version != dictionary.modCount) throw ExceptionFactory.InvalidStateDefault();
				if (current == null)
				{
					if (index >= dictionary.arr.Length - 1) return false;
					current = dictionary.arr[++index];
					advance = false;
				}
				else
				{
					// Reached with advance false only right after this call landed on a node,
					// which is then reported.
					if (!advance) break;
					current = current.Next;
					advance = false;
				}
			}
			return true;
		}

		/// <summary>
		/// Takes a new modCount snapshot, so changes made before Reset are accepted.
		/// </summary>
		void IEnumerator.Reset() { index = -1; current = null; version = dictionary.modCount; }
	}

	/// <summary>
	/// Entry is a mutable field so Insert can replace an existing key's value in place without
	/// relinking the chain.
	/// </summary>
	private sealed class ChainNode
	{
		internal NamedValue3 Entry;
		internal ChainNode Next;
	}
}
