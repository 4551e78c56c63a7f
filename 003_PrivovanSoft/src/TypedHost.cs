/*
 * Non-sealed binder host with a private protected constructor that only forwards its context.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Drawing.Interactive;
using PrivovanSoft.Document.Xml.Lib;
internal class TypedHost : BinderBase
{
	private protected TypedHost(HostContext context)
		: base(context)
	{
	}
}
