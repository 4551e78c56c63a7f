using System.Diagnostics;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// A pair of an object and another.
/// </summary>
/// <typeparam name="T0">the type of the first object</typeparam>
/// <typeparam name="T1">the type of the second object</typeparam>
internal sealed class Pair3<T0, T1>
{
	/**
	 * The first object forming a pair.
	 */
	[DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T0 first;

	/**
	 * The second object forming a pair.
	 */
	[DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T1 second;

	/// <summary>
	/// Constructs a new pair.
	/// </summary>
	/// <param name="first">the first object</param>
	/// <param name="second">the second object</param>
	[DebuggerHidden]
	public Pair3(T0 first, T1 second)
	{
		this.first = first;
		this.second = second;
	}

	/// <returns>the first object forming a pair</returns>
	public T0 First()
	{
		return first;
	}

	/// <returns>the second object forming a pair</returns>
	public T1 Second()
	{
		return second;
	}

	[DebuggerHidden]
	public override bool Equals(object obj)
	{
		// Equal when the reference is the same or both items match under their default comparers;
		// a subclass never counts as equal since the class is sealed.
		return this == obj || (obj is Pair3<T0, T1> other) && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(first, other.first) && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(second, other.second);
	}

	[DebuggerHidden]
	public override int GetHashCode()
	{
		// Combines both hashes so that equal pairs give equal hashes; a null item hashes as zero.
		return (2139791358 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(second);
	}

	[DebuggerHidden]
	public override string ToString()
	{
		string format = EmbeddedStrings.GetString(-1352010430);
		object[] args = new object[2];
		// Null items are passed as null to the format call.
		args[0] = first != null ? first.ToString() : null;
		args[1] = second != null ? second.ToString() : null;
		return string.Format(null, format, args);
	}
}
