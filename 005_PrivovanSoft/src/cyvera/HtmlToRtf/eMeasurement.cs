namespace cyvera.HtmlToRtf
{
	/// <summary>
	/// Basic unit for measurements: width, length etc
	/// </summary>
	public enum eMeasurement
	{
		/// <summary>
		/// Pixel is 0, so an unset unit reads as pixels, not Undefined.
		/// </summary>
		Pixel,
		Point,
		Twip,
		Percent,
		Undefined
	}
}
