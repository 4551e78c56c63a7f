/*
 * Holds where a cell sits: its CellRange, ExcelRow, column, cell index and a second index, all
 * passed to the constructor.
 */
using PrivovanSoft.Excel;

internal sealed class CellPosition
{
	private CellRange range;

	private ExcelRow row;
	private int cellIndex;

	/// <summary>
	/// Column and Index are public fields, unlike the private ones, so any code may reassign them;
	/// GetColumn and GetIndex read these fields and so return the new values.
	/// </summary>
	internal ExcelColumn Column;

	internal int Index;
	public CellPosition(CellRange range, ExcelRow row, ExcelColumn column, int cellIndex, int index)
	{
		this.range = range;
		this.row = row;
		this.Column = column;
		this.cellIndex = cellIndex;
		this.Index = index;
	}

	public CellRange GetRange()

	{
		return this.range;
	}

	public ExcelRow GetRow()

	{
		return this.row;
	}


	public ExcelColumn GetColumn()

	{
		return this.Column;
	}



	public int GetCellIndex()
	{
		return this.cellIndex;
	}



	public int GetIndex()

	{
		return this.Index;
	}
}
