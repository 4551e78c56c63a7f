/// <summary>
/// Document node built with a fixed key name and flag set, optionally named.
/// </summary>
internal sealed class FormElement : DocumentNode
{
    public FormElement(DocumentContext context, string name = null) : base(context, KeyNames.fh, name, (ElementFlags2)131138u)
    {
    }
}
