/*
 * CSS border style keywords, plus Inherit and a final Unknown for unmatched input.
 */
using System;

namespace cyvera.HtmlToRtf
{
	//http://www.w3.org/TR/CSS2/box.html#border-style-properties
	public enum eBorderType {
		None,
		Hidden,
		Dotted,
		Dashed,
		Solid,
		Double,
		Groove,
		Ridge,
		Inset,
		Outset,
		Inherit,
		Unknown
	}
}
