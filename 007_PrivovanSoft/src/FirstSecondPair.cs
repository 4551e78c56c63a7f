/*
 * Immutable pair of strings with value semantics. Equals, GetHashCode and the == and != operators
 * all use both strings, compared ordinally, while ToString shows only the first.
 */
using System;

internal struct FirstSecondPair : IEquatable<FirstSecondPair>
{
	// Fields
	private readonly string second;
	private readonly string first;

	// Methods
	internal FirstSecondPair(string caption, string name)
	{
		first = caption;
		second = name;
	}

	/// <summary>
	/// Stores the same text as both first and second.
	/// </summary>
	internal FirstSecondPair(string captionAndName) : this(captionAndName, captionAndName)
	{ }

	public readonly string GetSecond()
	{
		return second;
	}

	public readonly string GetFirst()
	{
		return first;
	}

	public bool Equals(FirstSecondPair other)
	{
		return string.Equals(this.GetFirst(), other.GetFirst()) && string.Equals(this.GetSecond(), other.GetSecond());
	}

	public override bool Equals(object obj)
	{
		if (obj is FirstSecondPair other)
		{
			return this.Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Combines the hashes of the same two strings that Equals compares, so equal pairs hash
		// alike.
		return HashCombiner.Combine(new int[] { this.GetFirst().GetHashCode(), this.GetSecond().GetHashCode() });
	}

	public override string ToString()
	{
		return this.GetFirst();
	}

	public static bool operator ==(FirstSecondPair left, FirstSecondPair right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(FirstSecondPair left, FirstSecondPair right)
	{
		return !left.Equals(right);
	}
}
