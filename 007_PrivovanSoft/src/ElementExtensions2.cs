/*
 * Unwraps deferred nodes into their produced HashDictionary or NodeList2 through
 * GetOrCreateResult. The OrDefault variants fall back to the native handle only when no result
 * exists. Also provides first-match and last-match index search over any sequence.
 */
using System;
using System.Collections.Generic;

internal static class ElementExtensions2
{
	public static HashDictionary AsYhElement(this DeferredBase node)
	{
		return node.GetOrCreateResult() as HashDictionary;
	}

	public static NodeList2 AsQhElement(this DeferredBase node)
	{
		return node.GetOrCreateResult() as NodeList2;
	}

	public static NodeList2 AsQhFromOi(this DeferredNode node)
	{
		return ((DeferredBase)node).GetOrCreateResult() as NodeList2;
	}

	public static NodeList2 GetQhOrDefault(this DeferredNode node)
	{
		TreeNodeBase result = ((DeferredBase)node).GetOrCreateResult();
		// A non-null result of the wrong type returns null here; the native handle is tried only
		// for a null result.
		if (result != null)
		{
			return result as NodeList2;
		}
		return node.GetNativeHandle() as NodeList2;
	}

	public static HashDictionary GetYhOrDefault(this DeferredBase node)
	{
		TreeNodeBase result = node.GetOrCreateResult();
		if (result != null)
		{
			return result as HashDictionary;
		}
		return node.GetNativeHandle() as HashDictionary;
	}

	internal static T GetOrCreate<T>(this TreeNodeBase node, Func<T> create) where T : DeferredBase
	{
		// create runs only when GetEmpty gives null or a value that is not a T.
		return node.GetEmpty() as T ?? create();
	}

	internal static int FirstIndexWhere<T>(this IEnumerable<T> items, Predicate<T> match)
	{
		int index = 0;
		foreach (T item in items)
		{
			if (match(item))
			{
				return index;
			}
			index++;
		}
		return -1;
	}

	/// <summary>
	/// Scans the whole sequence and keeps the last matching index; returns -1 when nothing matches.
	/// </summary>
	internal static int LastIndexWhere<T>(this IEnumerable<T> items, Predicate<T> match)
	{
		int index = 0;
		int result = -1;
		foreach (T item in items)
		{
			if (match(item))
			{
				result = index;
			}
			index++;
		}
		return result;
	}
}
