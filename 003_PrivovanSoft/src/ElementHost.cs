/*
 * Sealed layout type whose private constructor only hands the context to LayoutBase.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Fonts;
using PrivovanSoft.Document.Inline;
using PrivovanSoft.Document.Shapes;
using SkiaSharp;
internal sealed class ElementHost : LayoutBase
{
	private ElementHost(HostContextBase context)
		: base(context)
	{
	}
}
