namespace cyvera
{
	/*
	* Deletes a cell or the cells in a range. 
	* 
	*/
	public enum XlDeleteShiftDirection
	{
		/// <summary>
		/// ShiftToLeft is 0, so a zeroed direction shifts left.
		/// </summary>
		xlShiftToLeft = 0,
		xlShiftUp
	}
}
