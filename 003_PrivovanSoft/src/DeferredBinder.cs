/*
 * Abstract binder that wraps its ResolveHost, ResolveContext and Reset methods in a
 * DeferredActions object.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Lib;
internal abstract partial class DeferredBinder : BinderBase
{
	private protected DeferredBinder(BinderContext context)
		: base(context)
	{
		callbacks = new DeferredActions(ResolveHost, ResolveContext, Reset);
	}
}
