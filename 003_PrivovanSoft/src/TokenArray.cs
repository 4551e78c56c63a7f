sealed partial class TokenArray : ParentedNode, System.Collections.Generic.IList<DataValue>, System.Collections.Generic.ICollection<DataValue>, System.Collections.Generic.IEnumerable<DataValue>, System.Collections.IEnumerable, System.Collections.IList, System.Collections.ICollection
{
	/// <summary>
	/// Shared empty instance, built once in the static constructor, where pqd(true) is called on it
	/// before it is stored.
	/// </summary>
	internal static readonly TokenArray ReadOnlyEmpty;
	private readonly System.Collections.Generic.List<DataValue> items;
	private TokenArray(int capacity) { items = new System.Collections.Generic.List<DataValue>(capacity); }
	static TokenArray()
	{
		TokenArray empty = new TokenArray(0); empty.pqd(true); ReadOnlyEmpty = empty;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind GetParent() { return ValueKind.Array; }
	public override int Count { get { return items.Count; } }
	[System.Runtime.CompilerServices.SpecialName]
	internal override void ApplyToChildren(ChartContext context) {
		// A null context is ignored, and only children that are PdfNode receive the context, each
		// passing it further down.
		if(context == null) return;
		foreach(PdfNode child in System.Linq.Enumerable.OfType<PdfNode>(this))
			child.ApplyToChildren(context);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool HasNonEmptyChild() {
		foreach(DataValue item in this) {
			if(item is LeafValue || (item is ParentedNode && ((ParentedNode)item).HasNonEmptyChild())) return true;
		}
		return false;
	}
	/// <summary>
	/// Follows IsReadOnly, so a read-only array also reports a fixed size.
	/// </summary>
	bool System.Collections.IList.IsFixedSize { get { return IsReadOnly; } }
	object System.Collections.IList.this[int index]
	{
		get { return items[index]; }
		// A value that is not a DataValue becomes null here and so raises the
		// ArgumentNullException of the typed indexer.
		set { this[index] = value as DataValue; }
	}
	public DataValue this[int index]
	{
		get { return items[index]; }
		set {
			if(value == null) throw new System.ArgumentNullException(Messages.qrh(-835448530));
			// GetContainer is called before the change and its result is unused. The new value is
			// given this array as parent before the old one is detached and replaced.
			if(index < 0 || index >= Count) throw new System.ArgumentOutOfRangeException(Messages.qrh(-835448485), index, Messages.qrh(-835448508));
			((PdfNode)this).GetContainer();
			value.SetParent(this);
			items[index].SetParent(null);
			items[index] = value;
		}
	}
	/// <summary>
	/// Appends without any range check, giving the item this array as parent before storing it.
	/// </summary>
	public void Add(DataValue item) {
		((PdfNode)this).GetContainer();
		item.SetParent(this);
		items.Add(item);
	}
	/// <summary>
	/// Removes from the front one item at a time, so RemoveAt clears each item's parent.
	/// </summary>
	public void Clear() { while(Count > 0) RemoveAt(0); }
	internal override DataValue ProjectChildren(System.Func<LeafValue, DataValue> transform)
	{
		// Builds a new array instead of changing this one: each element passes through the
		// closure's Apply and goes into a result presized to Count.
		TransformClosure closure = new TransformClosure();
		closure.Transform = transform;
		TokenArray result = CreateWithCapacity(Count);
		foreach(DataValue item in System.Linq.Enumerable.Select(this, new System.Func<DataValue, DataValue>(closure.Apply))) result.Add(item);
		return result;
	}
	public TokenArray CloneChildren(bool deep) { return (TokenArray)pqe(deep); }
	public TokenArray MapChildren(System.Func<LeafValue, DataValue> transform) { return (TokenArray)pqd(transform); }
	public bool Contains(DataValue item) { return items.Contains(item); }
	public void CopyTo(DataValue[] array, int arrayIndex) { items.CopyTo(array, arrayIndex); }
	public int IndexOf(DataValue item) { return items.IndexOf(item); }
	public void Insert(int index, DataValue item) {
		// index may equal Count, which appends at the end.
		if(index < 0 || index > Count) throw new System.ArgumentOutOfRangeException(Messages.qrh(-835448416));
		((PdfNode)this).GetContainer();
		item.SetParent(this);
		items.Insert(index, item);
	}
	public bool Remove(DataValue item) { int index = IndexOf(item); if(-1 == index) return false; RemoveAt(index); return true; }
	public void RemoveAt(int index) {
		if(index < 0 || index >= Count) throw new System.ArgumentOutOfRangeException(Messages.qrh(-835448403));
		((PdfNode)this).GetContainer();
		items[index].SetParent(null);
		items.RemoveAt(index);
	}
	/// <summary>
	/// With no items the kind text is empty; otherwise it is the first element's kind, shown
	/// alongside the count.
	/// </summary>
	public override string ToString() { return string.Format(Messages.qrh(-835448362), Count == 0 ? string.Empty : System.Linq.Enumerable.First(this).GetParent().ToString(), Count.ToString()); }
	public System.Collections.Generic.IEnumerator<DataValue> GetEnumerator() { return items.GetEnumerator(); }
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	/// <summary>
	/// Appends through Insert at Count and returns the new last index, for example 2 when the array
	/// had two items.
	/// </summary>
	int System.Collections.IList.Add(object value) { Insert(Count, value as DataValue); return Count - 1; }
	bool System.Collections.IList.Contains(object value) { return Contains(value as DataValue); }
	int System.Collections.IList.IndexOf(object value) { return IndexOf(value as DataValue); }
	void System.Collections.IList.Insert(int index, object value) { Insert(index, value as DataValue); }
	void System.Collections.IList.Remove(object value) { Remove(value as DataValue); }
	internal override void WriteTo(ByteSequence output)
	{
		// Writes tjt, then the elements, then tju. tjq is written between two neighbours only when
		// both the current item's __n042f8d3b5ff8cbcc54f6d3b3 and the previous item's
		// __nefcf461ed497a76786534156 are false, and never before the first item.
		output.tjt();
		DataValue previous = null;
		for(int i = 0; i < items.Count; i++)
		{
			DataValue item = items[i];
			if(previous != null && !item.__n042f8d3b5ff8cbcc54f6d3b3() && !previous.__nefcf461ed497a76786534156())
				output.tjq();

			item.WriteTo(output);
			previous = item;
		}
		output.tju();
	}
	public static TokenArray CreateEmpty() { return new TokenArray(0); }
	public static TokenArray CreateWithCapacity(int capacity) { return new TokenArray(capacity); }
	public static TokenArray CreateFrom<T>(System.Collections.Generic.IEnumerable<T> collection)
		where T : DataValue
	{
		// Elements that are PdfNode with a non-null __n042f8d3b5ff8cbcc54f6d3b3 result are added
		// as pqe(true); all others are added as they are.
		if(collection == null) throw new System.ArgumentNullException(Messages.qrh(-835448377));
		TokenArray result = CreateEmpty();
		foreach(T item in collection)
		{
			PdfNode node = item as PdfNode;
			result.Add(node != null && ((DataValue)node).__n042f8d3b5ff8cbcc54f6d3b3() != null ? node.pqe(true) : (DataValue)item);
		}
		return result;
	}
	public static TokenArray CreateFromArray<T>(T[] array)
		where T : DataValue
	{
		// A null array reaches CreateFrom as null and throws its ArgumentNullException.
		return CreateFrom<T>((System.Collections.Generic.IEnumerable<T>)array);
	}

	#region internal class
	private sealed partial class TransformClosure
	{
		/// <summary>
		/// The transform that Apply uses on each element during ProjectChildren.
		/// </summary>
		public System.Func<LeafValue, DataValue> Transform;
		public TransformClosure() { }
	}

	#endregion
}
