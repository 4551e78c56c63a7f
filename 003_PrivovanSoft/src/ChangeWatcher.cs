/// <summary>
/// Watches a target, keeps the last evaluated boolean state under the source's name, and raises an
/// EventKind.k event only when a change on the target flips that state; handlers register through
/// AddChangedHandler.
/// </summary>
internal sealed class ChangeWatcher : EventHost, @in, IBorderable
{
	private readonly zx source;
	
	private bool isSet;
	
	public ChangeWatcher(vC target, zx source) : base()
	{
		this.source = source;
		this.isSet = this.Evaluate(target);
		target.L += this.OnTargetChanged;
	}
	
	public void AddChangedHandler(EventHandlerArgs handler)
	{
		this.hFgZ(EventKind.k, handler, false);
	}
	
	public void RemoveChangedHandler(EventHandlerArgs handler)
	{
		this.hFgu(EventKind.k, handler, false);
	}
	
	public string Name
	{
		get
		{
			return this.source.Z;
		}
	}
	
	public zx Source
	{
		get
		{
			return this.source;
		}
	}
	
	public bool IsSet
	{
		get
		{
			return this.isSet;
		}
	}
	
	private bool Evaluate(vC target)
	{
		return false;
	}
	
	private void OnTargetChanged(object sender, EventArgsBase e)
	{
		bool flag = this.Evaluate((vC)sender);
		if (flag != this.isSet)
		{
			// The event is raised before isSet is updated, so a handler that reads IsSet during it
			// still sees the previous value.
			this.hFgZ(new Gx(EventKind.k, false, false, this.source.Z, flag));
		}
		this.isSet = flag;
	}
}
