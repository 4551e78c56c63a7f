/*
 * Exposes selected entries of a document's bookmark table as a list of DictionaryBackedMap. The
 * factory dbf supplies the PropertySet that decides which entries belong: dbf(false) is used for
 * reads and removals, dbf(true) for appends. Entries are recomputed from the table on every read,
 * so Count runs the whole filter each time. Only appending is supported: replacing throws, and
 * inserting anywhere but the end throws. An appended key is the item's oha(), prefixed with the
 * set's index when the set has one and IsOwnedByCurrent is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class DynamicList2 : ListBase<DictionaryBackedMap>, IList, ICollection, IEnumerable, IList<DictionaryBackedMap>, ICollection<DictionaryBackedMap>, IEnumerable<DictionaryBackedMap>
{
	internal DynamicList2(Func<bool, PropertySet> factory)
	{
		this.dbf = factory;
	}

	internal override TreeNodeBase GetOrCreateResult()
	{
		return null;
	}

	private protected override int GetCount()
	{
		return this.Entries().Count();
	}

	private protected override bool IsReadOnly()
	{
		return false;
	}

	private protected override IEnumerable<DictionaryBackedMap> Entries()
	{
		PropertySet set = this.dbf(false);
		if (set == null)
		{
			return Enumerable.Empty<DictionaryBackedMap>();
		}
		Document4 document = ElementExtensions2.AsYhElement(set).ValidateWritable();
		if (document == null)
		{
			return Enumerable.Empty<DictionaryBackedMap>();
		}
		int? index = set.GetIndex();
		if (index.HasValue)
		{
			// Keys are matched after TrimStart against a prefix built from two embedded strings
			// around the index; with index 3 the prefix is the first string, then 3, then the
			// second. An owned set sees its prefixed keys plus every key lacking the base prefix.
			// An unowned set sees only its prefixed keys, and a set with no index sees only keys
			// lacking the base prefix.
			string prefix = $"{EmbeddedStrings.GetString(-1351913285)}{index.Value}{EmbeddedStrings.GetString(-1352011453)}";
			if (set.IsOwnedByCurrent())
			{
				return from entry in document.GetBookmarks()
				where entry.Key.ToString().TrimStart().StartsWith(prefix) || !entry.Key.ToString().TrimStart().StartsWith(EmbeddedStrings.GetString(-1351913285))
				select entry.Value;
			}
			return from entry in document.GetBookmarks()
			where entry.Key.ToString().TrimStart().StartsWith(prefix)
			select entry.Value;
		}
		return from entry in document.GetBookmarks()
		where !entry.Key.ToString().TrimStart().StartsWith(EmbeddedStrings.GetString(-1351913285))
		select entry.Value;
	}

	private protected override void SetItemAt(int index, DictionaryBackedMap item)
	{
		throw ExceptionFactory.NotSupportedDefault();
	}

	private protected override void InsertAt(int index, DictionaryBackedMap item)
	{
		if (index != Count)
		{
			throw ExceptionFactory.NotSupportedDefault();
		}
		AppendItem(item);
	}

	private protected override void AppendItem(DictionaryBackedMap item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780921));
		}
		PropertySet set = this.dbf(true);
		PdfMarkupStyle owner = set.FindOwner();
		if (owner == null)
		{
			throw new NotSupportedException(EmbeddedStrings.GetString(-1351780870));
		}
		Document4 document = ElementExtensions2.AsYhElement(owner).ValidateWritable();
		if (document == null)
		{
			// Without a writable document the item is not added and no error is raised.
			return;
		}
		// Three checks reject duplicates: the same object already in the table, a child set whose
		// body ordinally equals the item's oha(), and an existing entry here with the same oha().
		if (document.GetBookmarks().Any((KeyValuePair<StringValue, DictionaryBackedMap> entry) => entry.Value == item))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351781376));
		}
		if (set.GetChildItems().Any((PropertySet child) => child.GetBody().Equals(item.oha(), StringComparison.Ordinal)))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351781312));
		}
		if (this.Any((DictionaryBackedMap existing) => existing.oha().Equals(item.oha(), StringComparison.Ordinal)))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351781209));
		}
		int? index = set.GetIndex();
		Er bookmarks = document.GetBookmarks();
		string text;
		if (!index.HasValue || set.IsOwnedByCurrent())
		{
			text = item.oha();
		}
		else
		{
			text = $"{EmbeddedStrings.GetString(-1351913285)}{index.Value}{EmbeddedStrings.GetString(-1352011453)}{item.oha()}";
		}
		bookmarks.y(StringValue.Z(text, CMapType.t(), StringFormat.Literal), item);
	}

	private protected override void RemoveEntry(int index)
	{
		DictionaryBackedMap item = this[index];
		PropertySet set = this.dbf(false);
		if (set == null)
		{
			return;
		}
		PdfMarkupStyle owner = set.FindOwner();
		if (owner == null)
		{
			throw new NotSupportedException(EmbeddedStrings.GetString(-1351780870));
		}
		Document4 document = ElementExtensions2.AsYhElement(owner).ValidateWritable();
		if (document == null)
		{
			return;
		}
		KeyValuePair<StringValue, DictionaryBackedMap> found = document.GetBookmarks().FirstOrDefault((KeyValuePair<StringValue, DictionaryBackedMap> entry) => entry.Value == item);
		// FirstOrDefault yields the default pair when no entry holds this exact object, and in
		// that case nothing is removed.
		if (!found.Equals(default(KeyValuePair<StringValue, DictionaryBackedMap>)))
		{
			document.GetBookmarks().D(found.Key);
		}
	}

	public DictionaryBackedMap AddNamed(string name)
	{
		DictionaryBackedMap item = DictionaryBackedMap.ogz(name);
		AppendItem(item);
		// dkm is bumped here and in AddNamedChecked after the append returns; AppendItem alone
		// does not change it.
		this.dkm++;
		return item;
	}

	public DictionaryBackedMap AddNamedChecked(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780600));
		}
		DictionaryBackedMap item = DictionaryBackedMap.ogw();
		item.ohb();
		item.u(name);
		AppendItem(item);
		this.dkm++;
		return item;
	}
}
