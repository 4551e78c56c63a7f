/*
 * Holds the XML namespaces the program writes, each read from EmbeddedStrings once at type
 * initialization, and builds XElement instances in them. A prefix table maps five of these
 * namespaces by prefix string. The ElementIn methods differ only in the namespace joined to the
 * local name.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

internal static class XmlNamespaces
{
	/// <summary>
	/// Static field initializers run before this body, so both the namespaces and the empty
	/// dictionary exist when the prefixes are added. Dictionary.Add throws on a repeated prefix,
	/// which would fail type initialization.
	/// </summary>
	static XmlNamespaces()
	{
		XmlNamespaces.NamespacesByPrefix.Add(EmbeddedStrings.GetString(-1351912079), XmlNamespaces.DefaultNamespace);
		XmlNamespaces.NamespacesByPrefix.Add(EmbeddedStrings.GetString(-1351942853), XmlNamespaces.DocumentNamespace);
		XmlNamespaces.NamespacesByPrefix.Add(EmbeddedStrings.GetString(-1351925852), XmlNamespaces.TextNamespace);
		XmlNamespaces.NamespacesByPrefix.Add(EmbeddedStrings.GetString(-1351925798), XmlNamespaces.MarkupNamespace);
		XmlNamespaces.NamespacesByPrefix.Add(EmbeddedStrings.GetString(-1352034654), XmlNamespaces.DrawNamespace);
	}

	public static XElement ElementInDefault(string name)
	{
		// name is taken as a local name only.
		return new XElement(XName.Get(name, XmlNamespaces.DefaultNamespace.NamespaceName));
	}

	public static XElement ElementInSecondary(string name)
	{
		return new XElement(XName.Get(name, XmlNamespaces.SecondaryNamespace.NamespaceName));
	}

	public static XElement ElementInTertiary(string name)
	{
		return new XElement(XName.Get(name, XmlNamespaces.TertiaryNamespace.NamespaceName));
	}

	public static XElement ElementInQuaternary(string name)
	{
		return new XElement(XName.Get(name, XmlNamespaces.QuaternaryNamespace.NamespaceName));
	}

	public static XElement ElementInNamespace(string name, XNamespace ns)
	{
		// Uses the caller's namespace; ns must not be null, since its NamespaceName is read.
		return new XElement(XName.Get(name, ns.NamespaceName));
	}

	public static XElement ElementWithoutNamespace(string name)
	{
		// The single-argument XName.Get also accepts an expanded "{namespace}local" form, so a
		// name in that form still gets a namespace.
		return new XElement(XName.Get(name));
	}

	/// <summary>
	/// These are public mutable fields; assigning one later does not change NamespacesByPrefix,
	/// which keeps the instances present at initialization.
	/// </summary>
	public static XNamespace DefaultNamespace = EmbeddedStrings.GetString(-1351944676);

	public static XNamespace ContentNamespace = EmbeddedStrings.GetString(-1351944613);

	public static XNamespace StyleNamespace = EmbeddedStrings.GetString(-1351944554);

	public static XNamespace MetaNamespace = EmbeddedStrings.GetString(-1351944500);

	public static XNamespace ResourceNamespace = EmbeddedStrings.GetString(-1351921731);

	public static XNamespace BaseNamespace = EmbeddedStrings.GetString(-1351945971);

	public static XNamespace DocumentNamespace = EmbeddedStrings.GetString(-1351945920);

	public static XNamespace TextNamespace = EmbeddedStrings.GetString(-1351945803);

	public static XNamespace MarkupNamespace = EmbeddedStrings.GetString(-1351945747);

	public static XNamespace LinkNamespace = EmbeddedStrings.GetString(-1351946203);

	public static XNamespace DrawNamespace = EmbeddedStrings.GetString(-1351946140);

	public static XNamespace PropNamespace = EmbeddedStrings.GetString(-1351946072);

	public static XNamespace OutlineNamespace = EmbeddedStrings.GetString(-1351946003);

	public static XNamespace ImageNamespace = EmbeddedStrings.GetString(-1351945409);

	public static XNamespace DataNamespace = EmbeddedStrings.GetString(-1351945381);

	public static XNamespace SecondaryNamespace = EmbeddedStrings.GetString(-1351945361);

	public static XNamespace TertiaryNamespace = EmbeddedStrings.GetString(-1351945294);

	public static XNamespace QuaternaryNamespace = EmbeddedStrings.GetString(-1351945223);

	public static XNamespace HeaderNamespace = EmbeddedStrings.GetString(-1351945672);

	public static XNamespace QueryNamespace = EmbeddedStrings.GetString(-1351914998);

	public static XNamespace ArchiveNamespace = EmbeddedStrings.GetString(-1352029361);

	public static XNamespace ExchangeNamespace = EmbeddedStrings.GetString(-1351910178);

	public static XNamespace PackageNamespace = EmbeddedStrings.GetString(-1351945610);

	public static XNamespace GraphNamespace = EmbeddedStrings.GetString(-1351945583);

	public static XNamespace KeyNamespace = EmbeddedStrings.GetString(-1351945551);

	/// <summary>
	/// Reads the same embedded-string key as BaseNamespace.
	/// </summary>
	public static XNamespace TemplateNamespace = EmbeddedStrings.GetString(-1351945971);

	public static XNamespace JobNamespace = EmbeddedStrings.GetString(-1351945535);

	public static XNamespace EmptyNamespace = EmbeddedStrings.GetString(-1351946791);

	/// <summary>
	/// Only Default, Document, Text, Markup and Draw are registered; the other namespaces are
	/// reachable only through their fields.
	/// </summary>
	public static Dictionary<string, XNamespace> NamespacesByPrefix = new Dictionary<string, XNamespace>();
}
