/// <summary>
/// Holds a notation's public and system identifiers as plain settable strings exposed under DOM
/// names. CloneNode creates a Notation with the same c0Fgu name in the target context and passes it
/// to Z with the deep flag.
/// </summary>
[DomName("Notation")]
internal sealed class Notation : ContainerNode3
{
	private string publicId;

	private string systemId;

	public Notation(DocumentContext context, string name)
		: base(context, name, (ElementKind)12, (ElementFlags2)0u)
	{
	}

	[DomName("publicId")]
	public string PublicId
	{
		get
		{
			return publicId;
		}
		set
		{
			publicId = value;
		}
	}

	[DomName("systemId")]
	public string SystemId
	{
		get
		{
			return systemId;
		}
		set
		{
			systemId = value;
		}
	}

	public override ContainerNode3 CloneNode(DocumentContext context, bool deep)
	{
		Notation result = new Notation(context, c0Fgu());
		Z(result, context, deep);
		return result;
	}
}
