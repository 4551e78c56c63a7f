namespace PrivovanSoft.ExcelToDocument
{
  using global::PrivovanSoft.Document;
  using PrivovanSoft.ExcelToDocument.Classes;
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Globalization;
  using System.IO;
  using Sautinsoft.ExcelToDocument.Classes;
  using Sautinsoft.ExcelToDocument.Classes.Convert;
  using Sautinsoft.ExcelToDocument.Helpers;
  using OfficeOpenXml;

  /// <summary>
  /// Convert a Microsoft Excel table spreadsheet to a Document.
  /// </summary>
  internal class ExcelToDocument
  {
    private ConvertOptions _options;

    /// <summary>
    /// Initialize a ExcelToDocument class.
    /// </summary>
    internal ExcelToDocument()
    {
      this._options = new ConvertOptions();
    }

    /// <summary>
    /// Get a current version of library.
    /// </summary>
    internal string Version
    {
      get
      {
        return Sautinsoft.ExcelToDocument.Classes.Version.Ver;
      }
    }

    /// <summary>
    /// Specifies a number of columns to convert (from 1 to 1000).
    /// In case, you need to convert more than 1000 columns, please convert your spreasheet on a few parts.
    /// </summary>
    internal int ColumnsToConvertLimit
    {
      get
      {
        return this._options.ColumnsToConvertLimit;
      }
      set
      {
        this._options.ColumnsToConvertLimit = value;
      }
    }

    /// <summary>
    /// Specifies how the spreadsheet is scaled onto the pages.
    /// </summary>
    internal ScaleTypeEnum ScaleType
    {
      get
      {
        return this._options.ScaleType;
      }
      set
      {
        this._options.ScaleType = value;
      }
    }

    /// <summary>
    /// A page size of output document.
    /// </summary>
    internal PaperType PaperType
    {
      get
      {
        return this._options.PaperType;
      }
      set
      {
        this._options.PaperType = value;
      }
    }

    /// <summary>
    /// Specifies the page's width of output document in format of Point.
    /// </summary>
    internal double PageWidth
    {
      get
      {
        return this._options.PageWidth;
      }
      set
      {
        this._options.PageWidth = value;
      }
    }

    /// <summary>
    /// Specifies the page's height of output document in format of Point.
    /// </summary>
    internal double PageHeight
    {
      get
      {
        return this._options.PageHeight;
      }
      set
      {
        this._options.PageHeight = value;
      }
    }

    /// <summary>
    /// Specifies the scale factor of output document.
    /// </summary>
    internal double Scale
    {
      get
      {
        return this._options.Scale;
      }
      set
      {
        this._options.Scale = value;
      }
    }

    /// <summary>
    /// Option FitPagesSize is an alternative way of setting scaling.
    /// Instead of setting a Percentage scaling, this option specifies the number of pages (landscape/portrait) to fit the Excel spreadsheet onto.
    /// Here you can provide the size of page to fit the Excel file.
    /// </summary>
    internal Size FitPagesSize
    {
      get
      {
        return this._options.FitPagesSize;
      }
      set
      {
        this._options.FitPagesSize = value;
      }
    }

    /// <summary>
    /// Property PageMargins takes values of indentation in each borders in format of Point (1 point = 1/72 on inch).
    /// </summary>
    internal PageMargins PageMargins
    {
      get
      {
        return this._options.PageMargins;
      }
      set
      {
        this._options.PageMargins = value;
      }
    }

    /// <summary>
    /// Property Orientation specifies the orientation of each page of output document. Portrayed (default) or Landscape.
    /// </summary>
    internal Orientation Orientation
    {
      get
      {
        return this._options.Orientation;
      }
      set
      {
        this._options.Orientation = value;
      }
    }

    /// <summary>
    /// This property contains sheets that need to be converted.
    /// </summary>
    internal List<int> Sheets
    {
      get
      {
        return this._options.Sheets;
      }
      set
      {
        this._options.Sheets = value;
      }
    }

    /// <summary>
    /// Reads and writes the thread's current culture, so a set changes number and date formatting
    /// for all other code on the thread, not only this converter.
    /// </summary>
    internal CultureInfo CultureInfo
    {
      get
      {
        return CultureInfo.CurrentCulture;
      }
      set
      {
        CultureInfo.CurrentCulture = value;
      }
    }

    /// <summary>
    /// Returns the live dictionary from the options; changes to it take effect in the next Convert.
    /// </summary>
    internal Dictionary<int, ConvertOptions.Area> ConvertArea
    {
      get
      {
        return this._options.ConvertArea;
      }
      set
      {
        this._options.ConvertArea = value;
      }
    }

    /// <summary>
    /// Convert a XLSX file.
    /// </summary>
    /// <param name="xlsxFilePath">Provide a full path to a XLSX file.</param>
    /// <returns>Document representation.</returns>
    internal DocumentCore Convert(string xlsxFilePath)
    {
      // Every failure, including a missing file and any conversion error, comes back as null
      // instead of an exception.
      try
      {
        using (FileStream inputStream = new FileStream(xlsxFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
          DocumentCore doc = this.Convert(inputStream);
          inputStream.Close();
          return doc;
        }
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Convert a XLSX stream.
    /// </summary>
    /// <param name="xlsxStream">Provide a XLSX file's stream.</param>
    /// <returns>Document representation.</returns>
    internal DocumentCore Convert(Stream xlsxStream)
    {
      if (xlsxStream == null)
      {
        throw new Exception("Unable to find a input document");
      }

      var outputdoc = new DocumentCore();
      // The package is never disposed here and the caller's stream is left open.
      var xlsxDocument = new OfficeOpenXml.ExcelPackage(xlsxStream);
      PrivovanSoft.ExcelToDocument.Helpers.SheetHelper.MaxFontWidth = xlsxDocument.Workbook.MaxFontWidth;

      // Assigns the value to itself; the limit already lives in the options.
      this._options.ColumnsToConvertLimit = this.ColumnsToConvertLimit;
      
      // The factory chooses the converter from the workbook and options, so options must be set
      // before this call.
      ClassFactory classFactory = new ClassFactory(xlsxDocument, outputdoc, this._options);
      IConvert converter = classFactory.GetConversionClass();
      try
      {
        converter.Convert(xlsxDocument, outputdoc, this._options);
      }
      catch (Exception e)
      {
        // Only the message is rethrown; the original exception type and stack trace are lost.
        throw new Exception(e.Message);
      }

      return outputdoc;
    }
  }
}
