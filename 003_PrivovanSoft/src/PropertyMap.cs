sealed partial class PropertyMap : ListBase<System.Collections.Generic.KeyValuePair<PropertyKey, EntryValue>> {
	/// <summary>
	/// Dictionary whose hzd entry holds the property dictionary; that inner dictionary is created
	/// on the first add.
	/// </summary>
	private readonly ChainedHashMap owner;
	internal PropertyMap(ChainedHashMap owner) { this.owner = owner; }
	[System.Runtime.CompilerServices.SpecialName]
	internal override ParentedNode ResolveContainer() { return null; }
	/// <summary>
	/// Counts only what enumeration yields, so stored values that are neither strings nor numbers
	/// are not counted.
	/// </summary>
	private protected override int GetCount() { return System.Linq.Enumerable.Count(EnumerateProperties()); }
	private protected override bool IsReadOnlyValue() { return false; }
	[System.Runtime.CompilerServices.IndexerName("Items")]
	public EntryValue this[PropertyKey key]
	{
		// A missing key yields default(EntryValue) instead of throwing, but a null key does throw.
		get { if(key == null) throw new System.ArgumentNullException(Messages.qrh(-835440688)); EntryValue value; if(!TryGetProperty(key, out value)) return default(EntryValue); return value; }
		// Removes any existing entry first and then adds a new one. The key izt cannot be set,
		// because RemoveProperty ignores it and AppendItem then throws ArgumentException.
		set {
			RemoveProperty(key);
			AppendItem(new System.Collections.Generic.KeyValuePair<PropertyKey, EntryValue>(key, value));
		}
	}
	private protected override System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<PropertyKey, EntryValue>> EnumerateProperties()
	{
		// Each stored value is either a bare string or number, or a nested dictionary with the
		// value under iay and a comment string under ips.
		ChainedHashMap entries = PropertyLookup.acds(owner, PropertyKey.hzd, true, ValueKind.Dictionary) as ChainedHashMap;
		if(entries == null) yield break;
		// Entries are first filtered through DelegateCache.Instance.Accepts.
		foreach(MapEntry entry in System.Linq.Enumerable.Where<MapEntry>(entries, DelegateCache.Instance.Accepts))
		{
			string comment = null;
			DataValue value;
			ChainedHashMap nested = entry.ajsx() as ChainedHashMap;
			if(nested != null)
			{
				value = PropertyLookup.acds(nested, PropertyKey.iay, true, ValueKind.String, ValueKind.Number);
				StringValue text = PropertyLookup.acds(nested, PropertyKey.ips, true, ValueKind.String) as StringValue;
				if(text != null) comment = text.ToString();
			}
			else value = entry.ajsx();
			// A string that akqs reads as a date comes back as a DateTimeOffset; any other string
			// comes back as text.
			StringValue stringValue = value as StringValue;
			if(stringValue != null) {
				System.Nullable<System.DateTimeOffset> date = stringValue.akqs();
				if(date.HasValue) yield return new System.Collections.Generic.KeyValuePair<PropertyKey, EntryValue>(entry.hsi(), new EntryValue(date.Value, comment));
				else yield return new System.Collections.Generic.KeyValuePair<PropertyKey, EntryValue>(entry.hsi(), new EntryValue(stringValue.ToString(), comment));
				continue;
			}
			// Values of any other kind are skipped without an error.
			NumberValue number = value as NumberValue;
			if(number != null) yield return new System.Collections.Generic.KeyValuePair<PropertyKey, EntryValue>(entry.hsi(), new EntryValue(number.tkf(), comment));
		}
	}
	/// <summary>
	/// Replacing an element by index is not supported and throws.
	/// </summary>
	private protected override void SetElementAt(int index, System.Collections.Generic.KeyValuePair<PropertyKey, EntryValue> item) { throw ExceptionFactory.prg(); }
	/// <summary>
	/// Inserting is allowed only at the end; with three entries, only index 3 is accepted.
	/// </summary>
	private protected override void AppendEntryAt(int index, System.Collections.Generic.KeyValuePair<PropertyKey, EntryValue> item) { if(index != Count) throw ExceptionFactory.prg(); AppendItem(item); }
	private protected override void AppendItem(System.Collections.Generic.KeyValuePair<PropertyKey, EntryValue> entry)
	{
		// A null key, a null payload and the reserved key izt are rejected before anything is
		// written.
		if(entry.Key == null) throw new System.ArgumentNullException(Messages.qrh(-835441826));
		if(entry.Value.jin() == null) throw new System.ArgumentNullException(Messages.qrh(-835487310));
		if(entry.Key.Equals(PropertyKey.izt)) throw new System.ArgumentException(Messages.qrh(-835440794));
		ChainedHashMap entries = PropertyLookup.acds(owner, PropertyKey.hzd, true, ValueKind.Dictionary) as ChainedHashMap;
		// Creates the inner dictionary and attaches it to owner on first use.
		if(entries == null) { entries = ChainedHashMap.CreateEmpty(); owner[PropertyKey.hzd] = entries.GetContainerOrWrap(true); }
		object raw = entry.Value.jin();
		DataValue value;
		// A DateTimeOffset is stored as a string through pjm, which is why reading turns dated
		// strings back through akqs. A double becomes a number, and anything else is cast to
		// string, which throws for other types.
		if(raw is System.DateTimeOffset) { System.DateTimeOffset date = (System.DateTimeOffset)raw; value = StringValue.pjm(date); }
		else if(entry.Value.jin() is double) { double number = (double)entry.Value.jin(); value = NumberValue.alld(number); }
		else { value = StringValue.pjm((string)entry.Value.jin()); }
		// Without a comment the value is stored bare; with one, it is wrapped in a nested
		// dictionary under iay next to the comment under ips.
		if(string.IsNullOrEmpty(entry.Value.ajud())) { entries.Add(entry.Key, value); return; }
		ChainedHashMap nested = ChainedHashMap.CreateEmpty();
		nested[PropertyKey.iay] = value;
		nested[PropertyKey.ips] = StringValue.pjm(entry.Value.ajud());
		entries.Add(entry.Key, nested);
	}
	/// <summary>
	/// Finds the entry by its index through enumeration, then removes that key from the inner
	/// dictionary.
	/// </summary>
	private protected override void RemoveEntryAt(int index) { System.Collections.Generic.KeyValuePair<PropertyKey, EntryValue> entry = this[index]; ((ChainedHashMap)PropertyLookup.acds(owner, PropertyKey.hzd, true, ValueKind.Dictionary)).Remove(entry.Key); }
	public void SetProperty(PropertyKey key, EntryValue value) { this[key] = value; }
	public bool HasProperty(PropertyKey key) {
		if(key == null) throw new System.ArgumentNullException(Messages.qrh(-835440675));
		ChainedHashMap entries = PropertyLookup.acds(owner, PropertyKey.hzd, true, ValueKind.Dictionary) as ChainedHashMap;
		if(entries == null) return false;
		return entries.ContainsKey(key);
	}
	public bool RemoveProperty(PropertyKey key) {
		if(key == null) throw new System.ArgumentNullException(Messages.qrh(-835440698));
		// The reserved key izt is never removed, and the call reports false for it.
		if(PropertyKey.izt.Equals(key)) return false;
		ChainedHashMap entries = PropertyLookup.acds(owner, PropertyKey.hzd, true, ValueKind.Dictionary) as ChainedHashMap;
		if(entries == null) return false;
		return entries.Remove(key);
	}
	public bool TryGetProperty(PropertyKey key, out EntryValue result)
	{
		if(key == null) throw new System.ArgumentNullException(Messages.qrh(-835440653));
		ChainedHashMap entries = PropertyLookup.acds(owner, PropertyKey.hzd, true, ValueKind.Dictionary) as ChainedHashMap;
		DataValue value;
		if(entries != null && entries.TryGetValue(key, out value))
		{
			// Decodes the stored entry the same way enumeration does, so a value that is neither a
			// string nor a number gives false, as if the key were absent.
			string comment = null; ChainedHashMap nested = value as ChainedHashMap;
			if(nested != null) { value = PropertyLookup.acds(nested, PropertyKey.iay, true, ValueKind.String, ValueKind.Number); var text = PropertyLookup.acds(nested, PropertyKey.ips, true, ValueKind.String) as StringValue; if(text != null) comment = text.ToString(); }
			StringValue stringValue = value as StringValue;
			if(stringValue != null) {
				System.Nullable<System.DateTimeOffset> date = stringValue.akqs();
				result = date.HasValue ? new EntryValue(date.Value, comment) : new EntryValue(stringValue.ToString(), comment);
				return true;
			}
			NumberValue number = value as NumberValue;
			if(number != null) { result = new EntryValue(number.tkf(), comment); return true; }
		}
		result = default(EntryValue); return false;
	}

	#region internal class
	[System.Serializable]
	private sealed partial class DelegateCache {
		/// <summary>
		/// Single shared instance whose Accepts filters entries during enumeration.
		/// </summary>
		internal static readonly DelegateCache Instance;
		static DelegateCache() { Instance = new DelegateCache(); }
		public DelegateCache() { }
	}

	#endregion
}
