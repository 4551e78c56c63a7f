/*
 * Finds tables in a content element's text and returns them one at a time as rows of cells. The
 * text inside the options' area is laid out, normalised and line-merged by TableDetector. Each
 * detected candidate then becomes an ExtractedTable: cells with text are rebuilt as text segments,
 * and empty cells become placeholders.
 */
#nullable disable
using System;
using System.Collections.Generic;

#pragma warning disable 1591

internal class AppearanceBuilder : ContentElement
{
  /// <summary>
  /// Because this method is an iterator, the null check and all the work run only when enumeration
  /// starts, not at the call. The collector is disposed when enumeration ends or the enumerator is
  /// disposed.
  /// </summary>
  internal IEnumerable<ExtractedTable> ExtractTables(TableExtractionOptions options)
  {
    if (options == null)
      throw new ArgumentNullException(ResourceStrings.Get(1309148499));
    TransformMatrix transform;
    ContentWriter writer = this as ContentWriter;
    // Only a ContentWriter owned by a PdfFormField gets its transform multiplied by the form's
    // matrix; any other element uses its own transform alone.
    PdfFormField form = writer != null ? writer.GetOwner() as PdfFormField : null;
    if (form != null)
      transform = TransformMatrix.Multiply(this.GetTransform(), form.GetMatrix());
    else
      transform = this.GetTransform();
    using (TextCollector collector = new TextCollector())
    {
      TextLayout layout = TextLayout.Create(this, options.GetArea(), transform, true, false, true, true, collector, (Func<StyleBase, FontFallback>) null);
      TableDetector.Normalize(layout);
      TableDetector.MergeLines(layout, false, options.GetTolerance());
      foreach (TableCandidate table in TableDetector.Detect(layout, new TableDetectionSettings(), options.GetTolerance()))
      {
        List<ExtractedRow> rows = new List<ExtractedRow>();
        foreach (TableRow row in table.GetRows())
        {
          List<ExtractedCell> cells = new List<ExtractedCell>();
          foreach (TableCell cell in row.GetCells())
          {
            // Empty cells keep their bounds but always count as spanning one column and one row,
            // whatever span their region reports.
            if (cell.HasText())
              cells.Add(new ExtractedCell(TextSegment.Create(this, options, (TableDetectionSettings) null, new TextChunk[] { cell.GetRegion().GetChunk() }), cell.GetRegion().GetBounds(), cell.GetRegion().GetColumnSpan(), cell.GetRegion().GetRowSpan()));
            else
              cells.Add(new ExtractedCell(TextSegment.CreateEmpty(), cell.GetRegion().GetBounds(), 1, 1));
          }
          rows.Add(new ExtractedRow(cells));
        }
        yield return new ExtractedTable(rows);
      }
    }
  }
}
