/*
 * Holds an ordered chain of rules joined by combinators and matches an element against it from the
 * last segment backwards. AppendWith adds a segment that keeps the combinator's name as separator
 * and its selector as expander for finding candidate elements. Append adds a plain segment and
 * locks the chain, after which both append methods do nothing. Intersects tests the last segment
 * directly, then MatchesFrom walks the earlier segments through the expanders.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class SegmentChain2 : IRule
{
    /// <summary>
    /// Segments are kept in the order appended. Index 0 comes first in Description and is checked
    /// last during matching.
    /// </summary>
    private readonly List<SegmentChain2.ChainSegment> segments;

    private bool isLocked;

    public SegmentChain2()
    {
        segments = new List<SegmentChain2.ChainSegment>();
    }

    public PackedVector4 Specificity()
    {
        PackedVector4 result;
        result = default(PackedVector4);
        // Sums the segments' specificities. An empty chain gives the default value.
        for (int i = segments.Count, j = 0; j < i; j++)
        {
            result += segments[j].Item.Specificity();
        }
        return result;
    }

    public string Description()
    {
        // Leaves room for each description and separator. The last segment's separator is never
        // used, and string.Concat treats the unfilled slot as empty. Segments d0/s0, d1/s1 and d2
        // give d0, s0, d1, s1 and d2 joined without spaces.
        string[] parts = new string[2 * segments.Count + 1];
        if (segments.Count > 0)
        {
            int position = 0;
            int last = segments.Count - 1;
            for (int i = 0; i < last; i++)
            {
                parts[position++] = segments[i].Item.Description();
                parts[position++] = segments[i].Separator;
            }
            parts[position] = segments[last].Item.Description();
        }
        return string.Concat(parts);
    }

    public int SegmentCount()
    {
        return segments.Count;
    }

    public bool IsLocked()
    {
        return isLocked;
    }

    private void SetLocked(bool value)
    {
        isLocked = value;
    }

    public void WriteTo(ElementWriter writer)
    {
        IEnumerable<IRule> items = from x in segments select x.Item;
        // Separators of all but the last segment are written, matching Description.
        IEnumerable<string> separators = from x in segments.Take(segments.Count - 1) select x.Separator;
        writer.AddAllWithNames(items, separators);
    }

    public bool Intersects(IMeasurable element, IMeasurable scope)
    {
        // Requires at least one segment: on an empty chain the index is -1 and the list indexer
        // throws.
        int last = segments.Count - 1;
        if (segments[last].Item.Intersects(element, scope))
        {
            return last <= 0 || MatchesFrom(last - 1, element, scope);
        }
        return false;
    }

    public void Append(IRule rule)
    {
        if (!IsLocked())
        {
            // Expander stays null here. Because the lock stops further appends, this segment is
            // always last, and MatchesFrom never reads the last segment's expander.
            segments.Add(new SegmentChain2.ChainSegment
            {
                Item = rule,
                Expander = null,
                Separator = null
            });
            SetLocked(true);
        }
    }

    /// <summary>
    /// Does not lock the chain, so any number of these may come before a closing Append.
    /// </summary>
    public void AppendWith(IRule rule, SingleItemBase combinator)
    {
        if (!IsLocked())
        {
            segments.Add(new SegmentChain2.ChainSegment
            {
                Item = combinator.ApplyTo(rule),
                Expander = combinator.GetSelector(),
                Separator = combinator.GetName()
            });
        }
    }

    private bool MatchesFrom(int index, IMeasurable element, IMeasurable scope)
    {
        // The expander of segment index produces candidates from the element matched by the
        // segment after it. The first candidate that matches and leads to a match of all earlier
        // segments ends the search with true.
        foreach (IMeasurable item in segments[index].Expander(element))
        {
            if (segments[index].Item.Intersects(item, scope))
            {
                if (index == 0 || MatchesFrom(index - 1, item, scope))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private struct ChainSegment
    {
        public string Separator;

        public Func<IMeasurable, IEnumerable<IMeasurable>> Expander;

        public IRule Item;
    }
}
