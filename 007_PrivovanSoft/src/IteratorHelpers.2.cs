/*
 * Lazy extension iterators over IMeasurable sequences. One appends a single node after a source.
 * Two ExpandSelection overloads walk from each source item to related items and yield those for
 * which ChainHelper.Z accepts the rule. A null rule is replaced by AlwaysMatchRule.Z.
 */
using System;
using System.Collections.Generic;

internal static partial class IteratorHelpers
{
	internal static IEnumerable<IMeasurable> AppendNode(this IEnumerable<IMeasurable> source, IMeasurable node)
	{
		foreach (IMeasurable item in source)
		{
			// Yields every source item, then the node itself.
			yield return item;
		}
		yield return node;
	}

	internal static IEnumerable<IMeasurable> ExpandSelection(this IEnumerable<IMeasurable> source, Func<IMeasurable, IMeasurable> next, IRule rule)
	{
		if (rule == null)
		{
			rule = AlwaysMatchRule.Z;
		}
		foreach (IMeasurable item in source)
		{
			// Follows next until it returns null, and yields only the first accepted item, so each
			// source item contributes at most one result.
			IMeasurable current = next(item);
			while (current != null)
			{
				if (ChainHelper.Z(rule, current))
				{
					yield return current;
					break;
				}
				current = next(current);
			}
		}
	}

	internal static IEnumerable<IMeasurable> ExpandSelection(this IEnumerable<IMeasurable> source, Func<IMeasurable, IEnumerable<IMeasurable>> expand, IRule rule)
	{
		if (rule == null)
		{
			rule = AlwaysMatchRule.Z;
		}
		foreach (IMeasurable item in source)
		{
			// Unlike the chain overload, every accepted child is yielded, not just the first.
			foreach (IMeasurable child in expand(item))
			{
				if (ChainHelper.Z(rule, child))
				{
					yield return child;
				}
			}
		}
	}
}
