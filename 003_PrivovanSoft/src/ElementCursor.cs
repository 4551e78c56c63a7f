/*
 * Walks an element tree in document order from a start element to an end element, one step per
 * call. Each advance method returns the change in depth it made: 1 for stepping into a child, 0
 * for a sibling, and minus one for each parent climbed before a sibling was found. Reaching the
 * end element sets the current element to null, which marks the walk as finished.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;

internal sealed class ElementCursor {
    private Element current;
    private Element end;

    /// <summary>
    /// With throwOnError false, null or rejected endpoints leave the cursor empty instead of
    /// throwing, so GetCurrent returns null at once.
    /// </summary>
    public ElementCursor(Element startElement, Element endElement, bool throwOnError) {
        if (startElement == null || endElement == null) {
            if (throwOnError)
                throw new ArgumentNullException();
            current = null;
            end = null;
            return;
        }
        if (!c8.Z(startElement, endElement)) {
            if (throwOnError)
                throw new InvalidOperationException(StringTable.Z(-1806853596));
            current = null;
            end = null;
            return;
        }
        current = startElement;
        end = endElement;
    }

    public Element GetCurrent() => current;

    /// <summary>
    /// Descends only into the first collection of Content, which must hold at least one collection
    /// because First throws on an empty sequence; if that collection has no child, it falls through
    /// to the sibling search.
    /// </summary>
    public int EnterOrAdvance() {
        if (current is IContentElement) {
            ElementCollection elementCollection = ((IContentElement)current).Content.First<ElementCollection>();
            if (elementCollection.Count > 0) {
                current = elementCollection[0];
                return 1;
            }
        }
        int num1 = 0;
        while (current != null) {
            // This is a reference comparison, so the walk stops only at the exact end instance.
            if ((object)current == (object)end) {
                current = null;
                return num1;
            }
            Element nextSibling = current.NextSibling;
            if (nextSibling != null) {
                current = nextSibling;
                break;
            }
            --num1;
            // Example: a last child whose parent is also a last child, but whose grandparent has a
            // next sibling, climbs twice and returns -2.
            current = current.Parent;
        }
        // Climbing past the root without meeting the end element is an error rather than a
        // finished walk.
        if (current == null)
            throw new InvalidOperationException(StringTable.Z(-1806853596));
        return num1;
    }

    /// <summary>
    /// Uses the same climb as EnterOrAdvance but never descends, so the current element's subtree
    /// is skipped.
    /// </summary>
    public int AdvanceToNextSibling() {
        int num = 0;
        while (current != null) {
            if ((object)current == (object)end) {
                current = null;
                return num;
            }
            Element nextSibling = current.NextSibling;
            if (nextSibling != null) {
                current = nextSibling;
                break;
            }
            --num;
            current = current.Parent;
        }
        if (current == null)
            throw new InvalidOperationException(StringTable.Z(-1806853596));
        return num;
    }

    /// <summary>
    /// Unlike EnterOrAdvance, this enters the first non-empty collection and skips empty ones.
    /// </summary>
    public int AdvanceAcrossCollections() {
        if (current is IContentElement) {
            ElementCollection elementCollection = ((IContentElement)current).Content.FirstOrDefault<ElementCollection>(c => c.Count > 0);
            if (elementCollection != null) {
                current = elementCollection[0];
                return 1;
            }
        }
        int num1 = 0;
        while (current != null) {
            if ((object)current == (object)end) {
                current = null;
                return num1;
            }
            Element nextSibling = current.NextSibling;
            if (nextSibling != null) {
                current = nextSibling;
                break;
            }
            Element parent = current.Parent;
            IContentElement content = parent as IContentElement;
            --num1;
            // A parent with several collections may hold more children after the collection
            // containing current. The first non-empty later collection is entered, and num1 + 1
            // undoes the climb just counted: for example, -1 + 1 = 0 for a move within the same
            // parent.
            if (content != null && content.Content.Count<ElementCollection>() > 1) {
                ElementCollection parentCollection = current.ParentCollection;
                ElementCollection[] array = content.Content.ToArray<ElementCollection>();
                int index = 0;
                while (index < array.Length && (object)array[index] != (object)parentCollection)
                    ++index;
                for (int index2 = index + 1; index2 < array.Length; ++index2) {
                    if (array[index2].Count > 0) {
                        current = array[index2][0];
                        return num1 + 1;
                    }
                }
            }
            current = parent;
        }
        return current != null ? num1 : throw new InvalidOperationException(StringTable.Z(-1806853596));
    }
}
