/*
 * Immutable value that pairs a Symbol key with an enabled flag, with value equality and hashing
 * over both parts.
 */
using System;

internal readonly struct ScopedKey : IEquatable<ScopedKey>
{
	private readonly bool isEnabled;

	private readonly Symbol key;

	/// <summary>
	/// The flag defaults to enabled when omitted.
	/// </summary>
	public ScopedKey(Symbol key, bool isEnabled = true)
	{
		this.key = key;
		this.isEnabled = isEnabled;
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}

	public Symbol Key()
	{
		return key;
	}

	/// <summary>
	/// Equal only when the symbols match by their own Equals and the flags agree; the same symbol
	/// enabled and disabled gives two different keys.
	/// </summary>
	public bool Equals(ScopedKey other)
	{
		return Key().Equals(other.Key()) && IsEnabled() == other.IsEnabled();
	}

	public override bool Equals(object obj)
	{
		if (obj is ScopedKey)
		{
			ScopedKey other = (ScopedKey)obj;
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Hashes both parts, so equal keys always produce equal hashes.
		return HashCombiner.Combine(new int[] { Key().GetHashCode(), IsEnabled().GetHashCode() });
	}

	public override string ToString()
	{
		// Renders the symbol's text, a separator, then one of two fixed words chosen by the flag.
		return Key().GetEmpty() + EmbeddedStrings.GetString(-1352011435) + (IsEnabled() ? EmbeddedStrings.GetString(-1351780448) : EmbeddedStrings.GetString(-1351780429));
	}

	public static bool operator ==(ScopedKey left, ScopedKey right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(ScopedKey left, ScopedKey right)
	{
		return !left.Equals(right);
	}
}
