/*
 * Holds the settings for a spreadsheet-to-HTML export: on/off flags plus one replaceable callback
 * per rendering step, from cell value and style up to the whole page. Both constructors run
 * InitOptions, which points every callback at a matching static method of DefaultHtmlExporter, so
 * a new instance renders with default behaviour until a Method* property is reassigned. The
 * callbacks that return nodes receive this options instance, which gives them the shared
 * ExportingXmlDocument and the flags. The document is fixed at construction and has no setter.
 */
using System.Xml;

namespace cyvera.Spreadsheet
{
    public class HtmlExporterOptions
    {
        /// <summary>
        /// The two string-returning callbacks (style here and value below) get only the cell and
        /// its position, not the options; the node-returning callbacks take the options as their
        /// first argument.
        /// </summary>
        public delegate string CellStyleToHtmlDelegate(ExcelCell cell, HtmlExportPosition position);
        public delegate XmlNode CellToHtmlDelegate(HtmlExporterOptions options, ExcelCell cell, HtmlExportPosition position);
        public delegate string CellValueToHtmlDelegate(ExcelCell cell, HtmlExportPosition position);
        public delegate XmlNode ColumnLetterToHtmlDelegate(HtmlExporterOptions options, ExcelColumn column, int htmlColumnIndex);
        /// <summary>
        /// Takes a start and an end column, whereas ColumnLetterToHtmlDelegate takes a single
        /// column together with its HTML column index.
        /// </summary>
        public delegate XmlNode ColumnLettersToHtmlDelegate(HtmlExporterOptions options, ExcelColumn startColumn, ExcelColumn endColumn);
        /// <summary>
        /// The only callback that returns a whole XmlDocument rather than a single XmlNode.
        /// </summary>
        public delegate XmlDocument PageToHtmlDelegate(HtmlExporterOptions options, CellRange range);
        public delegate XmlNode RowNumberToHtmlDelegate(HtmlExporterOptions options, ExcelRow row, CellRange range, int htmlRowIndex);
        public delegate XmlNode RowToHtmlDelegate(HtmlExporterOptions options, ExcelRow row, CellRange range, int htmlRowIndex);
        public delegate XmlNode TableToHtmlDelegate(HtmlExporterOptions options, CellRange range);

        /// <summary>
        /// These flags are never set in a constructor, so they start as the bool default false;
        /// only showGridLines is switched on in InitOptions.
        /// </summary>
        private bool showRowNumbers;
        private bool showColumnLetters;
        private bool calculateTableWidth;
        private bool exportHiddenRows;
        private bool exportHiddenColumns;
        /// <summary>
        /// Assigned only by a constructor and exposed through a getter alone, so one instance keeps
        /// the same document for its whole life.
        /// </summary>
        private XmlDocument exportingXmlDocument;
        private CellValueToHtmlDelegate cellValueToHtmlDelegate;
        private CellStyleToHtmlDelegate cellStyleToHtmlDelegate;
        private CellToHtmlDelegate cellToHtmlDelegate;
        private RowNumberToHtmlDelegate rowNumberToHtmlDelegate;
        private RowToHtmlDelegate rowToHtmlDelegate;
        private ColumnLetterToHtmlDelegate columnLetterToHtmlDelegate;
        private ColumnLettersToHtmlDelegate columnLettersToHtmlDelegate;
        private TableToHtmlDelegate tableToHtmlDelegate;
        private PageToHtmlDelegate pageToHtmlDelegate;
        private bool showGridLines;


        /// <summary>
        /// Starts from a new, empty XmlDocument.
        /// </summary>
        public HtmlExporterOptions()
        {

            this.exportingXmlDocument = new XmlDocument();


            this.InitOptions();

        }


        /// <summary>
        /// Stores the given document as is, without a null check, so callers can have the export
        /// work in a document they already hold.
        /// </summary>
        public HtmlExporterOptions(XmlDocument exportingXmlDocument)
        {

            this.exportingXmlDocument = exportingXmlDocument;
            this.InitOptions();

        }


