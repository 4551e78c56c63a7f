/*
 * Filter that accepts a node only when it is the same object reference that GetSource() returns.
 */
#pragma warning disable 1591

internal sealed class SelfMatcher : FilterBase
{
	public SelfMatcher(IInputElement element, string selector) : base(element, selector, true)
	{
	}

	public override bool Accepts(StyledNode node)
	{
		return (object) node == (object) this.GetSource();
	}
}
