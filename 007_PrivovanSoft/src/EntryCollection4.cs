/*
 * Keeps an insertion-ordered list of files behind a read-only indexer, count, add, remove, clear
 * and enumeration, each forwarding to the list; duplicates are kept and Remove drops only the
 * first equal entry.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class EntryCollection4 : ItemCollectionBase, IEnumerable<IFile>, IEnumerable
{
	private readonly List<IFile> items;

	public IFile this[int index] => items[index];

	internal EntryCollection4()
	{
		items = new List<IFile>();
	}

	public int Count => items.Count;

	public void Add(IFile file)
	{
		items.Add(file);
	}

	public void Clear()
	{
		items.Clear();
	}

	public bool Remove(IFile file)
	{
		return items.Remove(file);
	}

	public IEnumerator<IFile> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
