namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Specifies a single border.
	/// </summary>
	public enum IndividualBorder
	{
		/// <summary>
		/// Sequential indexes, not flags. Use MultipleBorders to combine sides.
		/// </summary>
		Top = 0,
		Bottom,
		Left,
		Right,
		DiagonalUp,
		DiagonalDown
	}
}
