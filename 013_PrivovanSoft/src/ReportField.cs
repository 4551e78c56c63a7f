/// <summary>
/// A document element whose text and flag properties live in PropertyStore under PropertyKey
/// entries rather than in fields. String setters pass false as a fourth argument, and bool getters
/// read through kxk. Only the expanded and selected flags are stored on the instance, exposed as
/// paired get and set methods. LinkedTarget reads a string property and, when it is non-empty,
/// looks it up through lai().bSFgZ and returns the result if it is an IRenderContext. An empty
/// value, a null lai() result, or a lookup of another type gives null.
/// </summary>
internal sealed class ReportField : ElementBase2, qd, IRenderContext, IChildNode, IRenderTarget, IEventTarget, ITextSerializer, A0, X0, P0, IDisposableNode
{
	private bool isExpanded;

	private bool isSelected;

	public ReportField(IDocumentContext context, string name = null) : base(context, Zw.d, name, JC.Field)
	{
	}

	internal bool IsExpanded()
	{
		return this.isExpanded;
	}

	internal void IsExpanded(bool value)
	{
		this.isExpanded = value;
	}

	internal bool IsSelected()
	{
		return this.isSelected;
	}

	internal void IsSelected(bool value)
	{
		this.isSelected = value;
	}

	public IRenderContext LinkedTarget
	{
		get
		{
			string objA = PropertyStore.Z(this, PropertyKey.Gh);
			if (!string.IsNullOrEmpty(objA))
			{
				return this.lai()?.bSFgZ(objA) as IRenderContext;
			}
			return null;
		}
	}

	public string Title
	{
		get
		{
			return PropertyStore.Z(this, PropertyKey.x);
		}
		set
		{
			PropertyStore.Z(this, PropertyKey.x, value, false);
		}
	}

	public string Description
	{
		get
		{
			return PropertyStore.Z(this, PropertyKey.D);
		}
		set
		{
			PropertyStore.Z(this, PropertyKey.D, value, false);
		}
	}

	public string Subject
	{
		get
		{
			return PropertyStore.Z(this, PropertyKey.Kh);
		}
		set
		{
			PropertyStore.Z(this, PropertyKey.Kh, value, false);
		}
	}

	public bool IsVisible
	{
		get
		{
			return PropertyStore.kxk(this, PropertyKey.p);
		}
		set
		{
			PropertyStore.Z(this, PropertyKey.p, value);
		}
	}

	public bool IsLocked
	{
		get
		{
			return PropertyStore.kxk(this, PropertyKey.Ih);
		}
		set
		{
			PropertyStore.Z(this, PropertyKey.Ih, value);
		}
	}

	public bool IsHidden
	{
		get
		{
			return PropertyStore.kxk(this, PropertyKey.xh);
		}
		set
		{
			PropertyStore.Z(this, PropertyKey.xh, value);
		}
	}

	public string Footer
	{
		get
		{
			return PropertyStore.Z(this, PropertyKey.Th);
		}
		set
		{
			PropertyStore.Z(this, PropertyKey.Th, value, false);
		}
	}
}
