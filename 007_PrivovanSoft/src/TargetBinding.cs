/// <summary>
/// Event holding a PU target. A true first argument selects Constants.JA instead of Constants.TA,
/// and both base flags are false.
/// </summary>
sealed class TargetBinding: DomEvent
{
	private PU target;

	public TargetBinding(PU target, bool first): base(first ? Constants.JA : Constants.TA, false, false)
	{
		SetTarget(target);
	}

	public PU Target()
	{
		return target;
	}

	private void SetTarget(PU value)
	{
		target = value;
	}
}
