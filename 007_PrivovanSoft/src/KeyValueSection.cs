using System.Collections.Generic;

/// <summary>Represents one parsed item holding a list of named values.</summary>
internal sealed class KeyValueSection : SourceScanner, IKeyValueSource
{
	/// <summary>
	/// The flag is only stored here and is false until SetFlagged is called.
	/// </summary>
	private bool flagged;

	public KeyValueSection(KeyKind kind, SourcePosition position)
		: this(kind, position, string.Empty)
	{
	}
	/// <summary>
	/// Names may repeat, and the list keeps insertion order.
	/// </summary>
	private readonly List<NamedValue> items = new List<NamedValue>();

	public KeyValueSection(KeyKind kind, SourcePosition position, string text) : base(kind, position, text)
	{
	}

	/// <summary>Creates an item of the first kind with the given text.</summary>
	public static KeyValueSection SetText(string text)
	{
		// The factory names do not match their kinds; this one builds an image-text item.
		return new KeyValueSection(KeyKind.ImageText, SourcePosition.Zero, text);
	}

	/// <summary>Creates an item of the second kind with the given text.</summary>
	/// <param name="text">
	/// The text of the item.
	/// </param>
	public static KeyValueSection CreateKindTwo(string text)
	{
		return new KeyValueSection(KeyKind.CheckBox, SourcePosition.Zero, text);
	}

	/// <summary>Gets the flag of this item.</summary>
	public bool HasNonWhitespace()
	{
		return flagged;
	}

	/// <summary>Sets the flag of this item.</summary>
	public void SetFlagged(bool value)
	{
		flagged = value;
	}

	/// <summary>Gets the named values of this item.</summary>
	public List<NamedValue> GetItems()
	{
		return items;
	}

	/// <summary>Adds a named value with an empty value.</summary>
	///<param name="name">
	/// The name of the value.
	/// </param>
	///<param name="position">
	/// The source position of the value.
	/// </param>
	public void AddItemWithGroup(string name, SourcePosition position)
	{
		// The value starts empty and is expected to be filled later through SetLastValue.
		items.Add(new NamedValue(position, name, string.Empty));
	}

	/// <summary>Adds a named value.</summary>
	///<param name="name">
	/// The name of the value.
	/// </param>
	///<param name="value">
	/// The value.
	/// </param>
	public void AddItem(string name, string value)
	{
		items.Add(new NamedValue(SourcePosition.Zero, name, value));
	}

	public void SetLastValue(string value)
	{
		// Replaces the value of the most recently added item; the list must not be empty, or the
		// index is -1 and the lookup throws.
		int index = items.Count - 1;
		NamedValue last = items[index];
		// The whole item is replaced, keeping its name and source position.
		items[index] = new NamedValue(last.Source(), last.Name(), value);
	}
	/// <summary>
	/// Gets the value that belongs to the given name.
	/// </summary>
	/// <param name="name">
	/// The name to look for.
	/// </param>
	public string FindValue(string name)
	{
		// With repeated names the first match wins; a missing name gives an empty string, the same
		// as a name present with an empty value.
		for (int i = 0; i != items.Count; i++)
		{
			NamedValue item = items[i];
			if (StringUtil.AreEqual(item.Name(), name))
			{
				return item.Value();
			}
		}
		return string.Empty;
	}
}
