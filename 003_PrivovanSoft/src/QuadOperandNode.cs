/// <summary>
/// Immutable expression node holding exactly four operands, set once in the constructor. Children
/// builds a new four-element array on each call, in operand order. ToDisplayString passes those
/// children and a StringTable string to RuleBuilder.u, then passes its result with the fixed name
/// from CommonStrings.M to Convert2.kis. The operand getters return the stored references.
/// </summary>
internal sealed class QuadOperandNode : INode, IChildHost
{
    public QuadOperandNode(INode operand1, INode operand2, INode operand3, INode operand4)
    {
        this.operand1 = operand1;
        this.operand2 = operand2;
        this.operand3 = operand3;
        this.operand4 = operand4;
    }

    public string Name()
    {
        return CommonStrings.M;
    }

    public INode[] Children()
    {
        return new INode[]
        {
            this.operand1,
            this.operand2,
            this.operand3,
            this.operand4
        };
    }

    public string ToDisplayString()
    {
        return Convert2.kis(this.Name(), RuleBuilder.u<INode>(this.Children(), StringTable.Z(-1806760902)));
    }

    public INode Operand1()
    {
        return this.operand1;
    }

    public INode Operand2()
    {
        return this.operand2;
    }

    public INode Operand3()
    {
        return this.operand3;
    }

    public INode Operand4()
    {
        return this.operand4;
    }

    private readonly INode operand1;

    private readonly INode operand2;

    private readonly INode operand3;

    private readonly INode operand4;
}
