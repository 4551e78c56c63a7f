/// <summary>
/// Builds a node by passing the context, KeyNames.C, the optional prefix and ElementFlags2.h to
/// NodeBase3, and keeps no state of its own. Twelve Add/Remove pairs forward a NodeEventHandler
/// with one Constants key to hFgZ or hFgu, always with false, and each Add and its matching Remove
/// use the same key. Six string values are read and written through PropertyStore.Z under
/// PropertyKeys entries; NotifyChanged is simply the writer for the key GetStyleSheet reads, and
/// every write passes false.
/// </summary>
internal sealed class PropertyBag4 : NodeBase3, ZU, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IJobNotifier
{
	public PropertyBag4(DocumentContext context, string prefix = null)
		: base(context, KeyNames.C, prefix, ElementFlags2.h)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddDa(NodeEventHandler handler)
	{
		hFgZ(Constants.dA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveDa(NodeEventHandler handler)
	{
		hFgu(Constants.dA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddEa(NodeEventHandler handler)
	{
		hFgZ(Constants.EA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveEa(NodeEventHandler handler)
	{
		hFgu(Constants.EA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddNa(NodeEventHandler handler)
	{
		hFgZ(Constants.NA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveNa(NodeEventHandler handler)
	{
		hFgu(Constants.NA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddJ(NodeEventHandler handler)
	{
		hFgZ(Constants.J, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveJ(NodeEventHandler handler)
	{
		hFgu(Constants.J, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddN(NodeEventHandler handler)
	{
		hFgZ(Constants.n, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveN(NodeEventHandler handler)
	{
		hFgu(Constants.n, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddHa(NodeEventHandler handler)
	{
		hFgZ(Constants.HA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveHa(NodeEventHandler handler)
	{
		hFgu(Constants.HA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddQa(NodeEventHandler handler)
	{
		hFgZ(Constants.qA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveQa(NodeEventHandler handler)
	{
		hFgu(Constants.qA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddCa(NodeEventHandler handler)
	{
		hFgZ(Constants.cA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveCa(NodeEventHandler handler)
	{
		hFgu(Constants.cA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddAa(NodeEventHandler handler)
	{
		hFgZ(Constants.AA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveAa(NodeEventHandler handler)
	{
		hFgu(Constants.AA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddXa(NodeEventHandler handler)
	{
		hFgZ(Constants.XA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveXa(NodeEventHandler handler)
	{
		hFgu(Constants.XA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddKa(NodeEventHandler handler)
	{
		hFgZ(Constants.KA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemoveKa(NodeEventHandler handler)
	{
		hFgu(Constants.KA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void AddPa(NodeEventHandler handler)
	{
		hFgZ(Constants.PA, handler, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RemovePa(NodeEventHandler handler)
	{
		hFgu(Constants.PA, handler, false);
	}

	public string GetStyleSheet()
	{
		return PropertyStore.Z(this, PropertyKeys.hh);
	}

	public void NotifyChanged(string value)
	{
		PropertyStore.Z(this, PropertyKeys.hh, value, false);
	}

	public string GetSecondary()
	{
		return PropertyStore.Z(this, PropertyKeys.jh);
	}

	public void SetSecondary(string value)
	{
		PropertyStore.Z(this, PropertyKeys.jh, value, false);
	}

	public string GetTertiary()
	{
		return PropertyStore.Z(this, PropertyKeys.rA);
	}

	public void SetTertiary(string value)
	{
		PropertyStore.Z(this, PropertyKeys.rA, value, false);
	}

	public string GetQuaternary()
	{
		return PropertyStore.Z(this, PropertyKeys.ih);
	}

	public void SetQuaternary(string value)
	{
		PropertyStore.Z(this, PropertyKeys.ih, value, false);
	}

	public string GetQuinary()
	{
		return PropertyStore.Z(this, PropertyKeys.Wh);
	}

	public void SetQuinary(string value)
	{
		PropertyStore.Z(this, PropertyKeys.Wh, value, false);
	}

	public string GetSenary()
	{
		return PropertyStore.Z(this, PropertyKeys.Yh);
	}

	public void SetSenary(string value)
	{
		PropertyStore.Z(this, PropertyKeys.Yh, value, false);
	}
}
