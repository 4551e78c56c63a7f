/// <summary>
/// Child list of czt groups only.
/// </summary>
internal sealed class GroupCollection : cir<czt>
{
    internal GroupCollection(ayl owner) : base(owner, new rf[]
    {
        rf.ikc
    })
    {
    }
    internal override beq eqx(ayl element, apw position)
    {
        if (base.Count > 0)
        {
            return base.eqx(element, position);
        }
        if (element is czt)
        {
            element.ozx(null);
            base.Add((czt)element);
            return element.ozw();
        }
        // Loose content added to an empty list is wrapped in a new czt group, which then receives
        // it at its own start position.
        if (element is chg || element is bou || element is axy)
        {
            czt group = new czt(element.ozx());
            base.Add(group);
            return group.evv(element, group.ozw().qhf());
        }
        return this.pgr().evv(element, position);
    }
}
