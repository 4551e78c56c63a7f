/*
 * Collects name/value pairs as URL-encoded name, separator, value strings in the chosen encoding.
 * WriteTo writes them joined by a second separator after an optional prefix. Pairs without a name
 * or a value are dropped, and file pairs contribute only the file name.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed class EncodingWriter : EntryWriter, EntryVisitor
{
	private readonly Encoding encoding;

	private readonly List<string> entries;

	private bool isFirst;

	private string prefix;

	public EncodingWriter(Encoding encoding)
	{
		this.encoding = encoding;
		entries = new List<string>();
		isFirst = true;
		prefix = string.Empty;
	}

	public void AddPair(NamedValueBase name, string value)
	{
		// Only the very first call can set the prefix, and only when the name and fallback match
		// the tested keys. That value is written raw, not URL-encoded, and a null value gives an
		// empty prefix.
		if (isFirst && name.HasName() && StringUtil.EqualsOrdinal(name.GetNameOrEmpty(), KeyNames.eA) && StringUtil.EqualsIgnoreCase(name.GetFallback(), EntryKind.lookupKey02))
		{
			prefix = value ?? string.Empty;
		}
		else if (name.HasName() && value != null)
		{
			byte[] bytes = encoding.GetBytes(name.GetNameOrEmpty());
			byte[] bytes2 = encoding.GetBytes(value);
			AddEntry(bytes, bytes2);
		}
		// Any call clears isFirst, even one whose pair was dropped.
		isFirst = false;
	}

	public void AddPairWithValue(NamedValueBase name, string value, string contentType, IFile file)
	{
		if (name.HasName() && file != null && file.Name != null)
		{
			byte[] bytes = encoding.GetBytes(name.GetNameOrEmpty());
			byte[] bytes2 = encoding.GetBytes(file.Name);
			AddEntry(bytes, bytes2);
		}
		isFirst = false;
	}

	public void WriteTo(StreamWriter writer)
	{
		string value = string.Join(EmbeddedStrings.GetString(-1352035744), entries);
		writer.Write(prefix);
		writer.Write(value);
	}

	private void AddEntry(byte[] name, byte[] value)
	{
		entries.Add(StringUtil.UrlEncode(name) + EmbeddedStrings.GetString(-1352010006) + StringUtil.UrlEncode(value));
	}
}
