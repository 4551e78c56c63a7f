/// <summary>
/// Carries one Behavior value, stored and returned unchanged under DOM names.
/// </summary>
[DomName("ScrollOptions")]
internal class ObjectBase
{
	private W0 behavior;

	[DomName("behavior")]
	public W0 Behavior
	{
		get
		{
			return behavior;
		}
		set
		{
			behavior = value;
		}
	}
}
