/*
 * Lazy helpers over CallOptions sequences. The first drops items equal to an excluded value, the
 * second finds the first matching ancestor of each start item, and the third yields matching
 * direct children. A null predicate is replaced by AlwaysMatchFilter.Instance.
 */
using System;
using System.Collections.Generic;

internal static class Traversal
{
    public static IEnumerable<CallOptions> Z(IEnumerable<CallOptions> source, CallOptions excluded)
    {
        foreach (CallOptions current in source)
        {
            if (current != excluded)
            {
                yield return current;
            }
        }
    }

    public static IEnumerable<CallOptions> Z(IEnumerable<CallOptions> start, Func<CallOptions, CallOptions> parentSelector, R0 matchPredicate)
    {
        if (matchPredicate == null)
        {
            matchPredicate = AlwaysMatchFilter.Instance;
        }
        foreach (CallOptions current in start)
        {
            // The start item itself is never tested. Example: with parents A→B→C and only C
            // matching, start A yields C. A chain that ends in null yields nothing, and two starts
            // that share that ancestor yield it twice.
            CallOptions next = parentSelector(current);
            while (next != null)
            {
                if (R0.Z(matchPredicate, next))
                {
                    yield return next;
                    break;
                }
                next = parentSelector(next);
            }
        }
    }

    public static IEnumerable<CallOptions> Z(IEnumerable<CallOptions> source, Func<CallOptions, IEnumerable<CallOptions>> childSelector, R0 matchPredicate)
    {
        if (matchPredicate == null)
        {
            matchPredicate = AlwaysMatchFilter.Instance;
        }
        foreach (CallOptions current in source)
        {
            foreach (CallOptions child in childSelector(current))
            {
                if (R0.Z(matchPredicate, child))
                {
                    yield return child;
                }
            }
        }
    }
}
