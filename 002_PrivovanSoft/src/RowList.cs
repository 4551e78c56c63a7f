/// <summary>
/// A CDataNode child list: while it is empty, a CDataNode is added directly after its krg link is
/// reset to null, and a NodeAxis, Part or ProcessingNode is wrapped in a new CDataNode and
/// forwarded to that node's fqw. Any other token goes to the owner's fqw, and once the list has
/// items the base Attach handles everything.
/// </summary>
internal sealed class RowList : TypedChildList<CDataNode>
{
    internal RowList(Token ut) : base(ut, ScopeFlag.aaam) { }
    internal override MatchScanner Attach(Token cqp, Context cqq)
    {
        if (Count > 0) return base.Attach(cqp, cqq);
        if (cqp is CDataNode cpj)
        {
            cqp.krg((akb)null);
            Add(cpj);
            return cqp.krf();
        }
        else if (cqp is NodeAxis || cqp is Part || cqp is ProcessingNode)
        {
            var wal = new CDataNode(cqp.krg());
            Add(wal);
            return wal.fqw(cqp, wal.krf().mfq());
        }
        return lfh().fqw(cqp, cqq);
    }
}
