/*
 * Keeps a worksheet's columns in a list that grows on demand: reading an index beyond the end
 * creates every missing column up to it, within 0..16383. It also converts between letter column
 * names and zero-based indexes. When columns are inserted or changed, it rebuilds the worksheet's
 * range lists so that only entries still valid are kept. InsertColumns can copy a template column
 * into each new column, including the ranges that cover only that template column.
 */
using System;
using System.Collections;

internal sealed class ColumnCollection : IndexedList {
  
  internal ColumnCollection(Worksheet worksheet) : base(worksheet) {}
  /// <summary>
  /// Copies extraCount and clones each column of source, binding the clones to this collection.
  /// </summary>
  internal ColumnCollection(Worksheet worksheet, ColumnCollection source) : base(worksheet) {
    extraCount = source.extraCount;
    
    foreach (AutoSizeColumn column in source) {
      this.GetItems().Add(new AutoSizeColumn(this, column));
    }
  }
  
  /// <summary>
  /// Example: with 3 columns, index 5 adds 1 + 5 - 3 = 3 columns, each created with the current
  /// count as its index (3, 4, 5). An index that already exists returns at once, without
  /// validation.
  /// </summary>
  private void EnsureColumn(int index) {
    if (index <= this.GetItems().Count - 1)
      return;
    ValidateIndex(index);
    int existingColumns = this.GetItems().Count;
    int newColumns = 1 + index - existingColumns;
    
    for (int i = 0; i < newColumns; ++i)
      this.GetItems().Add(new AutoSizeColumn(this, this.GetItems().Count));
  }
  
  public AutoSizeColumn this[int index] { get {
    this.EnsureColumn(index);
    return (AutoSizeColumn) this.GetItems()[index];
  } }
  
  internal override ScopedValue GetItem(int index) {
    return this[index];
  }
  public AutoSizeColumn GetColumnByName(string name) {
    return this[ColumnCollection.ColumnNameToIndex(name)];
  }
  
  internal static void ValidateIndex(int index) {
    if (index < 0)
      throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351978476), index, EmbeddedStrings.GetString(-1351978485));
    
    int columnService = 16384 - 1;
    if (index > columnService)
      throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351978454), index, EmbeddedStrings.GetString(-1351978463) + columnService.ToString() + EmbeddedStrings.GetString(-1351943175));
  }
  
  // This helper method is used to calculate column number by the specified column letter.
  // Column numeration: 0..25, 26..51, 52..77, and so on
  private static int LetterToIndex(char letter) {
    int i = (int) char.ToUpper(letter) - 65;
    if (i < 0 || i > 25)
      throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351978392), letter, EmbeddedStrings.GetString(-1351978337));
    
    return i;
  }
  
  /// <summary>
  /// Each letter shifts the previous value up one base-26 digit: "A" gives 0, "Z" gives 25, "AA"
  /// gives (0 + 1) × 26 + 0 = 26, and "BA" gives (1 + 1) × 26 = 52. An empty name leaves -1 and
  /// throws.
  /// </summary>
  public static int ColumnNameToIndex(string name) {
    int columnNumber = -1;
    
    foreach (char chr in name)
      columnNumber = (columnNumber + 1) * 26 + ColumnCollection.LetterToIndex(chr);
    
    if (columnNumber < 0 || columnNumber > 16384)
      throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351978282), name, EmbeddedStrings.GetString(-1351978291));
    
    return columnNumber;
  }
  
  // This helper method is used to calculate the corresponding column letter of the specified column number.
  public static string IndexToColumnName(int index) {
    string letter = string.Empty;
    
    do {
      char c = (char) (65 + index % 26);
      letter = c.ToString() + letter;
      index = index / 26 - 1;
    } while (index >= 0);
    
    return letter;
  }
  
  /// <summary>
  /// Lets each range adjust itself for the inserted span, keeps only those still covering at least
  /// one column, then replaces the worksheet's list.
  /// </summary>
  internal override void OnItemsInserted(int index, int count) {
    CellList sharedFormulaCells = this.GetWorksheet().GetNamedStyles();
    CellList newSharedFormulaCells = new CellList(this.GetWorksheet());
    
    foreach (BorderedCell cell in sharedFormulaCells.GetCells()) {
      cell.EnsureInBounds(index, count);
      if (cell.ColumnCount() >= 1)
        newSharedFormulaCells.Add(cell);
    }
    
    this.GetWorksheet().SetNamedStyles(newSharedFormulaCells);
  }
  /// <summary>
  /// Keeps only the counters whose TryAdvance succeeds for the changed span, then stores the
  /// filtered list back.
  /// </summary>
  internal override void OnItemsChanged(int index, int count) {
    ItemList2 rows = this.GetWorksheet().PrintOptions;
    ItemList2 newRows = new ItemList2();
    
    foreach (BoundedCounter2 counter in rows) {
      if (counter.TryAdvance(index, count))
        newRows.Add(counter);
    }
    
    this.GetWorksheet().PrintOptions = newRows;
  }
  
  internal void InsertColumns(int index, int count, AutoSizeColumn template) {
    ArrayList savedRanges = new ArrayList();
    
    // First, save the ranges that span exactly the template column to repeat them in the new columns.
    if (template != null) {
      
      foreach (BorderedCell cell in this.GetWorksheet().GetNamedStyles().GetCells()) {
        if (cell.FirstColumn() == template.GetIndex() && cell.LastColumn() == template.GetIndex())
          savedRanges.Add(cell);
      }
    }
    
    this.Reindex(index, count);
    // Each new column is inserted at the same position and pushes earlier ones right, so counting
    // from count - 1 down to 0 leaves them in ascending order. For count 3, the column for index +
    // 2 goes in first.
    for (int counter = count - 1; counter >= 0; --counter) {
      AutoSizeColumn column;
      
      if (template != null) {
        column = new AutoSizeColumn(this, template);
        column.Index = index + counter;
        
        // Now add all ranges saved before...
        foreach (CellRange range in savedRanges)
          column.GetLayout().GetSubRange(range.FirstRow(), column.GetIndex(), range.LastRow(), column.GetIndex()).SetMerged(true);
      } else
        column = new AutoSizeColumn(this, index + counter);
      
      this.GetItems().Insert(index, column);
    }
  }
}
