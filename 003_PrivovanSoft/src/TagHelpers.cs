/*
 * Lazily yields item(first, i) for each index of first, in order; a null array yields nothing.
 */
using System;
using System.Collections.Generic;

internal static partial class TagHelpers
{
    internal static IEnumerable<DataValue> EnumerateByIndex(TokenArray first, Func<TokenArray, int, DataValue> item)
    {
        if (first == null)
            yield break;
        for (var i = 0; i < first.Count; i++)
            yield return item(first, i);
    }
}
