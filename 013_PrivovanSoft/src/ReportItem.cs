/// <summary>
/// Element built by passing Zw.p, an optional name and (JC)6 to its base.
/// </summary>
internal sealed class ReportItem : ElementBase2
{
    public ReportItem(IDocumentContext context, string name = null) : base(context, Zw.p, name, (JC)6u)
    {
    }
}
