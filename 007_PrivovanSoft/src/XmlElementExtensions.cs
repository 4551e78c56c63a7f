/*
 * Element lookups that first try the exact XName, namespace included. Only if that finds nothing
 * do they fall back to comparing local names alone, ignoring namespaces.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal static class XmlElementExtensions
{
    #region Public Methods

    internal static IEnumerable<XElement> ElementsByLocalName(this XContainer container, XName name)
    {
        IEnumerable<XElement> enumerable = null;
        enumerable = container.Elements(name);
        // Example: asking for a namespaced item when only an unqualified item child exists returns
        // that child. If any exact match exists, unqualified children are never returned.
        if (!enumerable.Any())
        {
            enumerable = container.Elements().Where(new System.Func<XElement, bool>(matchesLocalName));
        }
        return enumerable;

        bool matchesLocalName(XElement element) => element.Name.LocalName == name.LocalName;
    }

    internal static XElement FirstElementByLocalName(this XContainer container, XName name)
    {
        XElement xElement = null;
        xElement = container.Elements(name).FirstOrDefault();
        // Returns null when there is neither an exact match nor a local-name match.
        if (xElement == null)
        {
            xElement = container.Elements().FirstOrDefault(new System.Func<XElement, bool>(matchesFirstLocalName));
        }
        return xElement;

        bool matchesFirstLocalName(XElement element) => element.Name.LocalName == name.LocalName;
    }

    #endregion Public Methods
}
