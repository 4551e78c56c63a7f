/// <summary>
/// Element with a Target that can only be set inside the assembly and a Label whose get and set
/// call hR.Z with FR.M. The base always gets Zw.eA and flag 2.
/// </summary>
internal sealed class ElementWithLabel : Qw
{
    private rU target;

    public ElementWithLabel(tS owner, string name = null) : 
            base(owner, Zw.eA, name, (JC)2u)
    {
    }

    public rU Target()
    {
        return target;
    }

    internal void Target(rU value)
    {
        target = value;
    }

    public string Label()
    {
        return hR.Z((WR)this, FR.M);
    }

    public void Label(string value)
    {
        hR.Z((WR)this, FR.M, value, false);
    }
}
