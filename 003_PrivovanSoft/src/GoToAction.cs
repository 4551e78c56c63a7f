/*
 * Wraps a dictionary with iur set to ihk, whose iay entry holds the destination either as an array
 * or as a name. Both setters write iay, so each replaces whatever form the other stored.
 */
using System;

#nullable enable

internal sealed partial class GoToAction : ContentBase
{
	private GoToAction(ChainedHashMap map) : base(map) { }

	public override ElementKind2 GetKind() => ElementKind2.GoTo;

	/// <summary>
	/// Returns null when iay is missing or holds a name rather than an array.
	/// </summary>
	public edt? GetDestination() { if (!(PropertyLookup.acds(PropertyAccess.mfh(this), PropertyKey.iay, true) is TokenArray array)) { return null; } return edt.afrx(array); }

	public void SetDestination(edt? destination) { if (destination == null) { throw new ArgumentNullException(Messages.qrh(-835462972)); } PropertyAccess.mfh(this)[PropertyKey.iay] = ((ChartNode)destination).__n1758cd16148759d64e129660().__nf4d0480e335075e9089aa0a7(false); }

	public string? GetDestinationName()
	{
		DataValue value = PropertyLookup.acds(PropertyAccess.mfh(this), PropertyKey.iay, true);
		if (value is StringValue text) { return text.ToString(); }
		// A name stored as a key is also returned, converted by jhc.
		if (value is PropertyKey key) { return key.jhc(); }
		return null;
	}

	public void SetDestinationName(string? name)
	{
		if (name == null) { throw new ArgumentNullException(Messages.qrh(-835462927)); }
		PropertyAccess.mfh(this)[PropertyKey.iay] = StringValue.pjm(name);
	}

	/// <summary>
	/// Passes target, then mode and parameters, to the new destination's afrx overloads and stores
	/// it, replacing any earlier value.
	/// </summary>
	public edt CreateDestination(IFontEntry? target, apb? mode, double?[]? parameters)
	{
		edt destination = edt.ampv();
		destination.afrx(target);
		destination.afrx(mode, parameters);
		SetDestination(destination);
		return destination;
	}

	internal new static GoToAction Create()
	{
		ChainedHashMap map = ChainedHashMap.CreateEmpty();
		map[PropertyKey.iur] = PropertyKey.ihk;
		return adec(map);
	}
}
