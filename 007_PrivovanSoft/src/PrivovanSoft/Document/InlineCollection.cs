/*
 * Keeps the document's bookmark, comment and revision registries in step with the inlines of one
 * collection. InsertItem registers bookmarks and revisions as they arrive. RemoveItem unregisters
 * them and drops a bookmark or comment once neither of its ends is present. Both methods do this
 * before calling the base method. InsertElement handles the empty collection itself.
 */
using System.Collections.Generic;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document
{
    internal sealed class InlineCollection : ElementCollection<Inline>
    {
        /// <summary>
        /// The default set of allowed element types, used when the constructor receives no types.
        /// </summary>
        private static readonly ElementType[] collectionTypes;

        static InlineCollection()
        {
            collectionTypes = new[]
            {
                ElementType.Run, ElementType.BookmarkStart, ElementType.BookmarkEnd, ElementType.Field,
                ElementType.Hyperlink, ElementType.Shape, ElementType.ShapeGroup, ElementType.Picture,
                ElementType.SpecialCharacter, ElementType.Note, ElementType.InlineContentControl,
                ElementType.CommentStart, ElementType.CommentEnd, ElementType.PreservedInline
            };
        }

        internal InlineCollection(Element owner, params ElementType[] types)
            : base(owner, types.Length == 0 ? collectionTypes : types)
        {
        }

        protected override void RemoveItem(int index)
        {
            Inline item = this[index];
            if (item is BookmarkStart)
            {
                var bookmarkStart = (BookmarkStart)item;
                DocumentCore document = Parent.Document;
                var bookmark = document.Bookmarks[bookmarkStart.Name];
                // The bookmark is looked up by name, so Start is cleared only if it still points
                // to this very marker; a stale marker with the same name leaves the bookmark
                // alone.
                if (bookmark != null && bookmark.Start == bookmarkStart)
                {
                    bookmark.Start = null;
                    if (bookmark.End == null)
                        document.Bookmarks.Remove(bookmark);
                }
            }
            else if (item is BookmarkEnd)
            {
                var bookmarkEnd = (BookmarkEnd)item;
                DocumentCore document = Parent.Document;
                var bookmark = document.Bookmarks[bookmarkEnd.Name];
                if (bookmark != null && bookmark.End == bookmarkEnd)
                {
                    bookmark.End = null;
                    if (bookmark.Start == null)
                        document.Bookmarks.Remove(bookmark);
                }
            }
            else if (item is CommentStart commentStart)
            {
                // Comment markers reach their comment directly instead of by name. The same rule
                // applies: clear the matching end, and remove the comment only when both ends are
                // gone.
                Comment comment = commentStart.Comment;
                if (comment != null)
                {
                    if (comment.Start == commentStart)
                    {
                        comment.Start = null;
                        if (comment.End == null)
                            Parent.Document.Comments.Remove(comment);
                    }
                }
            }
            else if (item is CommentEnd commentEnd)
            {
                Comment comment = commentEnd.Comment;
                if (comment != null)
                {
                    if (comment.End == commentEnd)
                    {
                        comment.End = null;
                        if (comment.Start == null)
                            Parent.Document.Comments.Remove(comment);
                    }
                }
            }
            // This runs for every kind of inline while the item is still in the collection.
            if (item.Revision != null)
            {
                item.Document.Revisions.Remove(item.Revision);
                item.Revision = null;
            }
            base.RemoveItem(index);
        }

        protected override void InsertItem(int index, Element item)
        {
            var inline = (Inline)item;
            if (inline is BookmarkStart)
            {
                var bookmarkStart = (BookmarkStart)inline;
                DocumentCore document = Parent.Document;
                var bookmark = document.Bookmarks[bookmarkStart.Name];
                // An unknown name creates and registers a new bookmark. For a known name Start is
                // overwritten, so a second BookmarkStart with the same name takes over from the
                // first.
                if (bookmark == null)
                {
                    bookmark = new Bookmark(bookmarkStart.Name);
                    ((ICollection<Bookmark>)document.Bookmarks).Add(bookmark);
                }
                bookmark.Start = bookmarkStart;
            }
            else if (inline is BookmarkEnd)
            {
                var bookmarkEnd = (BookmarkEnd)inline;
                DocumentCore document = Parent.Document;
                var bookmark = document.Bookmarks[bookmarkEnd.Name];
                if (bookmark == null)
                {
                    bookmark = new Bookmark(bookmarkEnd.Name);
                    ((ICollection<Bookmark>)document.Bookmarks).Add(bookmark);
                }
                bookmark.End = bookmarkEnd;
            }
            else if (inline is ShapeBase && ((ShapeBase)inline).Layout is GroupLayout)
            {
                // A shape that carried a group layout gets an inline layout of the same size when
                // it is placed among inlines.
                var shapeBase = ((ShapeBase)inline);
                shapeBase.Layout = new InlineLayout(shapeBase.Layout.Size);
            }

            // The revision is only registered here; the item keeps its Revision reference.
            if (inline.Revision != null)
            {
                inline.Document.Revisions.Add(inline.Revision);
            }
            base.InsertItem(index, item);
        }

        internal override ContentRange InsertElement(Element element, ContentPosition position)
        {
            // Only an empty collection is treated specially: an inline is appended as its first
            // item and its content range is returned, and any other element is passed to the
            // parent.
            if (Count > 0)
                return base.InsertElement(element, position);
            if (element is Inline)
            {
                // ParentCollection is reset to null before Add, so the element enters this
                // collection with no previous collection reference.
                element.ParentCollection = null;
                Add((Inline)element);
                return element.Content;
            }
            return Parent.InsertElement(element, position);
        }
    }
}
