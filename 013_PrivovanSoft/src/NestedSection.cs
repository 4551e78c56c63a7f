/// <summary>
/// Section node of fixed kind that is named or unnamed; CreateNested builds a new section with this
/// one's name in the given context and passes it to base Z with the deep flag.
/// </summary>
internal sealed class NestedSection : fR, SR, VR, IRenderTarget, IEventTarget, ITextSerializer, X0, P0
{
	internal NestedSection(IDocumentContext context)
		: this(context, string.Empty)
	{
	}

	internal NestedSection(IDocumentContext context, string name)
		: base(context, StringTable.Z(401689586), (QC)8, name)
	{
	}

	public override iR CreateNested(IDocumentContext context, bool deep)
	{
		NestedSection section = new NestedSection(context, VRFgZ());
		Z((iR)section, context, deep);
		return section;
	}
}
