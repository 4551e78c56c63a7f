/*
 * Holds chg elements and keeps the document's agxt() table of hc pairs in step with the marker
 * elements. Inserting a bqb or an amj finds the pair keyed by sil() or mjo(), creating it if it is
 * missing, and sets that side with fjk. Removing the marker clears that side and drops the pair
 * once its other side is also null. Inserting a cou whose ahie() is a dch replaces it with an anq
 * that keeps the same afyt().
 */
using System.Collections.Generic;

internal sealed class ElementCollection : cir<chg>
{
    private static readonly rf[] defaultTypes;
    /// <summary>
    /// Calling the constructor with no types gives an empty params array, so the eleven
    /// defaultTypes are used.
    /// </summary>
    internal ElementCollection(ayl owner, params rf[] types) : base(owner, types.Length == 0 ? defaultTypes : types)
    {
    }
    static ElementCollection()
    {
        defaultTypes = new rf[]
        {
        rf.iku,
        rf.ikw,
        rf.ikx,
        rf.iky,
        rf.ikz,
        rf.ila,
        rf.ilb,
        rf.ilc,
        rf.ild,
        rf.ilf,
        rf.ilg
        };
    }
    protected override void eqw(int index)
    {
        // The element is read before base.eqw runs, while it is still at the given index.
        ayl element = this[index];
        if (element is bqb)
        {
            bqb startMarker = (bqb)element;
            cfd document = this.pgr().ozx();
            hc markerPair = document.agxt().ikd(startMarker.sil());
            if (markerPair != null)
            {
                markerPair.fjk((bqb)null);
                // The pair stays in the table while aeap() still returns a value, so removing one
                // marker leaves the entry for its partner.
                if (markerPair.aeap() == null)
                {
                    document.agxt().Remove(markerPair);
                }
            }
        }
        else
        {
            if (element is amj)
            {
                amj endMarker = (amj)element;
                cfd document2 = this.pgr().ozx();
                hc markerPair2 = document2.agxt().ikd(endMarker.mjo());
                if (markerPair2 != null)
                {
                    markerPair2.fjk((amj)null);
                    if (markerPair2.aeao() == null)
                    {
                        document2.agxt().Remove(markerPair2);
                    }
                }
            }
        }
        // The pair table is updated first, and only then is the element removed.
        base.eqw(index);
    }
    protected override void eqx(int index, ayl element)
    {
        if (element is bqb)
        {
            bqb startMarker = (bqb)element;
            cfd document = this.pgr().ozx();
            hc markerPair = document.agxt().ikd(startMarker.sil());
            // Either marker can arrive first; whichever comes first creates the pair, and the
            // later one fills in the other side.
            if (markerPair == null)
            {
                markerPair = new hc(startMarker.sil());
                ((ICollection<hc>)document.agxt()).Add(markerPair);
            }
            markerPair.fjk(startMarker);
        }
        else
        {
            if (element is amj)
            {
                amj endMarker = (amj)element;
                cfd document2 = this.pgr().ozx();
                hc markerPair2 = document2.agxt().ikd(endMarker.mjo());
                if (markerPair2 == null)
                {
                    markerPair2 = new hc(endMarker.mjo());
                    ((ICollection<hc>)document2.agxt()).Add(markerPair2);
                }
                markerPair2.fjk(endMarker);
            }
            else
            {
                if (element is cou && (element as cou).ahie() is dch)
                {
                    cou drawing = (cou)element;
                    drawing.xsk(new anq(drawing.ahie().afyt()));
                }
            }
        }
        base.eqx(index, element);
    }
    /// <summary>
    /// With an empty collection, a dropped chg is adopted directly; anything else goes to the
    /// owner's evv.
    /// </summary>
    internal override beq eqx(ayl element, apw position)
    {
        if (base.Count > 0)
        {
            return base.eqx(element, position);
        }
        if (element is chg)
        {
            element.ozx(null);
            base.Add((chg)element);
            return element.ozw();
        }
        return this.pgr().evv(element, position);
    }
}
