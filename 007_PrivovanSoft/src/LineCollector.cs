/*
 * Collects name:value lines in order and writes them joined by "\n", with no trailing newline;
 * unnamed entries and null values are skipped.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class LineCollector : EntryWriter, EntryVisitor
{

	private readonly List<string> lines;
	public LineCollector()
	{
		this.lines = new List<string>();
	}

	public void AddEntry(NamedValueBase entry, string value)
	{
		if (entry.HasName() && value != null)
		{
			this.AddLine(entry.GetNameOrEmpty(), value);
		}
	}

	/// <summary>
	/// Records file.Name as the value, ignoring value and kind; a null file or file name adds
	/// nothing.
	/// </summary>
	public void AddEntryWithRecord(NamedValueBase entry, string value, string kind, IFile file)
	{
		if (entry.HasName() && file != null && file.Name != null)
		{
			this.AddLine(entry.GetNameOrEmpty(), file.Name);
		}
	}

	public void WriteTo(StreamWriter writer)
	{
		string value = string.Join("\n", this.lines);
		writer.Write(value);
	}


	private void AddLine(string name, string value)
	{
		this.lines.Add(name + ":" + value);
	}
}
