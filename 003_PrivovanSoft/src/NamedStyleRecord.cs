internal sealed class NamedStyleRecord : ControlBase
{
	/// <summary>
	/// A style control that uses the named-style curve defaults and the Style flag.
	/// </summary>
	public NamedStyleRecord(ContainerContext context, string name = null)
		: base(context, CurveDefaults.NamedStyle, name, ElementFlags.Style)
	{
	}
}
