/// <summary>
/// Refresh calls the inherited Z with the bdv and bdw members of the inherited u field;
/// construction only passes the selector to the base class.
/// </summary>
internal sealed class LayoutRefresher : KD
{
    public LayoutRefresher(AD pSelector) : base(pSelector)
    {
    }

    public override void Refresh()
    {
        this.Z(this.u.bdv, this.u.bdw);
    }
}
