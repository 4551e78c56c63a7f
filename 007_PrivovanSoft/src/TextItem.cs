/// <summary>
/// Represents a node that stores its alignment, level, style and label as strings in PropertyStore,
/// and it is created with KeyNames.s and flags 3. Each getter parses its string back and falls back
/// to a default when parsing fails: JustifyToken 1, level 0, BaselineToken 5. GetStyleSheet reads
/// the alignment that Alignment writes. Label reads the value that NotifyChanged writes.
/// </summary>
internal sealed class TextItem : NodeBase3, IRenderable, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    public TextItem(DocumentContext context, string name = null)
        : base(context, KeyNames.s, name, (ElementFlags2)3u)
    {
    }

    public JustifyToken GetStyleSheet() => StringUtil.Z(PropertyStore.Z(this, PropertyKeys.B), (JustifyToken)1);

    public void Alignment(JustifyToken alignment) => PropertyStore.Z(this, PropertyKeys.B, alignment.ToString(), false);

    [System.Runtime.CompilerServices.SpecialName]
    public int Level() => StringUtil.Z(PropertyStore.Z(this, PropertyKeys.QA), 0);

    [System.Runtime.CompilerServices.SpecialName]
    public void Level(int level) => PropertyStore.Z(this, PropertyKeys.QA, level.ToString(), false);

    public BaselineToken Style() => StringUtil.Z(PropertyStore.Z(this, PropertyKeys.nA), (BaselineToken)5);

    public void Style(BaselineToken style) => PropertyStore.Z(this, PropertyKeys.nA, style.ToString(), false);

    public string Label() => PropertyStore.Z(this, PropertyKeys.V);

    public void NotifyChanged(string label) => PropertyStore.Z(this, PropertyKeys.V, label, false);
}
