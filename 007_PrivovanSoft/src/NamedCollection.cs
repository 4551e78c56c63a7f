/*
 * Wraps a fixed array of nodes under a name and exposes them by index and by enumeration. A null
 * array becomes an empty one and a null name becomes a fixed embedded string. Describe joins the
 * descriptions of every item except InnerWrapper ones, together with the name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal class NamedCollection<T> : IStyleRuleList, INode, IEnumerable<INode> where T : INode
{
	private readonly T[] items;
	private readonly string name;

	public NamedCollection(T[] items = null, string name = null)
	{
		this.items = items ?? Array.Empty<T>();
		this.name = name ?? EmbeddedStrings.GetString(-1352011435);
	}

	public INode this[int index]
	{
		get
		{
			return items[index];
		}
	}

	public T[] GetItems()
	{
		return items;
	}

	public string GetName()
	{
		return name;
	}

	public string Describe()
	{
		return QueryExtensions.JoinDescriptions(items.Where(item => !(item is InnerWrapper)), name);
	}

	public int Count()
	{
		return items.Length;
	}

	IEnumerator<INode> IEnumerable<INode>.GetEnumerator()
	{
		return items.OfType<INode>().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}
}
