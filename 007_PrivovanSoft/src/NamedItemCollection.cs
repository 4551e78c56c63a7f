/*
 * Holds em items of kind ijn, which are looked up by their adxy() key; inserting an item whose key
 * is already present throws InvalidOperationException.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class NamedItemCollection : cir<em>
{
	[IndexerName("adrh")]
	public em this[ajo name]
	{
		get
		{
			// This is a linear scan that returns null when no item matches.
			return this.FirstOrDefault(item => item.adxy() == name);
		}
	}
	internal NamedItemCollection(ayl owner) : base(owner, new rf[]
	{
		rf.ijn
	})
	{
	}
	protected override void eqx(int index, ayl element)
	{
		if (this[(element as em).adxy()] != null)
		{
			throw new InvalidOperationException(apx.ngf(-881512800));
		}
		base.eqx(index, element);
	}
}
