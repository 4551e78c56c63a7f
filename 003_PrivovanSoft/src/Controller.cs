internal sealed partial class Controller : ControllerBase
{
	/// <summary>
	/// Private constructor, so instances come only from code inside this class.
	/// </summary>
	private Controller(HostContext context)
		: base(context)
	{
		// The binding wraps this instance once base construction completes.
		controllerBinding = new ControllerBinding(this);
	}
}
