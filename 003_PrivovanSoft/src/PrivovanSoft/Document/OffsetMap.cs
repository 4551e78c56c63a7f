/*
 * Copies the text of a ContentRange into one CharBuffer and records each non-empty piece's
 * starting buffer offset and ContentPosition. GetRange maps a character span in that flat text
 * back to a ContentRange. It finds the segments that hold the span's start and end and resolves a
 * position inside each.
 */
using System;
using System.Collections.Generic;

#nullable disable
namespace PrivovanSoft.Document;

internal sealed class OffsetMap
{
  private CharBuffer buffer;
  private List<OffsetMap.OffsetSegment> segments;

  public OffsetMap(ContentRange range)
  {
    this.segments = new List<OffsetMap.OffsetSegment>();
    this.buffer = new CharBuffer();
    this.Load(range);
  }

  public int GetLength() => this.buffer.Z();

  private void Load(ContentRange range)
  {
    // Each yielded array holds the text at index 0 and its position at index 1. Empty or null
    // pieces add no segment, so segment offsets rise strictly, starting at 0.
    foreach (object[] objArray in range.Z(StringTable.Z(-1806757084), StringTable.Z(-1806757084), StringTable.Z(-1806754316), StringTable.Z(-1806757084), false, false, false, true))
    {
      string str = (string) objArray[0];
      if (!string.IsNullOrEmpty(str))
      {
        this.segments.Add(new OffsetMap.OffsetSegment()
        {
          Offset = this.buffer.Z(),
          Position = (ContentPosition) objArray[1]
        });
        this.buffer.Z(str);
      }
    }
  }

  public ContentRange GetRange(int offset, int length)
  {
    int index;
    // The scan stops at the first segment that starts after offset and then steps back one,
    // leaving the last segment with Offset <= offset. With offsets 0, 5 and 12, offset 7 picks the
    // segment at 5 with delta 2. An empty map leaves index at -1, and the list indexer then
    // throws.
    for (index = 0; index < this.segments.Count && offset >= this.segments[index].Offset; ++index)
      ;
    --index;
    OffsetMap.OffsetSegment startSegment = this.segments[index];
    ContentPosition contentPosition1 = startSegment.ResolvePosition(offset - startSegment.Offset);
    int num = offset + length;
    // The end search resumes from the start segment. An end that falls exactly on a segment's
    // first character moves back one segment, so it resolves as the previous segment's end. With
    // offsets 0 and 5, end 5 gives segment 0 with delta 5.
    for (; index < this.segments.Count && num >= this.segments[index].Offset; ++index)
      ;
    --index;
    if (num == this.segments[index].Offset)
      index = Math.Max(0, index - 1);
    OffsetMap.OffsetSegment endSegment = this.segments[index];
    ContentPosition contentPosition2 = endSegment.ResolvePosition(num - endSegment.Offset);
    ContentRange contentRange;
    // Any exception from the ContentRange constructor turns into a null result instead of
    // propagating.
    try
    {
      contentRange = new ContentRange(contentPosition1, contentPosition2);
    }
    catch
    {
      contentRange = (ContentRange) null;
    }
    return contentRange;
  }

  private sealed class OffsetSegment
  {
    public int Offset;
    public ContentPosition Position;

    /// <summary>
    /// A delta of 0 returns the stored position. Inside a Run, a delta below parent.Z().Z() becomes
    /// jgc plus delta, and a larger one becomes the run's end. Outside a Run, any nonzero delta
    /// maps to the parent's end.
    /// </summary>
    public ContentPosition ResolvePosition(int delta)
    {
      if (this.Position.Parent is Run)
      {
        if (delta == 0)
          return this.Position;
        Run parent = (Run) this.Position.Parent;
        return delta < parent.Z().Z() ? new ContentPosition((Element) parent, this.Position.jgc() + delta) : new ContentPosition((Element) parent, PositionKind.END_OF_ELEMENT);
      }
      return delta != 0 ? new ContentPosition(this.Position.Parent, PositionKind.END_OF_ELEMENT) : this.Position;
    }
  }
}
