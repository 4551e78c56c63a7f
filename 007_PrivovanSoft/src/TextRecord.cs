/// <summary>
/// Node created with KeyNames.AA and ElementFlags2.Special; the name is optional and defaults to
/// null.
/// </summary>
internal sealed class TextRecord : NodeBase3 { public TextRecord(DocumentContext context, string name = null) : base(context, KeyNames.AA, name, ElementFlags2.Special) { } }
