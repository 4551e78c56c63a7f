/*
 * Builds one JSON object from submitted entries and writes it out as text. Plain values are
 * converted according to the entry's fallback kind and placed along the path parsed from the entry
 * name. Files are read fully into memory and stored as an object holding their type, name and
 * base64 content. WriteTo serializes the root as it stands at that moment.
 */
using System;
using System.Collections.Generic;
using System.IO;
internal sealed class TrailerWriter : EntryWriter, EntryVisitor
{
	private readonly JsonObject root;

	public TrailerWriter()
	{
		root = new JsonObject();
	}

	public void Apply(NamedValueBase entry, string value)
	{
		Literal literal = ToLiteral(entry.GetFallback(), value);
		IEnumerable<PathNode> path = PathNode.Z(entry.GetNameOrEmpty());
		ValueNode current = root;
		foreach (PathNode node in path)
		{
			// Each call's result becomes the value the next path node continues from; plain values
			// pass false here, while files pass true.
			current = node.Z(current, (ValueNode)literal, false);
		}
	}

	public void Apply(NamedValueBase entry, string name, string type, IFile file)
	{
		ValueNode current = root;
		// If the file or either checked member is null, Stream.Null is read instead, giving empty
		// content and an empty base64 string.
		Stream source = (file != null && ((Z7)file).Z7FgZ() != null && ((Z7)file).u != null) ? ((Z7)file).Z7FgZ() : Stream.Null;
		MemoryStream buffer = new MemoryStream();
		source.CopyTo(buffer);
		byte[] data = buffer.ToArray();
		IEnumerable<PathNode> path = PathNode.Z(entry.GetNameOrEmpty());
		JsonObject content = new JsonObject();
		content[PropertyKeys.x] = (ValueNode)new Literal(type);
		content[PropertyKeys.Z] = (ValueNode)new Literal(name);
		content[PropertyKeys.oh] = (ValueNode)new Literal(Convert.ToBase64String(data));
		JsonObject item = content;
		foreach (PathNode node in path)
		{
			current = node.Z(current, (ValueNode)item, true);
		}
	}

	public void WriteTo(StreamWriter writer)
	{
		string text = root.ToString();
		writer.Write(text);
	}

	/// <summary>
	/// The entry's fallback text selects the conversion: lookupKey17 gives an enum value defaulting
	/// to HeaderKey02, lookupKey14 a double defaulting to 0.0, and anything else keeps the text as
	/// is.
	/// </summary>
	private static Literal ToLiteral(string kind, string value)
	{
		if (StringUtil.EqualsOrdinal(kind, EntryKind.lookupKey17))
		{
			return new Literal(StringUtil.ToEnumOrDefault(value, HeaderKeys.HeaderKey02));
		}
		if (StringUtil.EqualsOrdinal(kind, EntryKind.lookupKey14))
		{
			return new Literal(StringUtil.ToDoubleOrDefault(value, 0.0));
		}
		return new Literal(value);
	}
}
