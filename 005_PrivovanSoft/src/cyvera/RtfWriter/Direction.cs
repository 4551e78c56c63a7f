namespace cyvera.RtfWriter {
	/// <summary>
	/// Directions e.g. for left is RTF command LText.
	/// </summary>
	public enum Direction {
		/// <summary>
		/// Clockwise from Top, 0 to 3, so (d + 1) % 4 turns one side to the right.
		/// </summary>
		Top = 0,
		Right = 1,
		Bottom = 2,
		Left = 3      
	}
}
