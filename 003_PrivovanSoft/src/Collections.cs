/*
 * Two list classes that keep no items of their own: every call reads or writes the document's
 * backing structures. NamedEntryList looks up its owner's document and filters that document's
 * keyed entry table by a key prefix built from the owner's page number. When it adds an entry, the
 * key is either page-prefixed or the bare name. DictionaryEntryCollection views an array node
 * whose elements are dictionaries. It creates that array on the first add and calls a clear
 * callback once the array empties. Because each view is rebuilt on every call, count and
 * enumeration always match the document's current state.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Represents the named entries of a document that belong to an owner, optionally limited to one page.
/// </summary>
internal sealed class NamedEntryList : ListBase<NamedEntry>
{
	#region Constructors

	/// <summary>
	/// Reads pass false and return nothing when the delegate yields null. AppendItem passes true
	/// and calls GetRoot on the result straight away.
	/// </summary>
	private Func<bool, TaggedEntry> getOwner;

	internal NamedEntryList(Func<bool, TaggedEntry> getOwner)
	{
		this.getOwner = getOwner;
	}

	#endregion

	#region Protected Methods

	internal override IDataScope ParentObject
	{
		get
		{
			return null;
		}
	}

	private protected override int GetCount()
	{
		return this.EnumerateEntries().Count();
	}

	private protected override bool GetIsReadOnly()
	{
		return false;
	}

	/// <summary>
	/// The result depends on the owner's page number. Without one, only keys lacking the page
	/// marker (unprefixed keys) are yielded. With one, keys starting with that page's prefix are
	/// yielded. A root-owned owner on a page also sees the unprefixed keys.
	/// </summary>
	private protected override IEnumerable<NamedEntry> EnumerateEntries()
	{
		TaggedEntry owner = this.getOwner(false);
		if (owner == null)
			return Enumerable.Empty<NamedEntry>();

		DocumentModel document = ((ContextHost)NodeResolver.Resolve(owner)).GetDocument();
		if (document == null)
			return Enumerable.Empty<NamedEntry>();

		IEnumerable<KeyValuePair<ObjectNode, NamedEntry>> pairs =
			(IEnumerable<KeyValuePair<ObjectNode, NamedEntry>>)document.GetEntries();

		int? pageNumber = owner.GetPageNumber();
		if (pageNumber.HasValue)
		{
			// Prefix is marker, page number, separator. Page 3 gives marker + "3" + separator, the
			// same form AppendItem writes.
			string pagePrefix = $"{StringTable.Get(-1806945806)}{pageNumber.Value}{StringTable.Get(-1806754334)}";

			// Root-owned owners store entries under bare names (see AppendItem), so those must
			// stay visible alongside the page's prefixed ones.
			if (owner.IsRootOwned())
			{
				return pairs
					.Where(p => KeyText(p).StartsWith(pagePrefix) || !KeyText(p).StartsWith(StringTable.Get(-1806945806)))
					.Select(p => p.Value);
			}

			return pairs
				.Where(p => KeyText(p).StartsWith(pagePrefix))
				.Select(p => p.Value);
		}

		// With no page number, every page-prefixed entry is hidden.
		return pairs
			.Where(p => !KeyText(p).StartsWith(StringTable.Get(-1806945806)))
			.Select(p => p.Value);
	}

	private protected override void SetItemAt(int index, NamedEntry item)
	{
		throw ErrorFactory.CreateNotSupported();
	}

	private protected override void InsertItem(int index, NamedEntry item)
	{
		// Table order belongs to the document, so only index == Count (an append) is accepted.
		if (index != this.Count)
			throw ErrorFactory.CreateNotSupported();

		this.AppendItem(item);
	}

	private protected override void AppendItem(NamedEntry item)
	{
		if (item == null)
			throw new ArgumentNullException(StringTable.Get(-1807017361));

		TaggedEntry owner = this.getOwner(true);
		DocumentAnnotation root = owner.GetRoot();
		if (root == null)
			throw new NotSupportedException(StringTable.Get(-1807017372));

		DocumentModel document = ((ContextHost)NodeResolver.Resolve(root)).GetDocument();
		// With no document the item is silently not added.
		if (document == null)
			return;

		IEnumerable<KeyValuePair<ObjectNode, NamedEntry>> pairs =
			(IEnumerable<KeyValuePair<ObjectNode, NamedEntry>>)document.GetEntries();

		// The same instance may appear only once anywhere in the table, including under another
		// page's prefix.
		if (pairs.Any(p => object.ReferenceEquals(p.Value, item)))
			throw new ArgumentException(StringTable.Get(-1807016534));

		// Names are compared ordinally, so "a" and "A" do not clash.
		if (owner.GetParentSelector().Any(e => e.GetName().Equals(item.GetName(), StringComparison.Ordinal)))
			throw new ArgumentException(StringTable.Get(-1807016470));

		// This checks only the entries visible in this filtered view.
		if (this.Any(e => e.GetName().Equals(item.GetName(), StringComparison.Ordinal)))
			throw new ArgumentException(StringTable.Get(-1807016689));

		int? pageNumber = owner.GetPageNumber();
		OrderedDictionary entries = document.GetEntries();

		string key;
		// The key is prefixed only when there is a page number and the owner is not root-owned.
		// Page 2, not root-owned, name "A" gives marker + "2" + separator + "A". A root-owned
		// owner on page 2 stores plain "A", which its own filter still includes.
		if (!(pageNumber.HasValue & !owner.IsRootOwned()))
			key = item.GetName();
		else
			key = $"{StringTable.Get(-1806945806)}{pageNumber.Value}{StringTable.Get(-1806754334)}{item.GetName()}";

		entries.Add(ObjectNode.Create(key, ResourceLoader.GetDefault(), ObjectNodeKind.Text), item);
	}

	private protected override void RemoveItemAt(int index)
	{
		// The index is resolved against the filtered view first. The entry is then found by
		// reference in the full table.
		NamedEntry target = this[index];

		TaggedEntry owner = this.getOwner(false);
		if (owner == null)
			return;

		DocumentAnnotation root = owner.GetRoot();
		if (root == null)
			throw new NotSupportedException(StringTable.Get(-1807017372));

		DocumentModel document = ((ContextHost)NodeResolver.Resolve(root)).GetDocument();
		if (document == null)
			return;

		KeyValuePair<ObjectNode, NamedEntry> pair =
			((IEnumerable<KeyValuePair<ObjectNode, NamedEntry>>)document.GetEntries())
				.FirstOrDefault(p => object.ReferenceEquals(p.Value, target));

		// A default pair means no match, so nothing is removed.
		if (!pair.Equals(default(KeyValuePair<ObjectNode, NamedEntry>)))
			document.GetEntries().Remove(pair.Key);
	}

	#endregion

	#region Public Methods

	public NamedEntry AddEntry(string name)
	{
		NamedEntry entry = NamedEntry.Create(name);
		this.AppendItem(entry);
		// The base version counter is bumped after the append succeeds.
		this.version++;
		return entry;
	}

	public NamedEntry AddNamedEntry(string name)
	{
		// Unlike AddEntry, this rejects a null or empty name before creating anything.
		if (string.IsNullOrEmpty(name))
			throw new ArgumentNullException(StringTable.Get(-1807016782));

		NamedEntry entry = NamedEntry.CreateEmpty();
		entry.Initialize();
		entry.SetName(name);
		this.AppendItem(entry);
		this.version++;
		return entry;
	}

	#endregion

	private static string KeyText(KeyValuePair<ObjectNode, NamedEntry> pair)
	{
		// Leading whitespace is trimmed, so prefix tests ignore it.
		return pair.Key.ToString().TrimStart();
	}
}

/// <summary>
/// Represents an array of entry dictionaries.
/// </summary>
internal sealed class DictionaryEntryCollection : EntryListBase<NamedEntry>
{
	/// <summary>
	/// This is called by ClearEntries and also when RemoveEntryAt leaves the array empty.
	/// </summary>
	private Action clearAction;

	internal DictionaryEntryCollection(Func<ItemKey> createItems, Func<IDataScope> getItems, Action clearAction)
		: base(createItems, getItems)
	{
		this.clearAction = clearAction;
	}

	internal override IDataScope RootObject
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	private protected override IEnumerable<NamedEntry> EnumerateItems()
	{
		ItemKey items = this.getItems() as ItemKey;
		if (items == null)
			yield break;

		// Version and count are snapshotted. A change to either between yields throws on the next
		// step.
		int startVersion = this.version;
		int count = items.Count;

		for (int i = 0; i < count; i++)
		{
			if (startVersion != this.version || count != items.Count)
				throw ErrorFactory.CreateCollectionModified();

			// Each element must be a dictionary; it is wrapped as a NamedEntry.
			yield return NamedEntry.FromDictionary(
				(CurveContext)ArrayAccess.GetItem(items, i, new DataTag[] { DataTag.Dictionary }));
		}
	}

	private protected override NamedEntry GetEntry(int index)
	{
		ItemKey items = this.getItems() as ItemKey;
		if (items == null)
			throw new ArgumentOutOfRangeException(StringTable.Get(-1806899726));

		return NamedEntry.FromDictionary(
			(CurveContext)ArrayAccess.GetItem(items, index, new DataTag[] { DataTag.Dictionary }));
	}

	private protected override void AppendEntry(NamedEntry item)
	{
		if (item == null)
			throw new ArgumentNullException(StringTable.Get(-1806899737));

		ItemKey items = this.getItems() as ItemKey;
		// The backing array is created lazily on the first add.
		if (items == null)
			items = (ItemKey)this.CreateNode();

		items.Add(((ContextHost)NodeResolver.Resolve(item)).GetObject());
	}

	private protected override void InsertEntry(int index, NamedEntry item)
	{
		if (item == null)
			throw new ArgumentNullException(StringTable.Get(-1806899748));

		ItemKey items = this.getItems() as ItemKey;
		if (items == null)
		{
			// With no array yet, only index 0 is a valid insert position.
			if (index != 0)
				throw new ArgumentOutOfRangeException(StringTable.Get(-1806899759));

			items = (ItemKey)this.CreateNode();
		}

		items.Insert(index, ((ContextHost)NodeResolver.Resolve(item)).GetObject());
	}

	private protected override void RemoveEntryAt(int index)
	{
		ItemKey items = (ItemKey)this.getItems();
		if (items == null)
			throw new ArgumentOutOfRangeException(StringTable.Get(-1806899770));

		items.RemoveAt(index);
		// Removing the last element calls clearAction rather than leaving an empty array.
		if (items.Count == 0)
			this.clearAction();
	}

	private protected override void ClearEntries()
	{
		this.clearAction();
	}

	public NamedEntry CreateEntry(EntryKind kind, string name, string description, OrderedDictionary names)
	{
		NamedEntry entry;
		// With a names dictionary, the entry comes from it. Otherwise a standalone entry is built,
		// and only then must the name be non-empty.
		if (names != null)
		{
			entry = names.AddNamed(name).Value;
		}
		else
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException(StringTable.Get(-1806899909));

			entry = NamedEntry.CreateEmpty();
			entry.Initialize();
			entry.SetName(name);
		}

		entry.SetKind(kind);
		if (description != null)
			entry.GetDescription().SetText(description);

		// Kind and description are set before the entry is added to this collection.
		this.Add(entry);
		return entry;
	}

	/// <summary>
	/// This mirrors CreateEntry but uses AddValued or NamedEntry.Create, with no name check of its
	/// own.
	/// </summary>
	public NamedEntry CreateNamedEntry(EntryKind kind, string name, string description, OrderedDictionary names)
	{
		NamedEntry entry;
		if (names != null)
			entry = names.AddValued(name).Value;
		else
			entry = NamedEntry.Create(name);

		entry.SetKind(kind);
		if (description != null)
			entry.GetDescription().SetText(description);

		this.Add(entry);
		return entry;
	}
}
