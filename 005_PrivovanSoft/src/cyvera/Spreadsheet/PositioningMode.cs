namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Defines the way a shape behaves when the rows and/or the columns under it are resized.
	/// </summary>
	public enum PositioningMode
	{
		/// <summary>
		/// FreeFloating is 0, so a zeroed mode ignores row and column resizing.
		/// </summary>
		FreeFloating = 0x0,
		Move = 0x1,
		MoveAndSize = 0x2
	}
}
