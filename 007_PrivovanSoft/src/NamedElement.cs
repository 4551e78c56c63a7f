/// <summary>
/// Element node with the fixed key KeyNames.GA and flag olZ; the name is optional.
/// </summary>
internal sealed class NamedElement : NodeBase3
{
    public NamedElement(DocumentContext context, string name = null) : base(context, KeyNames.GA, name, ElementFlags2.olZ)
    {                        
    }
}
