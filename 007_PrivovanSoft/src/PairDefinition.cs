/// <summary>
/// Node pairing two child nodes and deriving one name from their CombinedName values, with two
/// ordered name pairs mapped to fixed results.
/// </summary>
internal sealed class PairDefinition : ExpressionBase, INode
{
    private readonly INode first;
    private readonly INode second;

    public PairDefinition(INode first, INode second)
    {
        this.first = first;
        this.second = second;
    }

    public INode First()
    {
        return first;
    }

    public INode Second()
    {
        return second;
    }

    public string CombinedName
    {
        get
        {
            string firstName = first.CombinedName;
            string secondName = second.CombinedName;
            // Both checks ignore case and depend on order: xA then dA yields EA, and the reverse
            // yields vA.
            if (StringUtil.EqualsIgnoreCase(firstName, EasingNames.xA) && StringUtil.EqualsIgnoreCase(secondName, EasingNames.dA))
            {
                return EasingNames.EA;
            }
            if (StringUtil.EqualsIgnoreCase(secondName, EasingNames.xA) && StringUtil.EqualsIgnoreCase(firstName, EasingNames.dA))
            {
                return EasingNames.vA;
            }
            // This equality is case-sensitive, so names that differ only in case fall through to
            // the joined form.
            if (firstName == secondName)
            {
                return firstName;
            }
            return firstName + EmbeddedStrings.GetString(-1352011435) + secondName;
        }
    }
}
