/// <summary>
/// Leaf node that holds a single ArgbColor style and never reports itself as a container.
/// </summary>
internal sealed class FormatNode : FormatNode2
{
    private ArgbColor style;

    internal FormatNode(NodeContext context) : 
            base(context)
    {
    }

    public override bool IsContainer
    {
        get
        {
            return false;
        }
    }

    public ArgbColor Style()
    {
        return style;
    }

    public void Style(ArgbColor value)
    {
        style = value;
    }

    internal override FormatNode2 Clone(NodeContext context)
    {
        // The clone is created in the given context and copies only the style.
        FormatNode clone = new FormatNode(context);
        clone.Style(this.Style());
        return clone;
    }
}
