/// <summary>
/// An element that only passes Zw.PA and JC.Block as fixed kind arguments to ElementBase2.
/// </summary>
internal sealed class ReportBlock : ElementBase2
{
	public ReportBlock(IDocumentContext context, string name = null) : base(context, Zw.PA, name, JC.Block)
	{
	}
}
