/// <summary>
/// Ordered list of text entries tied to an owner that supplies the document root and the name
/// resolver. Entries are rebuilt from text through EntryListParser, or added and removed one at a
/// time through EntryParser. They are written back as text with a separator between entries, and
/// the Text members go both ways through TextSerializer and LoadFromText.
/// </summary>
internal sealed class ItemCollection3 : ITextList, System.Collections.Generic.IEnumerable<TextEntry>, System.Collections.IEnumerable, ITextWritable
{
	private readonly ElementOwner owner;

	private readonly System.Collections.Generic.List<TextEntry> items;

	internal ItemCollection3(ElementOwner owner)
	{
		this.owner = owner;
		items = new System.Collections.Generic.List<TextEntry>();
	}

	public string this[int index] => TextSerializer.ToText(items[index]);

	public IDocumentRoot GetSettings()
	{
		return owner.GetService<IDocumentRoot>();
	}

	public INameResolver GetResolver()
	{
		return owner.GetService<INameResolver>();
	}

	public string Text()
	{
		return TextSerializer.ToText(this);
	}

	public int Count()
	{
		return items.Count;
	}

	public void Text(string value)
	{
		LoadFromText(value, true);
	}

	/// <summary>
	/// The list is cleared before parsing, so a strict failure throws with the list empty. A null
	/// text parses FlagOptions.DefaultText. Any result with no entries, including a non-strict
	/// failure, ends with one default NamedTextEntry, so the list is never empty on return.
	/// </summary>
	public void LoadFromText(string text, bool strict)
	{
		items.Clear();
		System.Collections.Generic.IEnumerable<NamedTextEntry> obj = EntryListParser.Parse(text ?? FlagOptions.DefaultText, GetResolver());
		if (obj != null)
		{
			items.AddRange(obj);
		}
		else if (strict)
		{
			throw new LookupException(LookupError.HasInvalidOrMissingValue);
		}
		if (items.Count == 0)
		{
			items.Add(new NamedTextEntry(FlagOptions.DefaultText, true, false));
		}
	}

	public void AddByName(string name)
	{
		NamedTextEntry entry = EntryParser.Parse(name, GetResolver()) ?? throw new LookupException(LookupError.HasInvalidOrMissingValue);
		items.Add(entry);
	}

	/// <summary>
	/// Only the first entry equal to the parsed name is removed. A name that parses but matches
	/// nothing throws with HidesNull.
	/// </summary>
	public void RemoveByName(string name)
	{
		NamedTextEntry other = EntryParser.Parse(name, GetResolver()) ?? throw new LookupException(LookupError.HasInvalidOrMissingValue);
		int num = 0;
		while (num < items.Count)
		{
			if (items[num].Equals(other))
			{
				items.RemoveAt(num);
				return;
			}
			num++;
		}
		throw new LookupException(LookupError.HidesNull);
	}

	public void SetItems(System.Collections.Generic.IEnumerable<TextEntry> entries)
	{
		items.Clear();
		items.AddRange(entries);
	}

	/// <summary>
	/// The separator goes only between entries, so an empty list writes nothing.
	/// </summary>
	public void WriteTo(System.IO.TextWriter writer, TextOutputContext context)
	{
		if (items.Count > 0)
		{
			items[0].WriteTo(writer, context);
			for (int i = 1; i < items.Count; i++)
			{
				writer.Write(StringTable.Get(-1806760902));
				items[i].WriteTo(writer, context);
			}
		}
	}

	public System.Collections.Generic.IEnumerator<TextEntry> GetEnumerator()
	{
		return (System.Collections.Generic.IEnumerator<TextEntry>)items.GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
