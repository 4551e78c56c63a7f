/*
 * Turns each selected, visible worksheet of an Excel document into print pages made of row and
 * cell layout objects, and adds the finished pages to the context. Before a sheet is laid out, its
 * cells are changed in place. Conditional rules are evaluated through FormulaEvaluator and their
 * differential formats are copied onto matching cells. Pivot tables are rendered and styled, and
 * rows and columns outside a configured area are hidden. Formula rules with relative references
 * are rewritten for each cell by ShiftRelativeReferences, which tokenizes with ReadToken and
 * TryParseCellReference. Every evaluation first resets the static
 * FormulaEvaluator.EvaluatingFormulas list, so evaluations cannot share that state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PrivovanSoft.Excel;

#nullable disable
internal class ExcelSheetExporter : ExportStepBase
{
  internal ExcelSheetExporter()
  {
  }

  /// <summary>
  /// Returns true whenever it completes, and skipped sheets are not reported. The base step runs
  /// first. The maximum digit width is then set once from the document's default font, so every
  /// sheet is measured against the same value.
  /// </summary>
  public override bool ExportWorkbook(ExcelDocument document, DocumentContext context, MappingOptions options)
  {
    base.ExportWorkbook(document, context, options);
    PrintPage page;
    ExportContext exportContext = new ExportContext(document, context, options);
    SheetMetrics.SetMaxDigitWidth(SheetMetrics.LookupFontSizeValue(document.DefaultFontName, (float) document.DefaultFontSize));
    // Counts all worksheets from 1, including hidden and skipped ones, so a sheet's number is its
    // position in document.Worksheets.
    int sheetNumber = 1;
    foreach (ExcelWorksheet worksheet in document.Worksheets)
    {
      // Skips the sheet when lei() is non-empty and does not select it. A first entry of -1 keeps
      // even-numbered sheets and -2 keeps odd-numbered ones; any other list keeps only the numbers
      // it contains. With {-1}, sheet 2 is kept and sheet 3 is skipped. An empty list keeps every
      // sheet.
      if (options.lei().Count != 0 && (options.lei()[0] != -1 || sheetNumber % 2 != 0) && (options.lei()[0] != -2 || sheetNumber % 2 != 1) && !options.lei().Contains(sheetNumber))
      {
        ++sheetNumber;
      }
      else
      {
        // Incremented before the work, so below this point sheetNumber - 1 is the current sheet's
        // number and serves as its key into options.k.
        ++sheetNumber;
        // Hidden sheets and sheets without a used range produce no page.
        if (worksheet.J != SheetVisibility.Hidden && SheetMetrics.GetUsedRange(worksheet, options.lej()) != null)
        {
          // Any exception from conditional formatting is swallowed, so the sheet still exports
          // with the styles it already has.
          try
          {
            this.ApplyConditionalFormats(worksheet);
          }
          catch
          {
          }
          // The workbook-wide pivot collection is filtered by Parent so that only this sheet's
          // tables have their rows rendered.
          foreach (PivotTable pivotTable in worksheet.GetWorkbook().PivotTableCollection)
          {
            if (pivotTable.Parent == worksheet)
              CellStyler.RenderRows(pivotTable);
          }
          foreach (PivotTable pivotTable in worksheet.I)
            this.ApplyPivotTableStyle(pivotTable);
          // Only when leh() is -1 is a value derived from this sheet's print orientation: 1 when
          // Orientation is false, otherwise 0.
          if (options.leh() == (SZ) (-1))
            options.Z(!worksheet.PrintOptions.Orientation ? (SZ) 1 : (SZ) 0);
          options.leg().b(options.leg().b());
          options.leg().U(options.leg().U());
          options.leg().D(options.leg().D());
          options.leg().Z(options.leg().Z());
          // This factor later multiplies column widths, row heights and border sizes.
          double scale = HeaderFooterRenderer.CalculateScale(options, worksheet);
          SheetLayout layout = new SheetLayout();
          layout.Z(document);
          // Reset for each sheet, so values written while laying out the previous sheet do not
          // carry over.
          context.ian().t(false);
          context.ian().D(false);
          context.ian().y(0.0);
          context.ian().U(0.0);
          // Runs before the bounds, used size and row and column sizes are read, so those are
          // measured on the sheet as this call leaves it.
          SheetMetrics.MergeUniformCells(worksheet, context, options.lej());
          // bounds.Z() is the top-left corner and bounds.u() the bottom-right; u() gives the row
          // and Z() the column, as the loops below use them.
          CellBounds bounds = SheetMetrics.GetDrawingBounds(worksheet, options.lej());
          layout.lbx().Add(0, bounds);
          Size usedSize = SheetMetrics.GetUsedSize(worksheet, options.lej());
          // Item1 holds column widths keyed by offset from the first bound column; Item2 holds row
          // heights keyed by absolute row index.
          Tuple<Dictionary<int, double>, Dictionary<int, double>> all = SheetMetrics.GetRowAndColumnSizes(worksheet, options.lej(), 1.0);
          layout.Z(all);
          PageMetrics pageMetrics = HeaderFooterRenderer.GetPageBounds(options, (PageSetupFlag) 0);
          // An area stored under key 0 applies to every sheet; otherwise this sheet's own number
          // is looked up. The area's Z, u, C and y are first row, first column, last row and last
          // column. With bound rows 0..10 and area rows 2..5, rows 0, 1 and 6..10 become hidden
          // and are skipped by the row loop.
          if (options.k.ContainsKey(0))
            this.HideOutsideRange(worksheet, options.k[0].Z, options.k[0].u, options.k[0].C, options.k[0].y, bounds.Z().u(), bounds.u().u(), bounds.Z().Z(), bounds.u().Z());
          else if (options.k.ContainsKey(sheetNumber - 1))
            this.HideOutsideRange(worksheet, options.k[sheetNumber - 1].Z, options.k[sheetNumber - 1].u, options.k[sheetNumber - 1].C, options.k[sheetNumber - 1].y, bounds.Z().u(), bounds.u().u(), bounds.Z().Z(), bounds.u().Z());
          // The same four leg() values are copied into every new page here and again at each row
          // break.
          page = new PrintPage(context);
          page.ikb().lff().D(options.leg().D());
          page.ikb().lff().Z(options.leg().Z());
          page.ikb().lff().U(options.leg().U());
          page.ikb().lff().b(options.leg().b());
          // Headers and footers are rendered only on the first page of the sheet; later pages
          // receive copies at row breaks.
          HeaderFooterRenderer.RenderHeaderFooter(page.ikd(), worksheet.HeadersFooters, context, pageMetrics, scale, Path.GetFileNameWithoutExtension(document.filePath));
          HeaderFooterRenderer.WritePageSetup(page, options);
          this.AddEmptyParagraph(page);
          // The page is registered in the layout now, but it reaches context.Z() only when its
          // table is closed, at a row break or after the last row.
          layout.lbz().Add(page);
          ReportRow table = new ReportRow(context);
          table.krz().Z(false);
          // Example: a jlu() of 15 gives 19.95 before NumberRounder rounds it. The result is
          // compared with each row height by exact equality.
          double defaultRowHeight = NumberRounder.Z(worksheet.jlu() * 1.33, (PageSetupFlag) 1, (PageSetupFlag) 0);
          Dictionary<int, List<sk>> drawingsByRow = null;
          // Stays null when the sheet has no drawings, which turns off drawing attachment below.
          if (worksheet.Drawings.Count > 0)
            drawingsByRow = exportContext.jaq().EfFgZ(worksheet, layout, scale, options);
          // usedSize.Height and usedSize.Width act as exclusive end indices, not as counts
          // measured from the bound start.
          for (int rowIndex = bounds.Z().u(); rowIndex < usedSize.Height; ++rowIndex)
          {
            // A hidden row adds no layout row and cannot trigger a page break, because the break
            // check sits inside this branch.
            if (!worksheet.Rows[rowIndex].Hidden)
            {
              RowLayout rowLayout = new RowLayout(context);
              bool hasContent = false;
              for (int columnIndex = bounds.Z().Z(); columnIndex < usedSize.Width; ++columnIndex)
              {
                if (!worksheet.Columns[columnIndex].Hidden)
                {
                  CellRange mergeRange = null;
                  // Fills mergeRange when the cell belongs to a merge. A span with zero width or
                  // height produces no cell box.
                  Size size = RangeHelper.GetCellSpan(worksheet, new CellPosition2(columnIndex, rowIndex), ref mergeRange);
                  if (size.Width > 0 && size.Height > 0)
                  {
                    CellBox cellBox = new CellBox(context);
                    // hasContent becomes true once any cell in the row yields a non-null result
                    // from formatting.
                    if (CellFormatter.Z(worksheet.Cells[rowIndex, columnIndex], cellBox, scale, rowIndex, columnIndex) != null)
                      hasContent = true;
                    if (mergeRange != null)
                    {
                      // The column span counts only visible columns: a 3-wide merge with its
                      // middle column hidden spans 2. The row span keeps the full merge height,
                      // including hidden rows.
                      int visibleColumns = mergeRange.Width;
                      for (int mergedColumn = columnIndex; mergedColumn <= columnIndex + mergeRange.Width - 1; ++mergedColumn)
                      {
                        if (worksheet.Columns[mergedColumn].Hidden)
                          --visibleColumns;
                      }
                      cellBox.Z(visibleColumns);
                      cellBox.u(mergeRange.Height);
                    }
                    // For a merged cell, the borders of its last column are passed as well, so the
                    // right edge of the merge can be drawn.
                    CellFormatter.Z(worksheet.Cells[rowIndex, columnIndex].Style.Borders, cellBox.itv().kfv(), mergeRange != null && mergeRange.Width > 0 ? worksheet.Cells[rowIndex, columnIndex + mergeRange.Width - 1].Style.Borders : null, scale);
                    // Example: a column width of 40 at scale 0.5 gives 20.
                    cellBox.itv().Z(new Oj(all.Item1[columnIndex - bounds.Z().Z()] * scale, (Ij) 1));
                    // On a sheet one row high, a merged cell gets the summed width of its columns:
                    // widths 40 and 60 at scale 0.5 give 50.
                    if (mergeRange != null && usedSize.Height == 1)
                    {
                      double mergedWidth = 0.0;
                      for (int index = 0; index < mergeRange.Width; ++index)
                        mergedWidth += all.Item1[columnIndex - bounds.Z().Z() + index];
                      cellBox.itv().Z(new Oj(mergedWidth * scale, (Ij) 1));
                    }
                    List<sk> drawings;
                    // Drawings for a row are attached only when the loop is at sheet column 0, and
                    // they go into that cell's box.
                    if (columnIndex == 0 && drawingsByRow != null && drawingsByRow.TryGetValue(rowIndex, out drawings))
                    {
                      foreach (sk drawing in drawings)
                        ((ElementClone) cellBox).u().Z().Z(((ElementClone) drawing).u());
                    }
                    rowLayout.Z().Add(cellBox);
                    // Steps past the columns the cell spans: a box 3 wide starting at column 2
                    // moves the loop on to column 5.
                    columnIndex += size.Width - 1;
                  }
                }
              }
              double rowHeight = all.Item2[rowIndex];
              // Uses the non-short-circuit &. A row whose height equals the default and which has
              // content gets measurement kind 1; every other row gets kind 2.
              if (rowHeight == defaultRowHeight & hasContent)
                rowLayout.idn().Z(new Measurement(rowHeight * scale, (Tag3) 1));
              else
                rowLayout.idn().Z(new Measurement(rowHeight * scale, (Tag3) 2));
              // Page breaks are honoured only when options.Z() is 7. On a matching break, the
              // current table and page are closed and a new page is built with cloned header and
              // footer elements. The current row is then added after the loop, so it becomes the
              // first row of the new page.
              if (options.Z() == (bf) 7)
              {
                foreach (OV rowBreak in worksheet.jlv())
                {
                  if (rowBreak.Z() == rowIndex)
                  {
                    page.ika().Add(table);
                    context.Z().Add(page);
                    nW headersFooters = page.ikd();
                    page = new PrintPage(context);
                    page.ikb().lff().D(options.leg().D());
                    page.ikb().lff().Z(options.leg().Z());
                    page.ikb().lff().U(options.leg().U());
                    page.ikb().lff().b(options.leg().b());
                    foreach (CompositeElement element in headersFooters)
                      page.ikd().Add(element.Z(true));
                    HeaderFooterRenderer.WritePageSetup(page, options);
                    this.AddEmptyParagraph(page);
                    layout.lbz().Add(page);
                    table = new ReportRow(context);
                    table.krz().Z(false);
                    break;
                  }
                }
              }
              table.kry().Add(rowLayout);
            }
          }
          // A table holding exactly one row gets its krz() flag set to true.
          if (table.kry().Count == 1)
            table.krz().Z(true);
          page.ika().Add(table);
          context.Z().Add(page);
        }
      }
    }
    return true;
  }

  /// <summary>
  /// Rules are sorted by mgb() and then reversed, so the highest mgb() is applied first. Later
  /// rules overwrite font and fill properties, so the lowest mgb() wins those. Borders are set only
  /// where none exist yet, so the first rule applied wins for borders. Rules whose mga() is 0 are
  /// ignored.
  /// </summary>
  private void ApplyConditionalFormats(ExcelWorksheet worksheet)
  {
    decimal cellNumber;
    decimal firstNumber;
    decimal secondNumber;
    foreach (ConditionalRule rule in ((IEnumerable<ConditionalRule>) worksheet.d).OrderBy<ConditionalRule, int>(r => r.mgb()).Reverse<ConditionalRule>().ToList<ConditionalRule>())
    {
      if (rule.mga() != 0)
      {
        string shiftedRange;
        // Called with zero offsets only to learn whether the formula has relative references;
        // shiftedRange is replaced before it is used.
        bool hasRelativeReferences = this.ShiftRelativeReferences(rule.mgd(), 0, 0, out shiftedRange);
        // A kind 2 formula without relative references gives the same result for every cell, so it
        // is evaluated once, and the whole rule is dropped unless the result matches the table
        // string.
        if (rule.mga() == (RuleKind) 2 && !hasRelativeReferences)
        {
          FormulaEvaluator.EvaluatingFormulas = new List<string>();
          string range = rule.mgd();
          if (new FormulaEvaluator(worksheet, StringTable.Z(401798882) + range + StringTable.Z(401798889), 0, 0).Evaluate(-1, false).ToString() != StringTable.Z(401841589))
            continue;
        }
        FormulaEvaluator.EvaluatingFormulas = new List<string>();
        // secondValue keeps its table default when mge() is null, which makes the between checks
        // skip any cell where that default does not parse as a number.
        string firstValue = new FormulaEvaluator(worksheet, StringTable.Z(401677238) + rule.mgd(), 0, 0).Evaluate(-1, false).ToString();
        string secondValue = StringTable.Z(401702579);
        if (rule.mge() != null)
        {
          FormulaEvaluator.EvaluatingFormulas = new List<string>();
          string secondFormula = rule.mge();
          secondValue = new FormulaEvaluator(worksheet, StringTable.Z(401677238) + secondFormula, 0, 0).Evaluate(-1, false).ToString();
        }
        // Each area is a pair of corner positions; when both are equal, the area is a single cell.
        foreach (ValueTuple<string, string> area in rule.Z)
        {
          int firstRow;
          int firstColumn;
          PrivovanSoft.Excel.CellRange.PositionToRowColumn(area.Item1, out firstRow, out firstColumn);
          int lastRow;
          int lastColumn;
          if (area.Item1 == area.Item2)
          {
            lastRow = firstRow;
            lastColumn = firstColumn;
          }
          else
            PrivovanSoft.Excel.CellRange.PositionToRowColumn(area.Item2, out lastRow, out lastColumn);
          for (int rowIndex = firstRow; rowIndex <= lastRow; ++rowIndex)
          {
            for (int columnIndex = firstColumn; columnIndex <= lastColumn; ++columnIndex)
            {
              // A relative formula is shifted by the cell's offset from the area's top-left corner
              // and evaluated separately for each cell.
              if (rule.mga() == (RuleKind) 2 & hasRelativeReferences)
              {
                this.ShiftRelativeReferences(rule.mgd(), rowIndex - firstRow, columnIndex - firstColumn, out shiftedRange);
                FormulaEvaluator.EvaluatingFormulas = new List<string>();
                if (new FormulaEvaluator(worksheet, StringTable.Z(401798882) + shiftedRange + StringTable.Z(401798889), 0, 0).Evaluate(-1, false).ToString() == StringTable.Z(401841589))
                  this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], rule.u());
              }
              else
              {
                switch (rule.mga())
                {
                  case (RuleKind) 1:
                    FormulaEvaluator.EvaluatingFormulas = new List<string>();
                    // GetCellValue takes 1-based coordinates, hence the +1 on the zero-based loop
                    // indices. A null value is compared as an empty string.
                    object cellValue = FormulaEvaluator.GetCellValue(rowIndex + 1, columnIndex + 1, worksheet);
                    switch (rule.mgc())
                    {
                      // Operator 0 never formats a cell.
                      case (RuleOperator) 0:
                        continue;
                      // Text equality: surrounding quotes are trimmed from the evaluated bound, so
                      // a bound of "Yes" in quotes matches a cell holding Yes.
                      case (RuleOperator) 1:
                        cellValue = cellValue ?? (object) string.Empty;
                        if (!(cellValue.ToString() == firstValue.Trim('"')))
                          continue;
                        this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], rule.u());
                        continue;
                      case (RuleOperator) 2:
                        cellValue = cellValue ?? (object) string.Empty;
                        if (!(cellValue.ToString() != firstValue.Trim('"')))
                          continue;
                        this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], rule.u());
                        continue;
                      // Ordered comparisons are numeric only; a cell or bound that does not parse
                      // as a decimal is skipped.
                      case (RuleOperator) 3:
                        cellValue = cellValue ?? (object) string.Empty;
                        if (!decimal.TryParse(cellValue.ToString(), out cellNumber) || !decimal.TryParse(firstValue, out firstNumber) || !(cellNumber > firstNumber))
                          continue;
                        this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], rule.u());
                        continue;
                      case (RuleOperator) 5:
                        cellValue = cellValue ?? (object) string.Empty;
                        if (!decimal.TryParse(cellValue.ToString(), out cellNumber) || !decimal.TryParse(firstValue, out firstNumber) || !(cellNumber >= firstNumber))
                          continue;
                        this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], rule.u());
                        continue;
                      case (RuleOperator) 4:
                        cellValue = cellValue ?? (object) string.Empty;
                        if (!decimal.TryParse(cellValue.ToString(), out cellNumber) || !decimal.TryParse(firstValue, out firstNumber) || !(cellNumber < firstNumber))
                          continue;
                        this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], rule.u());
                        continue;
                      case (RuleOperator) 6:
                        cellValue = cellValue ?? (object) string.Empty;
                        if (!decimal.TryParse(cellValue.ToString(), out cellNumber) || !decimal.TryParse(firstValue, out firstNumber) || !(cellNumber <= firstNumber))
                          continue;
                        this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], rule.u());
                        continue;
                      // Inclusive between, whichever bound is larger: with bounds 10 and 5, a cell
                      // value of 7 is formatted. The two tests cannot both pass, so a cell is
                      // formatted at most once.
                      case (RuleOperator) 7:
                        cellValue = cellValue ?? (object) string.Empty;
                        if (!decimal.TryParse(cellValue.ToString(), out cellNumber) || !decimal.TryParse(firstValue, out firstNumber) || !decimal.TryParse(secondValue, out secondNumber))
                          continue;
                        if (firstNumber > secondNumber && cellNumber <= firstNumber && cellNumber >= secondNumber)
                          this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], rule.u());
                        if (!(firstNumber <= secondNumber) || !(cellNumber >= firstNumber) || !(cellNumber <= secondNumber))
                          continue;
                        this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], rule.u());
                        continue;
                      // Not between: a non-numeric cell is always formatted, while a numeric cell
                      // is formatted only when it lies outside the range and both bounds parse.
                      case (RuleOperator) 8:
                        cellValue = cellValue ?? (object) string.Empty;
                        if (decimal.TryParse(cellValue.ToString(), out cellNumber))
                        {
                          if (!decimal.TryParse(firstValue, out firstNumber) || !decimal.TryParse(secondValue, out secondNumber))
                            continue;
                          if (firstNumber > secondNumber && (cellNumber > firstNumber || cellNumber < secondNumber))
                            this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], rule.u());
                          if (!(firstNumber <= secondNumber) || !(cellNumber < firstNumber) && !(cellNumber > secondNumber))
                            continue;
                          this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], rule.u());
                          continue;
                        }
                        this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], rule.u());
                        continue;
                      default:
                        continue;
                    }
                  // A kind 2 rule reaches this point only when it has no relative references and
                  // passed the single evaluation above, so every cell in its areas is formatted.
                  case (RuleKind) 2:
                    break;
                  default:
                    continue;
                }
                this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], rule.u());
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Rebuilds the formula token by token, keeping single spaces. Each cell reference has its
  /// relative row and column moved by the given offsets, and absolute parts are left where they
  /// are. For A1 with offsets 2 and 1, the reference is rebuilt from zero-based row 2 and column 1.
  /// Returns whether any reference had a relative part.
  /// </summary>
  private bool ShiftRelativeReferences(string formula, int rowOffset, int columnOffset, out string result)
  {
    int index = 0;
    result = string.Empty;
    bool hasRelative = false;
    while (index < formula.Length)
    {
      if (formula[index] == ' ')
      {
        result += " ";
        ++index;
        continue;
      }
      string token = this.ReadToken(formula, index);
      bool isRelativeRow;
      bool isRelativeColumn;
      int rowIndex;
      int columnIndex;
      if (this.TryParseCellReference(token, out rowIndex, out columnIndex, out isRelativeRow, out isRelativeColumn))
      {
        if (isRelativeRow | isRelativeColumn)
          hasRelative = true;
        result += PrivovanSoft.Excel.CellRange.RowColumnToPosition(rowIndex - 1 + (isRelativeRow ? rowOffset : 0), columnIndex - 1 + (isRelativeColumn ? columnOffset : 0));
      }
      else
      {
        result += token;
        // After a quoted token, an extra table string is appended and the index moves one position
        // beyond token.Length.
        if (token[0] == '"')
        {
          result += StringTable.Z(401734002);
          ++index;
        }
      }
      index += token.Length;
    }
    return hasRelative;
  }

  /// <summary>
  /// Parses A1-style text. Letters give a base-26 column (A=1, Z=26, AA=27) and digits give the
  /// row. A '$' before any letter makes the column absolute; a '$' after letters makes the row
  /// absolute. Example: "$B$12" gives column 2 and row 12, with both parts absolute. Lower-case
  /// letters, letters after digits and row 0 (as in "AB") all fail.
  /// </summary>
  private bool TryParseCellReference(
    string reference,
    out int row,
    out int column,
    out bool isRelativeRow,
    out bool isRelativeColumn)
  {
    isRelativeRow = isRelativeColumn = true;
    row = 0;
    column = 0;
    bool readingRow = false;
    bool columnAbsoluteSeen = false;
    foreach (char ch in reference)
    {
      if (readingRow)
      {
        if (ch < '0' || ch > '9')
          return false;
        row = row * 10 + (ch - '0');
      }
      else if (ch == '$')
      {
        if (columnAbsoluteSeen || column != 0)
        {
          isRelativeRow = false;
          readingRow = true;
        }
        else
        {
          isRelativeColumn = false;
          columnAbsoluteSeen = true;
        }
      }
      else if (ch >= '0' && ch <= '9')
      {
        if (column == 0)
          return false;
        readingRow = true;
        row = row * 10 + (ch - '0');
      }
      else
      {
        if (ch < 'A' || ch > 'Z')
          return false;
        column = column * 26 + (ch - 64 /*0x40*/);
      }
    }
    if (row == 0)
      return false;
    return true;
  }

  /// <summary>
  /// Reads one token starting at position without reporting how far it read. Returns null at the
  /// end of the formula when nothing was collected. Quoted text comes back with a table prefix and
  /// without its closing quote. Text in apostrophes, and text before '!', comes back with table
  /// prefixes. A separator or operator ends the current token, or is returned alone; a following
  /// '=' or '&gt;' may be merged into it for the operators the table strings select.
  /// </summary>
  private string ReadToken(string formula, int position)
  {
    string token = string.Empty;
    while (true)
    {
      if (position >= formula.Length)
      {
        if (token != string.Empty)
          return token;
        return null;
      }
      if (formula[position] == '"')
      {
        if (token != string.Empty)
          return token;
        ++position;
        token += StringTable.Z(401734002);
        while (formula[position] != '"')
          token += formula[position++].ToString();
        ++position;
        return token;
      }
      if (formula[position] == '\'')
      {
        if (token != string.Empty)
          return token;
        ++position;
        while (formula[position] != '\'')
        {
          token += formula[position++].ToString();
          if (this.IsSeparator(formula[position]))
            return StringTable.Z(401801589) + token;
        }
        ++position;
        if (formula[position] == '!')
        {
          ++position;
          return StringTable.Z(401841460) + token;
        }
      }
      if (formula[position] == '!')
      {
        ++position;
        return StringTable.Z(401841460) + token;
      }
      if (formula[position] == ' ')
      {
        if (token != string.Empty)
          return token;
        ++position;
      }
      else
      {
        if (formula.Length <= position)
          return token;
        if (this.IsSeparator(formula[position]) || this.IsOperator(formula[position]))
        {
          if (token != string.Empty)
            return token;
          token = formula[position].ToString();
          if (formula.Length - 1 > position && formula[position + 1] == '=' && (token == StringTable.Z(401677343) || token == StringTable.Z(401841647)))
          {
            token += StringTable.Z(401677238);
            ++position;
          }
          if (formula.Length - 1 > position && formula[position + 1] == '>' && token == StringTable.Z(401841647))
          {
            token += StringTable.Z(401677343);
            ++position;
          }
          return token;
        }
        token += formula[position].ToString();
        ++position;
      }
    }
  }

  private bool IsOperator(char ch)
  {
    switch (ch)
    {
      case '&':
      case '*':
      case '+':
      case '-':
      case '/':
      case '<':
      case '=':
      case '>':
      case '^':
        return true;
      default:
        return false;
    }
  }

  private bool IsSeparator(char ch)
  {
    switch (ch)
    {
      case '(':
      case ')':
      case ',':
      case '[':
      case ']':
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// The first workbook entry whose Z equals the table's u supplies its formats. The first range
  /// row takes style.u, the last row takes style.y, and other rows take style.C; an index of -1
  /// skips that format. For rows 3..6, row 3 gets u, row 6 gets y, and rows 4 and 5 get C. Without
  /// a matching entry, TableHeaderStyler styles the table.
  /// </summary>
  private void ApplyPivotTableStyle(PivotTable pivotTable)
  {
    PivotFieldInfo style = null;
    ExcelWorksheet worksheet = pivotTable.Parent;
    if (pivotTable.u != null)
    {
      foreach (PivotFieldInfo candidate in worksheet.GetWorkbook().U)
      {
        if (pivotTable.u == candidate.Z)
        {
          style = candidate;
          break;
        }
      }
    }
    if (style != null)
    {
      for (int rowIndex = pivotTable.Range.FirstRowIndex; rowIndex <= pivotTable.Range.LastRowIndex; ++rowIndex)
      {
        for (int columnIndex = pivotTable.Range.FirstColumnIndex; columnIndex <= pivotTable.Range.LastColumnIndex; ++columnIndex)
        {
          if (rowIndex == pivotTable.Range.FirstRowIndex && style.u > -1)
            this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], style.u);
          else if (pivotTable.Range.LastRowIndex == rowIndex && style.y != -1)
            this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], style.y);
          else if (style.C != -1)
            this.ApplyDifferentialFormat(worksheet.Cells[rowIndex, columnIndex], style.C);
        }
      }
    }
    else
      TableHeaderStyler.ApplyPivotStyle(pivotTable);
  }

  /// <summary>
  /// Copies only the properties the differential format marks as set; colours are copied unless
  /// they equal EmptyDefaults.U. A null entry at formatIndex leaves the cell unchanged.
  /// </summary>
  private void ApplyDifferentialFormat(ExcelCell cell, int formatIndex)
  {
    BorderFormat format = ((ExcelRange) cell).GetSheet().jlx().jmh().b[formatIndex];
    if (format == null)
      return;
    if (format.M())
      cell.Style.Font.Size = format.lzy();
    if (format.hev != EmptyDefaults.U)
      cell.Style.Font.Color = format.hev.Z();
    if (format.b())
      cell.Style.Font.Italic = format.U();
    if (format.u())
      cell.Style.Font.Strikeout = format.Z();
    if (format.e())
      cell.Style.Font.Name = format.lzz();
    if (format.t())
      cell.Style.Font.ScriptPosition = format.lzx();
    if (format.D())
      cell.Style.Font.UnderlineStyle = format.lzw();
    if (format.y())
      cell.Style.Font.Weight = format.C() ? 700 : 400;
    if (format.H())
      cell.Style.AdjustToSize = format.N();
    if (format.m())
      cell.Style.Fill.FillStyle = format.maa();
    if (format.hfc != EmptyDefaults.U)
      cell.Style.Fill.BackgroundColor = format.hfc.Z();
    if (format.hfb != EmptyDefaults.U)
      cell.Style.Fill.ForegroundColor = format.hfb.Z();
    // A solid fill that defines only a background colour also gets that colour as its foreground,
    // so the fill shows it.
    if (!(format.hfb != EmptyDefaults.U) && format.hfc != EmptyDefaults.U && cell.Style.Fill.FillStyle == FillPattern.Solid)
      cell.Style.Fill.ForegroundColor = format.hfc.Z();
    if (format.k())
      cell.Style.HorizontalAlignment = format.mab();
    if (format.O())
      cell.Style.Indentation = format.mad();
    if (format.d())
      cell.Style.IsTextVertical = format.I();
    if (format.x())
      cell.Style.Rotation = format.mae();
    if (format.p())
      cell.Style.VerticalAlignment = format.mac();
    if (format.v())
      cell.Style.WrapText = format.E();
    if (format.r == null)
      return;
    // Each side of the border (arrays indexed 0 top, 1 bottom, 2 left, 3 right) is set only where
    // the cell has no line yet, so existing borders are kept.
    if ((format.r.C & MultipleBorders.Top) != 0 && cell.Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
      cell.Style.Borders[SingleBorder.Top].SetLine(format.r.Z[0], format.r.u[0]);
    if ((format.r.C & MultipleBorders.Bottom) != 0 && cell.Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
      cell.Style.Borders[SingleBorder.Bottom].SetLine(format.r.Z[1], format.r.u[1]);
    if ((format.r.C & MultipleBorders.Left) != 0 && cell.Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
      cell.Style.Borders[SingleBorder.Left].SetLine(format.r.Z[2], format.r.u[2]);
    if ((format.r.C & MultipleBorders.Right) == 0 || cell.Style.Borders[SingleBorder.Right].LineStyle != LineStyle.None)
      return;
    cell.Style.Borders[SingleBorder.Right].SetLine(format.r.Z[3], format.r.u[3]);
  }

  /// <summary>
  /// Only hides rows and columns and never unhides them; both the visible range and the scanned
  /// range are inclusive.
  /// </summary>
  private void HideOutsideRange(
    ExcelWorksheet worksheet,
    int firstVisibleRow,
    int firstVisibleColumn,
    int lastVisibleRow,
    int lastVisibleColumn,
    int firstRow,
    int lastRow,
    int firstColumn,
    int lastColumn)
  {
    for (int index = firstRow; index <= lastRow; ++index)
    {
      if (index < firstVisibleRow || index > lastVisibleRow)
        worksheet.Rows[index].Hidden = true;
    }
    for (int index = firstColumn; index <= lastColumn; ++index)
    {
      if (index < firstVisibleColumn || index > lastVisibleColumn)
        worksheet.Columns[index].Hidden = true;
    }
  }

  /// <summary>
  /// Adds a block holding a single empty text element to the page's content ahead of the table.
  /// </summary>
  private void AddEmptyParagraph(PrintPage page)
  {
    ElementContainer container = new ElementContainer();
    container.y(true);
    container.C(1.0);
    PlaceholderBlock block = new PlaceholderBlock(((ElementClone) page).Z());
    PlaceholderRun run = new PlaceholderRun();
    run.Z((qZ) 1);
    run.u(1.0);
    block.Z(run);
    block.Z().Add(new PlaceholderText(((ElementClone) page).Z(), string.Empty, container));
    page.ika().Add(block);
  }

  /// <summary>
  /// Evaluates +, -, * and / with parentheses and cell references, and returns the result as text
  /// or an empty string on any failure. '.' is replaced by ',' before every parse. Addition and
  /// subtraction split at the first top-level operator; multiplication and division are tried only
  /// after that. Example: "(1+2)*3" splits at '*', the left side loses its outer parentheses and
  /// gives 3, so the result is 9.
  /// </summary>
  private string EvaluateExpression(string expression, ExcelWorksheet worksheet)
  {
    int index = 0;
    int depth = 0;
    double left;
    if (double.TryParse(expression.Replace('.', ','), out left))
      return left.ToString();
    while (index < expression.Length)
    {
      if (expression[index] == '(')
      {
        ++depth;
      }
      else if (expression[index] == ')')
      {
        --depth;
      }
      else if (depth == 0)
      {
        if (expression[index] == '+')
        {
          double right;
          if (double.TryParse(this.EvaluateExpression(expression.Substring(0, index), worksheet).Replace('.', ','), out left) && double.TryParse(this.EvaluateExpression(expression.Substring(index + 1), worksheet).Replace('.', ','), out right))
            return (left + right).ToString();
          return string.Empty;
        }
        if (expression[index] == '-')
        {
          double right;
          if (double.TryParse(this.EvaluateExpression(expression.Substring(0, index), worksheet).Replace('.', ','), out left) && double.TryParse(this.EvaluateExpression(expression.Substring(index + 1), worksheet).Replace('.', ','), out right))
            return (left - right).ToString();
          return string.Empty;
        }
      }
      ++index;
    }
    int openingParenthesis = -1;
    int level = 0;
    for (int position = 0; position < expression.Length; ++position)
    {
      if (expression[position] == '(')
      {
        if (level == 0)
          openingParenthesis = 1;
        ++level;
      }
      else if (expression[position] == ')')
      {
        --level;
      }
      else if (level == 0)
      {
        if (expression[position] == '*')
        {
          double right;
          if (double.TryParse(this.EvaluateExpression(expression.Substring(0, position), worksheet).Replace('.', ','), out left) && double.TryParse(this.EvaluateExpression(expression.Substring(position + 1), worksheet).Replace('.', ','), out right))
            return (left * right).ToString();
          return string.Empty;
        }
        if (expression[position] == '/')
        {
          double right;
          if (double.TryParse(this.EvaluateExpression(expression.Substring(0, position), worksheet).Replace('.', ','), out left) && double.TryParse(this.EvaluateExpression(expression.Substring(position + 1), worksheet).Replace('.', ','), out right))
            return (left / right).ToString();
          return string.Empty;
        }
      }
    }
    // Outer parentheses are stripped only when a top-level '(' was seen and the parentheses
    // balance; the first and last characters are assumed to be that pair.
    if (openingParenthesis == 1 && level == 0)
      return this.EvaluateExpression(expression.Substring(1, expression.Length - 2), worksheet);
    if (level != 0)
      return string.Empty;
    // Anything left over is read as a cell name on the worksheet, and a null value gives an empty
    // string.
    if (worksheet.Cells[expression].Value == null)
      return string.Empty;
    return worksheet.Cells[expression].Value.ToString();
  }
}
