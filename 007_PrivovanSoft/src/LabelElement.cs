/// <summary>
/// Element whose style sheet text is kept in PropertyStore under key B. GetStyleSheet falls back to
/// HeaderKeys.HeaderKey07 when the store returns null, and NotifyChanged writes a new value under
/// the same key.
/// </summary>
internal sealed class LabelElement : NodeBase3, Gt, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed {
    public LabelElement(DocumentContext context, string name = null) : base(context, KeyNames.Y, name, (ElementFlags2) (1 << 1 | 1 << 6)) {
    }

    public string GetStyleSheet() {
        return PropertyStore.Z(this, PropertyKeys.B) ?? HeaderKeys.HeaderKey07;
    }

    public void NotifyChanged(string value) {
        PropertyStore.Z(this, PropertyKeys.B, value.ToString(), false);
    }
}
