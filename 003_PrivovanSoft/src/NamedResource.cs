/*
 * Wraps a dictionary typed ixj with a name under iew and a StringArrayList built over this
 * instance. CreateNamed seeds iew with StringValue.pji, and SetName replaces it, rejecting null or
 * empty names with ArgumentNullException.
 */
using System;

#nullable enable

internal sealed partial class NamedResource : ContentBase
{
	private NamedResource(ChainedHashMap map) : base(map) => items = new StringArrayList(this);

	public override ElementKind2 GetKind() => ElementKind2.Named;

	public StringArrayList GetItems() => items;

	public void SetName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			throw new ArgumentNullException(Messages.qrh(-835459684));
		}

		PropertyAccess.mfh(this)[PropertyKey.iew] = StringValue.pjm(name);
	}

	internal new static NamedResource CreateNamed()
	{
		ChainedHashMap map = ChainedHashMap.CreateEmpty();
		map[PropertyKey.iur] = PropertyKey.ixj;
		map[PropertyKey.iew] = StringValue.pji;
		return acpf(map);
	}
}
