/*
 * Walks a document tree in pre-order from a first element to a last one, keeping only the current
 * position. The constructor checks the pair with ContentRangeValidator and then either throws or
 * starts with a null Current. Each step method moves Current forward and returns the net change in
 * nesting depth. Next descends into the first child collection, NextOver skips nested content, and
 * NextAll also visits later child collections of a parent that has several. Passing the last
 * element sets Current to null, and a further step then throws.
 */
namespace PrivovanSoft.Document
{
    using System;
    using System.Linq;

    internal sealed class ContentRangeIterator
    {
        /// <summary>
        /// Position of the walk; null once the range end has been passed, or when construction
        /// found invalid arguments.
        /// </summary>
        private Element currentElement;
        private Element rangeEnd;

        public ContentRangeIterator(Element first, Element last, bool throwIfInvalidArgs)
        {
            // With throwIfInvalidArgs false, null or misordered arguments leave both fields null,
            // so Current is null and any step method throws.
            if (first == null || last == null)
            {
                if (throwIfInvalidArgs)
                    throw new ArgumentNullException();

                this.rangeEnd = currentElement = null;
                return;
            }

            if (!ContentRangeValidator.Validate(first, last))
            {
                if (throwIfInvalidArgs)
                    throw new InvalidOperationException(t.Translate("Содержание диапазона не корректно."));

                this.rangeEnd = currentElement = null;
                return;
            }

            this.currentElement = first;
            this.rangeEnd = last;
        }

        public Element Current =>
            this.currentElement;

        /// <summary>
        /// Gets next element in range.
        /// </summary>
        /// <returns>Change of the nesting level.</returns>
        public int Next()
        {
            // Descent happens before the end check, so the children of the range end are visited
            // too; only the first collection of a content element is entered.
            if (this.currentElement is IContentElement && ((IContentElement)this.currentElement).Content.First().Count > 0)
            {
                this.currentElement = ((IContentElement)this.currentElement).Content.First()[0];
                return 1;
            }

            // Each climb to a parent subtracts one; the parent is not returned again because it
            // was visited before its children.
            int num = 0;
            while (this.currentElement != null)
            {
                // Example: from the last child of paragraph P whose next sibling is Q, the loop
                // climbs to P (num -1) and stops at Q, returning -1.
                if (this.currentElement == this.rangeEnd)
                {
                    this.currentElement = null;
                    return num;
                }

                Element nextSibling = this.currentElement.NextSibling;
                if (nextSibling != null)
                {
                    this.currentElement = nextSibling;
                    break;
                }

                num--;
                this.currentElement = this.currentElement.Parent;
            }

            // Climbing past the root without meeting the range end means the walk left the range,
            // which is reported as an error.
            if (this.currentElement == null)
                throw new InvalidOperationException(t.Translate("Содержание диапазона не корректно."));

            return num;
        }

        /// <summary>
        /// Moves to the next element without stepping into nested content.
        /// </summary>
        public int NextOver()
        {
            int num = 0;
            while (this.currentElement != null)
            {
                if (currentElement == this.rangeEnd)
                {
                    this.currentElement = null;
                    return num;
                }

                Element nextSibling = this.currentElement.NextSibling;
                if (nextSibling != null)
                {
                    this.currentElement = nextSibling;
                    break;
                }

                num--;
                this.currentElement = this.currentElement.Parent;
            }

            if (this.currentElement == null)
                throw new InvalidOperationException(t.Translate("Содержание диапазона не корректно."));

            return num;
        }

        /// <summary>
        /// Recursively checks all elements and steps into nested elements if possible.
        /// </summary>
        public int NextAll()
        {
            if (this.currentElement is IContentElement && ((IContentElement)this.currentElement).Content.First().Count > 0)
            {
                this.currentElement = ((IContentElement)this.currentElement).Content.First()[0];
                return 1;
            }

            int num = 0;
            while (this.currentElement != null)
            {
                if (currentElement == this.rangeEnd)
                {
                    this.currentElement = null;
                    return num;
                }

                Element nextSibling = this.currentElement.NextSibling;
                if (nextSibling != null)
                {
                    this.currentElement = nextSibling;
                    break;
                }

                Element parent = this.currentElement.Parent;

                num--;

                // Only parents with several content collections get the sibling-collection search;
                // the cast requires every parent reached here to implement IContentElement.
                if (((IContentElement)parent).Content.Count() > 1)
                {
                    var activeCollection = this.currentElement.ParentCollection;
                    int index = 0;
                    ElementCollection[] collections = ((IContentElement)parent).Content.ToArray();
                    // Finds the position of the collection holding Current; if it is not found,
                    // the index runs past the end and no later collection is tried.
                    for (index = 0; index < collections.Length && collections[index] != activeCollection; index++) ;
                    index++;
                    for (; index < collections.Length; index++)
                    {
                        if (collections[index].Count > 0)
                        {
                            this.currentElement = collections[index][0];
                            // Climbing cost one level and entering the next collection adds it
                            // back, so moving from the last element of collection 0 to the first
                            // of collection 2, with collection 1 empty, returns 0.
                            return num + 1;
                        }
                    }
                }

                this.currentElement = parent;
            }

            if (this.currentElement == null)
                throw new InvalidOperationException(t.Translate("Содержание диапазона не корректно."));

            return num;
        }
    }
}
