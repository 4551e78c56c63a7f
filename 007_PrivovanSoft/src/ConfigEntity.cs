/// <summary>
/// Block container node created under KeyNames.RA that keeps no fields for its string and flag
/// properties. DisplayName3, Description8, Category, Tag and IsEnabled are read from and written to
/// PropertyStore, keyed by PropertyKeys entries. Description8 reads through PropertyStore.u, while
/// the other strings read through PropertyStore.Z. The constructor sets Mode to ItemMode.None, and
/// Mode has no setter. Owner always returns null.
/// </summary>
internal sealed class ConfigEntity : NodeBase3, IDataRecord2, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	private ItemMode mode;

	public ConfigEntity(DocumentContext context, string name = null) : base(context, KeyNames.RA, name, ElementFlags2.IsBlock | ElementFlags2.IsContainer)
	{

		this.mode = ItemMode.None;
	}

	public string DisplayName3
	{
		get
		{
			return PropertyStore.Z(this, PropertyKeys.dh);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.dh, value, false);
		}
	}

	public string Description8
	{
		get
		{
			return PropertyStore.u(this, PropertyKeys.i);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.i, value, false);
		}
	}

	public string Category
	{
		get
		{
			return PropertyStore.Z(this, PropertyKeys.Y);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.Y, value, false);
		}
	}

	public string Tag
	{
		get
		{
			return PropertyStore.Z(this, PropertyKeys.D);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.D, value, false);
		}
	}

	public bool IsEnabled
	{
		get
		{
			return PropertyStore.mti(this, PropertyKeys.xh);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.xh, value);
		}
	}

	public ItemMode Mode
	{
		get
		{
			return this.mode;
		}
	}

	public ItemOwner Owner
	{
		get
		{
			return null;
		}
	}
}
