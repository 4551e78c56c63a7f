namespace cyvera.RtfWriter
{
	/// <summary>
	/// Display (enums define different ways to display objects)
	///
	/// </summary>	
	public enum Align
	{
		/// <summary>
		/// None is 0 and means no alignment was given, which is distinct from Left.
		/// </summary>
		None = 0,
		Left,
		Right,
		Center,
		FullyJustify,
		Distributed		
	}
}
