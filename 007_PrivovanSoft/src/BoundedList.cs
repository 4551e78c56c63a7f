/*
 * Wraps INode values and exposes them as a fixed four-slot sequence in which absent slots fall
 * back to earlier ones: the second and third repeat the first, and the fourth repeats the second.
 * ToPathString joins the items' strings after dropping trailing ones that StringUtil.Z matches
 * against their fallback slot, while indexing and enumeration always present four slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal class BoundedList<T0> : fy, INode, IEnumerable<INode>, IEnumerable where T0 : INode
{
	private readonly T0[] items;

	public BoundedList(T0[] values = null)
	{
		// A null argument becomes an empty array, so items is never null; with no items every slot
		// yields default(T0).
		items = values ?? Array.Empty<T0>();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string ToPathString()
	{
		int num = items.Length;
		string[] array = new string[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = items[i].ToPathString();
		}
		// Trims from the end, and only when exactly four strings exist at the start: a fourth
		// matched by Z to the second goes, then a third matched to the first, then a second
		// matched to the first. E.g. a,b,a,b becomes a,b when Z holds for (b,b) and (a,a) but not
		// (b,a).
		if (num == 4 && StringUtil.Z(array[3], array[1]))
		{
			num = 3;
			array = new string[3]
			{
				array[0],
				array[1],
				array[2]
			};
		}
		if (num == 3 && StringUtil.Z(array[2], array[0]))
		{
			num = 2;
			array = new string[2]
			{
				array[0],
				array[1]
			};
		}
		if (num == 2 && StringUtil.Z(array[1], array[0]))
		{
			num = 1;
			array = new string[1] { array[0] };
		}
		return string.Join(EmbeddedStrings.GetString(-1352011435), array);
	}

	public T0 GetFirst()
	{
		if (items.Length == 0)
		{
			return default(T0);
		}
		return items[0];
	}

	public T0 GetSecond()
	{
		if (items.Length <= 1)
		{
			return GetFirst();
		}
		return items[1];
	}

	public T0 GetThird()
	{
		if (items.Length <= 2)
		{
			return GetFirst();
		}
		return items[2];
	}

	/// <summary>
	/// A missing fourth falls back to the second, not the first, so [a,b,c] reads a,b,c,b and [a]
	/// reads a,a,a,a.
	/// </summary>
	public T0 GetFourth()
	{
		if (items.Length <= 3)
		{
			return GetSecond();
		}
		return items[3];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetCapacity()
	{
		return 4;
	}

	[System.Runtime.CompilerServices.IndexerName("Z")]
	public INode this[int index]
	{
		get
		{
			switch (index)
			{
				case 0:
					return GetFirst();
				case 1:
					return GetSecond();
				case 2:
					return GetThird();
				case 3:
					return GetFourth();
				default:
					throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1352024881));
			}
		}
	}

	/// <summary>
	/// Always yields four values, however many items are stored.
	/// </summary>
	IEnumerator<INode> IEnumerable<INode>.GetEnumerator()
	{
		for (int i = 0; i < GetCapacity(); i++)
		{
			yield return this[i];
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IEnumerable<INode>)this).GetEnumerator();
	}
}
