using System;
namespace cyvera.HtmlToRtf
{
	/// <summary>
	/// Type of value for some <see cref="eCssStyleName"/> and their acceptance
	/// </summary>
	public enum eValueType
	{
		/// <summary>
		/// Numeric is 0, so an unset value type reads as Numeric.
		/// </summary>
		Numeric,
		Color,
		BgColor,
		BorderType,
		String,
		NullString,
		Align,
		FontSize,
		FontWeight,
		FontStyle,
		FontVariant,
		FontStyleVariantWeight,
		FontFamily,
		Undefined
	}
}
