/// <summary>
/// An attribute that may be placed several times on most kinds of declarations and is not
/// inherited; it carries one string, set by the constructor and returned by Label().
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface | System.AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
internal sealed class DomNameAttribute : System.Attribute
{
	private string label;

	public DomNameAttribute(string label)
	{
		SetLabel(label);
	}

	public string Label()
	{
		return label;
	}

	private void SetLabel(string value)
	{
		label = value;
	}
}
