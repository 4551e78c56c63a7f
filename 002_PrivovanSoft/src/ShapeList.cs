/// <summary>
/// A child list of bim where any inserted bim whose afek() is not a beo is first given, through
/// pwl, a new beo at (0,0) built from the current afek().aeom(). While the list is empty, a bim is
/// added directly after its krg link is reset to null and other tokens go to the owner; after that
/// the base Attach is used.
/// </summary>
internal sealed class ShapeList : TypedChildList<bim>
{
    internal ShapeList(Token afq) : base(afq, ScopeFlag.aaat, ScopeFlag.aaau, ScopeFlag.aaav) { }
    protected override void InsertItem(int adj, Token cqs)
    {
        if (cqs is bim bim && !(bim.afek() is beo))
        {
            var feo = (bim)cqs;
            feo.pwl(new beo(new asd(0d, 0d), feo.afek().aeom()));
        }
        base.InsertItem(adj, cqs);
    }
    internal override MatchScanner Attach(Token keo, Context kep)
    {
        if (Count > 0) return base.Attach(keo, kep);
        if (keo is bim cph)
        {
            keo.krg((akb)null);
            Add(cph);
            return keo.krf();
        }
        return lfh().fqw(keo, kep);
    }
}
