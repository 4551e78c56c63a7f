/// <summary>
/// Holds cou elements of kinds ila, ilb and ilc. On insertion, a cou whose ahie() is not a dch gets
/// a new dch at (0, 0) that carries the old value's afyt(). When the collection is empty, a dropped
/// cou is adopted directly and anything else is passed to the owner's evv.
/// </summary>
internal sealed class CurveCollection : cir<cou>
{
    internal CurveCollection(ayl owner) : base(owner, new rf[]
    {
        rf.ila,
        rf.ilb,
        rf.ilc
    })
    {
    }
    protected override void eqx(int index, ayl element)
    {
        if (element is cou && !((element as cou).ahie() is dch))
        {
            cou drawing = (cou)element;
            drawing.xsk(new dch(new bvg(0.0, 0.0), drawing.ahie().afyt()));
        }
        base.eqx(index, element);
    }
    internal override beq eqx(ayl element, apw position)
    {
        // Once the collection holds an element, the base class handles every drop.
        if (Count > 0)
        {
            return base.eqx(element, position);
        }
        if (element is cou)
        {
            element.ozx(null);
            Add((cou)element);
            return element.ozw();
        }
        return pgr().evv(element, position);
    }
}
