/*
 * Builds a ListItem for each qualifying paragraph of a document and enumerates them, acting as its
 * own enumerator. Body paragraphs of all sections share one pair of level dictionaries, while each
 * header or footer gets a fresh pair. Disposing clears each item's inlines and detaches it from
 * its paragraph.
 */
using PrivovanSoft.Document.Tables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents a collection of <see cref="ListItem"/> instances that are contained in the specified document.
    /// </summary>
    /// <remarks>
    /// You SHOULD always dispose this collection.
    /// </remarks>
    internal sealed class ListItemCollection : IEnumerable<ListItem>, IEnumerator<ListItem>
    {
        private readonly List<ListItem> _items = new List<ListItem>();
        /// <summary>
        /// Cursor into _items; -1 means before the first item.
        /// </summary>
        private int i = -1;
        private ListItem current;
        private readonly bool noStyle;

        /// <summary>
        /// Creates a new instance with specified <paramref name="document"/>.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="noStyle">Whether to clone the list style.</param>
        public ListItemCollection(DocumentCore document, bool noStyle)
        {
            this.noStyle = noStyle;
            Reset();

            var levels = new[] { new Dictionary<ListStyle, int?[]>(), new Dictionary<ListStyle, int?[]>() };
            foreach (var section in document.Sections)
            {
                RegisterList(section.Blocks, levels);
                // Fresh dictionaries here keep the lists in headers and footers separate from the
                // body's lists and from each other.
                foreach (HeaderFooter headerFooter in section.HeadersFooters)
                    RegisterList(headerFooter.Blocks, new[] { new Dictionary<ListStyle, int?[]>(), new Dictionary<ListStyle, int?[]>() });
            }
        }

        /// <inheritdoc />
        public bool MoveNext()
        {
            // Past the end, current becomes null; i keeps growing on further calls but stays out
            // of range.
            if (++i >= _items.Count)
            {
                current = null;
                return false;
            }
            current = _items[i];
            return true;
        }

        /// <inheritdoc />
        public void Reset()
        {
            i = -1;
            current = null;
        }

        /// <inheritdoc />
        public ListItem Current
        {
            get { return current; }
        }

        object System.Collections.IEnumerator.Current
        {
            get { return current; }
        }

        private bool disposed;

        private void CleanState(bool disposing)
        {
            // Guards against a second cleanup. The finalizer passes false, so it touches no
            // ListItem and only sets the flag.
            if (disposed)
                return;
            if (disposing)
            {
                foreach (var item in _items)
                {
                    item.Inlines.Clear();
                    item.Paragraph.ListItem = null; // detach the item from the paragraph
                }
            }
            disposed = true;
        }

        /// <inheritdoc />
        /// <remarks>See https://msdn.microsoft.com/en-us/library/b1yfkh5e.aspx for details.</remarks>
        void IDisposable.Dispose()
        {
            CleanState(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        IEnumerator<ListItem> IEnumerable<ListItem>.GetEnumerator()
        {
            // Returns the collection itself without calling Reset, so a second pass continues from
            // where the first stopped. A foreach also disposes it, which runs CleanState and
            // detaches every item.
            return this;
        }

        /// <inheritdoc />
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this;
        }

        private void RegisterList(BlockCollection blocks, Dictionary<ListStyle, int?[]>[] levels)
        {
            // The argument to HasListItem is false only when the paragraph already has an item
            // whose style is a bullet list.
            foreach (Paragraph paragraph in blocks.GetElements(true,ElementType.Paragraph).Where(x => x is Paragraph && ((Paragraph)x).HasListItem(((Paragraph)x).ListItem == null || ((Paragraph)x).ListItem.Style == null || ((Paragraph)x).ListItem.Style.ListType != ListType.Bullet)))
            {
                // The previous item's inlines are cleared before the new item replaces it on the
                // paragraph.
                if (paragraph.ListItem != null)
                    paragraph.ListItem.Inlines.Clear();
                var item = new ListItem(paragraph, levels, noStyle);
                paragraph.ListItem = item;
                _items.Add(item);
            }
        }

        ~ListItemCollection()
        {
            CleanState(false);
        }
    }
}
