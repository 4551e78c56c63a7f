/// <summary>
/// A named document node whose constructor always adds RecordFlags.Bound to the caller's flags;
/// CreateChild builds another BoundRecord through a resolved factory and passes it to Z before
/// returning it.
/// </summary>
internal class BoundRecord : ObjectBase2, IRenderable, IHandle, IPrintable, INamed, IBinaryRecord, IRecordValidated, IPersistent, ICopyable
{
	public BoundRecord(DocumentContext context, string name, string C = null, RecordFlags flags = RecordFlags.None)
		: base(context, name, C, Placement.U, flags | RecordFlags.Bound)
	{
	}

	public override IHandle FindByName(string name)
	{
		return NodeLookup.ihw(this, name);
	}

	public override DocumentNode CreateChild(DocumentContext context, bool u)
	{
		// The factory comes from Resolver and gets this node's A0Fgu and A0FgZ values, with no
		// flags.
		BoundRecord child = Resolver.Z<NodeFactory<DocumentContext, BoundRecord>>(Z()).LSFgZ(context, A0Fgu(), A0FgZ(), RecordFlags.None);
		this.Z(child, context, u);
		return child;
	}
}
