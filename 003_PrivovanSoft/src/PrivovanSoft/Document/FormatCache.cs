/*
 * Groups six separate FormatDataCache instances, one per kind of format: character, paragraph,
 * list level, table cell, table row and table. Keeping the kinds apart means equal hash codes from
 * different format kinds never meet in one table. All six are created in the constructor and
 * exposed read-only, so they live as long as this object.
 */
namespace PrivovanSoft.Document
{
	internal sealed class FormatCache
	{
		private FormatDataCache _character;
		private FormatDataCache _paragraph;
		private FormatDataCache _listLevel;
		private FormatDataCache _tableCell;
		private FormatDataCache _tableRow;
		private FormatDataCache _table;

		public FormatDataCache Character
		{
			get { return _character; }
		}

		public FormatDataCache Paragraph
		{
			get { return _paragraph; }
		}

		public FormatDataCache ListLevel
		{
			get { return _listLevel; }
		}

		public FormatDataCache TableCell
		{
			get { return _tableCell; }
		}

		public FormatDataCache TableRow
		{
			get { return _tableRow; }
		}

		public FormatDataCache Table
		{
			get { return _table; }
		}

		public FormatCache()
		{
			_character = new FormatDataCache();
			_paragraph = new FormatDataCache();
			_listLevel = new FormatDataCache();
			_tableCell = new FormatDataCache();
			_tableRow = new FormatDataCache();
			_table = new FormatDataCache();
		}
	}
}
