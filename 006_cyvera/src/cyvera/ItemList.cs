using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace cyvera
{
	/// <summary>
	/// Блок данных о шрифте
	/// </summary>
	[ClassInterface (ClassInterfaceType.None)]
	public class structName
	{
		// code Charset from wch
		public int item;
		// charset from font
		public int charset;
		// name font
		public string fontName;
		public structName()
		{
			charset = 0;
			item = 0;
			fontName = "";
		}

		public structName (structName psf)
		{
			charset = psf.charset;
			item = psf.item;
			fontName = psf.fontName;
		}
	}

	/// <summary>
	/// Блок данных о таблице
	/// </summary>
	[ClassInterface (ClassInterfaceType.None)]
	public class Table
	{
		// формат текста таблица
		public TextFormat					tfTable;

		/// массив строк
		public System.Collections.ArrayList		arTrow;

		/// всегда пустая (несуществующая ячейка)
		public Cell					tmpCell;
		public int						r;
		public int						c;
		/// высота строки
		public int						trrh;
		///  служебная переменная
		public int						flag;
		/// признак внутри таблицы
		public int						intbl;
		/// число столбцов
		public int						cols;
		/// число строк
		public int						rows;
		/// ширина колонки
		public System.Collections.ArrayList			awidth;
		public Table ()
		{
			arTrow = new System.Collections.ArrayList ();
			tmpCell = new Cell ();
			awidth = new System.Collections.ArrayList ();
			tfTable = new TextFormat ();
			// установка начальных значений
			Clear ();
		}


		/// <summary>
		/// Clear data 
		/// </summary>

		public void Clear ()
		{
			arTrow.Clear ();
			tmpCell.Clear ();
			awidth.Clear ();
			r = -1;
			c = -1;
			flag = 0;
			intbl = 0;
			cols = 0;
			rows = 0;
			trrh = 0;
		}



		/// <summary>
		/// Добавить строку
		/// </summary>

		public void AddRow ()
		{
			arTrow.Add (new System.Collections.ArrayList ());
		}


		/// <summary>
		/// Добавить ячейку с форматированием 
		/// </summary>
		/// <param name="tfC"> формат текста для первой ячейки таблицы </param>

		public Cell AddCell0 (TextFormat tfC)
		{
			Cell tmp = new Cell ();

			// копируем предыдущий формат, если есть
			if (((System.Collections.ArrayList)arTrow[r]).Count == 0 && r == 0)	// 表示這一行一個果兒都沒有，并且是第一行
			{
				tmp.tfCell.TextFormatCopy (tfC);
			}
			else if (((System.Collections.ArrayList)arTrow[r]).Count == 0)	// 表示這一行一個果兒都沒有，并且不是第一行
			{
				tmp.tfCell.TextFormatCopy (((Cell)((ArrayList)arTrow[r - 1])[((ArrayList)arTrow[r - 1]).Count - 1]).tfCell);
			}
			else
			{
				tmp.tfCell.TextFormatCopy (((Cell)((ArrayList)arTrow[r])[((ArrayList)arTrow[r]).Count - 1]).tfCell);
			}
			((System.Collections.ArrayList)arTrow[r]).Add (tmp);
			return tmp;
		}

		/// <summary>
		///Добавить ячейку с заданным форматированием
		/// </summary>
		/// <param name="tfC"> формат текста </param>
		public Cell AddCell (TextFormat tfC)
		{
			Cell tmp = new Cell ();

			tmp.tfCell.TextFormatCopy (tfC);
			((System.Collections.ArrayList)arTrow[r]).Add (tmp);
			return tmp;
		}


		/// <summary>
		/// Добавить пустую ячейку
		/// </summary>
		public Cell AddCell2 ()
		{
			Cell tmp = new Cell ();

			((System.Collections.ArrayList)arTrow[r]).Add (tmp);
			return tmp;
		}


		/// <summary>
		/// Получить существующую ячейку
		/// </summary>
		/// <param name="rr"> номер строки </param>
		/// <param name="cc"> номер колонки </param>
		public Cell GetCell (int rr, int cc)
		{

			if (arTrow.Count > rr && ((System.Collections.ArrayList)arTrow[rr]).Count > cc)
				return (Cell)((System.Collections.ArrayList)arTrow[rr])[cc];
			else
				return tmpCell;
		}


		public Cell	GetCell2 (int rr, int cc)
		{
			if ((rr >= 0) && (arTrow.Count <= rr))
				return tmpCell;
			if ((cc >= 0) && (((System.Collections.ArrayList)arTrow[rr]).Count <= cc))
				return tmpCell;
			return (Cell)((System.Collections.ArrayList)arTrow[rr])[cc];
		}



	}

	/// <summary>
	/// Блок данных о ссылке
	/// </summary>
	[ClassInterface (ClassInterfaceType.None)]
	public class UrlStruct
	{
		/// <summary>
		/// Адрес ссылки
		/// </summary>
		public ByteClass		UrlAddres;

		/// <summary>
		/// Координаты ссылки
		/// </summary>
		public float				bposx;
		public float				eposx;
		public float				bposy;
		public float				eposy;
		public int					posClose;

		public UrlStruct ()
		{
			UrlAddres = new ByteClass ();
			bposx = 0;
			eposx = 0;
			bposy = 0;
			eposy = 0;
			posClose = 0;
		}

		public UrlStruct (ByteClass Url, float bx, float ex, float by, float ey, int posCl)
		{
			UrlAddres = new ByteClass ();
			UrlAddres.Add (Url);
			bposx = bx;
			eposx = ex;
			bposy = by;
			eposy = ey;
			posClose = posCl;
		}
	}


}
