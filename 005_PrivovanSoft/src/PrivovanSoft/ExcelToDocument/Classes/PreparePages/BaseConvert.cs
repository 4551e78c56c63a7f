namespace PrivovanSoft.ExcelToDocument.Classes.PreparePages
{
  using PrivovanSoft.Document;
  using System;
  using OfficeOpenXml;

  /// <summary>
  /// Basic representative of IConvert interface.
  /// </summary>
  internal abstract class BaseConvert : Sautinsoft.ExcelToDocument.Classes.Convert.IConvert
  {
    /// <summary>
    /// Represents the output document.
    /// </summary>
    protected DocumentCore _doc;

    /// <summary>
    /// Represent main convert options.
    /// </summary>
    protected ConvertOptions _options;

    /// <summary>
    /// Represents an Excel file.
    /// </summary>
    protected ExcelPackage _xlsx;

    internal BaseConvert()
    {
    }

    /// <summary>
    /// Convert an Excel's streams to Word document.
    /// </summary>
    /// <param name="xlsx">Represents an Excel file.</param>
    /// <param name="outputdoc">Represents the output document.</param>
    /// <param name="options">Represent main convert options.</param>
    /// <returns></returns>
    public virtual bool Convert(
      ExcelPackage xlsx,
      DocumentCore outputdoc,
      ConvertOptions options)
    {
      // Keeps references to the caller's objects without copying, so later changes to the options
      // or document show through.
      this._doc = outputdoc;
      this._options = options;
      this._xlsx = xlsx;
      return true;
    }
  }
}
