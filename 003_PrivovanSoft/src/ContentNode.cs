/// <summary>
/// A control element whose lock, visibility, label and caption live in PropertyStore by FieldKey,
/// whose Name is its text content, and whose enabled flag is held locally with visibility as the
/// fallback.
/// </summary>
internal sealed class ContentNode : ControlBase, id, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
{
	private bool? enabled;
	public ContentNode(ContainerContext context, string name = null) : base(context, CurveDefaults.QA, name, (ElementFlags)8240U){
		
	}
	
	public bool IsLocked
	{
		get
		{
			return PropertyStore.kld(this, FieldKey.p);
		}
		set
		{
			PropertyStore.Z(this, FieldKey.p, value);
		}
	}
	
	public hU Shading
	{
		get
		{
			return this.leu();
		}
	}
	
	public string Label
	{
		get
		{
			// Label and Caption fall back to Name only when no value is stored.
			return PropertyStore.Z(this, FieldKey.D) ?? this.Name;
		}
		set
		{
			PropertyStore.Z(this, FieldKey.D, value, false);
		}
	}
	
	public string Caption
	{
		get
		{
			return PropertyStore.Z(this, FieldKey.I) ?? this.Name;
		}
		set
		{
			PropertyStore.Z(this, FieldKey.I, value, false);
		}
	}
	
	public int Index
	{
		get
		{
			// Finds this node by reference among the parent's children; 0 is returned both for the
			// first child and when the parent is not a LabeledItem or the node is not found.
			if (this.U() is LabeledItem items)
			{
				int index = 0;
				foreach (IElement element in items.klx())
				{
					if ((object)element == this)
					{
						return index;
					}
					index++;
				}
			}
			return 0;
		}
	}
	
	public string Name
	{
		get
		{
			return Convert2.u(this.GetTextContent());
		}
		set
		{
			this.SetTextContent(value);
		}
	}
	
	public bool IsVisible
	{
		get
		{
			return PropertyStore.kld(this, FieldKey.O);
		}
		set
		{
			PropertyStore.Z(this, FieldKey.O, value);
		}
	}
	
	public bool IsEnabled
	{
		get
		{
			// Until set, this follows IsVisible; once set it ignores visibility, and no member
			// here clears it back to null.
			if (!this.enabled.HasValue)
			{
				return this.IsVisible;
			}
			return this.enabled.Value;
		}
		set
		{
			this.enabled = new bool?(value);
		}
	}
}
