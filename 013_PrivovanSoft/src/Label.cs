/*
 * Wraps a string as an immutable value type compared by ordinal string content, where a null text
 * counts as equal only to another null text.
 */
using System;

internal struct Label : IEquatable<Label>
{
	readonly string value;

	internal Label(Key key)
	{
		this.value = key?.Z();
	}

	/// <summary>
	/// Rejects null, so a null text can come only from the key constructor or from default(Label).
	/// </summary>
	public Label(string value)
	{
		if(value == null)
			throw new ArgumentNullException(StringTable.Z(401939073));
		this.value = value;
	}

	internal static readonly Label Primary = new Label(Key.vL);
	internal static readonly Label Secondary = new Label(Key.hd);

	internal readonly string GetText()
	{
		return this.value;
	}

	override public string ToString()
	{
		// A null label and an empty-string label print the same here, yet Equals treats them as
		// different.
		return this.GetText() ?? string.Empty;
	}

	public bool Equals(Label other)
	{
		return (this.GetText() != null ? 
				this.GetText().Equals(other.GetText()) : 
				other.GetText() == null);
	}

	override public bool Equals(object other)
	{
		return (other is Label && 
			this.Equals((Label)other));
	}

	override public int GetHashCode()
	{
		// Null text hashes to zero, so labels that are equal under Equals also hash alike.
		return this.GetText() != null? this.GetText().GetHashCode() : 0;
	}

	public static bool operator == (Label left, Label right)
	{
		return left.Equals(right);
	}

	public static bool operator != (Label left, Label right)
	{
		return !left.Equals(right);
	}
}
