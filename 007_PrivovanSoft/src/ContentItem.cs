/// <summary>
/// Exposes a container node's title, description, category, notes and enabled, visible and
/// read-only flags as properties stored in PropertyStore under PropertyKeys entries. String values
/// go through PropertyStore.Z with a false final argument, and booleans are read with mti and
/// written with Z. LinkedStyle stores only the target node's Id and resolves that id on every read.
/// Two flags, read by GetStyleSheet and IsLocked and set by ScheduleActivation and IsLocked(bool),
/// live in plain fields outside the property store.
/// </summary>
internal sealed class ContentItem : NodeBase3, cd, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	public ContentItem(DocumentContext context, string id = null) : base(context, KeyNames.d, id, ElementFlags2.Container)
	{
	}

	internal bool GetStyleSheet()
	{
		return this._activationScheduled;
	}

	internal void ScheduleActivation(bool value)
	{
		this._activationScheduled = value;
	}

	internal bool IsLocked()
	{
		return this._locked;
	}

	internal void IsLocked(bool value)
	{
		this._locked = value;
	}

	public StyledNode LinkedStyle
	{
		get
		{
			// An empty or missing id returns null without a lookup; the `as` cast also yields null
			// when the id resolves to a node that is not a StyledNode.
			string text = PropertyStore.Z(this, PropertyKeys.Gh);
			if (!string.IsNullOrEmpty(text))
			{
				return PropertyStore.StORFgZ(this).bSFgZ(text) as StyledNode;
			}
			return null;
		}
		set
		{
			// Assigning null does nothing, so a previously stored id stays in place and the getter
			// keeps resolving it.
			if (value != null)
			{
				PropertyStore.Z(this, PropertyKeys.Gh, value.Id, false);
			}
		}
	}

	public string Title
	{
		get
		{
			return PropertyStore.Z(this, PropertyKeys.x);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.x, value, false);
		}
	}

	public string Description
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

	public string Category
	{
		get
		{
			return PropertyStore.Z(this, PropertyKeys.Kh);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.Kh, value, false);
		}
	}

	public bool IsEnabled
	{
		get
		{
			return PropertyStore.mti(this, PropertyKeys.p);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.p, value);
		}
	}

	public bool IsVisible
	{
		get
		{
			return PropertyStore.mti(this, PropertyKeys.Ih);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.Ih, value);
		}
	}

	public bool IsReadOnly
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

	public string Notes
	{
		get
		{
			return PropertyStore.Z(this, PropertyKeys.Th);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.Th, value, false);
		}
	}

	/// <summary>
	/// Kept as a field rather than in PropertyStore; read through GetStyleSheet and set through
	/// ScheduleActivation.
	/// </summary>
	private bool _activationScheduled;

	private bool _locked;
}
