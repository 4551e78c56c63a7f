/*
 * Concatenates a selection's non-empty match texts into one buffer. Each segment records its start
 * offset and node position. Slice maps a buffer range back to a TextSelection by locating the
 * segments holding both ends.
 */
using System.Collections.Generic;

internal sealed partial class PatternScanner
{
	private CharBuffer buffer;

	private List<Segment> segments;

	public PatternScanner(TextSelection selection)
	{
		segments = new List<Segment>();
		buffer = new CharBuffer();
		Collect(selection);
	}

	public int Length()
	{
		return buffer.GetCount();
	}

	private void Collect(TextSelection selection)
	{
		foreach (object[] item in selection.FindMatches(EmbeddedStrings.GetString(-1352007764), EmbeddedStrings.GetString(-1352007764), EmbeddedStrings.GetString(-1352011435), EmbeddedStrings.GetString(-1352007764), false, false, false, true))
		{
			string text = (string)item[0];
			if (!string.IsNullOrEmpty(text))
			{
				segments.Add(new Segment
				{
					start = buffer.GetCount(),
					content = (NodePosition)item[1]
				});
				buffer.Append(text);
			}
		}
	}

	public TextSelection Slice(int offset, int length)
	{
		int i;
		for (i = 0; i < segments.Count && offset >= segments[i].start; i++)
		{
		}
		// i now indexes the last segment starting at or before offset; with no segments or a
		// negative offset it is -1 and the lookup throws.
		i--;
		Segment first = segments[i];
		NodePosition startPos = first.SliceFrom(offset - first.start);
		int endOffset = offset + length;
		for (; i < segments.Count && endOffset >= segments[i].start; i++)
		{
		}
		i--;
		// An end exactly at a segment start resolves to the previous segment's end: with segments
		// at 0 ("abc") and 3, the range 1..3 ends in segment 0 at offset 3.
		if (endOffset == segments[i].start)
		{
			i = System.Math.Max(0, i - 1);
		}
		Segment last = segments[i];
		NodePosition endPos = last.SliceFrom(endOffset - last.start);
		TextSelection result;
		try
		{
			result = new TextSelection(startPos, endPos);
		}
		catch
		{
			// A failing TextSelection constructor yields null instead of an exception.
			result = null;
		}
		return result;
	}

	private sealed class Segment
	{
		public int start;

		public NodePosition content;

		/// <summary>
		/// For a run, the offset is added to the stored position, and an offset at or past the
		/// run's text length gives End; other nodes give the stored position for 0 and End
		/// otherwise.
		/// </summary>
		public NodePosition SliceFrom(int offset)
		{
			if (content.GetNode() is TextRun5)
			{
				if (offset == 0)
				{
					return content;
				}
				TextRun5 run = (TextRun5)content.GetNode();
				if (offset >= run.TextBuffer().GetCount())
				{
					return new NodePosition(run, CursorPosition.End);
				}
				return new NodePosition(run, content.GetOffset() + offset);
			}
			if (offset == 0)
			{
				return content;
			}
			return new NodePosition(content.GetNode(), CursorPosition.End);
		}
	}
}
