using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace cyvera.Core
{
	public class Autofit
	{
		private Graphics g;						// Графический контекст
        private System.Drawing.Font f;								// Используемые шрифты
		private StringFormat sf;					// Формат строки
        private CellRange range;						// Диапазон
		private Form form;						// Форма
		private int _estimateSymbNum = -1;		// Приблизительное количество полностью помещающихся символов в строке ячейки с заданной шириной
        private FontCache fontCache;				// Кэш шрифтов

		// Внешние функции
		[DllImport("Gdi32.dll")]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiObj);
		[DllImport("Gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);
		[DllImport("Gdi32.dll", CharSet=CharSet.Ansi)]
		private static extern bool GetTextMetrics(IntPtr hdc, out TEXTMETRICA lpMetrics);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct TEXTMETRICA
        {
            public int tmHeight;
            public int tmAscent;
            public int tmDescent;
            public int tmInternalLeading;
            public int tmExternalLeading;
            public int tmAveCharWidth;
            public int tmMaxCharWidth;
            public int tmWeight;
            public int tmOverhang;
            public int tmDigitizedAspectX;
            public int tmDigitizedAspectY;
            public char tmFirstChar;
            public char tmLastChar;
            public char tmDefaultChar;
            public char tmBreakChar;
            public byte tmItalic;
            public byte tmUnderlined;
            public byte tmStruckOut;
            public byte tmPitchAndFamily;
            public byte tmCharSet;
        }

		/// <summary>
		/// Конструктор класса <see cref="Autofit"/>.
		/// </summary>
		/// <param name="range">Диапазон ячеек для автоподгонки ширины столбцов и высоты строк.</param>
		public Autofit(CellRange range)
		{
			// The character width is measured lazily, on first use, through g.
			_estimateSymbNum = -1;
			// Создание экземпляра формы
			form = new Form();
			// Графический контекст формы
			g = form.CreateGraphics();
			this.range = range;
			// Параметры формата строки
			sf = StringFormat.GenericDefault;
			// StringFormat.GenericDefault returns a new instance on each access, so these changes
			// do not affect other code.
			sf.Trimming = StringTrimming.Word;
            // font cache
            fontCache = new FontCache();
		}

		/// <summary>
		/// Освобождение неуправляемых ресурсов.
		/// </summary>
		public void Free()
		{
			// Освобождение ресурсов
			form.Dispose();
			// The form is disposed before the Graphics object created from it. After Free, the
			// instance must not be used again.
			if (g != null)
			{
				g.Dispose();
				g = null;
			}
            fontCache.Free();
            fontCache = null;
		}

		/// <summary>
		/// Приблизительное количество полностью помещающихся символов в строке ячейки с заданной шириной
		/// </summary>
		/// <returns>Количество символов.</returns>
		private int GetEstimateSymbNum()
		{
			// Computed once and cached: the pixel width of 80 zeros in 10pt Arial, divided by 80
			// and floored, gives the pixels per character used as the width unit. For example, a
			// measured width of 560 gives 7. A negative value means it has not been measured yet.
			if (_estimateSymbNum < 0)
				_estimateSymbNum = (int)Math.Floor(GetTextWidth("00000000000000000000000000000000000000000000000000000000000000000000000000000000",
					"Arial", 10, false, false, 50, 0) / 80) ;
			return _estimateSymbNum;
		}

		/// <summary>
		/// Получение требуемой ширины текста ячейки.
		/// </summary>
		/// <param name="Value">Значение ячейки.</param>
		/// <param name="FontName">Название шрифта.</param>
		/// <param name="FontSize">Размер шрифта.</param>
		/// <param name="FontBold">Жирность шрифта.</param>
		/// <param name="WrapText">Параметр автопереноса текста.</param>
		/// <param name="MaxHeight">Макс. высота.</param>
		/// <param name="CurWidth">Текущая ширина столбца.</param>
		/// <returns>Требуемая ширина столбца.</returns>
		public float GetTextWidth(string Value, string FontName, float FontSize, bool FontBold, bool WrapText,
			float MaxHeight, float CurWidth)
		{
            FontStyle fs = FontStyle.Regular;
            if (FontBold)
                fs |= FontStyle.Bold;

			// Установка типа шрифта
            f = fontCache.GetFont(FontName, FontSize, fs);
			// Установка параметров строки
			if (!WrapText)
				sf.FormatFlags = sf.FormatFlags | StringFormatFlags.NoWrap;
			else
				sf.FormatFlags = sf.FormatFlags & ~StringFormatFlags.NoWrap;

			// Установка области
			SizeF maxSizef = new SizeF(0, MaxHeight);
			// Нахождение размеров вмещающегося прямоугольника
			SizeF sizef = g.MeasureString(Value, f, maxSizef, sf);

			// Подгон ширины ячейки для обеспечения лучшего внешнего вида при записи длинных слов
			if (WrapText && sizef.Width > CurWidth && sizef.Height < MaxHeight)
				return GetWrappedTextWidth(Value, MaxHeight, CurWidth, sizef);

			return sizef.Width;
		}

		/// <summary>
		/// Получить требуемую ширину ячейки для разбитого на строки текста (для красоты).
		/// </summary>
		/// <param name="Value">Текст.</param>
		/// <param name="MaxHeight">Макс. высота.</param>
		/// <param name="CurWidth">Текущая ширина столбца.</param>
		/// <param name="sizef">Начальный размер вмещающегося прямоугольника.</param>
		/// <returns>Ширина столбца.</returns>
		private float GetWrappedTextWidth(string Value, float MaxHeight, float CurWidth, SizeF sizef)
		{
			// Максимальная требуемая ширина ячейки
			float Width = sizef.Width;
			// Требуемая ширина ячейки по ширине текста
			float reqWidth = sizef.Width;
			// Требуемая ширина ячейки по высоте текста
			float reqHeight = sizef.Height;
			// Допуск
			float tollerance = 3;

			// The search runs only when at least two lines fit in MaxHeight. Otherwise the
			// unwrapped width is returned as is.
			if (reqHeight <= 0 || MaxHeight < 2 * reqHeight)
				return Width;

			// Коррекция ширины
			if (CurWidth > 10)
				CurWidth -= 10;

			// Шаг
			float step = (reqWidth - CurWidth) / 2;
			// This is a binary search on the width, starting halfway between the current and the
			// unwrapped width. The width grows when the wrapped text, with 1.5 pixels added per
			// line, is taller than MaxHeight, and shrinks otherwise.
			float dWidth = CurWidth + (reqWidth - CurWidth) / 2;

			// The step is halved before each measurement, so the loop ends once the step is no
			// larger than the 3-pixel tolerance. If the first step is already that small, the
			// result is the unwrapped width.
			while (step > tollerance)
			{
				step = step / 2;
				sizef = new SizeF(dWidth, 0);

				// Нахождение размеров вмещающегося прямоугольника
				int linesfilled, charactersfitted;
				// The string format and font f set by GetTextWidth are still in effect here, so
				// this method must only be called from there.
				SizeF newSizef = g.MeasureString(Value, f, sizef, sf, out charactersfitted, out linesfilled);

                dWidth += newSizef.Height + (linesfilled * 1.5f) > MaxHeight ? step : -step;

				// The tolerance is added to the final width as a margin.
				if (step <= tollerance)
					Width = dWidth + tollerance;
			}

			return Width;
		}

		/// <summary>
		/// Получить требуемую высоту ячейки.
		/// </summary>
		/// <param name="Cell">Ячейка.</param>
		/// <param name="Value">Значение ячейки.</param>
		/// <param name="FontName">Название шрифта.</param>
		/// <param name="FontSize">Размер шрифта.</param>
		/// <param name="FontBold">Жирность шрифта.</param>
		/// <param name="WrapText">Параметр автопереноса текста.</param>
		/// <param name="Width">Ширина.</param>
		/// <returns>Требуемая высота ячейки.</returns>
		public float GetTextHeight(IRange Cell, string Value, string FontName, float FontSize, bool FontBold, bool WrapText, float Width)
		{
            FontStyle fs = FontStyle.Regular;
            if (FontBold)
                fs |= FontStyle.Bold;

			// Установка типа шрифта
                f = fontCache.GetFont(FontName, FontSize, fs);
			// Установка параметров строки
			if (!WrapText)
				sf.FormatFlags = sf.FormatFlags | StringFormatFlags.NoWrap;
			else
				sf.FormatFlags = sf.FormatFlags & ~StringFormatFlags.NoWrap;

			// Установка области
			SizeF maxSizef = new SizeF(Width, 0);

			// Нахождение размеров вмещающегося прямоугольника
			int charactersfitted, linesfilled;
			g.MeasureString(Value, f, maxSizef, sf, out charactersfitted, out linesfilled);

			TEXTMETRICA TM = new TEXTMETRICA();
			// The HDC stays locked until ReleaseHdc, so no Graphics calls on g may happen between
			// GetHdc and ReleaseHdc.
			IntPtr hdc = g.GetHdc();
			// ToHfont creates a new GDI font handle that this method owns and deletes itself
			// further down. The Font object stays owned by the cache.
			IntPtr hfont = f.ToHfont();
			IntPtr hOldFont = SelectObject(hdc, (IntPtr)hfont);

			bool ok = GetTextMetrics(hdc, out TM);

			// The line height is the cell height plus the descent, minus the internal leading,
			// plus one pixel. With tmHeight 16, tmDescent 3 and tmInternalLeading 3 this gives 17
			// pixels per line.
			int h = TM.tmHeight + TM.tmDescent - TM.tmInternalLeading + 1;

			int Height = h * linesfilled;

			// Fonts 10 pixels high or less get one extra pixel in total, and lines under 10 pixels
			// get two more pixels each, so that small text is not clipped.
			if (TM.tmHeight <= 10)
				Height++;

			if (h < 10)
				Height += 2 * linesfilled;

            // The font handle is deleted before the HDC is released. The previously selected
            // object is restored into the HDC first.
            SelectObject(hdc, hOldFont); DeleteObject(hfont); g.ReleaseHdc(hdc);

			return Height;
		}

        /// <summary>
        /// Получить требуемую ширину столбца.
        /// </summary>
        /// <param name="cell">ячейка.</param>
        /// <param name="prevWidth">предыдущая ширина.</param>
        /// <returns>Требуемая ширина.</returns>
        private int CalcRequiredWidth(IRange cell, int prevWidth)
		{
			// A result of -1 means no width is required, either because there is no height or the
			// text is empty. ColumnAutofit ignores it.
			int width = -1;
			int height = 0;
			
			if (cell.MergeCells)
			{
				// Если ячейка объединена, и объединение происходит только по высоте, возможно, что
				// границы объединёной ячейки не совпадают с границами ячейки, для которой запрошен
				// автоподгон
				IRange merged_area = cell.MergeArea;
				// Only the top-left cell of a merge that spans exactly one column gets a height,
				// summed over all merged rows. Other merged cells keep height 0 and return -1.
				if (cell.Row == merged_area.Row && cell.Column == merged_area.Column &&
					merged_area.Columns.Count == 1)
				{
					int count = merged_area.Rows.Count;
					for (int i = 0; i < count; i++)
						height += RowHeight2Pixels(merged_area[1 + i, 1].RowHeight);
				}
			}
			else
				height = RowHeight2Pixels(cell.RowHeight);

			// Получить высоту отрисовываемого фигурой текста
			if (height > 0)
			{
				string text = string.Empty;

                var obj = cell.DisplayValue;
                // This cast assumes DisplayValue is a string. Any other type throws
                // InvalidCastException.
                if (obj != null)
                    text = (string)obj;

				if (text != string.Empty)
				{
					width = (int)GetTextWidth(text, cell.Font.Name, (float)cell.Font.Size, cell.Font.Bold,
						cell.WrapText, height, prevWidth);
					// Three pixels of padding are added to the measured width.
					width += 3;
				}
			}

			return width;
		}

        /// <summary>
        /// Получить требуемую высоту строки.
        /// </summary>
        /// <param name="cell">ячейка.</param>
        /// <returns>Высота строки.</returns>
        private int CalcRequiredHeight(IRange cell)
		{
			int width = ColumnWidth2Pixels(cell.ColumnWidth);
			string text = String.Empty;

            if (!cell.MergeCells && cell.WrapText)
            {
                var obj = cell.DisplayValue;
                if (obj != null)
                    text = (string)obj;
            }

			if (text == String.Empty)
				text = "Wg";

            return (int)GetTextHeight(cell, text, cell.Font.Name, (float)cell.Font.Size, cell.Font.Bold, cell.WrapText, width);
		}

		/// <summary>
		/// Автоподгон ширины столбцов.
		/// </summary>
		public void ColumnsAutofit()
		{
			// Ограничение диапазона
			range = range.ClipByUsedRange;

			if (range != null)
			{
				// Столбцы
				int cols = range.Last.Column - range.First.Column + 1;

				// The indices are 1-based and relative to the clipped range, not to sheet columns.
				for (int i = 1; i <= cols; i++)
					ColumnAutofit(i);
			}
		}

		/// <summary>
		/// Автоподгон высоты строк.
		/// </summary>
		public void RowsAutofit()
		{
			// Ограничение диапазона
			range = range.ClipByUsedRange;

			if (range != null)
			{
				// Строки
				int rows = range.Last.Row - range.First.Row + 1;

				for (int i = 1; i <= rows; i++)
					RowAutofit(i);
			}
		}

        /// <summary>
        /// Автоподгон столбца.
        /// </summary>
        /// <param name="col">Столбец.</param>
        private void ColumnAutofit(int col)
		{
			if (range == null)
				return;

			// Предыдущая ширина
			int prevWidth = -1;
			// Диапазон
			IRange range_ = range;

			int count = range_.Rows.Count;
            if (count > 0)
            {
                for (int i = 1; i <= count; i++)
                {
                    int width = CalcRequiredWidth(range_[i, col], prevWidth);
                    if (width > prevWidth)
                        prevWidth = width;
                }
            }

            // The column is resized only when some cell produced a positive width, so columns that
            // are entirely empty keep their width.
            if (prevWidth > 0)
                range_.Columns[col].ColumnWidth = Pixels2ColumnWidth(prevWidth);
		}

		/// <summary>
		/// Автоподгон строки.
		/// </summary>
		/// <param name="row">Строка.</param>
		private void RowAutofit(int row)
		{
            if (range == null)
                return;

            int prevHeight = -1;

            // Диапазон ячеек
            IRange range_ = range;

            int count = range_.Columns.Count;
            if (count > 0)
            {
                for (int i = 1; i <= count; i++)
                {
                    int height = CalcRequiredHeight(range_[row, i]);
                    if (height > prevHeight)
                        prevHeight = height;
                }
            }

            // The row is resized only when some cell produced a positive height.
            if (prevHeight > 0)
                range_.Rows[row].RowHeight = Pixels2RowHeight(prevHeight);
		}

		/// <summary>
		/// Перевод пикселей в единицы ширины.
		/// </summary>
		/// <param name="nColWidth">Ширина в пикселях.</param>
		/// <returns>Ширина в единицах ширины.</returns>
		private double Pixels2ColumnWidth(int nColWidth)
		{
			double width;
			// This is the inverse of ColumnWidth2Pixels. From one character width up, 5 pixels of
			// padding are subtracted before dividing by the character width. Below that, the value
			// scales linearly against character width plus 5. The result is rounded to two
			// decimals; with a character width of 7, 75 pixels gives 10.
			if (nColWidth >= 5 + GetEstimateSymbNum())
				width= Math.Round((100.0 * (nColWidth - 5) / GetEstimateSymbNum())) / 100;
			else
				width = Math.Round((100.0 * nColWidth / (GetEstimateSymbNum() + 5))) / 100;

			return width;
		}

		/// <summary>
		/// Перевод пикселей в единицы высоты.
		/// </summary>
		/// <param name="nRowHeight">Высота в пикселях.</param>
		/// <returns>Высота в единицах высоты.</returns>
		private double Pixels2RowHeight(int nRowHeight)
		{
			// A point is 1/72 inch, so at 96 DPI 20 pixels give 15 points.
			return nRowHeight * 72 / g.DpiY;
		}

		/// <summary>
		/// Перевод единиц высоты в пиксели.
		/// </summary>
		/// <param name="nDimension">Значение в пунктах.</param>
		/// <returns>Значение в пикселях.</returns>
		private int RowHeight2Pixels(double nDimension)
		{
			// At 96 DPI, 15 points give floor(20.0) = 20 pixels. Values are floored, so a round
			// trip can lose up to a pixel.
			return (int)Math.Floor(nDimension / 72 * g.DpiY);
		}

		/// <summary>
		/// Перевод единиц ширины в пиксели.
		/// </summary>
		/// <param name="nColWidth">Ширина в единицах ширины.</param>
		/// <returns>Ширина в пикселях.</returns>
		private int ColumnWidth2Pixels(double nColWidth)
		{
			// With a character width of 7, a width of 10 becomes floor(70) + 5 = 75 pixels, and a
			// width of 0.5 becomes floor(0.5 * 12) = 6 pixels.
			if (nColWidth >= 1)
				return (int)(Math.Floor(nColWidth * GetEstimateSymbNum()) + 5);
			return (int)Math.Floor(nColWidth * (GetEstimateSymbNum() + 5));
		}
	}

    public class FontCacheKey
    {
        private FontStyle fontstyle_;
        private string    fontname_;
        private float     fontsize_;
        public FontCacheKey(FontStyle fontstyle, string fontname, float fontsize)
        {
            fontstyle_ = fontstyle;
            fontname_  = fontname;
            fontsize_  = fontsize;
        }
        public override bool Equals(object obj)
        {
            // Equality compares style, name and size exactly. Font names are compared
            // case-sensitively, so "Arial" and "arial" get separate cache entries.
            return (obj is FontCacheKey) && (this == (FontCacheKey)obj);
        }
        public static bool operator ==(FontCacheKey x, FontCacheKey y)
        {
            // Either operand being null throws NullReferenceException, which is safe here only
            // because Hashtable never passes null keys.
            return (x.fontstyle_ == y.fontstyle_) &&
                   (x.fontname_  == y.fontname_ ) &&
                   (x.fontsize_  == y.fontsize_ );
        }
        public static bool operator !=(FontCacheKey x, FontCacheKey y)
        {
            return !(x==y);
        }
        public override int GetHashCode()
        {
            int hc = 0;
            hc = fontstyle_.GetHashCode();
            // Mix
            hc += (hc >> 5);
            // This mixes the style, name and size hashes with a multiplier of 33 and a shift. A
            // null font name throws here.
            hc = (33*hc) + fontname_.GetHashCode();
            hc += (hc >> 5);
            hc = (33*hc) + fontsize_.GetHashCode();
            hc += (hc >> 5);
            return hc;
        }
    };

    public class FontCacheValue
    {
        private System.Drawing.Font font_;
        public FontCacheKey Key;
        public FontCacheValue Prev;
        public FontCacheValue Next;
        public FontCacheValue(System.Drawing.Font font, FontCacheKey key)
        {
            font_ = font;
            Key   = key;
        }
        public void Free()
        {
            // The font is disposed here, so any caller still holding it from GetFont is left with
            // a disposed Font.
            font_.Dispose();
            font_ = null;
        }
        public  System.Drawing.Font font { get { return font_; } }
    };

    public class FontCache
    {
        private System.Collections.Hashtable HashTable;
        private int Size;
        private FontCacheValue Head;
        private FontCacheValue Tail;
        public FontCache()
        {
            // The cache holds at most 100 fonts. Adding one more evicts and disposes the least
            // recently used font.
            Size       = 100;
            HashTable = new System.Collections.Hashtable();
        }
        private void RemoveLast()
        {
            if (Tail != null)
            {
                // Уберём из таблицы
                HashTable.Remove(Tail.Key);
                // Новый хвост
                FontCacheValue u = Tail;
                Tail = Tail.Prev;
                if (Tail == null)
                {
                    Head = null;
                }
                else
                {
                    Tail.Next = null;
                }
                // И разобъём
                u.Free();
                u = null;
            }
        }
        private void MoveNodeToFront(FontCacheValue u)
        {
            // A node without Prev is already the head, so nothing needs to move.
            if (u.Prev != null)
            {
                // move to 'Head'
                FontCacheValue v = u.Prev;
                v.Next = u.Next;
                if (v.Next == null)
                    Tail = v;
                else
                    v.Next.Prev = v;    
                // Head is non-null here, since u has a predecessor.
                u.Next = Head;
                u.Prev = null;
                Head.Prev = u;
                Head = u;
            }
        }
        private void AddNewFont(FontCacheValue u)
        {
            // Eviction happens before insertion, so the count never goes above Size.
            if (HashTable.Count >= Size)
                RemoveLast();
            // Подключим к таблице хэширования
            HashTable[u.Key] = u;
            // Добавим в начало
            u.Next = Head;
            u.Prev = null;
            if (Head == null)
            {
                Tail = u;
            }
            else
            {
                Head.Prev = u;
            }
            Head = u;
        }
        public System.Drawing.Font GetFont(string fontname, float fontsize, FontStyle fontstyle)
        {
            FontCacheKey key = new FontCacheKey(fontstyle, fontname, fontsize);
            // See if we've used this font lately:
            FontCacheValue u = HashTable[key] as FontCacheValue;
            if (u != null) // yes!
                MoveNodeToFront(u);
            else // no - better create a new one:
            {
                System.Drawing.Font font = new System.Drawing.Font(fontname, fontsize, fontstyle);
                u = new FontCacheValue(font, key);
                AddNewFont(u);
            }
            // The returned Font belongs to the cache. Callers must not dispose it, and it may be
            // disposed later on eviction or Free.
            return u.font;
        }
        public void Free()
        {
            // Every cached font is disposed. The cache cannot be used after this, because
            // HashTable is null.
            HashTable = null;
            FontCacheValue t = Head; Head = null; Tail = null;
            while (t != null)
            {
                FontCacheValue u = t.Next;
                t.Prev = null; t.Next = null; t.Free();
                t = u;
            }
        }
    };
}
