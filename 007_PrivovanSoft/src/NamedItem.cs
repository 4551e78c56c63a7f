using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A named byte value that may belong to a group. Names must be unique within the group, ignoring
/// case.
/// </summary>
internal sealed class NamedItem
{
	private NamedItemCollection3 group;
	private byte[] value;
	private string name;
	private readonly System.Collections.Generic.IList<string> aliases;

	/// <summary>
	/// Value starts as an empty array and never becomes null, because SetValue rejects null.
	/// </summary>
	public NamedItem()
	{
		this.SetGroup((NamedItemCollection3)null);
		this.SetValue(new byte[0]);
		this.SetName((string)null);
		this.aliases = new List<string>();
	}

	internal NamedItemCollection3 GetGroup()
	{
		return group;
	}

	internal void SetGroup(NamedItemCollection3 group)
	{
		this.group = group;
	}

	public byte[] GetValue()
	{
		return this.value;
	}

	public void SetValue(byte[] value)
	{
		if (value == null)
		{
			throw new ArgumentNullException();
		}

		this.value = value;
	}

	public string GetName()
	{
		return this.name;
	}

	/// <summary>
	/// Another group member with the same name under invariant case-insensitive comparison is
	/// rejected. A null name is never checked. A member whose own name is null never matches
	/// in the comparison.
	/// </summary>
	public void SetName(string name)
	{
		if (name != null && this.GetGroup() != null && this.GetGroup().Any(item => item != this && string.Equals(item.GetName(), name, StringComparison.InvariantCultureIgnoreCase)))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351909870));
		}

		this.name = name;
	}

	public System.Collections.Generic.IList<string> GetAliases()
	{
		return this.aliases;
	}

	/// <summary>
	/// The copy clones the value bytes and aliases but has no group, so its name is not checked
	/// against this item's group.
	/// </summary>
	public NamedItem Duplicate()
	{
		var copy = new NamedItem();
		copy.SetValue(this.GetValue().Clone() as byte[]);
		copy.SetName(this.GetName());
		foreach (string alias in this.GetAliases())
		{
			copy.GetAliases().Add(alias);
		}
		return copy;
	}
}
