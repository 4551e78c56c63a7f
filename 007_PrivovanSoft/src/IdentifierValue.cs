/*
 * Wraps an identifier string in a value type. Equality compares values through
 * StringUtil.AreEqual, hashing uses the raw string, and Text() returns the escaped form.
 */
using System;

internal struct IdentifierValue : IColorKey, INode, IEquatable<IdentifierValue>
{
	private readonly string value;

	public IdentifierValue(string value)
	{
		this.value = value;
	}

	public string Value()
	{
		return value;
	}

	public string Text()
	{
		return StringUtil.EscapeIdentifier(value);
	}

	public bool Equals(IdentifierValue other)
	{
		return StringUtil.AreEqual(this.Value(), other.Value());
	}

	public override bool Equals(object obj)
	{
		IdentifierValue other;
		// Any argument that is not an IdentifierValue, including null, is unequal.
		if (obj is IdentifierValue)
		{
			other = (IdentifierValue)obj;
		}
		else
		{
			return false;
		}
		return Equals(other);
	}

	public override int GetHashCode()
	{
		return value.GetHashCode();
	}
}
