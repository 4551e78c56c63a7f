/*
 * Document node with two string properties that read and write property-store entries under two
 * keys; the constructor falls back to a default tag name when none is given.
 */
#nullable disable

internal sealed class NamedTextItem : NodeBase3, Td, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	public NamedTextItem(DocumentContext context, string name = null, string prefix = null) : base(context, name ?? KeyNames.h, prefix, (ElementFlags2)0u)
	{
	}

	public string TdFgZ
	{
		get
		{
			return PropertyStore.Z(this, PropertyKeys.Jh);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.Jh, value, false);
		}
	}

	public string TdFgu
	{
		get
		{
			return PropertyStore.Z(this, PropertyKeys.Sh);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.Sh, value, false);
		}
	}
}
