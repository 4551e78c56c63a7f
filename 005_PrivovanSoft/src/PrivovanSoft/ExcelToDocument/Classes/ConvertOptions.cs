namespace PrivovanSoft.ExcelToDocument.Classes
{
  using System.Collections.Generic;
  using System.Drawing;
  using PrivovanSoft.Document;
  
  /// <summary>
  ///  Class that contains some properties to convert Excel to Document.
  /// </summary>
  internal class ConvertOptions
  {
    private int _columnsToConvertLimit = 1000;
    private bool _recalculateFormulas = true;
    private ScaleTypeEnum _scaleType;
    private PaperType _paperType;
    private double _pageWidth;
    private double _pageHeight;
    private double _scale;
    /// <summary>
    /// Stores a page count, not a page size; (0, 0) is the default set by ResetToSetDefault.
    /// </summary>
    private Size _fitPagesSize;
    private PageMargins _pageMargins;
    private Orientation _orientation;
    /// <summary>
    /// Holds sheet indices; ResetToSetDefault leaves it as an empty list rather than null.
    /// </summary>
    private List<int> _sheets;

    /// <summary>
    /// Keyed by an int sheet key; each entry bounds the cells taken from that sheet.
    /// ResetToSetDefault replaces it with a new empty dictionary, so any earlier reference no
    /// longer sees later edits.
    /// </summary>
    internal Dictionary<int, Area> ConvertArea;

    /// <summary>
    /// A rectangular cell block given by its start and end row and column; the constructor stores
    /// the values as passed, with no check that start comes before end.
    /// </summary>
    internal struct Area
    {
      internal int stRow, stCol, endRow, endCol;
      internal Area(int stRow, int stCol, int endRow, int endCol)
      {
        this.stRow = stRow;
        this.stCol = stCol;
        this.endRow = endRow;
        this.endCol = endCol;
      }
    }

    /// <summary>
    /// Initialize the class and set all properties to Default Value.
    /// </summary>
    internal ConvertOptions()
    {
      this.ResetToSetDefault();
    }

    /// <summary>
    /// Specifies how the spreadsheet is scaled onto the pages.
    /// </summary>
    internal ScaleTypeEnum ScaleType
    {
      get
      {
        return this._scaleType;
      }
      set
      {
        this._scaleType = value;
      }
    }

    /// <summary>
    /// A page size of output document.
    /// </summary>
    internal PaperType PaperType
    {
      get
      {
        return this._paperType;
      }
      set
      {
        this._paperType = value;
      }
    }

    /// <summary>
    /// Specifies the page's width of output document in format of Point.
    /// </summary>
    internal double PageWidth
    {
      get
      {
        return this._pageWidth;
      }
      set
      {
        this._pageWidth = value;
      }
    }

    /// <summary>
    /// Specifies the page's height of output document in format of Point.
    /// </summary>
    internal double PageHeight
    {
      get
      {
        return this._pageHeight;
      }
      set
      {
        this._pageHeight = value;
      }
    }

    /// <summary>
    /// Specifies the scale factor of output document.
    /// </summary>
    internal double Scale
    {
      get
      {
        return this._scale;
      }
      set
      {
        this._scale = value;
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
        return this._fitPagesSize;
      }
      set
      {
        this._fitPagesSize = value;
      }
    }

    /// <summary>
    /// Property PageMargins takes values of indentation in each borders in format of Point (1 point = 1/72 on inch).
    /// </summary>
    internal PageMargins PageMargins
    {
      get
      {
        return this._pageMargins;
      }
      set
      {
        this._pageMargins = value;
      }
    }

    /// <summary>
    /// Property Orientation specifies the orientation of each page of output document. Portrayed (default) or Landscape.
    /// </summary>
    internal Orientation Orientation
    {
      get
      {
        return this._orientation;
      }
      set
      {
        this._orientation = value;
      }
    }

    /// <summary>
    /// This property contains sheets that need to be converted.
    /// </summary>
    internal List<int> Sheets
    {
      get
      {
        return this._sheets;
      }
      set
      {
        this._sheets = value;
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
        return this._columnsToConvertLimit;
      }
      set
      {
        this._columnsToConvertLimit = value;
      }
    }

    /// <summary>
    /// Specifies whether formulas are recalculated (true by default).
    /// </summary>
    internal bool RecalculateFormulas
    {
      get
      {
        return this._recalculateFormulas;
      }
      set
      {
        this._recalculateFormulas = value;
      }
    }

    /// <summary>
    /// This method for setting the default value.
    /// </summary>
    internal void ResetToSetDefault()
    {
      // Width, height and scale all start at zero; code that divides by Scale or sizes pages from
      // PageWidth and PageHeight has to handle the zero defaults.
      this.PageHeight =
      this.PageWidth =
      this.Scale = 0;
      this.FitPagesSize = new Size(0, 0);
      this.Orientation = Orientation.Portrait;
      // 28.34 points is about 1 cm on each side (28.34 / 72 inch); header, footer and gutter start
      // at zero.
      this.PageMargins = new PageMargins()
      {
        Bottom = 28.34,
        Left = 28.34,
        Right = 28.34,
        Top = 28.34,
        Footer = 0,
        Header = 0,
        Gutter = 0
      };
      this.ScaleType = ScaleTypeEnum.Raw;
      this.PaperType = PaperType.A4;
      // A new list each reset, so a list handed in earlier through Sheets is no longer the one in
      // use.
      this.Sheets = new List<int>();
      // Matches the field initializer, so a reset puts the limit back to its starting value.
      this.ColumnsToConvertLimit = 1000;
      this.ConvertArea = new Dictionary<int, Area>();
    }
  }
}
