/*
 * Exposes the Fragment sequence in aghw through counting, enumeration and
 * IIndexedAccess<IFontMetrics>, with lookup by position via this[index] or by name via aghx.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 1591
#pragma warning disable 0419
internal sealed partial class ItemList : ItemCollectionBase, IIndexedAccess<IFontMetrics>, IEnumerable<IFontMetrics>
{
	public int GetCount()
	{
		// Enumerable.Count walks the sequence unless it implements ICollection<Fragment>, so this
		// call may take linear time.
		return Enumerable.Count<Fragment>(aghw);
	}
	public IEnumerator<Fragment> GetItems()
	{
		return aghw.GetEnumerator();
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return aghw.GetEnumerator();
	}
	IFontMetrics IIndexedAccess<IFontMetrics>.__n5faa9da110adfb90080e36be(int index)
	{
		return this[index];
	}
	IFontMetrics IIndexedAccess<IFontMetrics>.__nfdf6323efa72e9611ee5abd3(string name)
	{
		return aghx(name);
	}
	IEnumerator<IFontMetrics> IEnumerable<IFontMetrics>.GetEnumerator()
	{
		// IEnumerator<T> covariance lets the Fragment enumerator be returned as an IFontMetrics
		// enumerator.
		return aghw.GetEnumerator();
	}
}
#pragma warning restore 1591
#pragma warning restore 0419
