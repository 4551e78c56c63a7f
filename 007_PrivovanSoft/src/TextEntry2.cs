/// <summary>
/// Element node built with name KeyNames.J and flags 3. Address and Value are string properties
/// stored through PropertyStore under LookupText015 and LookupText001, and both setters pass false
/// as the last argument.
/// </summary>
internal sealed class TextEntry2 : NodeBase3, Sd, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
  public TextEntry2(DocumentContext context, string prefix = null)
    : base(context, KeyNames.J, prefix, (ElementFlags2) 3U)
  {
  }

  public string Address
  {
    get
    {
      return PropertyStore.Z((NodeBase) this, PropertyKeys.LookupText015);
    }
    set
    {
      PropertyStore.Z((NodeBase) this, PropertyKeys.LookupText015, value, false);
    }
  }

  public string Value
  {
    get
    {
      return PropertyStore.Z((NodeBase) this, PropertyKeys.LookupText001);
    }
    set
    {
      PropertyStore.Z((NodeBase) this, PropertyKeys.LookupText001, value, false);
    }
  }
}
