/*
 * Declares a worksheet's page and print settings: orientation, paper, margins, header and footer
 * texts, scaling, gridlines, print titles and print area.
 */
using cyvera.Core;

namespace cyvera {
    interface IPageSetup {
        /// <summary>
        /// These use the cyvera enums, so their zero values are xlLandscape, xlDownThenOver and
        /// xlNone.
        /// </summary>
        XlPageOrientation Orientation { get; set; }
        XlOrder Order { get; set; }
        XlPaperSize PaperSize { get; set; }
        double BottomMargin { get; set; }
        double TopMargin { get; set; }
        double LeftMargin { get; set; }
        double RightMargin { get; set; }
        double HeaderMargin { get; set; }
        double FooterMargin { get; set; }
        string RightHeader { get; set; }
        string CenterHeader { get; set; }
        string LeftHeader { get; set; }
        string RightFooter { get; set; }
        string CenterFooter { get; set; }
        string LeftFooter { get; set; }
        bool CenterHorizontally { get; set; }
        bool CenterVertically { get; set; }
        int FitToPagesTall { get; set; }
        int FitToPagesWide { get; set; }
        int Zoom { get; set; }
        bool FitToPages { get; set; }
        bool PrintGridLines { get; set; }
        bool PrintHeadings { get; set; }
        /// <summary>
        /// Print titles and the print area can be set as strings or through the Set methods. Those
        /// take zero, one or two column or row numbers, or, for the area, a start cell with row and
        /// column counts. The Defined getters are read-only.
        /// </summary>
        string PrintTitleColumns { get; set; }
        string PrintTitleRows { get; set; }
        string PrintArea { get; set; }
        void SetPrintTitleColumns();
        void SetPrintTitleColumns(int col0);
        void SetPrintTitleColumns(int col0, int col1);
        void SetPrintTitleRows();
        void SetPrintTitleRows(int row0);
        void SetPrintTitleRows(int row0, int row1);
        void SetPrintArea(int row0, int col0, int nRows, int nCols);
        bool PrintAreaDefined { get; }
        bool PrintTitleRowsDefined { get; }
        bool PrintTitleColumnsDefined { get; }
        bool Draft { get; set; }
        bool BlackAndWhite { get; set; }
        bool PrintNotes { get; set; }
    }
}
