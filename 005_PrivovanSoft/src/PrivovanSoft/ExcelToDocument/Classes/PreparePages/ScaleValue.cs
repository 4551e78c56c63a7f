/*
 * Splits one worksheet into page-sized cell ranges at a fixed scale factor taken from the convert
 * options. Column widths and row heights are multiplied by that scale and grouped greedily until
 * the next one would overflow the active page width or height. Every row group is then paired with
 * every column group, and each pair becomes one page range.
 */
namespace PrivovanSoft.ExcelToDocument.Classes.PreparePages
{
  using global::PrivovanSoft.Document;
  using System;
  using System.Collections.Generic;
  using PrivovanSoft.ExcelToDocument.Helpers;
  using OfficeOpenXml;

  /// <summary>
  /// Represent default realization of BasePreparePages class.
  /// </summary>
  internal class ScaleValue : BasePreparePages
  {
    protected double _scale = 1;

    internal ScaleValue(DocumentCore _doc, ConvertOptions _options) :
      base(_doc, _options)
    {
      // The default of 1 is replaced here by the options value.
      this._scale = _options.Scale;
    }

    /// <summary>
    /// Get scale factor.
    /// </summary>
    /// <returns></returns>
    internal override double GetScaleFactor()
    {
      return this._scale;
    }

    /// <summary>
    /// Prepare pages by scale factor.
    /// </summary>
    /// <param name="ws">Represent an Excel worksheet.</param>
    /// <returns>List of all prepared pages.</returns>
    internal override Dictionary<int, CellsRange> Prepare(ExcelWorksheet ws)
    {
      Dictionary<int, CellsRange> result = new Dictionary<int, CellsRange>();
      var tableBounds = SheetHelper.GetTableBounds(ws, this._options.ColumnsToConvertLimit);
      var cells = SheetHelper.GetSizeInCells(ws, this._options.ColumnsToConvertLimit);
      var dimension = SheetHelper.GetSheetDimension(ws, this._options.ColumnsToConvertLimit);
      var sizes = SheetHelper.GetSizeRowsCols(ws, this._options.ColumnsToConvertLimit, 1);
      var pageSize = PageHelper.GetActivePageSize(this._options, LengthUnit.Point);

      double allWidth = 0;

      List<Tuple<int, int>> cols = new List<Tuple<int, int>>();
      var lastIndex = tableBounds.Start.Column;

      /*Calcualte cols for a page*/
      for (int i = 0; i < cells.Width; ++i)
      {
        // The size arrays are indexed from zero while worksheet columns start at 1, hence the
        // minus one.
        var newWidth = (sizes.Item1[tableBounds.Start.Column + i - 1] * this._scale);

        // A column starts a new page only when it overflows the width by at least 0.001 points.
        // For example, with width 500, accumulated 450 and a new column of 60: 510 - 500 = 10, so
        // the range ends at the previous column and the new page starts with width 60.
        if (allWidth + newWidth - pageSize.Width >= 0.001)
        {
          allWidth = newWidth;

          cols.Add(new Tuple<int, int>(lastIndex, i - 1 + tableBounds.Start.Column));

          lastIndex = i + tableBounds.Start.Column;
        }
        else
        {
          allWidth += newWidth;
        }
      }
      // Closes the group of columns still open when the loop ends.
      if (lastIndex != cells.Width + tableBounds.Start.Column)
      {
        cols.Add(new Tuple<int, int>(lastIndex, cells.Width + tableBounds.Start.Column - 1));
      }

      List<Tuple<int, int>> rows = new List<Tuple<int, int>>();

      lastIndex = tableBounds.Start.Row;
      double allHeight = 0;
      /*Calcualte rows for a page*/
      for (int i = 0; i < cells.Height; ++i)
      {
        double newHeight = (sizes.Item2[tableBounds.Start.Row + i - 1] * this._scale);

        // Rows use a plain greater-than test against the page height, with no tolerance.
        if (allHeight + newHeight > pageSize.Height)
        {
          allHeight = newHeight;

          rows.Add(new Tuple<int, int>(lastIndex, i - 1 + tableBounds.Start.Row));

          lastIndex = i + tableBounds.Start.Row;
        }
        else
        {
          allHeight += newHeight;
        }
      }
      if (lastIndex != cells.Height + tableBounds.Start.Row)
      {
        rows.Add(new Tuple<int, int>(lastIndex, cells.Height + tableBounds.Start.Row - 1));
      }

      for (int h = 0; h < rows.Count; h++)
      {
        for (int w = 0; w < cols.Count; w++)
        {
          var page = new CellsRange()
          {
            Start = new Address(cols[w].Item1, rows[h].Item1),
            End = new Address(cols[w].Item2, rows[h].Item2)
          };

          // Keys run row-major. For example, with 3 column groups, row group 1 and column group 2
          // give key 5.
          result.Add(w + h * (cols.Count), page);
        }
      }

      return result;
    }
  }
}
