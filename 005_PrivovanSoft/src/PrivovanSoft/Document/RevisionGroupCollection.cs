/*
 * Lists the revision groups of one RevisionCollection and keeps each group's back-reference
 * pointing here while it is listed, which RevisionGroup.Text uses to reach the revisions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PrivovanSoft.Document
{
    internal sealed class RevisionGroupCollection : IEnumerable<RevisionGroup>
	{
		internal RevisionCollection Revisions;
		private Collection<RevisionGroup> groups;

		internal RevisionGroupCollection(RevisionCollection revisions)
		{
			this.Revisions = revisions;
			this.groups = new Collection<RevisionGroup>();
		}

		public int Count
		{
			get { return this.groups.Count; }
		}

		public RevisionGroup this[int index]
		{
			get { return this.groups[index]; }
		}

		#region IEnumerable Members

		public IEnumerator<RevisionGroup> GetEnumerator()
		{
			return this.groups.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.groups.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Duplicates are not checked here; RevisionCollection.Add tests Contains before calling
		/// this.
		/// </summary>
		internal void Add(RevisionGroup item)
		{
			this.groups.Add(item);
			item.RevisionGroups = this;
		}

		internal void Remove(RevisionGroup item)
		{
			// Clearing the back-reference makes the group's Text empty from then on.
			this.groups.Remove(item);
			item.RevisionGroups = null;
		}
	}
}
