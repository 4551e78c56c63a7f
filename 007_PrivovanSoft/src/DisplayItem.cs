/// <summary>
/// A document node created with the KeyNames.DA key and an optional prefix. Its display name is
/// kept in PropertyStore under PropertyKeys.JA. GetContent resolves that name through mvw().bSFgZ
/// and returns the result only if it is a StyledNode that is also an IFolder; otherwise, or when
/// the name is null or empty, it returns null. GetOwner returns FindAncestor().
/// </summary>
internal sealed class DisplayItem : NodeBase3, INamed3, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	public DisplayItem(DocumentContext context, string prefix = null)
		: base(context, KeyNames.DA, prefix, default(ElementFlags2))
	{
	}

	public StyledNode GetContent()
	{
		string name = GetDisplayName();
		if (!string.IsNullOrEmpty(name) && mvw().bSFgZ(name) is StyledNode content && content is IFolder)
		{
			return content;
		}
		return null;
	}

	public string GetDisplayName()
	{
		return PropertyStore.Z(this, PropertyKeys.JA);
	}

	public void SetDisplayName(string value)
	{
		PropertyStore.Z(this, PropertyKeys.JA, value, false);
	}

	public ItemState GetOwner()
	{
		return FindAncestor();
	}
}
