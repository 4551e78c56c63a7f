/*
 * Element whose GetKind reports Hyperlink; SetName stores an encoded string value under
 * PropertyKey.jaj, and CreateDefault builds a new map before handing it to agex.
 */
using System;

#pragma warning disable 1591
#pragma warning disable 0419
internal sealed partial class NamedElement : ContentBase
{
	#region 
	private NamedElement(ChainedHashMap m) : base(m)
	{
	}
	#endregion
	#region 
	public override ElementKind2 GetKind()
	{
		return ElementKind2.Hyperlink;
	}
	#endregion

	#region 
	public void SetName(string value)
	{
		// Null and empty names both throw ArgumentNullException, so an empty name never reaches
		// the map.
		if (string.IsNullOrEmpty(value))
		{
			throw new global::System.ArgumentNullException(Messages.qrh(-835462937));
		}
		// Any earlier value under this key is overwritten.
		PropertyAccess.mfh(this)[PropertyKey.jaj] = StringValue.pjm(TextEncoder.aech(EncodingProvider.khy(), value), NameFlags.Default);
	}
	#endregion
	#region 
	internal static NamedElement CreateDefault()
	{
		ChainedHashMap map = ChainedHashMap.CreateEmpty();
		// The new map records PropertyKey.jaj under PropertyKey.iur before agex wraps it.
		map[PropertyKey.iur] = PropertyKey.jaj;
		return agex(map);
	}
	#endregion
}
#pragma warning restore 1591
#pragma warning restore 0419
