/*
 * Stores DataValue entries under PropertyKey keys in a separately chained hash table and serves
 * the generic and non-generic dictionary and collection interfaces through one set of public
 * members. Lookup, insert and removal hash the key to a bucket slot and walk that slot's singly
 * linked chain, and Insert calls Rehash once the count reaches three quarters of the slot count.
 * Every change to the entries raises a version number, which the entry enumerator and the key and
 * value views compare on each step, so changing the map mid-enumeration throws. Inserted and
 * removed values get __n042f8d3b5ff8cbcc54f6d3b3 calls with this map or null, and the map can be
 * copied, transformed or written out entry by entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ChainedHashMap : ParentedNode, IDictionary, ICollection, IEnumerable, IEnumerable<MapEntry>, IDictionary<PropertyKey, DataValue>, ICollection<KeyValuePair<PropertyKey, DataValue>>, IEnumerable<KeyValuePair<PropertyKey, DataValue>>
{
	/// <summary>
	/// capacity becomes the slot count and must be positive, because every slot index is taken
	/// modulo it; the threshold is 75% truncated, e.g. 100 slots allow 75 entries.
	/// </summary>
	private ChainedHashMap(int capacity) {
		buckets = new ChainedHashMap.Bucket[capacity];
		resizeThreshold = (int) (capacity * 0.75);
	}
	bool IDictionary.IsFixedSize {
		get {
			return IsReadOnly;
		}
	}
	/// <summary>
	/// Keys and values are cast directly, so a value of another type throws InvalidCastException; a
	/// missing key reads as DataValue.tlo(), as in the typed getter.
	/// </summary>
	object IDictionary.this[object key] {
		get {
			return this[(PropertyKey) key];
		}
		set {
			this[(PropertyKey) key] = (DataValue) value;
		}
	}
	void ICollection<KeyValuePair<PropertyKey, DataValue>>.Add(KeyValuePair<PropertyKey, DataValue> pair) {
		Add(pair.Key, pair.Value);
	}
	/// <summary>
	/// The pair counts as present only when the stored value is the very same instance, because the
	/// values are compared by reference and not by Equals.
	/// </summary>
	bool ICollection<KeyValuePair<PropertyKey, DataValue>>.Contains(KeyValuePair<PropertyKey, DataValue> pair) {
		DataValue value;
		return TryGetValue(pair.Key, out value) && (object) value == (object) pair.Value;
	}
	void ICollection<KeyValuePair<PropertyKey, DataValue>>.CopyTo(KeyValuePair<PropertyKey, DataValue>[] a, int b) {
		foreach (KeyValuePair<PropertyKey, DataValue> pair in (IEnumerable<KeyValuePair<PropertyKey, DataValue>>) this)
			a[b++] = pair;
	}
	/// <summary>
	/// Uses the same instance test, so an equal but distinct value leaves the entry in place and
	/// returns false.
	/// </summary>
	bool ICollection<KeyValuePair<PropertyKey, DataValue>>.Remove(KeyValuePair<PropertyKey, DataValue> pair) {
		if (((ICollection<KeyValuePair<PropertyKey, DataValue>>) this).Contains(pair)) {
			Remove(pair.Key);
			return true;
		}
		return false;
	}
	void IDictionary.Add(object key, object value) {
		Add((PropertyKey) key, (DataValue) value);
	}
	bool IDictionary.Contains(object key) {
		return ContainsKey((PropertyKey) key);
	}
	IDictionaryEnumerator IDictionary.GetEnumerator() {
		return new ChainedHashMap.EntryEnumerator(this);
	}
	IEnumerator IEnumerable.GetEnumerator() {
		return new ChainedHashMap.EntryEnumerator(this);
	}
	IEnumerator<KeyValuePair<PropertyKey, DataValue>> IEnumerable<KeyValuePair<PropertyKey, DataValue>>.GetEnumerator() {
		return new ChainedHashMap.EntryEnumerator(this);
	}
	IEnumerator<MapEntry> IEnumerable<MapEntry>.GetEnumerator() {
		return new ChainedHashMap.EntryEnumerator(this);
	}
	ICollection<PropertyKey> IDictionary<PropertyKey, DataValue>.Keys {
		get {
			return GetKeys();
		}
	}
	ICollection<DataValue> IDictionary<PropertyKey, DataValue>.Values {
		get {
			return GetValues();
		}
	}
	ICollection IDictionary.Keys {
		get {
			return GetKeys();
		}
	}
	ICollection IDictionary.Values {
		get {
			return GetValues();
		}
	}
	/// <summary>
	/// The as cast turns a key of any other type into null, which Remove rejects with
	/// ArgumentNullException; the other non-generic members cast directly instead.
	/// </summary>
	void IDictionary.Remove(object key) {
		Remove(key as PropertyKey);
	}
	public sealed override ValueKind GetParent() {
		return ValueKind.Dictionary;
	}
	public ConfigSource ToKindObject() {
		return (object) ((DataValue) this).__n042f8d3b5ff8cbcc54f6d3b3() as ConfigSource;
	}
	/// <summary>
	/// A missing key reads as DataValue.tlo() instead of throwing; the setter adds or replaces
	/// without the duplicate check that Add applies.
	/// </summary>
	public DataValue this[PropertyKey key] {
		get {
			DataValue value;
			if (TryGetValue(key, out value))
				return value;
			return DataValue.tlo();
		}
		set {
			if (key == null)
				throw new ArgumentNullException(Messages.qrh(-835448638));
			if (value == null)
				throw new ArgumentNullException(Messages.qrh(-835448625));
			Insert(new MapEntry(key, value), false);
		}
	}
	public override int Count {
		get {
			return count;
		}
	}
	/// <summary>
	/// The view is created on first use and cached; it reads the map on each access, so it reflects
	/// later changes.
	/// </summary>
	public ChainedHashMap.KeyCollection GetKeys() {
		if (keyCollection == null)
			keyCollection = new ChainedHashMap.KeyCollection(this);
		return keyCollection;
	}
	public ChainedHashMap.ValueCollection GetValues() {
		if (valueCollection == null)
			valueCollection = new ChainedHashMap.ValueCollection(this);
		return valueCollection;
	}
	/// <summary>
	/// A null context does nothing; otherwise only values that are PdfNode receive the context, and
	/// all other values are skipped.
	/// </summary>
	internal override void PropagateOwner(ChartContext context) {
		if (context == null)
			return;
		foreach (PdfNode node in ((IEnumerable) GetValues()).OfType<PdfNode>())
			node.__nf4d0480e335075e9089aa0a7(context);
	}
	/// <summary>
	/// Stops at the first value that is a LeafValue or a ParentedNode whose
	/// __n6a9125418aaf6bc589fcc5fc check is true; an empty map gives false.
	/// </summary>
	internal override bool ContainsLeaf() {
		foreach (DataValue value in GetValues()) {
			if (value is LeafValue)
				return true;
			ParentedNode node = value as ParentedNode;
			if (node != null && node.__n6a9125418aaf6bc589fcc5fc())
				return true;
		}
		return false;
	}
	/// <summary>
	/// Grows to 2n+1 slots, e.g. 100 to 201 with a threshold of 150, and relinks the existing
	/// Bucket nodes without copying entries. Old slots are walked from last to first and each node
	/// is pushed onto the head of its new chain, so nodes sharing a slot end up in reverse walk
	/// order.
	/// </summary>
	private void Rehash() {
		int oldLength = buckets.Length;
		ChainedHashMap.Bucket[] oldBuckets = buckets;
		int newLength = oldLength * 2 + 1;
		ChainedHashMap.Bucket[] newBuckets = new ChainedHashMap.Bucket[newLength];
		resizeThreshold = (int) (newLength * 0.75);
		buckets = newBuckets;
		int index = oldLength;
		while (index-- > 0)
		{
			ChainedHashMap.Bucket bucket = oldBuckets[index];
			while (bucket != null)
			{
				ChainedHashMap.Bucket moved = bucket;
				bucket = bucket.next;
				// The slot must come from the new length, because lookups use buckets.Length after
				// the swap above.
				int target = (moved.entry.hsi().GetHashCode() & int.MaxValue) % newLength;
				moved.next = newBuckets[target];
				newBuckets[target] = moved;
			}
		}
	}
	/// <summary>
	/// Keys are matched by hash code and then by Equals, so two distinct keys with equal hash
	/// codes stay separate here.
	/// </summary>
	private ChainedHashMap.Bucket FindBucket(PropertyKey a)
	{
		int hashCode = a.GetHashCode();
		// Masking off the sign bit keeps the slot non-negative, e.g. hash −5 becomes 2147483643,
		// which is slot 43 of 100.
		int index = (hashCode & int.MaxValue) % buckets.Length;
		for (ChainedHashMap.Bucket bas1 = buckets[index]; bas1 != null; bas1 = bas1.next)
		{
			if (bas1.entry.hsi().GetHashCode() == hashCode && bas1.entry.hsi().Equals(a))
				return bas1;
		}
		return null;
	}
	/// <summary>
	/// throwIfEntryExists is true for Add, which rejects an existing key; the setter passes false
	/// and replaces the entry inside the same Bucket node.
	/// </summary>
	private void Insert(MapEntry pairToAdd, bool throwIfEntryExists)
	{
		ChainedHashMap.Bucket a = FindBucket(pairToAdd.hsi());
		if (a != null) {
			if (throwIfEntryExists)
				throw new ArgumentException(Messages.qrh(-835448584));
			// An Equals value returns early, so neither hook call nor the version bump happens and
			// running enumerations stay valid.
			if (a.entry.ajsx().Equals(pairToAdd.ajsx()))
				return;
			((PdfNode) this).__nf4d0480e335075e9089aa0a7();
			pairToAdd.ajsx().__n042f8d3b5ff8cbcc54f6d3b3((PdfNode) this);
			a.entry = pairToAdd;
		}
		else {
			((PdfNode) this).__nf4d0480e335075e9089aa0a7();
			pairToAdd.ajsx().__n042f8d3b5ff8cbcc54f6d3b3((PdfNode) this);
			// The check runs before linking and counts entries without the new one, so with 100
			// slots the 76th distinct key triggers Rehash; the slot is computed only afterwards,
			// from the possibly new length.
			if (count >= resizeThreshold)
				this.Rehash();
			int num = (pairToAdd.hsi().GetHashCode() & int.MaxValue) % buckets.Length;
			a = new ChainedHashMap.Bucket();
			a.entry = pairToAdd;
			a.next = buckets[num];
			buckets[num] = a;
			++count;
		}
		// Both replacement and addition raise the version, so enumerators detect either change.
		++version;
	}
	public void Add(PropertyKey a, DataValue b) {
		if (a == null)
			throw new ArgumentNullException(Messages.qrh(-835446978));
		if (b == null)
			throw new ArgumentNullException(Messages.qrh(-835446997));
		Insert(new MapEntry(a, b), true);
	}
	/// <summary>
	/// Each pass takes the first key from a fresh enumeration, which captures the current version,
	/// so the removals between passes do not trip the version check.
	/// </summary>
	public void Clear() {
		while (Count > 0)
			Remove(GetKeys().First<PropertyKey>());
	}
	public bool ContainsKey(PropertyKey a) {
		if (a == null)
			throw new ArgumentNullException(Messages.qrh(-835446956));
		return FindBucket(a) != null;
	}
	/// <summary>
	/// Unlinks through the previous node a2, or moves the slot head when the match is first in its
	/// chain; a missing key returns false and leaves the version unchanged.
	/// </summary>
	public bool Remove(PropertyKey a) {
		if (a == null)
			throw new ArgumentNullException(Messages.qrh(-835446975));
		int hashCode = a.GetHashCode();
		int index = (hashCode & int.MaxValue) % buckets.Length;
		ChainedHashMap.Bucket tmp = buckets[index];
		ChainedHashMap.Bucket a2 = null;
		while (tmp != null)
		{
			// Removal uses the same hash and Equals match as FindBucket, and it detaches the removed
			// value by passing a null owner.
			if (tmp.entry.hsi().GetHashCode() == hashCode && tmp.entry.hsi().Equals(a)) {
				((PdfNode) this).__nf4d0480e335075e9089aa0a7();
				if (a2 != null)
					a2.next = tmp.next;
				else
					buckets[index] = tmp.next;
				tmp.entry.ajsx().__n042f8d3b5ff8cbcc54f6d3b3((PdfNode) null);
				++version;
				--count;
				return true;
			}
			a2 = tmp;
			tmp = tmp.next;
		}
		return false;
	}
	/// <summary>
	/// On a miss, the out value is DataValue.tlo() and the result is false, as in the indexer
	/// getter.
	/// </summary>
	public bool TryGetValue(PropertyKey a, out DataValue b) {
		if (a == null)
			throw new ArgumentNullException(Messages.qrh(-835446966));
		ChainedHashMap.Bucket tmp = FindBucket(a);
		if (tmp == null) {
			b = DataValue.tlo();
			return false;
		}
		b = tmp.entry.ajsx();
		return true;
	}
	/// <summary>
	/// Fills a new default-capacity map with each entry mapped through context.pkv, caching the
	/// delegate on the SelectContext; if two mapped entries share a key, Add throws.
	/// </summary>
	internal override DataValue TransformValues(Func<LeafValue, DataValue> optionsCallback)
	{
		ChainedHashMap.SelectContext context = new ChainedHashMap.SelectContext();
		context.selector = optionsCallback;
		ChainedHashMap instance = CreateEmpty();
		foreach (MapEntry pair in ((IEnumerable<MapEntry>) this).Select(context.cachedSelector ?? (context.cachedSelector = new Func<MapEntry, MapEntry>(context.pkv)))) {
			instance.Add(pair.hsi(), pair.ajsx());
		}
		return instance;
	}
	public ChainedHashMap CopyWithFlag(bool a) {
		return (ChainedHashMap) this.pqe(a);
	}

	public ChainedHashMap CopyWithTransform(Func<LeafValue, DataValue> a) {
		return (ChainedHashMap) this.pqd(a);
	}

	public override string ToString() {
		return string.Format(Messages.qrh(-835446921), new object[1]
		{
			(object) Count
		});
	}
	public IEnumerator<MapEntry> GetEntryEnumerator() {
		return new ChainedHashMap.EntryEnumerator(this);
	}
	/// <summary>
	/// Entries are framed by writer.tjr() and writer.tjs(); each key is written first, writer.tjq()
	/// follows only when the value's parameterless check is false, and then the value writes
	/// itself.
	/// </summary>
	internal override void AcceptVisitor(ByteSequence writer) {
		writer.tjr();
		using (IEnumerator<MapEntry> enumerator = GetEntryEnumerator()) {
			while (enumerator.MoveNext()) {
				MapEntry pair = enumerator.Current;
				pair.hsi().__n042f8d3b5ff8cbcc54f6d3b3(writer);
				if (!pair.ajsx().__n042f8d3b5ff8cbcc54f6d3b3())
					writer.tjq();
				pair.ajsx().__n042f8d3b5ff8cbcc54f6d3b3(writer);
			}
		}
		writer.tjs();
	}
	public static ChainedHashMap CreateEmpty() {
		return CreateWithCapacity(100);
	}

	/// <summary>
	/// A negative capacity throws the exception ExceptionFactory.prl builds from the message, the
	/// value and 0; zero becomes the default 100, since zero slots would break every slot
	/// computation.
	/// </summary>
	public static ChainedHashMap CreateWithCapacity(int a)
	{
		if (a < 0)
			throw ExceptionFactory.prl(new object[3]
			{
				 (object)Messages.qrh(-835446939),
				 (object)a,
				 (object)0
			});
		return new ChainedHashMap(a == 0 ? 100 : a);
	}
	/// <summary>
	/// Duplicate keys throw through Add. A value is replaced by its pqe(true) result only when it
	/// is a PdfNode whose parameterless __n042f8d3b5ff8cbcc54f6d3b3 result is non-null; otherwise
	/// the value itself is stored.
	/// </summary>
	public static ChainedHashMap FromEntries(IEnumerable<MapEntry> a)
	{
		if (a == null)
			throw new ArgumentNullException(Messages.qrh(-835446894));
		ChainedHashMap realDictionary = CreateEmpty();
		foreach (MapEntry pair in a)
			realDictionary.Add(pair.hsi(), pair.ajsx() as PdfNode == null || pair.ajsx().__n042f8d3b5ff8cbcc54f6d3b3() == null ? pair.ajsx() : (pair.ajsx() as PdfNode).pqe(true));
		return realDictionary;
	}
	public static ChainedHashMap FromEntryArray(MapEntry[] a)
	{
		return FromEntries((IEnumerable<MapEntry>) a);
	}
	internal sealed partial class ValueCollection : ICollection, IEnumerable, ICollection<DataValue>, IEnumerable<DataValue>
	{
		internal ValueCollection(ChainedHashMap a) {
			map = a;
		}
		public int Count {
			get {
				return map.Count;
			}
		}
		/// <summary>
		/// An iterator body first runs on the first MoveNext, so the version is captured then and
		/// rechecked before each value, in addition to the check inside EntryEnumerator.
		/// </summary>
		public IEnumerator<DataValue> GetEnumerator() {
			int enumerationVersion = map.version;
			using (IEnumerator<MapEntry> enumerator = map.GetEntryEnumerator()) {
				while (enumerator.MoveNext()) {
					MapEntry keyValue = enumerator.Current;
					if (enumerationVersion != map.version)
						throw ExceptionFactory.aksj();
					yield return keyValue.ajsx();
				}
			}
		}
		public void CopyTo(DataValue[] a, int b) {
			foreach (DataValue obj in this)
				a[b++] = obj;
		}
	}
	private sealed partial class Bucket {
	}
	internal sealed partial class KeyCollection : ICollection, IEnumerable, ICollection<PropertyKey>, IEnumerable<PropertyKey>
	{
		internal KeyCollection(ChainedHashMap a) {
			map = a;
		}
		public int Count {
			get {
				return map.Count;
			}
		}
		/// <summary>
		/// Same version capture and per-item check as the value view, yielding each entry's hsi()
		/// instead.
		/// </summary>
		public IEnumerator<PropertyKey> GetEnumerator() {
			int enumerationVersion = map.version;
			using (IEnumerator<MapEntry> enumerator = map.GetEntryEnumerator()) {
				while (enumerator.MoveNext()) {
					MapEntry pair = enumerator.Current;
					if (enumerationVersion != map.version)
						throw ExceptionFactory.aksj();
					yield return pair.hsi();
				}
			}
		}
		public void CopyTo(PropertyKey[] a, int b) {
			foreach (PropertyKey pf in this)
				a[b++] = pf;
		}
	}
	private partial struct EntryEnumerator : IDictionaryEnumerator, IEnumerator, IEnumerator<MapEntry>, IDisposable, IEnumerator<DataValue>, IEnumerator<KeyValuePair<PropertyKey, DataValue>>
	{
		/// <summary>
		/// index starts at −1 so that the first MoveNext loads slot 0; the version is captured
		/// once, at construction.
		/// </summary>
		internal EntryEnumerator(ChainedHashMap a2) {
			map = a2;
			index = -1;
			bucket = null;
			expectedVersion = a2.version;
		}
		public MapEntry Current {
			get {
				return bucket.entry;
			}
		}
		public void Dispose() {
			map = null;
			bucket = null;
		}
		/// <summary>
		/// flag is true only on entry, so a current node advances along its chain once; each null
		/// link then moves to the next slot until a non-null head turns up or the last slot is
		/// passed. Order is ascending slot, head first, e.g. chain A→B in slot 3 yields A then B
		/// before slot 4.
		/// </summary>
		public bool MoveNext()
		{
			bool flag = true;
			while (true)
			{
				if (expectedVersion != map.version)
					throw ExceptionFactory.aksj();
				if (bucket == null)
				{
					if (index >= map.buckets.Length - 1)
						return false;
					bucket = map.buckets[++index];
					flag = false;
				}
				else
				{
					if (!flag)
						break;
					bucket = bucket.next;
					flag = false;
				}
			}
			return true;
		}
	}
	private sealed partial class SelectContext
	{
	}
}
