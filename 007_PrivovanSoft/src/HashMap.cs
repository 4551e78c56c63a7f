/*
 * A chained hash table that maps HashKey to MapValue and also sits in the MapNode tree. Values
 * that are added or replaced have this map passed to their E5FgZ method, removed values are passed
 * null, and every change first calls the map's own parameterless v5FgZ. Insert, Remove and
 * FindBucket share one bucket-index formula, and Rehash applies it again after growing the array.
 * A version counter, bumped on changes, lets EntryEnumerator and the key and value views throw if
 * the map changes during a walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class HashMap : MapNode, IDictionary, ICollection, IEnumerable, IEnumerable<MapEntry>, IDictionary<HashKey, MapValue>, ICollection<KeyValuePair<HashKey, MapValue>>, IEnumerable<KeyValuePair<HashKey, MapValue>>
{
	/// <summary>
	/// Array of singly linked chains; a slot stays null until a key hashes to it, and its length is
	/// the modulus in every index calculation.
	/// </summary>
	private Bucket[] buckets;

	/// <summary>
	/// Entry count at which the next new key triggers Rehash, kept at 75% of the slot count,
	/// truncated.
	/// </summary>
	private int threshold;

	/// <summary>
	/// Number of entries; only Insert of a new key raises it and only a successful Remove lowers
	/// it.
	/// </summary>
	private int count;

	/// <summary>
	/// Incremented on every insert, replacement or removal, but not when Insert finds an equal
	/// value already stored; enumerators compare it against their snapshot.
	/// </summary>
	private int version;

	/// <summary>
	/// Created lazily by GetKeys and reused, so every caller shares one live view.
	/// </summary>
	private KeyCollection keys;

	private ValueCollection values;

	public ContainerType GetContainer()
	{
		return base.E5FgZ() as ContainerType;
	}

	[SpecialName]
	public sealed override ObjectKind E5FgZ()
	{
		return ObjectKind.Dictionary;
	}

	/// <summary>
	/// Only the Create factories call this; they turn 0 into 100 and reject negatives, so capacity
	/// 100 gives threshold 75.
	/// </summary>
	private HashMap(int capacity)
	{
		this.buckets = new Bucket[capacity];
		this.threshold = (int)(capacity * 0.75);
	}

	/// <summary>
	/// Reading a missing key does not throw; the getter returns whatever TryGetValue put in its out
	/// parameter. Setting adds the key or replaces its value and never throws on duplicates, unlike
	/// Add.
	/// </summary>
	public new MapValue this[HashKey key]
	{
		get
		{
			MapValue result;
			if (this.TryGetValue(key, out result))
			{
				return result;
			}
			return MapValue.Z();
		}
		set
		{
			if (key == null)
			{
				throw new ArgumentNullException(StringDecoder.Z(-2123664097));
			}
			if (value == null)
			{
				throw new ArgumentNullException(StringDecoder.Z(-2123664112));
			}
			this.Insert(new MapEntry(key, value), false);
		}
	}

	bool IDictionary.IsFixedSize
	{
		get
		{
			return this.IsReadOnly;
		}
	}

	/// <summary>
	/// Casts rather than type-checks, so a key or value of another type raises
	/// InvalidCastException.
	/// </summary>
	object IDictionary.this[object key]
	{
		get
		{
			return this[(HashKey)key];
		}
		set
		{
			this[(HashKey)key] = (MapValue)value;
		}
	}

	public override int Count
	{
		get
		{
			return this.count;
		}
	}

	/// <summary>
	/// After the first call this returns the same cached view, which reads the live table rather
	/// than a copy.
	/// </summary>
	public KeyCollection GetKeys()
	{
		if (this.keys == null)
		{
			this.keys = new KeyCollection(this);
		}
		return this.keys;
	}

	public ValueCollection GetValues()
	{
		if (this.values == null)
		{
			this.values = new ValueCollection(this);
		}
		return this.values;
	}

	/// <summary>
	/// Forwards the visitor to every value that is itself Visitable, in bucket order; a null
	/// visitor is ignored.
	/// </summary>
	[SpecialName]
	internal override void v5FgZ(Visitor visitor)
	{
		if (visitor == null)
		{
			return;
		}
		foreach (Visitable item in this.GetValues().OfType<Visitable>())
		{
			item.v5FgZ(visitor);
		}
	}

	/// <summary>
	/// Returns true at the first value that is a NullValue or that is a MapNode whose own N5FgZ
	/// returns true, so the check recurses through nested maps.
	/// </summary>
	[SpecialName]
	internal override bool N5FgZ()
	{
		foreach (MapValue value in this.GetValues())
		{
			if (value is NullValue)
			{
				return true;
			}
			MapNode node = value as MapNode;
			if (node != null && node.N5FgZ())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Grows the table to 2n+1 slots and relinks the existing nodes instead of allocating new ones;
	/// 100 slots become 201, with threshold 150. Old chains are walked from the last slot down and
	/// each node is pushed onto the front of its new chain, so order within a chain can change.
	/// </summary>
	private void Rehash()
	{
		int oldLength = this.buckets.Length;
		Bucket[] oldBuckets = this.buckets;
		int newLength = oldLength * 2 + 1;
		Bucket[] array = new Bucket[newLength];
		this.threshold = (int)(newLength * 0.75);
		this.buckets = array;
		int i = oldLength;
		while (i-- > 0)
		{
			Bucket bucket = oldBuckets[i];
			while (bucket != null)
			{
				Bucket moved = bucket;
				bucket = bucket.Next;
				// Same index formula as FindBucket, but with the new length, because the modulus
				// has changed.
				int index = (moved.Entry.Z().GetHashCode() & 2147483647) % newLength;
				moved.Next = array[index];
				array[index] = moved;
			}
		}
	}

	/// <summary>
	/// Returns the node that holds the key, or null if the key is absent; the key must be non-null
	/// because GetHashCode is called on it directly.
	/// </summary>
	private Bucket FindBucket(HashKey key)
	{
		int hashCode = key.GetHashCode();
		// Masking the sign bit keeps the index non-negative: a hash code of -5 becomes 2147483643,
		// which lands in slot 43 of a 100-slot table.
		int index = (hashCode & 2147483647) % this.buckets.Length;
		Bucket bucket = this.buckets[index];
		// Keys are matched by hash code and then by Equals, so two distinct keys with the same
		// hash code stay separate.
		while (bucket != null && (bucket.Entry.Z().GetHashCode() != hashCode || !bucket.Entry.Z().Equals(key)))
		{
			bucket = bucket.Next;
		}
		return bucket;
	}

	/// <summary>
	/// Shared by Add (throwIfExists true) and the indexer setter (false). For a key already present
	/// it throws, does nothing when the stored value Equals the new one, or replaces the whole
	/// entry; a new key is pushed onto the front of its chain.
	/// </summary>
	private void Insert(MapEntry entry, bool throwIfExists)
	{
		Bucket bucket = this.FindBucket(entry.Z());
		if (bucket != null)
		{
			if (throwIfExists)
			{
				throw new ArgumentException(StringDecoder.Z(-2123664091));
			}
			// Returning here skips the v5FgZ call and the version bump, so setting an equal value
			// again does not invalidate running enumerators.
			if (bucket.Entry.ixo().Equals(entry.ixo()))
			{
				return;
			}
			((Visitable)this).v5FgZ();
			entry.ixo().E5FgZ((Visitable)this);
			// The whole entry is swapped, so the stored key object also becomes the one from the
			// new entry.
			bucket.Entry = entry;
		}
		else
		{
			((Visitable)this).v5FgZ();
			entry.ixo().E5FgZ((Visitable)this);
			// Growth is checked before the new entry is counted: with 100 slots and threshold 75,
			// adding the 76th key (count already 75) first rehashes to 201 slots. The index below
			// must be computed after this, because Rehash changes the table length.
			if (this.count >= this.threshold)
			{
				this.Rehash();
			}
			int index = (entry.Z().GetHashCode() & 2147483647) % this.buckets.Length;
			bucket = new Bucket();
			bucket.Entry = entry;
			bucket.Next = this.buckets[index];
			this.buckets[index] = bucket;
			this.count++;
		}
		this.version++;
	}

	/// <summary>
	/// Throws ArgumentException if the key is already present; use the indexer to overwrite.
	/// </summary>
	public void Add(HashKey key, MapValue value)
	{
		if (key == null)
		{
			throw new ArgumentNullException(StringDecoder.Z(-2123663645));
		}
		if (value == null)
		{
			throw new ArgumentNullException(StringDecoder.Z(-2123663628));
		}
		this.Insert(new MapEntry(key, value), true);
	}

	void ICollection<KeyValuePair<HashKey, MapValue>>.Add(KeyValuePair<HashKey, MapValue> item)
	{
		this.Add(item.Key, item.Value);
	}

	/// <summary>
	/// Removes one key per pass, taking the first key of a fresh key enumeration each time, so each
	/// entry goes through Remove, including the null handed to its value.
	/// </summary>
	public void Clear()
	{
		while (this.Count > 0)
		{
			this.Remove(this.GetKeys().First<HashKey>());
		}
	}

	bool ICollection<KeyValuePair<HashKey, MapValue>>.Contains(KeyValuePair<HashKey, MapValue> item)
	{
		MapValue value;
		// Values are compared by reference, so a pair whose value is equal but a different object
		// counts as absent; the explicit Remove(pair) relies on this.
		return this.TryGetValue(item.Key, out value) && object.ReferenceEquals(value, item.Value);
	}

	public bool ContainsKey(HashKey key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(StringDecoder.Z(-2123663735));
		}
		return this.FindBucket(key) != null;
	}

	/// <summary>
	/// Writes from index onward in enumeration order; an array that is too short fails partway with
	/// the array's own bounds exception.
	/// </summary>
	void ICollection<KeyValuePair<HashKey, MapValue>>.CopyTo(KeyValuePair<HashKey, MapValue>[] array, int index)
	{
		foreach (KeyValuePair<HashKey, MapValue> keyValuePair in (IEnumerable<KeyValuePair<HashKey, MapValue>>)this)
		{
			array[index++] = keyValuePair;
		}
	}

	bool ICollection<KeyValuePair<HashKey, MapValue>>.Remove(KeyValuePair<HashKey, MapValue> item)
	{
		if (((ICollection<KeyValuePair<HashKey, MapValue>>)this).Contains(item))
		{
			this.Remove(item.Key);
			return true;
		}
		return false;
	}

	void IDictionary.Add(object key, object value)
	{
		this.Add((HashKey)key, (MapValue)value);
	}

	bool IDictionary.Contains(object key)
	{
		return this.ContainsKey((HashKey)key);
	}

	IDictionaryEnumerator IDictionary.GetEnumerator()
	{
		return new EntryEnumerator(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return new EntryEnumerator(this);
	}

	IEnumerator<KeyValuePair<HashKey, MapValue>> IEnumerable<KeyValuePair<HashKey, MapValue>>.GetEnumerator()
	{
		return new EntryEnumerator(this);
	}

	IEnumerator<MapEntry> IEnumerable<MapEntry>.GetEnumerator()
	{
		return new EntryEnumerator(this);
	}

	ICollection<HashKey> IDictionary<HashKey, MapValue>.Keys
	{
		get
		{
			return this.GetKeys();
		}
	}

	ICollection<MapValue> IDictionary<HashKey, MapValue>.Values
	{
		get
		{
			return this.GetValues();
		}
	}

	ICollection IDictionary.Keys
	{
		get
		{
			return this.GetKeys();
		}
	}

	ICollection IDictionary.Values
	{
		get
		{
			return this.GetValues();
		}
	}

	void IDictionary.Remove(object key)
	{
		// The as cast turns a key of another type into null, which Remove(HashKey) rejects with
		// ArgumentNullException.
		this.Remove(key as HashKey);
	}

	/// <summary>
	/// Walks the chain itself instead of using FindBucket because it needs the previous node to
	/// unlink the match. When the key is absent it returns false and leaves the version unchanged.
	/// </summary>
	public bool Remove(HashKey key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(StringDecoder.Z(-2123663742));
		}
		int hashCode = key.GetHashCode();
		int index = (hashCode & 2147483647) % this.buckets.Length;
		Bucket bucket = this.buckets[index];
		Bucket previous = null;
		while (bucket != null)
		{
			if (bucket.Entry.Z().GetHashCode() == hashCode && bucket.Entry.Z().Equals(key))
			{
				((Visitable)this).v5FgZ();
				// Unlinking the head of a chain must update the slot itself; a later node is
				// bypassed through its predecessor's Next.
				if (previous != null)
				{
					previous.Next = bucket.Next;
				}
				else
				{
					this.buckets[index] = bucket.Next;
				}
				// The removed value is handed null, the counterpart of Insert handing new values
				// this map.
				bucket.Entry.ixo().E5FgZ((Visitable)null);
				this.version++;
				this.count--;
				return true;
			}
			previous = bucket;
			bucket = bucket.Next;
		}
		return false;
	}

	public bool TryGetValue(HashKey key, out MapValue value)
	{
		if (key == null)
		{
			throw new ArgumentNullException(StringDecoder.Z(-2123663721));
		}
		Bucket bucket = this.FindBucket(key);
		if (bucket == null)
		{
			value = MapValue.Z();
			return false;
		}
		value = bucket.Entry.ixo();
		return true;
	}

	/// <summary>
	/// Builds a new map of default capacity. ValueMapper replaces every Visitable value with its
	/// own v5FgZ(mapper) result, and other values are carried over as the same objects. Add cannot
	/// hit a duplicate here because the keys come from this map unchanged.
	/// </summary>
	internal override MapValue v5FgZ(Func<NullValue, MapValue> mapper)
	{
		ValueMapper valueMapper = new ValueMapper();
		valueMapper.mapper = mapper;
		HashMap map = HashMap.Create();
		foreach (MapEntry entry in Enumerable.Select<MapEntry, MapEntry>(this, new Func<MapEntry, MapEntry>(valueMapper.Map)))
		{
			map.Add(entry.Z(), entry.ixo());
		}
		return map;
	}

	public HashMap Copy(bool deep)
	{
		return (HashMap)this.u(deep);
	}

	public HashMap Map(Func<NullValue, MapValue> mapper)
	{
		return (HashMap)base.Z(mapper);
	}

	public override string ToString()
	{
		return string.Format(StringDecoder.Z(-2123663704), this.Count);
	}

	public IEnumerator<MapEntry> GetEntryEnumerator()
	{
		return new EntryEnumerator(this);
	}

	/// <summary>
	/// Writes the entries between writer.u() and writer.C(), in bucket order. For each entry the
	/// key is written, then writer.Z() is called only when the value's E5FgZ() returns false, and
	/// then the value writes itself.
	/// </summary>
	internal override void E5FgZ(Writer writer)
	{
		writer.u();
		using (IEnumerator<MapEntry> enumerator = this.GetEntryEnumerator())
		{
			while (enumerator.MoveNext())
			{
				MapEntry entry = enumerator.Current;
				entry.Z().E5FgZ(writer);
				if (!entry.ixo().E5FgZ())
				{
					writer.Z();
				}
				entry.ixo().E5FgZ(writer);
			}
		}
		writer.C();
	}

	public static HashMap Create()
	{
		return HashMap.Create(100);
	}

	/// <summary>
	/// A negative capacity throws the exception built by ErrorFactory.b, and zero is treated as the
	/// default of 100.
	/// </summary>
	public static HashMap Create(int capacity)
	{
		if (capacity < 0)
		{
			throw ErrorFactory.b(new object[]
			{
				StringDecoder.Z(-2123663682),
				capacity,
				0
			});
		}
		return new HashMap((capacity == 0) ? 100 : capacity);
	}

	/// <summary>
	/// Each value that is Visitable and whose E5FgZ() is non-null is stored as its u(true) result;
	/// other values are stored as given. Duplicate keys in entries make Add throw.
	/// </summary>
	public static HashMap Create(IEnumerable<MapEntry> entries)
	{
		if (entries == null)
		{
			throw new ArgumentNullException(StringDecoder.Z(-2123663793));
		}
		HashMap map = HashMap.Create();
		foreach (MapEntry entry in entries)
		{
			HashKey key = entry.Z();
			Visitable visitable = entry.ixo() as Visitable;
			map.Add(key, (visitable != null && ((MapValue)visitable).E5FgZ() != null) ? visitable.u(true) : entry.ixo());
		}
		return map;
	}

	public static HashMap Create(MapEntry[] entries)
	{
		return HashMap.Create((IEnumerable<MapEntry>)entries);
	}

	/// <summary>
	/// Holds the mapper for the Select call in the v5FgZ(Func) override; entries whose value is not
	/// Visitable pass through unchanged.
	/// </summary>
	private sealed class ValueMapper
	{
		internal Func<NullValue, MapValue> mapper;

		internal MapEntry Map(MapEntry entry)
		{
			Visitable visitable = entry.ixo() as Visitable;
			if (visitable == null)
			{
				return entry;
			}
			return new MapEntry(entry.Z(), visitable.v5FgZ(this.mapper));
		}

		public ValueMapper()
		{
		}
	}

	/// <summary>
	/// One chain node; Next is null at the end of a chain.
	/// </summary>
	private sealed class Bucket
	{
		public MapEntry Entry;

		public Bucket Next;

		public Bucket()
		{
		}
	}

	/// <summary>
	/// Walks the slots in index order and each chain front to back, keeping a snapshot of version
	/// so that any change to the map makes MoveNext throw. Current is valid only after MoveNext has
	/// returned true.
	/// </summary>
	private struct EntryEnumerator : IDictionaryEnumerator, IEnumerator, IEnumerator<MapEntry>, IDisposable, IEnumerator<MapValue>, IEnumerator<KeyValuePair<HashKey, MapValue>>
	{
		private HashMap map;

		private int index;

		private Bucket current;

		private int version;

		internal EntryEnumerator(HashMap map)
		{
			this.map = map;
			this.index = -1;
			this.current = null;
			this.version = map.version;
		}

		public readonly MapEntry Current
		{
			get
			{
				return this.current.Entry;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return this.current.Entry;
			}
		}

		MapValue IEnumerator<MapValue>.Current
		{
			get
			{
				return this.Current.Z();
			}
		}

		KeyValuePair<HashKey, MapValue> IEnumerator<KeyValuePair<HashKey, MapValue>>.Current
		{
			get
			{
				return new KeyValuePair<HashKey, MapValue>(this.Current.Z(), this.Current.ixo());
			}
		}

		DictionaryEntry IDictionaryEnumerator.Entry
		{
			get
			{
				return new DictionaryEntry(this.Current.Z(), this.Current.ixo());
			}
		}

		object IDictionaryEnumerator.Key
		{
			get
			{
				return this.Current.Z();
			}
		}

		object IDictionaryEnumerator.Value
		{
			get
			{
				return this.Current.ixo();
			}
		}

		public void Dispose()
		{
			this.map = null;
			this.current = null;
		}

		/// <summary>
		/// first is true only on entry. If a node is current, the loop steps once to its Next;
		/// after that it scans forward through the slots until it holds a non-null node (true) or
		/// passes the last slot (false). With slots [A-&gt;B, null, C], successive calls yield A,
		/// B, C, then false.
		/// </summary>
		public bool MoveNext()
		{
			bool first = true;
			while (true)
			{
				// Checked on every step, so even reaching the end after a change throws instead of
				// returning false.
				if (this.version != this.map.version)
				{
					throw ErrorFactory.lbf();
				}
				if (this.current == null)
				{
					if (this.index >= this.map.buckets.Length - 1)
					{
						return false;
					}
					this.index++;
					this.current = this.map.buckets[this.index];
					first = false;
				}
				else
				{
					if (!first)
					{
						break;
					}
					this.current = this.current.Next;
					first = false;
				}
			}
			return true;
		}

		/// <summary>
		/// Goes back to before the first slot and takes a new version snapshot, so changes made
		/// before the reset are accepted.
		/// </summary>
		void IEnumerator.Reset()
		{
			this.index = -1;
			this.current = null;
			this.version = this.map.version;
		}
	}

	/// <summary>
	/// Read-only live view of the keys: every mutator and Contains throw NotSupportedException, and
	/// Count reads the map directly.
	/// </summary>
	internal sealed class KeyCollection : ICollection, IEnumerable, ICollection<HashKey>, IEnumerable<HashKey>
	{
		private readonly HashMap map;

		internal KeyCollection(HashMap map)
		{
			this.map = map;
		}

		public int Count
		{
			get
			{
				return this.map.Count;
			}
		}

		bool ICollection<HashKey>.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				return null;
			}
		}

		void ICollection<HashKey>.Add(HashKey item)
		{
			throw new NotSupportedException();
		}

		void ICollection<HashKey>.Clear()
		{
			throw new NotSupportedException();
		}

		bool ICollection<HashKey>.Contains(HashKey item)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Checks the version again before each yield, on top of the entry enumerator's own check.
		/// </summary>
		public IEnumerator<HashKey> GetEnumerator()
		{
			int version = this.map.version;
			using (IEnumerator<MapEntry> enumerator = this.map.GetEntryEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MapEntry entry = enumerator.Current;
					if (version != this.map.version)
					{
						throw ErrorFactory.lbf();
					}
					yield return entry.Z();
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		bool ICollection<HashKey>.Remove(HashKey item)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The cast requires a HashKey[]; any other array type throws InvalidCastException.
		/// </summary>
		void ICollection.CopyTo(Array array, int index)
		{
			this.CopyTo((HashKey[])array, index);
		}

		public void CopyTo(HashKey[] array, int index)
		{
			foreach (HashKey key in this)
			{
				array[index++] = key;
			}
		}
	}

	/// <summary>
	/// Same shape as KeyCollection but yields each entry's value; Contains is unsupported here as
	/// well, so membership checks must go through the map.
	/// </summary>
	internal sealed class ValueCollection : ICollection, IEnumerable, ICollection<MapValue>, IEnumerable<MapValue>
	{
		private readonly HashMap map;

		internal ValueCollection(HashMap map)
		{
			this.map = map;
		}

		public int Count
		{
			get
			{
				return this.map.Count;
			}
		}

		bool ICollection<MapValue>.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				return null;
			}
		}

		void ICollection<MapValue>.Add(MapValue item)
		{
			throw new NotSupportedException();
		}

		void ICollection<MapValue>.Clear()
		{
			throw new NotSupportedException();
		}

		bool ICollection<MapValue>.Contains(MapValue item)
		{
			throw new NotSupportedException();
		}

		public IEnumerator<MapValue> GetEnumerator()
		{
			int version = this.map.version;
			using (IEnumerator<MapEntry> enumerator = this.map.GetEntryEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MapEntry entry = enumerator.Current;
					if (version != this.map.version)
					{
						throw ErrorFactory.lbf();
					}
					yield return entry.ixo();
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		bool ICollection<MapValue>.Remove(MapValue item)
		{
			throw new NotSupportedException();
		}

		void ICollection.CopyTo(Array array, int index)
		{
			this.CopyTo((MapValue[])array, index);
		}

		public void CopyTo(MapValue[] array, int index)
		{
			foreach (MapValue value in this)
			{
				array[index++] = value;
			}
		}
	}
}
