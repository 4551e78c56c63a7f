/*
 * Holds a document's revisions and the groups they belong to, and lists each group only while at
 * least one revision in this collection refers to it. Add and Remove set each revision's
 * back-reference and keep a per-group reference count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal sealed class RevisionCollection : IEnumerable<Revision>
	{
		private Collection<Revision> items;
		private RevisionGroupCollection groups;

		internal RevisionCollection()
		{
			this.items = new Collection<Revision>();
			this.groups = new RevisionGroupCollection(this);
		}

		public int Count
		{
			get { return this.items.Count; }
		}

		public Revision this[int index]
		{
			get { return this.items[index]; }
		}

		public RevisionGroupCollection Groups
		{
			get { return this.groups; }
		}

		#region IEnumerable Members

		public IEnumerator<Revision> GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		#endregion

		public void AcceptAll()
		{
			// Accept and Reject remove the revision from this list, so taking index 0 again and
			// again empties it; a foreach would fail because the list changes during the loop.
			while (this.items.Count > 0)
				this.items[0].Accept();
		}

		public void RejectAll()
		{
			while (this.items.Count > 0)
				this.items[0].Reject();
		}

		internal void Add(Revision item)
		{
			this.items.Add(item);
			item.ParentCollection = this;
			if (item.Group != null)
			{
				// A group is listed only once, and each further revision that uses it raises its
				// count.
				if (!Groups.Contains(item.Group))
					Groups.Add(item.Group);
				item.Group.RefCount++;
			}
		}

		internal void Remove(Revision item)
		{
			this.items.Remove(item);
			item.ParentCollection = null;
			if (item.Group != null)
			{
				if (Groups.Contains(item.Group))
				{
					// Clamped at zero so the count never goes negative; when it reaches zero, the
					// group is dropped.
					item.Group.RefCount = Math.Max(0, item.Group.RefCount - 1);
					if (item.Group.RefCount == 0)
						Groups.Remove(item.Group);
				}
			}
		}
	}
}
