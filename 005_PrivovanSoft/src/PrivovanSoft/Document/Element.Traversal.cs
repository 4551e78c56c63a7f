/*
 * Lazy walks over the element tree: along the sibling chain in either direction, up through Parent
 * links, or down through the collections of a content element.
 */
using PrivovanSoft.Document.Drawing;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents the smallest markup unit of a document displayed on the page
    /// </summary>
    internal abstract partial class Element : IFormatResolving
    {
        private IEnumerable<Element> GetSuccessors(bool includeCurrent)
        {
            // With includeCurrent false the walk starts at the next sibling, so an element with no
            // NextSibling yields nothing.
            Element element = includeCurrent ? this : this.NextSibling;
            while (element != null)
            {
                yield return element;
                element = element.NextSibling;
            }
        }

        private IEnumerable<Element> GetPredecessors(bool includeThis)
        {
            Element currentElement = includeThis ? this : this.PreviousSibling;
            while (currentElement != null)
            {
                yield return currentElement;
                currentElement = currentElement.PreviousSibling;
            }
        }

        private IEnumerable<Element> GetDescendants(bool includeThis)
        {
            IContentElement tmpEl = this as IContentElement;
            // Elements that are not IContentElement have no child collections and yield nothing.
            if (tmpEl == null) yield break;
            foreach (ElementCollection elementCollection in tmpEl.Content)
            {
                // includeThis is forwarded as the includeCollectionParent flag of GetElements,
                // which decides whether each member's own children are walked too; false yields
                // only the direct members of each collection.
                foreach (Element element in elementCollection.GetElements(includeThis))
                    yield return element;
            }
        }

        private IEnumerable<Element> GetDescendants(bool includeThis, params ElementType[] searchedElementTypes)
        {
            IContentElement tmpEl = this as IContentElement;
            if (tmpEl == null) yield break;
            foreach (ElementCollection elementCollection in tmpEl.Content)
            {
                // The type filter limits only what is yielded; descent still passes through
                // elements whose type is not listed.
                foreach (Element element in elementCollection.GetElements(includeThis, searchedElementTypes))
                    yield return element;
            }
        }

        private IEnumerable<Element> GetAscendants(bool includeThis)
        {
            // Stops after the root, whose Parent is null.
            Element currentElement = includeThis ? this : Parent;
            while (currentElement != null)
            {
                yield return currentElement;
                currentElement = currentElement.Parent;
            }
        }
    }
}
