/*
 * Bundles what a receiver needs to handle one import value: context, column mapping, source Excel
 * row, target DataTable, row index and options. It keeps a fixed original value next to a working
 * value that the receiver may replace.
 */
using System.Data;
using System.Data.Common;

namespace PrivovanSoft.Excel;

internal sealed class RowImportEventArgs : System.EventArgs
{
  private readonly ImportContext context;

  private readonly DataColumnMapping columnMapping;

  private readonly ExcelRow excelRow;

  private readonly DataTable dataTable;

  private readonly int rowIndex;

  private readonly object originalValue;

  /// <summary>
  /// Starts as the constructor's value argument and, unlike originalValue, stays writable, so both
  /// can be compared.
  /// </summary>
  private object value;

  private ImportOptions options;

  internal RowImportEventArgs(ImportContext context, DataColumnMapping columnMapping, ExcelRow excelRow, DataTable dataTable, int rowIndex, object originalValue, object value, ImportOptions options)
  {
    this.context = context;
    this.columnMapping = columnMapping;
    this.excelRow = excelRow;
    this.dataTable = dataTable;
    this.rowIndex = rowIndex;
    this.originalValue = originalValue;
    this.value = value;
    this.options = options;
  }

  public object GetOriginalValue()
  {
    return originalValue;
  }

  public object GetValue()
  {
    return value;
  }

  /// <summary>
  /// Changes only the working value; GetOriginalValue still returns the constructor's
  /// originalValue.
  /// </summary>
  public void SetValue(object value)
  {
    this.value = value;
  }

  public ImportContext GetContext()
  {
    return context;
  }

  public DataColumnMapping GetColumnMapping()
  {
    return columnMapping;
  }

  public ExcelRow GetExcelRow()
  {
    return excelRow;
  }

  public DataTable GetDataTable()
  {
    return dataTable;
  }

  public int GetRowIndex()
  {
    return rowIndex;
  }

  public ImportOptions GetOptions()
  {
    return options;
  }

  /// <summary>
  /// Replaces the options this instance holds; no other field changes.
  /// </summary>
  public void SetOptions(ImportOptions options)
  {
    this.options = options;
  }
}
