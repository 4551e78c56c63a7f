/*
 * Sealed layout type whose private constructor just forwards the context upward.
 */
using PrivovanSoft.Document.Drawing;
using SkiaSharp;
internal sealed class ElementFactory : LayoutBase
{
	private ElementFactory(HostContextBase context)
		: base(context)
	{
	}
}
