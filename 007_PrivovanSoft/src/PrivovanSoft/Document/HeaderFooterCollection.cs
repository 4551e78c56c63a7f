/*
 * Holds header and footer elements, with at most one per HeaderFooterType: the indexer finds an
 * entry by its type, and InsertItem refuses a second entry of a type already present.
 */
using System;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal sealed class HeaderFooterCollection : ElementCollection<HeaderFooter>
    {
        internal HeaderFooterCollection(Element owner)
            : base(owner, new[] { ElementType.HeaderFooter })
        {
        }

        public HeaderFooter this[HeaderFooterType type]
        {
            // Null when no entry has that type.
            get { return this.FirstOrDefault(x => x.HeaderFooterType == type); }
        }

        protected override void InsertItem(int index, Element item)
        {
            if (this[(item as HeaderFooter).HeaderFooterType] != null)
                throw new InvalidOperationException(@"Header footer of this type already exists");
            base.InsertItem(index, item);
        }
    }
}
