namespace PrivovanSoft.ExcelToDocument.Classes.PreparePages
{
  using global::PrivovanSoft.Document;
  using System.Collections.Generic;
  using OfficeOpenXml;

  /// <summary>
  ///  Class that describes basic properties that needed to describe how pages from Excel file will be separated on separated pages.
  /// </summary>
  internal abstract class BasePreparePages
  {
    protected DocumentCore _doc;
    protected ConvertOptions _options;

    internal BasePreparePages(DocumentCore doc, ConvertOptions options)
    {
      this._doc = doc;
      this._options = options;
    }

    /// <summary>
    /// Prepare pages to downloading.
    /// </summary>
    /// <param name="ws">Represent an Excel worksheet.</param>
    /// <returns>List of all prepared pages.</returns>
    internal abstract Dictionary<int, CellsRange> Prepare(ExcelWorksheet ws);

    /// <summary>
    /// The base class uses a factor of 1, meaning no scaling; subclasses override it.
    /// </summary>
    internal virtual double GetScaleFactor()
    {
      return 1;
    }
  }
}