        /// <summary>
        /// Shared by both constructors; assigns every callback field a DefaultHtmlExporter method,
        /// so none of them is null after construction.
        /// </summary>
        private void InitOptions()
        {


            this.cellValueToHtmlDelegate = new CellValueToHtmlDelegate(DefaultHtmlExporter.DefaultCellValueToHtml);
            this.cellStyleToHtmlDelegate = new CellStyleToHtmlDelegate(DefaultHtmlExporter.DefaultCellStyleToHtml);
            this.cellToHtmlDelegate = new CellToHtmlDelegate(DefaultHtmlExporter.DefaultCellToHtml);

            this.rowNumberToHtmlDelegate = new RowNumberToHtmlDelegate(DefaultHtmlExporter.DefaultRowNumberToHtml);
            this.rowToHtmlDelegate = new RowToHtmlDelegate(DefaultHtmlExporter.DefaultRowToHtml);
            this.columnLetterToHtmlDelegate = new ColumnLetterToHtmlDelegate(DefaultHtmlExporter.DefaultColumnLetterToHtml);
            this.columnLettersToHtmlDelegate = new ColumnLettersToHtmlDelegate(DefaultHtmlExporter.DefaultColumnLettersToHtml);
            this.tableToHtmlDelegate = new TableToHtmlDelegate(DefaultHtmlExporter.DefaultTableToHtml);
            this.pageToHtmlDelegate = new PageToHtmlDelegate(DefaultHtmlExporter.DefaultPageToHtml);

            // The one flag whose default is true; the other flags stay false.
            this.showGridLines = true;
        }


        public XmlDocument ExportingXmlDocument
        {
            get { return exportingXmlDocument; }
        }


        public bool ShowGridLines
        {
            get { return showGridLines; }
            set { showGridLines = value; }
        }


        public bool CalculateTableWidth
        {
            get { return calculateTableWidth; }
            set { calculateTableWidth = value; }
        }

        public bool ExportHiddenRows
        {
            get { return exportHiddenRows; }
            set { exportHiddenRows = value; }
        }


        public bool ExportHiddenColumns
        {
            get { return exportHiddenColumns; }
            set { exportHiddenColumns = value; }
        }


        public bool ShowRowNumbers
        {
            get { return showRowNumbers; }
            set { showRowNumbers = value; }
        }


        public bool ShowColumnLetters
        {
            get { return showColumnLetters; }
            set { showColumnLetters = value; }
        }


        /// <summary>
        /// Like the other Method* setters, this stores any value without checking it, null
        /// included, and replaces the default set in InitOptions.
        /// </summary>
        public CellValueToHtmlDelegate MethodCellValueToHtml
        {
            get { return cellValueToHtmlDelegate; }
            set { cellValueToHtmlDelegate = value; }
        }


        public CellStyleToHtmlDelegate MethodCellStyleToHtml
        {
            get { return cellStyleToHtmlDelegate; }
            set { cellStyleToHtmlDelegate = value; }
        }


        public CellToHtmlDelegate MethodCellToHtml
        {
            get { return cellToHtmlDelegate; }
            set { cellToHtmlDelegate = value; }
        }


        public RowNumberToHtmlDelegate MethodRowNumberToHtml
        {
            get { return rowNumberToHtmlDelegate; }
            set { rowNumberToHtmlDelegate = value; }
        }


        public RowToHtmlDelegate MethodRowToHtml
        {
            get { return rowToHtmlDelegate; }
            set { rowToHtmlDelegate = value; }
        }


        public ColumnLetterToHtmlDelegate MethodColumnLetterToHtml
        {
            get { return columnLetterToHtmlDelegate; }
            set { columnLetterToHtmlDelegate = value; }
        }


        public ColumnLettersToHtmlDelegate MethodColumnLettersToHtml
        {
            get { return columnLettersToHtmlDelegate; }
            set { columnLettersToHtmlDelegate = value; }
        }


        public TableToHtmlDelegate MethodTableToHtml
        {
            get { return tableToHtmlDelegate; }
            set { tableToHtmlDelegate = value; }
        }


        /// <summary>
        /// Replacing this callback swaps out the step that returns the complete XmlDocument for a
        /// range.
        /// </summary>
        public PageToHtmlDelegate MethodPageToHtml
        {
            get { return pageToHtmlDelegate; }
            set { pageToHtmlDelegate = value; }
        }

    }
}
