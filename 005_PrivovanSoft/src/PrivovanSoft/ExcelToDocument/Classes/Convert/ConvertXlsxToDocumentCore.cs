/*
 * For each selected worksheet, runs the conversion steps in a fixed order: prepare the sheet's
 * tables and scale factor, measure row and column sizes, create pages, build and fill one table
 * per section, then convert graphics. Per-sheet results are kept in CacheData under the sheet name
 * and passed between steps. ClassFactory supplies each step object from the package, document and
 * options.
 */
using OfficeOpenXml;
using Sautinsoft.ExcelToDocument.Classes;
using Sautinsoft.ExcelToDocument.Models;
using PrivovanSoft.Document;
using PrivovanSoft.ExcelToDocument.Classes.CellConvert;
using PrivovanSoft.ExcelToDocument.Classes.PreparePages;
using PrivovanSoft.ExcelToDocument.Helpers;
using System.Linq;

namespace PrivovanSoft.ExcelToDocument.Classes.Convert
{
	/// <summary>
	/// Provides data for converter.
	/// </summary>
	class ConvertXlsxToDocumentCore : BaseConvert
	{
		/// <summary>
		/// Data buffer for storage of the visited pages / sheet.
		/// </summary>
		private ConversionData CacheData;

		/// <summary>
		/// Init new instance of ConvertXlsxToDocumentCore class.
		/// </summary>
		internal ConvertXlsxToDocumentCore()
		{
			CacheData = new ConversionData();
		}

		/// <inheritdoc/>
		public override bool Convert(ExcelPackage xlsx, DocumentCore doc, ConvertOptions options)
		{
			base.Convert(xlsx, doc, options);

			ExcelWorksheet curWorksheet;
			int numExelTable;
			ClassFactory classFactory = new ClassFactory(_xlsx, _doc, _options);

			// An empty sheet list means all worksheets; the indices are added to the options list
			// itself, e.g. three sheets gives 0, 1, 2.
			if (_options.Sheets.Count == 0)
			{
				_options.Sheets.AddRange(Enumerable.Range(0, _xlsx.Workbook.Worksheets.Count));
			}

			foreach (int numSheet in _options.Sheets)
			{
				curWorksheet = _xlsx.Workbook.Worksheets[numSheet];
				CacheData.Sheets.Add(curWorksheet.Name, new SheetData());

				// Prepare pages
				var preparePages = classFactory.GetPreparePagesClass();
				CacheData.Sheets[curWorksheet.Name].tables = preparePages.Prepare(curWorksheet);
				// The scale factor is read after Prepare and reused for sizes, cell values and
				// graphics.
				var scaleFactor = preparePages.GetScaleFactor();

				// Create Pages
				var createPages = classFactory.GetPagesCreator();
				CacheData.Sheets[curWorksheet.Name].sizesColsRows = SheetHelper.GetSizeRowsCols(curWorksheet, _options.ColumnsToConvertLimit, scaleFactor);
				createPages.Create(CacheData.Sheets[curWorksheet.Name]);

				// Add content
				var tableCreator = classFactory.GetTableCreator();
				var cellConverter = classFactory.GetCellConvertClass();

				// Table index n also selects Sections[n], so page creation must yield a section
				// per table; CreateTable runs first because the cell converter looks up the table
				// in that section.
				for (numExelTable = 0; numExelTable < CacheData.Sheets[curWorksheet.Name].tables.Count; numExelTable++)
				{
					tableCreator.CreateTable(curWorksheet, CacheData.Sheets[curWorksheet.Name].Sections[numExelTable], CacheData.Sheets[curWorksheet.Name].tables[numExelTable], CacheData.Sheets[curWorksheet.Name].sizesColsRows);
					cellConverter.Convert(curWorksheet, CacheData.Sheets[curWorksheet.Name].Sections[numExelTable], CacheData.Sheets[curWorksheet.Name].tables[numExelTable], scaleFactor);
				}

				// Convert Graphics
				var graphicsConverter = classFactory.GetGraphicsConverter();
				graphicsConverter.Convert(curWorksheet, CacheData.Sheets[curWorksheet.Name], scaleFactor);
			}

			// The base result is ignored; true is returned whenever no exception escapes.
			return true;
		}
	}
}
