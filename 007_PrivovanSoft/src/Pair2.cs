/*
 * Immutable pair of two values with component-wise equality, hashing and formatted text.
 */
using System;
using System.Diagnostics;

internal sealed class Pair2<TFirst, TSecond>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TFirst first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TSecond second;

	[DebuggerHidden]
	public Pair2(TFirst first, TSecond second)
	{
		this.first = first;
		this.second = second;
	}

	public TFirst GetFirst()
	{
		return first;
	}

	public TSecond GetSecond()
	{
		return second;
	}

	[DebuggerHidden]
	public override bool Equals(object obj)
	{
		Pair2<TFirst, TSecond> other = obj as Pair2<TFirst, TSecond>;
		if (this == other)
		{
			return true;
		}
		// Compares both components with their default comparers; null or an object of another type
		// gives false.
		if (other != null && System.Collections.Generic.EqualityComparer<TFirst>.Default.Equals(first, other.first))
		{
			return System.Collections.Generic.EqualityComparer<TSecond>.Default.Equals(second, other.second);
		}
		return false;
	}

	[DebuggerHidden]
	public override int GetHashCode()
	{
		// Mixes the two component hashes with a fixed seed and multiplier, so swapped components
		// usually hash differently.
		return (-404264093 + System.Collections.Generic.EqualityComparer<TFirst>.Default.GetHashCode(first)) * -1521134295 + System.Collections.Generic.EqualityComparer<TSecond>.Default.GetHashCode(second);
	}

	[DebuggerHidden]
	public override string ToString()
	{
		// Null components become null format arguments, which string.Format renders as empty text.
		return string.Format(null, EmbeddedStrings.GetString(-1352010436), new object[2]
		{
			first?.ToString(),
			second?.ToString()
		});
	}
}
