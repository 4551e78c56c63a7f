/*
 * Describes a set of revisions that share a kind and an author, tracked by RevisionCollection
 * through a reference count and a link to the group collection that lists it.
 */
using System.Linq;
using System.Text;

namespace PrivovanSoft.Document
{
    internal sealed class RevisionGroup
	{
		private RevisionType revisionType;
		private string author;
		internal RevisionGroupCollection RevisionGroups;
		internal int RefCount;
		internal RevisionGroup LinkedGroup;

		internal RevisionGroup()
		{
			this.author = string.Empty;
			this.RevisionGroups = null;
			this.RefCount = 0;
			this.LinkedGroup = null;
		}

		public RevisionType RevisionType
		{
			get { return this.revisionType; }
			internal set { this.revisionType = value; }
		}

		public string Author
		{
			get { return this.author; }
			internal set { this.author = value; }
		}

		public string Text
		{
			get
			{
				// Joins the content of this group's inline revisions in collection order; it is
				// empty when the group is not listed in a collection.
				var sb = new StringBuilder();
				if (RevisionGroups != null)
					foreach (var r in RevisionGroups.Revisions.Where(r => r.ParentElement is Inline && r.Group == this))
						sb.Append(r.ParentElement.Content.ToString());
				return sb.ToString();
			}
		}
	}
}
