using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents a collection of the document headers and footers
    /// </summary>
    internal sealed class HeaderFooterCollection : ElementCollection<HeaderFooter>
    {
        internal HeaderFooterCollection(Element parent)
            : base(parent, ElementType.HeaderFooter)
        {
        }

        /// <summary>
        /// Returns the specific header/footer by type
        /// </summary>
        /// <param name="type">Header or footer type</param>
        /// <returns>Specified HeaderFooter instance</returns>
        public HeaderFooter this[HeaderFooterType type]
        {
            get
            {
                // Returns the first header/footer of this type, or null when there is none.
                return this.FirstOrDefault(header => (header).HeaderFooterType == type);
            }
        }

        /// <summary>
        /// Adds new header/footer to the collection
        /// </summary>
        /// <param name="item">Header or footer item</param>
        /// <exception cref="System.InvalidOperationException">
        /// Collection already contains the header or footer of this type
        /// </exception>
        protected override void InsertItem(int index, Element item)
        {
            // Allows at most one header/footer per type. The check runs before base.InsertItem, so
            // a duplicate never gets linked.
            if (this[(item as HeaderFooter).HeaderFooterType] != null)
                throw new InvalidOperationException(t.trc("OnlyOneHeaderFooterAllowed", "Document can contain only one header or footer of the same type"));
            base.InsertItem(index, item);
        }
    }
}
