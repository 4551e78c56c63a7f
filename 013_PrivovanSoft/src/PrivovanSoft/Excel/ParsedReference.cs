/*
 * Holds an AreaReference together with a SheetRef, a row and a column, all fixed once by the
 * internal constructor and exposed through getters.
 */
namespace PrivovanSoft.Excel
{
	internal sealed class ParsedReference
	{
		internal ParsedReference(AreaReference reference, SheetRef sheet, int row, int column)
        {
            this.reference = reference;
			this.sheet = sheet;
			this.row = row;
			this.column = column;
		}
		public SheetRef GetSheet()
		{
			return this.sheet;
		}
		public int GetRow()
		{
			return this.row;
		}
		public int GetColumn()
		{
			return this.column;
		}
		public AreaReference GetReference()
		{
			return this.reference;
		}
		/// <summary>
		/// Only the AreaReference appears in the text; the sheet, row and column do not.
		/// </summary>
		public override string ToString()
		{
			return this.GetReference().ToString();
		}

		private readonly SheetRef sheet;

		private readonly int row;

		private readonly int column;

		private readonly AreaReference reference;
	}
}
