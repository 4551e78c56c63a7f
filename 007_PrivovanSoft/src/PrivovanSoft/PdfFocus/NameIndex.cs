/*
 * Keeps an ordered list of Binding items for one DocumentModel, keyed by the name klb() returns.
 * Add rejects null and duplicate names, then calls AddAndRename, which ties the item to the
 * document before appending it. GetOrCreate reuses an item whose name matches a chart label, or
 * else creates one and adds it. Name lookups are linear and return the first match.
 */
using System;
using System.Collections;
using System.Collections.Generic;


internal sealed class NameIndex : IEnumerable<Binding>, IEnumerable
{
	private DocumentModel document;

	private List<Binding> items;

	internal NameIndex(DocumentModel document)
	{
		items = new List<Binding>();
		this.document = document;
	}

	public int Count()
	{
		return items.Count;
	}

	public Binding this[int index] => items[index];

	public Binding FindByName(string name)
	{
		return items.Find((Binding item) => item.klb() == name);
	}

	public void Add(Binding item)
	{
		if (item == null)
		{
			throw new ArgumentNullException();
		}
		if (ContainsName(item.klb()))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351964411));
		}
		AddAndRename(item, false);
	}

	public Binding Attach(Binding item, ReferenceResolver resolver)
	{
		// The resolver must map from the item's owner kld() to this index's document; otherwise
		// ArgumentException is thrown.
		if ((object)item.kld() != resolver.GetSource() || (object)document != resolver.GetTarget())
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351912771));
		}
		return item.L8FgZ(resolver);
	}

	public Binding Rebind(Binding item)
	{
		// Builds the resolver itself, from the item's kld() to this document.
		ReferenceResolver resolver = new ReferenceResolver(item.kld(), document);
		return item.L8FgZ(resolver);
	}

	public bool ContainsName(string name)
	{
		return items.Exists((Binding item) => item.klb() == name);
	}

	public bool Contains(Binding item)
	{
		if (item == null)
		{
			return false;
		}
		return IndexOf(item) != -1;
	}

	public IEnumerator<Binding> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public Binding GetOrCreate(ChartItemKind kind)
	{
		string text = ChartTemplates.ItemLabels[kind];
		Binding item = FindByName(text);
		if (item != null)
		{
			return item;
		}
		item = ChartTemplates.CreateStyle(kind, document);
		Add(item);
		return item;
	}

	public int IndexOf(Binding item)
	{
		if (item == null)
		{
			throw new ArgumentNullException();
		}
		// Items owned by another document give -1 without a search; otherwise the match is by
		// reference, not by name.
		if ((object)item.kld() != document)
		{
			return -1;
		}
		return items.FindIndex((Binding other) => (object)other == item);
	}

	internal void AddAndRename(Binding item, bool rename)
	{
		// The item is tied to this document before any renaming or insertion.
		item.Z((Context)document);
		if (rename)
		{
			// With rename, a numeric suffix is added to the original name until the name is
			// unused. If A and A1 exist, an item named A becomes A2.
			int num = 0;
			string text = item.klb();
			while (ContainsName(text))
			{
				num++;
				text = item.klb() + num;
			}
			item.Z(text);
		}
		// Without rename, no duplicate check is made here; Add makes that check before calling.
		items.Add(item);
	}
}
