/*
 * Abstract component base whose constructor stores a ComponentBinding built around the new
 * instance.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Shapes;
using PrivovanSoft.Document.Xml.Lib;
internal abstract class ControlBase : ComponentBase
{
	private protected ControlBase(HostContext context)
		: base(context)
	{
		binding = new ComponentBinding(this);
	}
}
