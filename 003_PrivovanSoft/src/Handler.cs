/*
 * Sealed controller whose private constructor only passes its context to ControllerBase.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Exceptions;
internal sealed class Handler : ControllerBase
{
	private Handler(HostContext context)
		: base(context)
	{
	}
}
