/*
 * Finds child elements by XName, falling back to a match on local name alone only when no child
 * matches the full name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal static class XmlNameExtensions
{
	internal static IEnumerable<XElement> ElementsNamed(this XContainer container, XName name)
	{
		IEnumerable<XElement> elements = container.Elements(name);
		if (!elements.Any())
		{
			// Example: for {ns}item, a child <item> without a namespace is found only here; the
			// fallback is a lazy query.
			elements = container.Elements().Where(element => element.Name.LocalName == name.LocalName);
		}
		return elements;
	}

	internal static XElement FirstNamedElement(this XContainer container, XName name)
	{
		XElement element = container.Elements(name).FirstOrDefault();
		if (element == null)
		{
			// Returns null when neither pass finds an element.
			element = container.Elements().FirstOrDefault(candidate => candidate.Name.LocalName == name.LocalName);
		}
		return element;
	}
}
