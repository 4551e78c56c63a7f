/*
 * Presents an array of nodes as exactly two children: the indexer, Count and enumeration expose
 * only First and Second, while DisplayText renders every stored node. Second falls back to First
 * when fewer than two nodes exist, and First yields default when empty. A one-node sequence
 * therefore reports the same child twice.
 */
using System.Collections;
using System.Collections.Generic;

internal class ChildSequence<TNode> : IStyleRuleList, INode, IEnumerable<INode>, IEnumerable where TNode : INode
{
	private readonly TNode[] items;

	public INode this[int index]
	{
		get
		{
			return index switch
			{
				0 => First(), 
				1 => Second(), 
				_ => throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1352024894)), 
			};
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string DisplayText()
	{
		int num = items.Length;
		string[] array = new string[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = items[i].DisplayText();
		}
		// Two texts that are equal by ordinal comparison collapse to one, so "x","x" prints as "x"
		// with no separator.
		if (num == 2 && StringUtil.EqualsOrdinal(array[1], array[0]))
		{
			array = new string[1] { array[0] };
		}
		return System.String.Join(EmbeddedStrings.GetString(-1352011435), array);
	}

	public TNode First()
	{
		if (items.Length == 0)
		{
			return default(TNode);
		}
		return items[0];
	}

	public TNode Second()
	{
		if (items.Length <= 1)
		{
			return First();
		}
		return items[1];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return 2;
	}

	public ChildSequence(TNode[] nodes = null)
	{
		// A null argument becomes an empty array, so items is never null.
		items = nodes ?? System.Array.Empty<TNode>();
	}

	IEnumerator<INode> IEnumerable<INode>.GetEnumerator()
	{
		yield return (INode)First();
		yield return (INode)Second();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IEnumerable<INode>)this).GetEnumerator();
	}
}
