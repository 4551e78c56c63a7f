/*
 * Builds, at construction, one HeaderEntry for each Header found in every section's body and in
 * each section element's content, and links each header to its new entry. It then enumerates those
 * entries, acting as its own enumerator. Body headers across all sections share one pair of
 * counter dictionaries, while each element's content gets a fresh pair. Disposing clears each
 * entry's items and unlinks its header; the finalizer only marks the cursor released. Because
 * GetEnumerator returns this, enumerations share one position, and Reset is needed before
 * enumerating again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class ShapeCursor : IEnumerator, IEnumerable, IDisposable, IEnumerable<HeaderEntry>, IEnumerator<HeaderEntry>
{
	private List<HeaderEntry> entries;
	private bool released;
	private bool trackNumbering;
	private HeaderEntry current;
	private int index;

	public ShapeCursor(Document document, bool trackNumbering)
	{
		entries = new List<HeaderEntry>();
		released = false;
		this.trackNumbering = trackNumbering;
		// An index of -1 makes the first MoveNext land on entry 0.
		Reset();
		Dictionary<ListDefinition, int?[]>[] counters = new Dictionary<ListDefinition, int?[]>[]
		{
			new Dictionary<ListDefinition, int?[]>(),
			new Dictionary<ListDefinition, int?[]>()
		};
		foreach (Section section in document.GetSections())
		{
			CollectHeaders(section.GetBody(), counters);
			foreach (Element2 element in section.GetElements())
			{
				CollectHeaders(element.GetContent(), new Dictionary<ListDefinition, int?[]>[]
				{
					new Dictionary<ListDefinition, int?[]>(),
					new Dictionary<ListDefinition, int?[]>()
				});
			}
		}
	}

	public bool MoveNext()
	{
		index++;
		// Past the end, each further call keeps raising the index and returns false.
		if (index >= entries.Count)
		{
			current = null;
			return false;
		}
		current = entries[index];
		return true;
	}

	public void Reset()
	{
		index = -1;
		current = null;
	}

	public HeaderEntry Current
	{
		get
		{
			return current;
		}
	}

	object IEnumerator.Current
	{
		get
		{
			return current;
		}
	}

	private void Release(bool disposing)
	{
		if (released)
		{
			return;
		}
		// On the finalizer path, other objects are left untouched.
		if (disposing)
		{
			foreach (HeaderEntry entry in entries)
			{
				entry.GetItems().Clear();
				entry.GetHeader().SetEntry(null);
			}
		}
		released = true;
	}

	void IDisposable.Dispose()
	{
		Release(true);
		GC.SuppressFinalize(this);
	}

	IEnumerator<HeaderEntry> IEnumerable<HeaderEntry>.GetEnumerator()
	{
		return this;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this;
	}

	private void CollectHeaders(ContentList content, Dictionary<ListDefinition, int?[]>[] counters)
	{
		foreach (Header header in content.GetNodes(true, new NodeKind[] { NodeKind.Header }).Where(node => node is Header))
		{
			if (header.GetEntry() != null)
			{
				// A header's earlier entry has its items cleared before the header is relinked to
				// a new entry.
				header.GetEntry().GetItems().Clear();
			}
			HeaderEntry entry = new HeaderEntry(header, counters, trackNumbering);
			header.SetEntry(entry);
			entries.Add(entry);
		}
	}

	~ShapeCursor()
	{
		Release(false);
	}
}
