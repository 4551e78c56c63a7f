/// <summary>
/// A marker attribute with no members, allowed only on enums.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Enum)]
internal sealed class EnumMarkerAttribute : System.Attribute
{
	public EnumMarkerAttribute() : base()
	{
	}
}
