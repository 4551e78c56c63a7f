/// <summary>
/// Element built with the fixed kind Zw.qA and flag value 2048; the name is optional.
/// </summary>
internal sealed class FlaggedRecord : ElementBase2
{
	public FlaggedRecord(IDocumentContext context, string name = null) : base(context, Zw.qA, name, (JC)2048)
	{
	}
}
