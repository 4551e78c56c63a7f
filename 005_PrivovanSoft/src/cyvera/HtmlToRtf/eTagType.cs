namespace cyvera.HtmlToRtf
{
	/// <summary>
	/// Describes the type of tag
	/// </summary>
	public enum eTagType
	{
		/// <summary>
		/// Opening is 0, so an unset tag type reads as Opening.
		/// </summary>
		Opening,
		Closing,
		Undefined,
		Comments,
		Single
	}	
}
