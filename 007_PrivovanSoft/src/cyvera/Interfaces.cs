/*
 * Declares the cyvera object model as interfaces. A workbook holds worksheets, and a worksheet
 * exposes ranges, page setup, shapes, names, outline, page breaks and protection. Ranges carry
 * values, formulas, formatting and structural operations such as merge, group, insert, delete,
 * copy and move. Several row and column interfaces inherit IRange and re-declare some of its
 * members.
 */
using System;
using System.Collections;
using System.IO;

using cyvera.Core;

namespace cyvera {
    interface IPalette {
        /// <summary>
        /// Colours are read and written by int slot; IWorkbook.Colors exposes this, and ResetColors
        /// sits beside it on IWorkbook.
        /// </summary>
        PrivovanSoft.Document.Color this[int index] { get; set; }
    }

    /// <summary>
    /// Extends IShape with a transparent colour, a read-only flag telling whether one is set, and a
    /// method to clear it.
    /// </summary>
    interface IPicture : IShape {
        PrivovanSoft.Document.Color TransparentColor { get; set; }
        bool TransparentColorDefined { get; }
        void ClearTransparentColor();
    }

    interface IProtection {
        bool AllowDeletingColumns { get; set; }
    }

    /// <summary>
    /// Value and Formula are typed object, so callers must check the runtime type. A sub-range is
    /// reached by an address string, by two corner cells, or by a start row and column plus row and
    /// column counts.
    /// </summary>
    interface IRange : IEnumerable {
        object Value { get; set; }
        ICharacters Characters { get; }
        IComment AddComment();
        IComment AddComment(string text);
        void ClearComments();
        IComment Comment { get; }
        object Formula { get; set; }
        bool HasFormula { get; }
        bool Locked { get; set; }
        object DisplayValue { get; }
        IRange this[string address] { get; }
        IRange this[string cell1, string cell2] { get; }
        IRange this[int row, int col, int nRows, int nCols] { get; }
        IFont Font { get; }
        IInterior Interior { get; }
        IRangeRows Rows { get; }
        IRangeColumns Columns { get; }
        int Row { get; }
        int Column { get; }
        int Count { get; }
        IRangeRows EntireRow { get; }
        IRangeColumns EntireColumn { get; }
        IRange MergeArea { get; }
        bool WrapText { get; set; }
        bool ShrinkToFit { get; set; }
        bool FormulaHidden { get; set; }
        XlHAlign HorizontalAlignment { get; set; }
        XlReadingOrder ReadingOrder { get; set; }
        XlVAlign VerticalAlignment { get; set; }
        string NumberFormat { get; set; }
        int Orientation { get; set; }
        bool MergeCells { get; set; }
        IBorders Borders { get; }
        int OutlineLevel { get; set; }
        int IndentLevel { get; set; }
        double Width { get; }
        double Height { get; }
        double ColumnWidth { get; set; }
        double RowHeight { get; set; }
        IHyperlinks Hyperlinks { get; }
        void UnMerge();
        void Merge();
        void Merge(bool across);
        void Group();
        void Ungroup();
        void ClearOutline();
        void Select();
        void Autofit();
        /// <summary>
        /// PasteFrom takes a concrete CellRange and a paste flag set, while Move and Copy accept
        /// any object as destination, with or without an XlPasteType.
        /// </summary>
        void PasteFrom(CellRange source, XlPasteType pasteType, bool skipBlanks);
        void Move(object destination);
        void Move(object destination, XlPasteType pasteType);
        void Copy(object destination);
        void Copy(object destination, XlPasteType pasteType);
        void ClearContents();
        void Clear();
        void Delete();
        void Delete(XlDeleteShiftDirection shift);
        void Insert();
        void Insert(XlInsertShiftDirection shift);
        bool isIntersect(IRange range);
        bool SaveAs(string fileName, XlFileFormat fileFormat);
        bool SaveAs(Stream stream, XlFileFormat fileFormat);
        /// <summary>
        /// GetEnumerator repeats the IEnumerable signature, so one public method in an implementing
        /// class satisfies both.
        /// </summary>
        IEnumerator GetEnumerator();
        void Autofilter();
    }

    /// <summary>
    /// Re-declares members that IRange already has, so a call through an IRangeColumn reference
    /// binds to these; an implementing class can satisfy both with one public member.
    /// </summary>
    interface IRangeColumn : IRange, IEnumerable {
        int OutlineLevel { get; set; }
        void Group();
        void Ungroup();
        void ClearOutline();
        void Delete();
        void Insert();
        bool Hidden { get; set; }
        IEnumerator GetEnumerator();
    }

