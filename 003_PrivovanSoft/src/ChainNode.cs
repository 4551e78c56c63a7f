/// <summary>
/// Singly linked node holding two Element4 values and an Annotation, joined through Next.
/// </summary>
internal sealed class ChainNode
{
	public Element4 Primary;

	public Element4 Secondary;

	public Annotation Detail;

	public ChainNode Next;
}
