/// <summary>
/// Node built with the Annotation key and the TextContent flag. Its Note and Title live in the
/// PropertyStore under their property keys, not in fields of this class.
/// </summary>
internal sealed class AnnotationItem : NodeBase3, IAnnotation, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	public AnnotationItem(DocumentContext context, string name = null) : base(context, KeyNames.Annotation, name, ElementFlags2.TextContent)
	{
	}
	public string Note
	{
		get
		{
			return PropertyStore.GetString((NodeBase)this, PropertyKeys.Note);
		}
		set
		{
			PropertyStore.SetString((NodeBase)this, PropertyKeys.Note, value, false);
		}
	}
	public string Title
	{
		get
		{
			return PropertyStore.GetString((NodeBase)this, PropertyKeys.Title);
		}
		set
		{
			PropertyStore.SetString((NodeBase)this, PropertyKeys.Title, value, false);
		}
	}
}
