/// <summary>
/// Stores an owner, a slot number, arguments, a label, a target range and an enabled flag, all set
/// in the constructor. Only the target can change afterwards. Invoke passes Slot to the owner's neh
/// method.
/// </summary>
internal sealed class ScheduledInvocation
{
	private bool enabled;

	private CellRange target;

	private string label;

	private lX owner;

	internal int Slot;

	private object[] arguments;

	public bool IsEnabled()
	{
		return this.enabled;
	}

	public CellRange GetTarget()
	{
		return this.target;
	}

	public void SetTarget(CellRange range)
	{
		this.target = range;
	}

	public string GetLabel()
	{
		return this.label;
	}

	internal object[] GetArguments()
	{
		return this.arguments;
	}

	public void Invoke()
	{
		this.owner.neh(this.Slot);
	}

	internal ScheduledInvocation(lX owner, int slot, object[] arguments, string label, CellRange target, bool enabled)
	{
		this.enabled = enabled;
		this.owner = owner;
		this.Slot = slot;
		this.arguments = arguments;
		this.label = label;
		this.target = target;
	}
}
