/// <summary>
/// Node created with key KA, an optional name and flag value 2048.
/// </summary>
internal sealed class ThemeStyle : NodeBase3
{
    public ThemeStyle(DocumentContext context, string name = null)
        : base(context, KeyNames.KA, name, (ElementFlags2)2048u)
    {
    }
}
