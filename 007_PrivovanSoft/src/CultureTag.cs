/*
 * Pairs a culture tag string with the CultureInfo parsed from it; equality and hashing use only
 * the tag, compared case-insensitively by ordinal.
 */
using System;
using System.Globalization;

internal readonly struct CultureTag : IEquatable<CultureTag>
{
	private readonly string tag;
	private readonly CultureInfo culture;
	public CultureTag(string tag)
	{
		this.tag = tag;
		this.culture = null;
		// Null, empty or whitespace tags are not parsed, and a tag that CultureInfo rejects is
		// swallowed; either way culture stays null while the tag is kept.
		bool hasTag = !string.IsNullOrWhiteSpace(this.tag);
		if (hasTag)
		{
			try
			{
				this.culture = new CultureInfo(this.tag);
			}
			catch
			{
			}
		}
	}
	internal CultureInfo GetCulture()
	{
		return this.culture;
	}
	public override string ToString()
	{
		return this.tag ?? string.Empty;
	}
	public bool Equals(CultureTag other)
	{
		return string.Equals(this.tag, other.tag, StringComparison.OrdinalIgnoreCase);
	}
	public override bool Equals(object obj)
	{
		bool isTag = obj is CultureTag;
		bool result;
		if (isTag)
		{
			CultureTag other = (CultureTag)obj;
			result = this.Equals(other);
		}
		else
		{
			result = false;
		}
		return result;
	}
	public override int GetHashCode()
	{
		bool noTag = this.tag == null;
		int result;
		if (noTag)
		{
			result = 0;
		}
		else
		{
			// Uses the same comparer as Equals, so "en-US" and "EN-us" are equal and hash alike.
			result = StringComparer.OrdinalIgnoreCase.GetHashCode(this.tag);
		}
		return result;
	}
	public static bool operator ==(CultureTag left, CultureTag right)
	{
		return left.Equals(right);
	}
	public static bool operator !=(CultureTag left, CultureTag right)
	{
		return !left.Equals(right);
	}
}
