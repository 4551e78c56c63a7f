/*
 * Wraps the map's Enumerator2 as a lazy sequence, yielding NextEntry once after each successful
 * MoveNext.
 */
using System.Collections.Generic;

internal sealed partial class IntKeyHashMap
{
    internal IEnumerable<Entry2> EnumerateEntries()
    {
        Enumerator2 enumerator = GetEnumerator2();
        while (enumerator.MoveNext())
        {
            yield return enumerator.NextEntry();
        }
    }
}
