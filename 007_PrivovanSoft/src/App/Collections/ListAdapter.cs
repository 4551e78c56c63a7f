/*
 * Presents a non-generic IList through the WrappedCollectionBase contract by passing every
 * overridden member, including indexed reads through GetValue, straight to the wrapped list.
 */
using System.Collections;

namespace App.Collections
{
	class ListAdapter : WrappedCollectionBase
	{
		readonly IList list;

		public ListAdapter(IList l)
		{
			// Only the reference is stored, so later changes to the list show through this
			// adapter.
			list = l;
		}

		public override bool Contains(object item)
		{
			return list.Contains(item);
		}

		public override void CopyTo(System.Array array, int index)
		{
			list.CopyTo(array, index);
		}

		public override int Count
		{
			get { return list.Count; }
		}

		public override IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		public override int IndexOf(object item)
		{
			return list.IndexOf(item);
		}

		public override bool IsSynchronized
		{
			get { return list.IsSynchronized; }
		}

		public override object SyncRoot
		{
			get { return list.SyncRoot; }
		}

		protected override object GetValue(int index)
		{
			// No bounds check happens here; the index goes directly to the wrapped list's indexer.
			return list[index];
		}
	}
}
