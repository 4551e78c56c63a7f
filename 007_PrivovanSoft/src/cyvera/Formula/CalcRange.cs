using System;
using cyvera.Core;

namespace cyvera.Formula
{
    /// <summary>
    /// Описывает область значений в виде прямоугольника или куба.
    /// </summary>
    internal class CalcRange
    {
        private int rowBeg;
        private int rowEnd;
        private int colBeg;
        private int colEnd;

        private int sheetBeg;
        private int sheetEnd;

        private IExternalAccessor externalAccessor;

        /// <summary>
        /// Инициализирует новый экземпляр класса на основе внутренней ссылки.
        /// </summary>
        /// <param name="externalAccessor">Объект обеспечивающий доступ к данным.</param>
        /// <param name="bookSheetIndex">Позиция текущего листа в списке listsRefs.</param>
        /// <param name="curRow">Индекс текущей строки.</param>
        /// <param name="curCol">Индекс текущей колонки.</param>
        /// <param name="rangeItem">Синтаксический элемент, определяющий область.</param>
        public CalcRange(IExternalAccessor externalAccessor, int bookSheetIndex, int curRow, int curCol, SyntaxRangeItem rangeItem)
        {
            // GetRangeInfo resolves the reference against the current cell, so relative references
            // depend on curRow and curCol; a false result means the reference could not be
            // resolved at all.
            if (!rangeItem.GetRangeInfo(externalAccessor, bookSheetIndex, curRow, curCol, 'A', out this.rowBeg, out this.colBeg, out this.rowEnd, out this.colEnd, out this.sheetBeg, out this.sheetEnd))
            {
                throw new Exception(Strings.InternalError);
            }
            // Rows are limited to 0..65535 and columns to 0..255; anything outside these bounds is
            // rejected here rather than passed on to the data accessor.
            if ((this.rowBeg < 0) || (this.rowBeg > 65535) || (this.rowEnd < 0) || (this.rowEnd > 65535)
                || (this.colBeg < 0) || (this.colBeg > 255) || (this.colEnd < 0) || (this.colEnd > 255))
            {
                throw new Exception(Strings.InternalError);
            }
            this.externalAccessor = externalAccessor;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса на основе номеров строк и столбцов.
        /// </summary>
        /// <param name="externalAccessor">Объект обеспечивающий доступ к данным.</param>
        /// <param name="sheetBeg">Начальный лист.</param>
        /// <param name="colBeg">Начальный столбец.</param>
        /// <param name="colEnd">Конечный столбец.</param>
        /// <param name="rowEnd">Конечная строка.</param>
        /// <param name="rowBeg">Начальная строка.</param>
        public CalcRange(IExternalAccessor externalAccessor, int sheetBeg, int rowBeg, int colBeg, int rowEnd, int colEnd)
        {
            this.externalAccessor = externalAccessor;
            // A range built from explicit coordinates always covers exactly one sheet.
            this.sheetEnd = this.sheetBeg = sheetBeg;
            this.rowBeg = rowBeg;
            this.rowEnd = rowEnd;
            this.colBeg = colBeg;
            this.colEnd = colEnd;
            // The same bounds are checked as in the other constructor. An empty range of rowBeg 1
            // and rowEnd 0 passes this check.
            if ((this.rowBeg < 0) || (this.rowBeg > 65535) || (this.rowEnd < 0) || (this.rowEnd > 65535)
                || (this.colBeg < 0) || (this.colBeg > 255) || (this.colEnd < 0) || (this.colEnd > 255))
            {
                throw new Exception(Strings.InternalError);
            }
        }

        /// <summary>
        /// Возвращает срез по листу.
        /// </summary>
        /// <param name="sheetIndex">Индекс листа среза.</param>
        /// <returns>Новый экземпляр класса.</returns>
        public CalcRange CutRange(int sheetIndex)
        {
	        // sheetIndex is relative to the first sheet of the range. Sheet 0 is sheetBeg, so with
	        // sheetBeg 2 and sheetEnd 4 the valid inputs are 0..2.
	        sheetIndex += sheetBeg;
	        if(sheetIndex < sheetBeg || sheetIndex > sheetEnd)
	        {
		        throw new Exception(Strings.WrongIndex);
	        }
	        int idRowBeg, idRowEnd, idColBeg, idColEnd;
	        // The slice is the intersection of this range with the used area of the sheet, so
	        // empty cells past the used area are never visited.
	        this.externalAccessor.GetSheetUsedRange(sheetIndex, out idRowBeg, out idColBeg, out idRowEnd, out idColEnd);
	        if(idRowBeg < rowBeg) idRowBeg = rowBeg;
	        if(idRowEnd > rowEnd) idRowEnd = rowEnd;
	        if(idColBeg < colBeg) idColBeg = colBeg;
	        if(idColEnd > colEnd) idColEnd = colEnd;
	        // When the intersection is empty, the bounds are set to 1..0 so that ColumnsCount or
	        // RowsCount becomes 0 and the constructor's non-negative checks still pass.
	        if(idColEnd < idColBeg)
	        {
		       idColBeg = 1;
                idColEnd = 0;
	        }
	        if(idRowEnd < idRowBeg)
	        {
		        idRowBeg = 1;
                idRowEnd = 0;
	        }
	        return new CalcRange(this.externalAccessor, sheetIndex, idRowBeg, idColBeg, idRowEnd, idColEnd);
        }

        /// <summary>
        /// Возвращает количество строк.
        /// </summary>
        public int RowsCount
        {
            get
            {
                // Gives 0 for the empty 1..0 form produced by CutRange.
                return rowEnd - rowBeg + 1;
            }
        }

        /// <summary>
        /// Возвращает количество столбцов.
        /// </summary>
        public int ColumnsCount
        {
            get
            {
                return colEnd - colBeg + 1;
            }
        }

        /// <summary>
        /// Возвращает количество листов.
        /// </summary>
        public int SheetsCount
        {
            get
            {
                return sheetEnd - sheetBeg + 1;
            }
        }

        /// <summary>
        /// Возвращает количество ячеек.
        /// </summary>
        public int CellsCount
        {
            get
            {
                // A range of 3 rows, 2 columns and 2 sheets gives 12. A zero count in any
                // dimension makes the product 0.
                return RowsCount * ColumnsCount * SheetsCount;
            }
        }

        /// <summary>
        /// Возвращает значение из ячейки.
        /// </summary>
        /// <param name="row">Относительный номер строки.</param>
        /// <param name="col">Относительный номер столбца.</param>
        /// <param name="sheet">Относительный номер листа.</param>
        /// <param name="value">Переменная в которую записывается результат.</param>
        /// <returns>Код возврата.</returns>
        public CalcRetCode GetValue(int row, int col, int sheet, out object value)
        {
            // The arguments are offsets from the top-left corner on the first sheet, not absolute
            // coordinates, and they are not checked against the range bounds.
            return externalAccessor.GetCellValue(sheetBeg + sheet, rowBeg + row, colBeg + col, out value);
        }

    }
}
