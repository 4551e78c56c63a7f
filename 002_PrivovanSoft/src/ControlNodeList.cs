/*
 * Keeps a registry in step with a list of NodeAxis children. Inserting a ue or df looks up a cmx
 * in the owner's aekw collection by its ice() or eri() key, creates one if none exists, and links
 * the node to it. Removing unlinks the node and drops the cmx once its other slot is also empty.
 * Nodes carrying an afod() value are registered with hcw on insert and released with hcy on
 * removal.
 */
using System.Collections.Generic;
using AngleSharp.Dom;

internal sealed class ControlNodeList : TypedChildList<NodeAxis>
{
    /// <summary>
    /// Used whenever the constructor is called with no flags.
    /// </summary>
    private static readonly ScopeFlag[] DefaultFlags = new ScopeFlag[] { ScopeFlag.aaar, ScopeFlag.aaan, ScopeFlag.aaao, ScopeFlag.aaap, ScopeFlag.aaaq, ScopeFlag.aaat, ScopeFlag.aaau, ScopeFlag.aaav, ScopeFlag.aaas, ScopeFlag.aaax, ScopeFlag.aaaz, ScopeFlag.aaaw };
    internal ControlNodeList(Token via, params ScopeFlag[] vb) : base(via, vb.Length == 0 ? DefaultFlags : vb) { }
    protected override void RemoveAt(int abe)
    {
        var adg = this[abe];
        cmx cmx;
        if (adg is ue ue)
        {
            var iz = lfh().krg();
            cmx = iz.aekw().yul(ue.ice());
            if (cmx != null)
            {
                cmx.vzo((ue)null);
                // After the ue link is cleared, the cmx is removed from aekw only when afzd() also
                // returns null.
                if (cmx.afzd() == null) iz.aekw().Remove(cmx);
            }
        }
        else if (adg is df df)
        {
            var ala = lfh().krg();
            cmx = ala.aekw().yul(df.eri());
            if (cmx != null)
            {
                cmx.vzo((df)null);
                if (cmx.afzc() == null) ala.aekw().Remove(cmx);
            }
        }
        // This cleanup runs before base.RemoveAt, while the item is still in the list, and it
        // clears afod so the value is not released twice.
        if (adg.afod() != null)
        {
            adg.krg().aelc().hcy(adg.afod());
            adg.tah(null);
        }
        base.RemoveAt(abe);
    }
    protected override void InsertItem(int cqq, Token cqr)
    {
        NodeAxis akz = (NodeAxis)cqr;
        if (akz is ue ue)
        {
            var cqk = lfh().krg();
            var alb = cqk.aekw().yul(ue.ice());

            // Creating the entry only when the lookup fails means nodes with the same key share
            // one cmx.
            if (alb == null)
            {
                alb = new cmx(ue.ice());
                ((ICollection<cmx>)cqk.aekw()).Add(alb);
            }

            alb.vzo(ue);
        }
        else if (akz is df df)
        {
            var cqt = lfh().krg();
            var alc = cqt.aekw().yul(df.eri());
            if (alc == null)
            {
                alc = new cmx(df.eri());
                ((ICollection<cmx>)cqt.aekw()).Add(alc);
            }
            alc.vzo(df);
        }
        else if (akz is bim bim && bim.afek() is beo beo)
        {
            bim.pwl(new fa(bim.afek().aeom()));
        }
        if (akz.afod() != null)
        {
            akz.krg().aelc().hcw(akz.afod());
        }
        base.InsertItem(cqq, cqr);
    }
    internal override MatchScanner Attach(Token np, Context nq)
    {
        // Only the first token is added directly, after its krg link is reset to null; once the
        // list has items, attaching goes to the base, and tokens that are not NodeAxis go to the
        // owner's fqw.
        if (Count > 0) return base.Attach(np, nq);
        if (np is NodeAxis ho)
        {
            ho.krg((akb)null);
            Add(ho);
            return np.krf();
        }
        return lfh().fqw(np, nq);
    }
}
