/*
 * Sealed surface type whose private constructor just forwards its context.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.FormFields;
using PrivovanSoft.Document.Xml.Lib;
internal sealed class Surface : SurfaceBase
{
	private Surface(HostContext context)
		: base(context)
	{
	}
}
