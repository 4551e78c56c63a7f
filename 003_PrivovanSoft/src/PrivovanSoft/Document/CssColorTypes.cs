namespace PrivovanSoft.Document
{
	/// <summary>
	/// Specifies RGB color presentation for attributes values in .css files.
	/// </summary>
	public enum CssColorTypes
	{
		/// <summary>
		/// &lt;RRGGBB[AA]&gt; color is defined as an RGB hexadecimal triplet, optionally including an alpha channel. The component values are directly read in Hexadecimal-encoded binary-to-text format.
		/// </summary>
		RgbHex,

		/// <summary>
		/// rgb[a](&lt;r&gt;,&lt;g&gt;,&lt;b&gt;[,&lt;a&gt;]?) color is defined as three or four comma-separated values, representing the red (R), green (G), blue (B) and optionally opacity (A) of the color.
		/// </summary>
		Rgba
	}
}
