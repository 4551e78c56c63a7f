/*
 * Finds XML child elements by name. When no child matches the full name, it falls back to matching
 * the local name alone, in any namespace.
 */
using System.Linq;

using System.Xml.Linq;

namespace PrivovanSoft.Document
{
    internal static class Extensions
    {
        internal static System.Collections.Generic.IEnumerable<XElement> Elements_withoutNS
                (this XContainer container, XName name)
        {
            var allElements = container.Elements(name);
            // The fallback runs only when there is no exact match; when some exact matches exist,
            // same-named children in other namespaces are left out.
            if (allElements.Any() == false)
            {
                allElements = container.Elements().Where(e => e.Name.LocalName == name.LocalName);
            }

            return allElements;
        }

        internal static XElement Element_withoutNS(this XContainer container, XName name)
        {
            var foundElement = container.Elements(name).FirstOrDefault();
            if (foundElement == null)
            {
                foundElement = container.Elements().FirstOrDefault(e =>
            e.Name.LocalName == name.LocalName);
            }

            return foundElement;
        }

    }
}
