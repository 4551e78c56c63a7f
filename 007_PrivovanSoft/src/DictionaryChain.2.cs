/*
 * Walks a linked series of dictionaries by applying selector repeatedly, yielding the source first
 * only when includeSelf is set and stopping at the first null.
 */
using System;
using System.Collections.Generic;

internal static partial class DictionaryChain
{
	internal static IEnumerable<HashDictionary> WalkChain(HashDictionary source, bool includeSelf, Func<HashDictionary, HashDictionary> selector)
	{
		if (source == null)
		{
			yield break;
		}
		if (includeSelf)
		{
			yield return source;
		}
		HashDictionary current = selector(source);
		while (current != null)
		{
			yield return current;
			current = selector(current);
		}
	}
}
