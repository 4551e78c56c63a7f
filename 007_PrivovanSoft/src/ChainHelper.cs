using System.Collections.Generic;
internal static class ChainHelper
{
	/// <summary>
	/// First match, with roots in the given order and then each root's descendants in DescendantsAs
	/// order. Returns null when nothing matches or elements is empty.
	/// </summary>
	public static IMeasurable FindFirst(this IRule rule, IEnumerable<IMeasurable> elements, IMeasurable scope)
	{
		foreach (IMeasurable root in elements)
		{
			foreach (IMeasurable descendant in NodeOps.DescendantsAs<IMeasurable>((CompletionOption)root))
			{
				if (rule.Intersects(descendant, scope))
				{
					return descendant;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same order as FindFirst. Nothing is deduplicated, so overlapping roots can add a
	/// node twice.
	/// </summary>
	public static IHtmlCollection<IMeasurable> FindAll(this IRule rule, IEnumerable<IMeasurable> elements, IMeasurable scope)
	{
		List<IMeasurable> list = new List<IMeasurable>();
		rule.CollectMatches(elements, scope, list);
		return new NodeCollection<IMeasurable>(list);
	}

	public static bool MatchesParent(this IRule rule, IMeasurable element)
	{
		// A null element yields a null scope instead of throwing.
		return rule.Intersects(element, ((CompletionOption)element)?.y.k);
	}

	private static void CollectMatches(this IRule rule, IEnumerable<IMeasurable> elements, IMeasurable scope, List<IMeasurable> results)
	{
		foreach (IMeasurable root in elements)
		{
			foreach (IMeasurable descendant in NodeOps.DescendantsAs<IMeasurable>((CompletionOption)root))
			{
				if (rule.Intersects(descendant, scope))
				{
					results.Add(descendant);
				}
			}
		}
	}
}
