/// <summary>
/// Element whose Caption get and set both call hR.Z with FR.Jh. A null name becomes Zw.BA, and the
/// base flag is 2 if JE.Z(name, Zw.lA) is true, else 0.
/// </summary>
internal sealed class ElementWithCaption : Qw, ut, nw, G0, c0, h, q0, A0, X0, P0, yS
{
    public ElementWithCaption(tS owner, string name = null, string prefix = null) : 
            base(owner, name ?? Zw.BA, prefix, (JC)(uint)(JE.Z(name, Zw.lA) ? 2 : 0))
    {
    }

    public string Caption
    {
        get
        {
            return hR.Z((WR)this, FR.Jh);
        }

        set
        {
            hR.Z((WR)this, FR.Jh, value, false);
        }
    }
}
