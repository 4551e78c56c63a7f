/*
 * Border styles; None is 0, and the other styles follow in declaration order from 1 to 14.
 */
using System;
namespace cyvera.RtfWriter {
	/// <summary>
	/// Border border style
	/// </summary>
	public enum BorderStyle {
		None = 0,
		Single,
		Dotted,
		Dashed,
		Double,
		DashDot,
		DashDotDot,
		Hair,
		Thick,
		Thin,
		MediumDashDot,
		MediumDashDotDot,
		MediumDashed,
		SlantDashDot,
		SlantedDashDot
	};
}
