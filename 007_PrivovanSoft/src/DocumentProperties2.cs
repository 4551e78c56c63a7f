/// <summary>
/// Document metadata node. Its title, subject, author, creator and style-sheet text are read and
/// written through PropertyStore.Z rather than fields. Each getter calls the two-argument overload
/// with a PropertyKeys member, and its setter calls the four-argument overload with the same
/// member, the value and false. The constructor passes KeyNames.b, the optional title and element
/// flags 3 to NodeBase3.
/// </summary>
internal sealed class DocumentProperties2 : NodeBase3, Message, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer,
IParentNode, IVersioned, IAnchor, IDescribed {

    public DocumentProperties2(DocumentContext document, string title = null) : base(document, KeyNames.b, title, (ElementFlags2)3) {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Title() {
        return PropertyStore.Z((NodeBase)this, PropertyKeys.y);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Title(string value) {
        PropertyStore.Z((NodeBase)this, PropertyKeys.y, value, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Subject() {
        return PropertyStore.Z((NodeBase)this, PropertyKeys.A);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Subject(string value) {
        PropertyStore.Z((NodeBase)this, PropertyKeys.A, value, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Author() {
        return PropertyStore.Z((NodeBase)this, PropertyKeys.u);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Author(string value) {
        PropertyStore.Z((NodeBase)this, PropertyKeys.u, value, false);
    }

    public string GetStyleSheet() {
        return PropertyStore.Z((NodeBase)this, PropertyKeys.C);
    }

    /// <summary>
    /// Despite its name, this writes under PropertyKeys.C, the key GetStyleSheet reads, so it pairs
    /// with that getter the way each Title or Subject setter pairs with its getter.
    /// </summary>
    public void NotifyChanged(string value) {
        PropertyStore.Z((NodeBase)this, PropertyKeys.C, value, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Creator() {
        return PropertyStore.Z((NodeBase)this, PropertyKeys.Z);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Creator(string value) {
        PropertyStore.Z((NodeBase)this, PropertyKeys.Z, value, false);
    }

    /// <summary>
    /// Hands this node to FFgZ on each IMessageHandler from UFgu().UAFgZ(), in that sequence's
    /// order; nothing happens when the sequence is empty.
    /// </summary>
    public void ApplyToAnnotations() {
        foreach (IMessageHandler item in this.UFgu().UAFgZ()) {
            item.FFgZ(this);
        }
    }
}
