/// <summary>
/// Inline document node created with the KeyNames.D key, whose Text accessor pair reads through the
/// inherited c0Fgy and writes through ContainerNode3's c0Fgu, keeping no text state of its own.
/// </summary>
internal sealed class TextElement3 : NodeBase3, lt, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    public TextElement3(DocumentContext context, string name = null) : base(context, KeyNames.D, name, ElementFlags2.Inline)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Text()
    {
        return this.c0Fgy();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Text(string value)
    {
        ((ContainerNode3)this).c0Fgu(value);
    }
}
