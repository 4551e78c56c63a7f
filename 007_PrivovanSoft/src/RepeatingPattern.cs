/*
 * Immutable node holding a repeat count of at least 1 and a separator flag, exposed through Name,
 * Arguments and Description.
 */
using System;
using System.Collections.Generic;

internal sealed class RepeatingPattern : EasingBase, IAxisLike, INode
{
	private readonly int count;
	private readonly bool separator;

	public RepeatingPattern(int count, bool separator = false)
	{
		// Counts below 1 become 1: 0 or -3 store 1.
		this.count = Math.Max(1, count);
		this.separator = separator;
	}

	public string Name => CharSets.V;

	public INode[] Arguments
	{
		get
		{
			// A new array is built on each read: the count as a unitless Length2, then a StringKey
			// when the separator is set.
			List<INode> arguments = new List<INode> { new Length2(count, Length2.MeasureUnit.None) };
			if (separator)
			{
				arguments.Add(new StringKey(EasingNames.og));
			}
			return arguments.ToArray();
		}
	}

	public string Description
	{
		get
		{
			// A count other than 1 gives the name with the joined argument descriptions; count 1
			// picks one of two fixed names by the separator flag.
			if (count != 1)
			{
				return StringUtil.mol(Name, QueryExtensions.JoinDescriptions<INode>(Arguments, EmbeddedStrings.GetString(-1352013694)));
			}
			if (separator)
			{
				return EasingNames.Ug;
			}
			return EasingNames.bg;
		}
	}

	public int Count()
	{
		return count;
	}

	public bool AddSeparator()
	{
		return separator;
	}
}
