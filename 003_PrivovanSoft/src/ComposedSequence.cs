/*
 * Renders three optional parts as one string. With a third part, the items of first and third,
 * both cast to ComponentPair, are merged index by index into a new ComponentPair. Without it,
 * first alone is rendered, or the empty string if first is null. Non-empty text of the second part
 * is appended after a separator from StringTable.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ComposedSequence : ShorthandBase, INode
{
	private readonly INode first;

	private readonly INode second;

	private readonly INode third;

	public ComposedSequence(INode first, INode second, INode third)
	{
		this.first = first;
		this.second = second;
		this.third = third;
	}

	public INode First()
	{
		return this.first;
	}

	public INode Second()
	{
		return this.second;
	}

	public INode Third()
	{
		return this.third;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Text()
	{
		string str = string.Empty;
		string str2 = this.second?.Text();
		if (third != null)
		{
			INode[] array = ((ComponentPair)third).Z();
			INode[] array2 = ((ComponentPair)first).Z();
			List<INode> list = new List<INode>();
			for (int i = 0; i < array2.Length; i++)
			{
				INode val = array[i];
				ComponentPair val2 = array2[i] as ComponentPair;
				if (val2 != null && val != null)
				{
					List<INode> list2 = new List<INode>((IEnumerable<INode>)((ComponentPair)val2).Z());
					// Index 1 puts the third's item right after the first element of each inner
					// array, e.g. (a0, a1) with x gives (a0, x, a1); indices where either side is
					// missing or not a ComponentPair are skipped.
					list2.Insert(1, val);
					list.Add((INode)new ComponentPair(list2.ToArray(), null));
				}
			}
			str = new ComponentPair(list.ToArray(), null).Text();
		}
		else
		{
			if (this.first != null)
			{
				str = this.first.Text();
			}
		}
		if (!string.IsNullOrEmpty(str2))
		{
			return str + StringTable.Z(-1806760780) + str2;
		}
		return str;
	}
}
