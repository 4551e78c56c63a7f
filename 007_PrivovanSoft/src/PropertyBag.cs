/*
 * Abstract node that keeps its attributes as strings in the property store and parses them on read
 * with fallbacks: enums, a boolean, and two clamped span counts. The headers value is wrapped
 * lazily in a ValueNotifier whose changes are written back to the store, and UpdateHeaders pushes
 * new values into it once it exists. Its position in an enclosing row is found by walking up the
 * parent chain.
 */
using System;

#nullable disable

internal abstract class PropertyBag : NodeBase3, IMarkup, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	public PropertyBag(DocumentContext context, string name, string prefix) : base(context, name, prefix, (ElementFlags2)82u)
	{
	}

	int IMarkup.TtFgC
	{
		get
		{
			IMeasurable node = base.c0FgZ();
			// Climbs through U links until it reaches an ITableRowElement or runs out of
			// ancestors; returns -1 unless the node reached is a NumberedElement, and otherwise
			// returns the position computed by kjd.
			while (node != null && !(node is ITableRowElement))
			{
				node = ((CompletionOption)node).U;
			}
			NumberedElement row = node as NumberedElement;
			if (!(node is NumberedElement))
			{
				return -1;
			}
			return TreeExtensions.kjd(row, this);
		}
	}

	public JustifyToken GetStyleSheet()
	{
		// Passes value 0 as the fallback to StringUtil.Z.
		return StringUtil.Z<JustifyToken>(PropertyStore.Z(this, PropertyKeys.B), 0);
	}

	public void SetAlign(JustifyToken value)
	{
		PropertyStore.Z(this, PropertyKeys.B, value.ToString(), false);
	}

	public BaselineToken GetVerticalAlign()
	{
		// Here the fallback passed is value 5.
		return StringUtil.Z<BaselineToken>(PropertyStore.Z(this, PropertyKeys.nA), (BaselineToken)5);
	}

	public void SetVerticalAlign(BaselineToken value)
	{
		PropertyStore.Z(this, PropertyKeys.nA, value.ToString(), false);
	}

	public string GetBackgroundColor()
	{
		return PropertyStore.Z(this, PropertyKeys.rA);
	}

	public void NotifyChanged(string value)
	{
		PropertyStore.Z(this, PropertyKeys.rA, value, false);
	}

	public string GetWidth()
	{
		return PropertyStore.Z(this, PropertyKeys.V);
	}

	public void SetWidth(string value)
	{
		PropertyStore.Z(this, PropertyKeys.V, value, false);
	}

	public string GetHeight()
	{
		return PropertyStore.Z(this, PropertyKeys.f);
	}

	public void SetHeight(string value)
	{
		PropertyStore.Z(this, PropertyKeys.f, value, false);
	}

	int IMarkup.TtFgZ
	{
		get
		{
			// Parsed with fallback 1 and then clamped: anything outside 1..1000 becomes 1, so both
			// 0 and 1001 read as 1.
			return PropertyBag.ClampColumnSpan(StringUtil.Z(PropertyStore.Z(this, PropertyKeys.hA), 1));
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.hA, value.ToString(), false);
		}
	}

	public int TtFgu
	{
		get
		{
			// Negative values read as 1 and large ones are capped, so 70000 reads as 65534; 0
			// passes through.
			return PropertyBag.ClampRowSpan(StringUtil.Z(PropertyStore.Z(this, PropertyKeys.iA), 1));
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.iA, value.ToString(), false);
		}
	}

	public bool IsNoWrap()
	{
		return StringUtil.moh(PropertyStore.Z(this, PropertyKeys.WA), false);
	}

	public void ScheduleActivation(bool value)
	{
		PropertyStore.Z(this, PropertyKeys.WA, value.ToString(), false);
	}

	public string GetAbbreviation()
	{
		return PropertyStore.Z(this, PropertyKeys.YA);
	}

	public void SetAbbreviation(string value)
	{
		PropertyStore.Z(this, PropertyKeys.YA, value, false);
	}

	public string WtFgZ
	{
		get
		{
			return PropertyStore.Z(this, PropertyKeys.sA);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.sA, value, false);
		}
	}

	IValueNotifier IMarkup.TtFgZ
	{
		get
		{
			// Created on first access and subscribed to OnHeadersChanged, so edits made through
			// the notifier reach the store.
			if (this.headers == null)
			{
				this.headers = new ValueNotifier(PropertyStore.Z(this, PropertyKeys.wA));
				this.headers.eAFgZ(new Action<string>(this.OnHeadersChanged));
			}
			return this.headers;
		}
	}

	public string GetAxis()
	{
		return PropertyStore.Z(this, PropertyKeys.RA);
	}

	public void SetAxis(string value)
	{
		PropertyStore.Z(this, PropertyKeys.RA, value, false);
	}

	internal void UpdateHeaders(string value)
	{
		// Before the first access there is nothing to update; the getter reads the store when it
		// builds the notifier.
		ValueNotifier notifier = this.headers;
		if (notifier == null)
		{
			return;
		}
		notifier.eAFgZ(value);
	}

	private static int ClampColumnSpan(int value)
	{
		if (value < 1 || value > 1000)
		{
			return 1;
		}
		return value;
	}

	private static int ClampRowSpan(int value)
	{
		if (value < 0)
		{
			return 1;
		}
		return Math.Min(value, 65534);
	}

	private void OnHeadersChanged(string value)
	{
		((NodeBase)this).SetProperty(PropertyKeys.wA, value);
	}

	private ValueNotifier headers;
}