    interface IRangeColumns : IRange, IEnumerable {
        int Count { get; }
        void Merge();
        int OutlineLevel { get; set; }
        void Group();
        void Ungroup();
        void ClearOutline();
        void Delete();
        void Insert();
        bool Hidden { get; set; }
        IEnumerator GetEnumerator();
    }

    interface IRangeRow : IRange, IEnumerable {
        /// <summary>
        /// Adds an int indexer returning an IRange.
        /// </summary>
        IRange this[int index] { get; }
        void ClearOutline();
        bool Hidden { get; set; }
        IEnumerator GetEnumerator();
    }

    interface IRangeRows : IRange, IEnumerable {
        int Count { get; }
        void Merge();
        void ClearOutline();
        void Autofit();
        bool Hidden { get; set; }
        IEnumerator GetEnumerator();
    }

    interface IShape {
        double Height { get; set; }
        double Width { get; set; }
        void Delete();
        ILineFormat Line { get; }
        IFillFormat Fill { get; }
        bool Visible { get; set; }
    }

    interface IShapes {
        IShape this[int index] { get; }
        int Count { get; }
        IPicture AddPicture(string fileName);
        IPicture AddPicture(Stream stream);
        /// <summary>
        /// Pictures can be added from a file name, a stream or a SkiaSharp SKBitmap; each overload
        /// returns an IPicture.
        /// </summary>
        IPicture AddPicture(SkiaSharp.SKBitmap bitmap);
    }

    /// <summary>
    /// Open and SaveAs come in file-name and stream forms, with an optional password or format, and
    /// return a bool; Protect and Unprotect take an optional password.
    /// </summary>
    interface IWorkbook {
        IWorksheets Worksheets { get; }
        IPalette Colors { get; }
        XlReferenceStyle ReferenceStyle { get; set; }
        IWorksheet ActiveSheet { get; }
        void ResetColors();
        void Protect();
        void Protect(string password);
        void Unprotect();
        void Unprotect(string password);
        bool SaveAs(string fileName);
        bool SaveAs(Stream stream);
        bool SaveAs(Stream stream, XlFileFormat fileFormat);
        bool SaveAs(string fileName, XlFileFormat fileFormat);
        bool Open(string fileName);
        bool Open(string fileName, string password);
        bool Open(Stream stream);
        bool Open(Stream stream, string password);
        void ClearVBA();
        INames Names { get; }
    }

    /// <summary>
    /// SplitRow and SplitColumn are doubles, unlike the int ScrollRow and ScrollColumn.
    /// </summary>
    interface IWorksheet {
        string Name { get; set; }
        IRange Cells { get; }
        IRange Range { get; }
        IRange Selection { get; }
        int Index { get; }
        IPageSetup PageSetup { get; }
        IRange UsedRange { get; }
        IWorksheet Next { get; }
        IWorksheet Previous { get; }
        bool DisplayGridlines { get; set; }
        int ScrollRow { get; set; }
        int ScrollColumn { get; set; }
        int Zoom { get; set; }
        bool Selected { get; set; }
        XlSheetVisibility Visible { get; set; }
        double StandardHeight { get; set; }
        double StandardWidth { get; set; }
        IPageBreaks HPageBreaks { get; }
        IPageBreaks VPageBreaks { get; }
        IOutline Outline { get; }
        IHyperlinks Hyperlinks { get; }
        bool Split { get; set; }
        bool FreezePanes { get; set; }
        double SplitRow { get; set; }
        double SplitColumn { get; set; }
        XlWindowView View { get; set; }
        bool DisplayAutomaticPageBreaks { get; set; }
        bool DisplayRightToLeft { get; set; }
        void Delete();
        void Activate();
        void Select();
        void Select(bool replace);
        void Move(object before, object after);
        void ResetAllPageBreaks();
        void Protect();
        void Protect(string password);
        void Unprotect();
        void Unprotect(string password);
        bool SaveAs(string fileName, XlFileFormat fileFormat);
        bool SaveAs(Stream stream, XlFileFormat fileFormat);
        INames Names { get; }
        bool DisplayZeros { get; set; }
        IShapes Shapes { get; }
        IProtection Protection { get; }
        XlEnableSelection EnableSelection { get; set; }
    }

    /// <summary>
    /// Sheets are found by int index or by name; the Add overloads take untyped before and after
    /// positions and an optional count.
    /// </summary>
    interface IWorksheets : IEnumerable {
        IWorksheet this[int index] { get; }
        IWorksheet this[string name] { get; }
        int Count { get; }
        IWorksheet Add();
        IWorksheet Add(object before, object after, int count);
        IWorksheet Add(object before, object after);
        IWorksheet AddBefore(object sheet, int count);
        IWorksheet AddBefore(object sheet);
        IWorksheet AddAfter(object sheet, int count);
        IWorksheet AddAfter(object sheet);
        IEnumerator GetEnumerator();
    }
}
