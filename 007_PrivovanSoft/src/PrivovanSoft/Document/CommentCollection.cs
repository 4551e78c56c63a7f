/*
 * Keeps an element's comments. Removing a comment first unlinks its start and end markers and
 * takes each out of its own collection. Inserting into an empty list wraps content items into a
 * new comment.
 */
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
	internal sealed class CommentCollection : ElementCollection<Comment>
	{
		internal CommentCollection(Element parent) : base(parent, ElementType.Comment)
		{
			
		}
		protected override void RemoveItem(int index)
		{
			var item = this[index];
			if (item.Start != null)
			{
				var start = item.Start;
				item.Start = null;
				if (start.ParentCollection != null) start.ParentCollection.Remove(start);
			}
			if (item.End != null)
			{
				var end = item.End;
				item.End = null;
				if (end.ParentCollection != null) end.ParentCollection.Remove(end);
			}
			base.RemoveItem(index);
		}
		internal override ContentRange InsertElement(Element item, ContentPosition position)
		{
			if (Count > 0) return base.InsertElement(item, position);
			if (item is Comment)
			{
				Add(item as Comment);
				return item.Content;
			}
			// Content goes into a new Comment, which is added first and then inserts the item at
			// its own start position.
			if (item is Inline || item is Block || item is TableCell || item is TableRow)
			{
				Comment comment = new Comment(item.Document);
				Add(comment);
				return comment.InsertElement(item, comment.Content.Start);
			}
			return Parent.InsertElement(item, position);
		}
	}
}
