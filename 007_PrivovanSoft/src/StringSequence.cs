/*
 * Value type over an array of strings. Equality compares items pairwise with StringUtil.Z, and the
 * hash comes from a key string that joins the items between fixed prefix and suffix strings.
 */
using System;

internal struct StringSequence : IColorKey, INode, IEquatable<StringSequence>
{
	private readonly string[] items;

	public StringSequence(System.Collections.Generic.IEnumerable<string> names)
	{
		items = System.Linq.Enumerable.ToArray(names);
	}

	public string[] GetItems()
	{
		return items;
	}

	public string BuildKey()
	{
		return EmbeddedStrings.GetString(-1352013737) + string.Join(EmbeddedStrings.GetString(-1352011435), (items)) + EmbeddedStrings.GetString(-1352013745);
	}

	public bool Equals(StringSequence other)
	{
		// Lengths are checked first because Zip stops at the shorter array, so a prefix would
		// otherwise compare equal.
		if (this.GetItems().Length != other.GetItems().Length)
		{
			return false;
		}
		return System.Linq.Enumerable.All(System.Linq.Enumerable.Zip(this.GetItems(), other.GetItems(), (a, b) => StringUtil.Z(a, b)), c => c);
	}

	public override bool Equals(object obj)
	{
		StringSequence other;

		if (obj is StringSequence sequence)
		{
			other = sequence;
		}
		else
		{
			return false;
		}
		return this.Equals(other);
	}

	public override int GetHashCode()
	{
		return this.BuildKey().GetHashCode();
	}
}
