/// <summary>
/// A ControlBase built with CurveDefaults.gA and ElementFlags.u that adds no members of its own.
/// </summary>
internal sealed class TaggedItem : ControlBase
{
	public TaggedItem(ContainerContext context, string name = null)
		: base(context, CurveDefaults.gA, name, ElementFlags.u)
	{
	}
}
