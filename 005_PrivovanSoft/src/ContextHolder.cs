/// <summary>
/// Pairs a ByteSegment fixed at construction with an rr target that starts null and can be replaced
/// at any time through SetTarget.
/// </summary>
internal sealed class ContextHolder : Tr
{
	private readonly ByteSegment context;

	private rr target;

	public ContextHolder(ByteSegment context)
	{
		this.context = context;
	}

	public ByteSegment GetContext()
	{
		return context;
	}

	public rr GetTarget()
	{
		return target;
	}

	public void SetTarget(rr value)
	{
		target = value;
	}
}
