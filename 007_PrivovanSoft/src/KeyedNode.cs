/// <summary>
/// Read-only node created with the KeyNames.ph kind and an optional name.
/// </summary>
[Marker]
internal sealed class KeyedNode : NodeBase3
{
  // Constructors
  public KeyedNode(DocumentContext context, string? name = null) : base(context, KeyNames.ph, name, ElementFlags2.ReadOnly)
  {
  }
}
