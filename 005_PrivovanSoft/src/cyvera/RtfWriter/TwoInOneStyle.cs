namespace cyvera.RtfWriter {
	/// <summary>
	/// Two in one fit text horisontally style
	/// </summary>
	public enum TwoInOneStyle
	{
		/// <summary>
		/// NotEnabled is 0 and is distinct from None.
		/// </summary>
		NotEnabled,
		None,
		Parentheses,
		SquareBrackets,
		AngledBrackets,
		Braces
	}
}
