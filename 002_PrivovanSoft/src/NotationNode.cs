/// <summary>
/// DOM node exposed as Notation that keeps public and system identifiers as plain settable strings,
/// created with node category 12 and no flags.
/// </summary>
[DomName("Notation")]
internal sealed class NotationNode : DocumentNode
{
	private string publicId;

	private string systemId;

	public NotationNode(DocumentContext context, string name)
		: base(context, name, (NodeCategory)12, (RecordFlags)0u)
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

	public override DocumentNode Clone(DocumentContext context, bool deep)
	{
		// The clone starts with null publicId and systemId, since the constructor sets only
		// context and name; anything beyond that is left to Z.
		NotationNode clone = new NotationNode(context, N0Fgu());
		this.Z(clone, context, deep);
		return clone;
	}
}
