using System;
using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Excel;

/// <summary>
/// Provides simple traverse through cell range.
/// </summary>
public class CellRangeEnumerator : IEnumerator
{
	private readonly CellRange range;

	private int currentRow;

	private int currentColumn;

	private bool onlyExisting;

	private ExcelRowCollection rows;

	private int lastRowIndex;

	/// <summary>
	/// Range, to which the current instance is bound to.
	/// </summary>
	public CellRange Parent => range;

	/// <summary>
	/// Returns the current row index. Can be used to modify the current cell.
	/// </summary>
	public int CurrentRow => currentRow;

	/// <summary>
	/// Returns the current column index. Can be used to modify the current cell.
	/// </summary>
	public int CurrentColumn => currentColumn;

	internal CellRangeEnumerator(CellRange range, bool onlyExisting)
	{
		this.range = range;
		this.onlyExisting = onlyExisting;
		this.rows = ((ExcelRange)this.range).GetSheet().Rows;
		if (this.onlyExisting)
		{
			// Caps the range at the rows that exist in the collection. With no rows this is -1.
			this.lastRowIndex = Math.Min(this.rows.Count - 1, this.range.LastRowIndex);
		}
		else
		{
			this.lastRowIndex = this.range.LastRowIndex;
		}
		Reset();
	}

	/// <summary>
	/// Revert enumerator to initial state.
	/// </summary>
	public void Reset()
	{
		currentRow = range.FirstRowIndex;
		// Starts one column before the first, so the first MoveNext lands on FirstColumnIndex.
		currentColumn = range.FirstColumnIndex - 1;
	}

	/// <summary>
	/// Gets the current element in the range.
	/// </summary>
	/// <exception cref="T:System.InvalidOperationException">Thrown if current coordinate is not within range coordinates.</exception>
	public object Current => CurrentCell;

	/// <summary>
	/// Gets the current element in the range.
	/// </summary>
	/// <exception cref="T:System.InvalidOperationException">Thrown if current coordinate is not within range coordinates.</exception>
	public ExcelCell CurrentCell
	{
		get
		{
			if (range.Z(currentRow, currentColumn))
			{
				throw new InvalidOperationException(StringTable.Z(401761933));
			}
			return rows[currentRow].GetCells()[currentColumn];
		}
	}

	/// <summary>
	/// Advances the enumerator to the next element of the collection.
	/// </summary>
	/// <returns>
	/// true can be returned if the enumerator was successfully advanced to the next element; false can be returned if the enumerator has passed the end of the collection.
	/// </returns>
	public bool MoveNext()
	{
		while (currentRow <= lastRowIndex)
		{
			int num;
			if (onlyExisting)
			{
				// Each row is also capped at its own cell count. A row with no cells gives -1 and
				// is skipped.
				num = Math.Min(rows[currentRow].GetCells().Count - 1, range.LastColumnIndex);
			}
			else
			{
				num = range.LastColumnIndex;
			}
			currentColumn++;
			if (currentColumn <= num)
			{
				return true;
			}
			// Moves to the next row one column before the first. The loop works out that row's
			// limit again.
			currentColumn = range.FirstColumnIndex - 1;
			currentRow++;
		}
		return false;
	}
}
