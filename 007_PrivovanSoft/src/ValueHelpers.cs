/*
 * Extension methods that fetch an item from a NodeList2 by index and enforce which kind it may be.
 * Indirect lookups accept only LazyNode items and return what they resolve to, direct lookups
 * reject LazyNode items, and resolved lookups accept either by taking the item's JHFgZ value. An
 * empty kinds array allows any kind. A missing or empty item returns null when the lookup is
 * optional and throws otherwise. Overloads without the flag are required lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
internal static partial class ValueHelpers
{
	/// <summary>
	/// Three identical holders each wrap one node so MatchesKind can serve as the predicate for
	/// Enumerable.Any over the allowed kinds.
	/// </summary>
	private sealed class ResolvedObjectHolder
	{
		public VisitableNode Object;

		internal bool MatchesKind(ValueKind kind)
		{
			return kind == Object.JHFgZ();
		}
	}

	private sealed class IndirectObjectHolder
	{
		public VisitableNode Object;

		internal bool MatchesKind(ValueKind kind)
		{
			return kind == Object.JHFgZ();
		}
	}

	private sealed class DirectObjectHolder
	{
		public VisitableNode Object;

		internal bool MatchesKind(ValueKind kind)
		{
			return kind == Object.JHFgZ();
		}
	}

	public static VisitableNode GetIndirectObject(this NodeList2 list, int index, bool optional, ValueKind[] kinds)
	{
		// An item counts as missing when its index is out of range or its JHFgZ equals
		// VisitableNode.GetEmpty(); both cases share the handling at the end.
		if (index < list.Count && list[index].JHFgZ() != VisitableNode.GetEmpty())
		{
			IndirectObjectHolder holder = new IndirectObjectHolder();
			holder.Object = list[index];
			if (holder.Object is LazyNode)
			{
				holder.Object = holder.Object.JHFgZ();
				// A LazyNode that resolves to empty falls through to the missing-item handling
				// below.
				if (holder.Object != VisitableNode.GetEmpty())
				{
					if (kinds.Length != 0 && !System.Linq.Enumerable.Any(kinds, holder.MatchesKind))
					{
						throw BoundCall.CreateOrdered(list, index, holder.Object, kinds);
					}
					return holder.Object;
				}
			}
			else
			{
				// A present item that isn't a LazyNode throws in required mode, naming
				// IndirectObject as the expected kind, and yields null in optional mode.
				if (!optional)
				{
					throw BoundCall.CreateGrouped(list, index, holder.Object, new ValueKind[1] { ValueKind.IndirectObject });
				}
				return null;
			}
		}
		if (!optional)
		{
			// Required lookups throw ArgumentOutOfRangeException for an index past the end and a
			// BoundCall error for an empty item.
			if (index >= list.Count)
			{
				throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351765392));
			}
			throw BoundCall.CreateDefault(list, index, kinds);
		}
		return null;
	}

	public static VisitableNode GetIndirectObject(this NodeList2 list, int index, ValueKind[] kinds)
	{
		return list.GetIndirectObject(index, false, kinds);
	}

	public static VisitableNode GetDirectObject(this NodeList2 list, int index, bool optional, ValueKind[] kinds)
	{
		if (index < list.Count && list[index].JHFgZ() != VisitableNode.GetEmpty())
		{
			DirectObjectHolder holder = new DirectObjectHolder();
			holder.Object = list[index];
			// LazyNode items throw here even in optional mode, since the optional flag is checked
			// only for missing items.
			if (holder.Object is LazyNode)
			{
				throw BoundCall.CreateSorted(list, index, holder.Object, kinds);
			}
			if (kinds.Length != 0 && !System.Linq.Enumerable.Any(kinds, holder.MatchesKind))
			{
				throw BoundCall.CreateOrdered(list, index, holder.Object, kinds);
			}
			return holder.Object;
		}
		if (!optional)
		{
			if (index >= list.Count)
			{
				throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351765401));
			}
			throw BoundCall.CreateDefault(list, index, kinds);
		}
		return null;
	}

	public static VisitableNode GetDirectObject(this NodeList2 list, int index, ValueKind[] kinds)
	{
		return list.GetDirectObject(index, false, kinds);
	}

	public static VisitableNode GetResolvedObject(this NodeList2 list, int index, bool optional, ValueKind[] kinds)
	{
		if (index < list.Count && list[index].JHFgZ() != VisitableNode.GetEmpty())
		{
			ResolvedObjectHolder holder = new ResolvedObjectHolder();
			// The kind check runs on the JHFgZ value, not on the stored item.
			holder.Object = list[index].JHFgZ();
			if (kinds.Length != 0 && !System.Linq.Enumerable.Any(kinds, holder.MatchesKind))
			{
				throw BoundCall.CreateOrdered(list, index, holder.Object, kinds);
			}
			return holder.Object;
		}
		if (!optional)
		{
			if (index >= list.Count)
			{
				throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351765350));
			}
			throw BoundCall.CreateDefault(list, index, kinds);
		}
		return null;
	}

	public static VisitableNode GetResolvedObject(this NodeList2 list, int index, ValueKind[] kinds)
	{
		return list.GetResolvedObject(index, false, kinds);
	}

	public static T GetObjectOrDefault<T>(this NodeList2 list, int index, T fallback) where T : VisitableNode
	{
		// The allowed kind comes from the fallback, so a present item of another kind still
		// throws. A missing item, or one that isn't a T, returns the fallback.
		T value = list.GetResolvedObject(index, true, new ValueKind[1] { ((VisitableNode)fallback).JHFgZ() }) as T;
		if (value == null)
		{
			return fallback;
		}
		return value;
	}

	/// <summary>
	/// The selector receives the list and an index, the same arguments the lookup methods here
	/// take.
	/// </summary>
	public static IEnumerable<VisitableNode> EnumerateObjects(this NodeList2 list, Func<NodeList2, int, VisitableNode> selector)
	{
		return new ItemProjectionEnumerable(-2)
		{
			U = list,
			D = selector
		};
	}
}
