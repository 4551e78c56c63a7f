/// <summary>
/// Element node built with name KeyNames.u and flags 49234. Its Name property reads and writes the
/// LookupText150 value through PropertyStore.
/// </summary>
internal sealed class ResourceNameEntry : NodeBase3, StyleNode, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
  public ResourceNameEntry(DocumentContext context, string prefix = null)
    : base(context, KeyNames.u, prefix, (ElementFlags2) 49234U)
  {
  }

  /// <summary>The Name.</summary>
  public string Name
  {
    get
    {
      return PropertyStore.Z((NodeBase) this, PropertyKeys.LookupText150);
    }
    set
    {
      PropertyStore.Z((NodeBase) this, PropertyKeys.LookupText150, value, false);
    }
  }
}
