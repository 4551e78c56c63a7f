/*
 * Wraps a list of vx items with indexing, enumeration and add, remove and clear operations, and
 * writes the items to a TextWriter in order with an embedded separator between them.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class ItemList5 : Hx, IEnumerable<vx>, IEnumerable, IWritable
{
	private readonly List<vx> items;

	public ItemList5()
		: this(new List<vx>())
	{
	}

	/// <summary>
	/// Stores the given list itself rather than a copy, so changes made through the caller's
	/// reference show up here.
	/// </summary>
	public ItemList5(List<vx> args)
	{
		items = args;
	}

	public vx this[int index] => items[index];

	public int GetCount()
	{
		return items.Count;
	}

	public IEnumerator<vx> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public void Add(vx item)
	{
		items.Add(item);
	}

	public void Remove(vx item)
	{
		items.Remove(item);
	}

	public void Clear()
	{
		items.Clear();
	}

	public void AddRange(IEnumerable<vx> args)
	{
		items.AddRange(args);
	}

	public void WriteTo(TextWriter writer, WriteContext options)
	{
		// An empty list writes nothing, and the separator only goes between items, never before
		// the first or after the last.
		if (items.Count > 0)
		{
			items[0].WriteTo(writer, options);
			for (int i = 1; i < items.Count; i++)
			{
				writer.Write(EmbeddedStrings.GetString(-1352013694));
				items[i].WriteTo(writer, options);
			}
		}
	}
}
