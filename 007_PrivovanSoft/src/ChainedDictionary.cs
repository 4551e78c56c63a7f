/*
 * A hash table with separate chaining that maps PdfNames keys to PdfObject values and serves as a
 * PDF dictionary object. Every mutation goes through Insert or Remove. These call EnsureWritable,
 * set or clear the value's owner, and bump a version counter. The entry enumerator and the key and
 * value views compare that counter on every step and throw if the table changed. Entries come out
 * bucket by bucket, so their order follows hash placement, not insertion order, and Write
 * serialises them in that same order. MapCore and Create(entries) build fresh tables of the
 * default capacity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

	internal sealed class ChainedDictionary : IPdfContainer, IDictionary, ICollection, IEnumerable, IEnumerable<PdfDictionaryEntry>, IDictionary<PdfNames, PdfObject>, ICollection<KeyValuePair<PdfNames, PdfObject>>, IEnumerable<KeyValuePair<PdfNames, PdfObject>>
	{
		/// <summary>
		/// Array of chain heads. A key's bucket is its hash with the sign bit cleared, taken modulo
		/// the array length. Its length starts at the requested capacity and only grows, in Resize.
		/// </summary>
		private Node[] buckets;

		/// <summary>
		/// Number of entries across all chains, kept by Insert and Remove.
		/// </summary>
		private int count;

		/// <summary>
		/// Entry count at which the next new-key insert grows the table first. It is 75% of the
		/// bucket count, truncated, e.g. 75 for 100 buckets.
		/// </summary>
		private int resizeThreshold;

		/// <summary>
		/// Incremented on each insert, replacement and removal that actually changes the table.
		/// Enumerators snapshot it and throw when it differs.
		/// </summary>
		private int version;

		/// <summary>
		/// Lazily created views, cached so repeated Keys and Values calls return the same object.
		/// They read the live table, not a copy.
		/// </summary>
		private KeyCollection keyCollection;

		private ValueCollection valueCollection;

		/// <summary>
		/// Capacity must be positive, because bucket indexes are taken modulo the array length.
		/// Create maps 0 to 100 and rejects negatives before reaching here.
		/// </summary>
		private ChainedDictionary(int capacity)
		{
			buckets = new Node[capacity];
			resizeThreshold = (int)((double)capacity * 0.75);
		}

		bool IDictionary.IsFixedSize => IsReadOnly;

		/// <summary>
		/// The non-generic indexer casts key and value, so arguments of another type throw
		/// InvalidCastException. A missing key reads as the PDF null object, not null.
		/// </summary>
		object IDictionary.this[object key]
		{
			get
			{
				return this[(PdfNames)key];
			}
			set
			{
				this[(PdfNames)key] = (PdfObject)value;
			}
		}

		void ICollection<KeyValuePair<PdfNames, PdfObject>>.Add(KeyValuePair<PdfNames, PdfObject> item)
		{
			Add(item.Key, item.Value);
		}

		/// <summary>
		/// A pair counts as present only if the key exists and the stored value is the very same
		/// instance. An equal but distinct value object does not match.
		/// </summary>
		bool ICollection<KeyValuePair<PdfNames, PdfObject>>.Contains(KeyValuePair<PdfNames, PdfObject> item)
		{
			return TryGetValue(item.Key, out var value) && (object)value == item.Value;
		}

		/// <summary>
		/// Writes entries in enumeration order starting at index. The array must have room for
		/// Count items past index.
		/// </summary>
		void ICollection<KeyValuePair<PdfNames, PdfObject>>.CopyTo(KeyValuePair<PdfNames, PdfObject>[] array, int index)
		{
			foreach (KeyValuePair<PdfNames, PdfObject> item in (IEnumerable<KeyValuePair<PdfNames, PdfObject>>)this)
			{
				array[index++] = item;
			}
		}

		/// <summary>
		/// Removes only when the pair matches by key and by value identity, so a stale pair leaves
		/// the current entry in place.
		/// </summary>
		bool ICollection<KeyValuePair<PdfNames, PdfObject>>.Remove(KeyValuePair<PdfNames, PdfObject> item)
		{
			if (((ICollection<KeyValuePair<PdfNames, PdfObject>>)this).Contains(item))
			{
				Remove(item.Key);
				return true;
			}
			return false;
		}

		void IDictionary.Add(object key, object value)
		{
			Add((PdfNames)key, (PdfObject)value);
		}

		bool IDictionary.Contains(object key)
		{
			return ContainsKey((PdfNames)key);
		}

		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return new EntryEnumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new EntryEnumerator(this);
		}

		IEnumerator<KeyValuePair<PdfNames, PdfObject>> IEnumerable<KeyValuePair<PdfNames, PdfObject>>.GetEnumerator()
		{
			return new EntryEnumerator(this);
		}

		IEnumerator<PdfDictionaryEntry> IEnumerable<PdfDictionaryEntry>.GetEnumerator()
		{
			return new EntryEnumerator(this);
		}

		ICollection<PdfNames> IDictionary<PdfNames, PdfObject>.Keys => GetKeys();

		ICollection<PdfObject> IDictionary<PdfNames, PdfObject>.Values => GetValues();

		ICollection IDictionary.Keys => GetKeys();

		ICollection IDictionary.Values => GetValues();

		/// <summary>
		/// The as cast turns a non-PdfNames key into null, which Remove rejects with
		/// ArgumentNullException.
		/// </summary>
		void IDictionary.Remove(object key)
		{
			Remove(key as PdfNames);
		}

		public sealed override PdfTypeKind GetKind()
		{
			return PdfTypeKind.Dictionary;
		}

		/// <summary>
		/// Returns the indirect object owning this dictionary. Gives null when there is no owner or
		/// the owner is of another kind.
		/// </summary>
		public PdfIndirectObject AsRecord()
		{
			return ((PdfObject)this).GetOwner() as PdfIndirectObject;
		}

		/// <summary>
		/// Reading a missing key yields PdfObject.GetNull() rather than null. Writing replaces or
		/// adds without the duplicate check that Add performs.
		/// </summary>
		public PdfObject this[PdfNames key]
		{
			get
			{
				if (TryGetValue(key, out var value))
				{
					return value;
				}
				return PdfObject.GetNull();
			}
			set
			{
				if (key == null)
				{
					throw new ArgumentNullException(ResourceStrings.Get(1309164692));
				}
				if (value == null)
				{
					throw new ArgumentNullException(ResourceStrings.Get(1309164783));
				}
				Insert(new PdfDictionaryEntry(key, value), false);
			}
		}

		public override int Count => count;

		public KeyCollection GetKeys()
		{
			if (keyCollection == null)
			{
				keyCollection = new KeyCollection(this);
			}
			return keyCollection;
		}

		public ValueCollection GetValues()
		{
			if (valueCollection == null)
			{
				valueCollection = new ValueCollection(this);
			}
			return valueCollection;
		}

		/// <summary>
		/// Lets each streamable value prepare for the copy context; other values need no
		/// preparation. A null context makes this a no-op.
		/// </summary>
		internal override void PrepareCopy(CopyContext context)
		{
			if (context == null)
			{
				return;
			}
			foreach (PdfStreamable item in GetValues().OfType<PdfStreamable>())
			{
				item.PrepareCopy(context);
			}
		}

		/// <summary>
		/// Returns true as soon as a value is itself a PdfReference or is a nested container
		/// reporting references. The search recurses through containers and stops at the first hit.
		/// </summary>
		internal override bool ContainsReferences()
		{
			foreach (PdfObject item in GetValues())
			{
				if (!(item is PdfReference))
				{
					IPdfContainer container = item as IPdfContainer;
					if (container == null || !container.ContainsReferences())
					{
						continue;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Grows to 2n+1 buckets, e.g. 100 to 201, with the threshold rising from 75 to 150. It
		/// relinks the existing nodes instead of allocating new ones. Buckets are walked from last
		/// to first and each node is pushed onto the head of its new chain, so order within a chain
		/// can change. Callers must not rely on enumeration order across a resize.
		/// </summary>
		private void Resize()
		{
			int oldSize = buckets.Length;
			Node[] oldBuckets = buckets;
			int newSize = oldSize * 2 + 1;
			Node[] newBuckets = new Node[newSize];
			resizeThreshold = (int)((double)newSize * 0.75);
			buckets = newBuckets;
			int index = oldSize;
			while (index-- > 0)
			{
				Node node = oldBuckets[index];
				while (node != null)
				{
					Node moved = node;
					node = node.next;
					// The index is recomputed against the new length, because the old modulo no
					// longer applies.
					int bucket = (moved.entry.GetKey().GetHashCode() & 0x7FFFFFFF) % newSize;
					moved.next = newBuckets[bucket];
					newBuckets[bucket] = moved;
				}
			}
		}

		/// <summary>
		/// Returns the chain node for key, or null. Callers must reject a null key first, since
		/// GetHashCode is called on it directly.
		/// </summary>
		private Node FindNode(PdfNames key)
		{
			int hash = key.GetHashCode();
			// Clearing the sign bit keeps the index non-negative. A hash of -5 becomes 2147483643,
			// which lands in bucket 43 of 100.
			int bucket = (hash & 0x7FFFFFFF) % buckets.Length;
			for (Node node = buckets[bucket]; node != null; node = node.next)
			{
				// Keys are matched by hash code and then by Equals. Two distinct names with the
				// same hash are kept as separate keys.
				if (node.entry.GetKey().GetHashCode() == hash && node.entry.GetKey().Equals(key))
				{
					return node;
				}
			}
			return null;
		}

		/// <summary>
		/// Common path for the indexer setter (add false) and Add (add true).
		/// </summary>
		private void Insert(PdfDictionaryEntry entry, bool add)
		{
			Node node = FindNode(entry.GetKey());
			if (node != null)
			{
				// Add refuses an existing key with ArgumentException.
				if (add)
				{
					throw new ArgumentException(ResourceStrings.Get(1309164770));
				}
				// Replacing a value with an equal one is a no-op: no writability check, no owner
				// change and no version bump, so live enumerators keep working.
				if (node.entry.GetValue().Equals(entry.GetValue()))
				{
					return;
				}
				((PdfStreamable)this).EnsureWritable();
				// EnsureWritable runs before anything changes. The new value then takes this
				// dictionary as owner and replaces the entry inside the existing node, so chain
				// position stays the same.
				entry.GetValue().SetOwner(this);
				node.entry = entry;
			}
			else
			{
				((PdfStreamable)this).EnsureWritable();
				entry.GetValue().SetOwner(this);
				// The resize happens before the bucket is computed, so the index uses the final
				// array length. With 100 buckets, the 76th distinct key finds count 75 at the
				// threshold and triggers growth to 201.
				if (count >= resizeThreshold)
				{
					Resize();
				}
				int bucket = (entry.GetKey().GetHashCode() & 0x7FFFFFFF) % buckets.Length;
				// New nodes go to the head of their chain.
				node = new Node
				{
					entry = entry,
					next = buckets[bucket]
				};
				buckets[bucket] = node;
				count++;
			}
			version++;
		}

		public void Add(PdfNames key, PdfObject value)
		{
			if (key == null)
			{
				throw new ArgumentNullException(ResourceStrings.Get(1309164600));
			}
			if (value == null)
			{
				throw new ArgumentNullException(ResourceStrings.Get(1309164595));
			}
			Insert(new PdfDictionaryEntry(key, value), true);
		}

		/// <summary>
		/// Removes one key at a time, so each value's owner is cleared and writability checked per
		/// entry. A fresh key enumerator is taken each round, so no active enumerator is
		/// invalidated by the removal.
		/// </summary>
		public void Clear()
		{
			while (Count > 0)
			{
				Remove(GetKeys().First());
			}
		}

		public bool ContainsKey(PdfNames key)
		{
			if (key == null)
			{
				throw new ArgumentNullException(ResourceStrings.Get(1309164550));
			}
			return FindNode(key) != null;
		}

		/// <summary>
		/// Unlinks the matching node from its chain, detaches the value's owner and bumps the
		/// version. A missing key returns false without touching writability or version.
		/// </summary>
		public bool Remove(PdfNames key)
		{
			if (key == null)
			{
				throw new ArgumentNullException(ResourceStrings.Get(1309164569));
			}
			int hash = key.GetHashCode();
			int bucket = (hash & 0x7FFFFFFF) % buckets.Length;
			Node node = buckets[bucket];
			Node previous = null;
			while (node != null)
			{
				if (node.entry.GetKey().GetHashCode() == hash && node.entry.GetKey().Equals(key))
				{
					((PdfStreamable)this).EnsureWritable();
					if (previous != null)
					{
						previous.next = node.next;
					}
					else
					{
						buckets[bucket] = node.next;
					}
					node.entry.GetValue().SetOwner(null);
					version++;
					count--;
					return true;
				}
				previous = node;
				node = node.next;
			}
			return false;
		}

		/// <summary>
		/// On a miss the out value is the PDF null object, not null, even though the attribute
		/// allows null.
		/// </summary>
		public bool TryGetValue(PdfNames key, [MaybeNullWhen(false)] out PdfObject value)
		{
			if (key == null)
			{
				throw new ArgumentNullException(ResourceStrings.Get(1309164652));
			}
			Node node = FindNode(key);
			if (node == null)
			{
				value = PdfObject.GetNull();
				return false;
			}
			value = node.entry.GetValue();
			return true;
		}

		/// <summary>
		/// Builds a new default-capacity table. Each streamable value is replaced by its own
		/// MapCore result, and other values are carried over unchanged. Add then makes the new
		/// table their owner.
		/// </summary>
		internal override PdfObject MapCore(Func<PdfReference, PdfObject> selector)
		{
			ChainedDictionary result = CreateDefault();
			foreach (PdfDictionaryEntry item in ((IEnumerable<PdfDictionaryEntry>)this).Select((PdfDictionaryEntry q) => (!(q.GetValue() is PdfStreamable streamable)) ? q : new PdfDictionaryEntry(q.GetKey(), streamable.MapCore(selector))))
			{
				result.Add(item.GetKey(), item.GetValue());
			}
			return result;
		}

		public ChainedDictionary Snapshot(bool deep)
		{
			return (ChainedDictionary)Copy(deep);
		}

		public ChainedDictionary Map(Func<PdfReference, PdfObject> selector)
		{
			return (ChainedDictionary)base.Map(selector);
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings.Get(1309164647), Count);
		}

		public IEnumerator<PdfDictionaryEntry> GetEntries()
		{
			return new EntryEnumerator(this);
		}

		/// <summary>
		/// Emits entries in enumeration order. A space goes between key and value only when the
		/// value is not self-delimited, so adjacent tokens do not run together.
		/// </summary>
		internal override void Write(PdfWriter writer)
		{
			writer.BeginDictionary();
			using (IEnumerator<PdfDictionaryEntry> enumerator = GetEntries())
			{
				while (enumerator.MoveNext())
				{
					PdfDictionaryEntry current = enumerator.Current;
					current.GetKey().Write(writer);
					if (!current.GetValue().IsSelfDelimited())
					{
						writer.WriteSpace();
					}
					current.GetValue().Write(writer);
				}
			}
			writer.EndDictionary();
		}

		public static ChainedDictionary CreateDefault()
		{
			return Create(100);
		}

		/// <summary>
		/// Negative capacities throw. Zero falls back to 100, the size CreateDefault also uses.
		/// </summary>
		public static ChainedDictionary Create(int capacity)
		{
			if (capacity < 0)
			{
				throw ErrorFactory.ArgumentOutOfRange(ResourceStrings.Get(1309164661), capacity, 0);
			}
			return new ChainedDictionary((capacity == 0) ? 100 : capacity);
		}

		/// <summary>
		/// Streamable values that already have an owner are deep-copied, so the new table does not
		/// take over an object another container owns. Unowned values are added directly. A
		/// repeated key in entries makes Add throw.
		/// </summary>
		public static ChainedDictionary Create(IEnumerable<PdfDictionaryEntry> entries)
		{
			if (entries == null)
			{
				throw new ArgumentNullException(ResourceStrings.Get(1309164612));
			}
			ChainedDictionary result = CreateDefault();
			foreach (PdfDictionaryEntry item in entries)
			{
				result.Add(item.GetKey(), (item.GetValue() is PdfStreamable streamable && ((PdfObject)streamable).GetOwner() != null) ? streamable.Copy(true) : item.GetValue());
			}
			return result;
		}

		public static ChainedDictionary Create(PdfDictionaryEntry[] entries)
		{
			return Create((IEnumerable<PdfDictionaryEntry>)entries);
		}

		/// <summary>
		/// Read-only live view of the keys. Mutators and Contains throw NotSupportedException, and
		/// Count reflects the owner at each call.
		/// </summary>
		internal sealed class KeyCollection : ICollection, IEnumerable, ICollection<PdfNames>, IEnumerable<PdfNames>
		{
			private readonly ChainedDictionary owner;

			internal KeyCollection(ChainedDictionary owner)
			{
				this.owner = owner;
			}

			public int Count => owner.Count;

			bool ICollection<PdfNames>.IsReadOnly => true;

			bool ICollection.IsSynchronized => false;

			object ICollection.SyncRoot => null;

			void ICollection<PdfNames>.Add(PdfNames item)
			{
				throw new NotSupportedException();
			}

			void ICollection<PdfNames>.Clear()
			{
				throw new NotSupportedException();
			}

			bool ICollection<PdfNames>.Contains(PdfNames item)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// The version is captured when the iterator body starts, at the first MoveNext. It
			/// throws if the dictionary changes between steps.
			/// </summary>
			public IEnumerator<PdfNames> GetEnumerator()
			{
				int expectedVersion = owner.version;
				using (IEnumerator<PdfDictionaryEntry> entries = owner.GetEntries())
				{
					while (entries.MoveNext())
					{
						PdfDictionaryEntry current = entries.Current;
						if (expectedVersion != owner.version)
						{
							throw ErrorFactory.CollectionModified();
						}
						yield return current.GetKey();
					}
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			bool ICollection<PdfNames>.Remove(PdfNames item)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Only a PdfNames[] is accepted; other array types fail the cast.
			/// </summary>
			void ICollection.CopyTo(Array array, int index)
			{
				CopyTo((PdfNames[])array, index);
			}

			public void CopyTo(PdfNames[] array, int index)
			{
				foreach (PdfNames item in this)
				{
					array[index++] = item;
				}
			}
		}

		/// <summary>
		/// Same design as KeyCollection, yielding values instead of keys.
		/// </summary>
		internal sealed class ValueCollection : ICollection, IEnumerable, ICollection<PdfObject>, IEnumerable<PdfObject>
		{
			private readonly ChainedDictionary owner;

			internal ValueCollection(ChainedDictionary owner)
			{
				this.owner = owner;
			}

			public int Count => owner.Count;

			bool ICollection<PdfObject>.IsReadOnly => true;

			bool ICollection.IsSynchronized => false;

			object ICollection.SyncRoot => null;

			void ICollection<PdfObject>.Add(PdfObject item)
			{
				throw new NotSupportedException();
			}

			void ICollection<PdfObject>.Clear()
			{
				throw new NotSupportedException();
			}

			bool ICollection<PdfObject>.Contains(PdfObject item)
			{
				throw new NotSupportedException();
			}

			public IEnumerator<PdfObject> GetEnumerator()
			{
				int expectedVersion = owner.version;
				using (IEnumerator<PdfDictionaryEntry> entries = owner.GetEntries())
				{
					while (entries.MoveNext())
					{
						PdfDictionaryEntry current = entries.Current;
						if (expectedVersion != owner.version)
						{
							throw ErrorFactory.CollectionModified();
						}
						yield return current.GetValue();
					}
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			bool ICollection<PdfObject>.Remove(PdfObject item)
			{
				throw new NotSupportedException();
			}

			void ICollection.CopyTo(Array array, int index)
			{
				CopyTo((PdfObject[])array, index);
			}

			public void CopyTo(PdfObject[] array, int index)
			{
				foreach (PdfObject item in this)
				{
					array[index++] = item;
				}
			}
		}

		/// <summary>
		/// Walks buckets in index order and each chain from head to tail. Being a struct, it is
		/// boxed when returned through the interface-typed GetEnumerator methods, so each caller
		/// gets its own position state.
		/// </summary>
		private struct EntryEnumerator : IDictionaryEnumerator, IEnumerator, IEnumerator<PdfDictionaryEntry>, IDisposable, IEnumerator<PdfObject>, IEnumerator<KeyValuePair<PdfNames, PdfObject>>
		{
			private ChainedDictionary owner;

			/// <summary>
			/// Index of the bucket whose chain is being walked; -1 before the first MoveNext.
			/// </summary>
			private int position;

			/// <summary>
			/// Node last returned. It is null before the start and while moving past the end of a
			/// chain.
			/// </summary>
			private Node current;

			private int expectedVersion;

			internal EntryEnumerator(ChainedDictionary owner)
			{
				this.owner = owner;
				position = -1;
				current = null;
				expectedVersion = owner.version;
			}

			public readonly PdfDictionaryEntry Current => current.entry;

			object IEnumerator.Current => current.entry;

			PdfObject IEnumerator<PdfObject>.Current => Current.GetKey();

			KeyValuePair<PdfNames, PdfObject> IEnumerator<KeyValuePair<PdfNames, PdfObject>>.Current => new KeyValuePair<PdfNames, PdfObject>(Current.GetKey(), Current.GetValue());

			DictionaryEntry IDictionaryEnumerator.Entry => new DictionaryEntry(Current.GetKey(), Current.GetValue());

			object IDictionaryEnumerator.Key => Current.GetKey();

			object IDictionaryEnumerator.Value => Current.GetValue();

			/// <summary>
			/// Drops the references, so the enumerator cannot be used afterwards.
			/// </summary>
			public void Dispose()
			{
				owner = null;
				current = null;
			}

			/// <summary>
			/// The first flag records whether current was already returned. On entry it forces a
			/// step to current.next, while a node reached by moving is returned at once. For
			/// buckets [A-&gt;B, empty, C], successive calls return A, then B, then skip the empty
			/// bucket to C, then false once the last bucket is passed.
			/// </summary>
			public bool MoveNext()
			{
				bool first = true;
				while (true)
				{
					// Checked on every step, including while skipping empty buckets.
					if (expectedVersion != owner.version)
					{
						throw ErrorFactory.CollectionModified();
					}
					if (current == null)
					{
						if (position >= owner.buckets.Length - 1)
						{
							return false;
						}
						current = owner.buckets[++position];
						first = false;
						continue;
					}
					if (!first)
					{
						break;
					}
					current = current.next;
					first = false;
				}
				return true;
			}

			/// <summary>
			/// Reset also re-reads the version, so the enumerator can be reused after the table
			/// changes.
			/// </summary>
			void IEnumerator.Reset()
			{
				position = -1;
				current = null;
				expectedVersion = owner.version;
			}
		}

		/// <summary>
		/// Singly linked chain link. Its entry field is swapped in place when a key's value is
		/// replaced.
		/// </summary>
		private sealed class Node
		{
			internal PdfDictionaryEntry entry;

			internal Node next;
		}
	}
