namespace cyvera.RtfWriter {
	/// <summary>
	/// PaperOrientation (enums define different ways to display objects)
	///
	/// </summary>	
	public enum PaperOrientation
	{			
		/// <summary>
		/// Starts at 1, so 0 is not a valid orientation.
		/// </summary>
		Portrait = 1,
		Landscape = 2
	}
}
