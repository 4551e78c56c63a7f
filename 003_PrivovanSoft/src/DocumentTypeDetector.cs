/*
 * Identifies what kind of document an XML string holds and derives its identifier, title,
 * description and file name. Detect parses the text and fills in what the caller left open: the
 * kind from the root element name, the profile from a colon-separated node value, and, for
 * Secondary documents, a level. It returns null when any of these can't be resolved or anything
 * throws. ReadMetadata then reads five values by XPath, and CreateResult formats them using the
 * tables the static constructor fills once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

internal static partial class DocumentTypeDetector
{
	/// <summary>
	/// Passed from ReadMetadata to CreateResult; every string has a fallback, so none is null.
	/// </summary>
	private struct DocumentMetadata
	{
		public string Number;
		public string Party;
		public string Label;
		public DateTime Date;
		public string TypeCode;
	}

	/// <summary>
	/// CreateResult fills the first four fields; Detect sets Kind, Case and Profile afterwards.
	/// </summary>
	public struct DetectedDocument
	{
		public string Identifier;
		public string FileName;
		public string Title;
		public string Description;
		public TitleCase Case;
		public DocumentKind Kind;
		public string Profile;
	}

	private static Dictionary<string, string> primaryProfiles;
	private static Dictionary<string, string> secondaryProfiles;
	/// <summary>
	/// Its values are the same entries as knownLevels, so DetectLevel yields either a known level
	/// or the not-found value StringTable.Z(-1806756572) that the Detect helpers return when
	/// nothing matches; its keys are also the type codes CreateResult lays out specially.
	/// </summary>
	private static Dictionary<string, string> levelsByCode;
	/// <summary>
	/// The default key ReadMetadata uses maps to the same pattern used for an unlisted key, so a
	/// missing and an unknown format attribute parse alike.
	/// </summary>
	private static Dictionary<string, string> dateFormats;
	/// <summary>
	/// Unlisted codes fall back in CreateResult to a name that two entries here also map to.
	/// </summary>
	private static Dictionary<string, string> typeNames;
	private static readonly string[] knownLevels;

	/// <summary>
	/// Runs once; a repeated key makes Add throw, failing type initialization so every later call
	/// throws TypeInitializationException.
	/// </summary>
	static DocumentTypeDetector()
	{
		primaryProfiles = new Dictionary<string, string>();
		secondaryProfiles = new Dictionary<string, string>();
		levelsByCode = new Dictionary<string, string>();
		dateFormats = new Dictionary<string, string>();
		typeNames = new Dictionary<string, string>();
		knownLevels = new string[3]
		{
			StringTable.Z(-1806749545),
			StringTable.Z(-1807008881),
			StringTable.Z(-1807008772)
		};
		primaryProfiles.Add(StringTable.Z(-1807008793), StringTable.Z(-1807008807));
		primaryProfiles.Add(StringTable.Z(-1807008982), StringTable.Z(-1807008996));
		primaryProfiles.Add(StringTable.Z(-1807008916), StringTable.Z(-1807008928));
		primaryProfiles.Add(StringTable.Z(-1807009099), StringTable.Z(-1807009113));
		primaryProfiles.Add(StringTable.Z(-1807009032), StringTable.Z(-1807009047));
		secondaryProfiles.Add(StringTable.Z(-1807008916), StringTable.Z(-1807009224));
		secondaryProfiles.Add(StringTable.Z(-1807009162), StringTable.Z(-1807009176));
		secondaryProfiles.Add(StringTable.Z(-1807009032), StringTable.Z(-1807008348));
		levelsByCode.Add(StringTable.Z(-1807008289), StringTable.Z(-1806749545));
		levelsByCode.Add(StringTable.Z(-1807008299), StringTable.Z(-1807008881));
		levelsByCode.Add(StringTable.Z(-1807008309), StringTable.Z(-1807008772));
		dateFormats.Add(StringTable.Z(-1807008319), StringTable.Z(-1807008457));
		dateFormats.Add(StringTable.Z(-1807008472), StringTable.Z(-1807008482));
		typeNames.Add(StringTable.Z(-1807008289), StringTable.Z(-1806893518));
		typeNames.Add(StringTable.Z(-1807008299), StringTable.Z(-1807008501));
		typeNames.Add(StringTable.Z(-1807008309), StringTable.Z(-1807008392));
		typeNames.Add(StringTable.Z(-1807008413), StringTable.Z(-1807008423));
		typeNames.Add(StringTable.Z(-1807008448), StringTable.Z(-1807008586));
		typeNames.Add(StringTable.Z(-1807008614), StringTable.Z(-1807008624));
		typeNames.Add(StringTable.Z(-1807008530), StringTable.Z(-1807008540));
		typeNames.Add(StringTable.Z(-1807008554), StringTable.Z(-1807008564));
		typeNames.Add(StringTable.Z(-1807008705), StringTable.Z(-1807008540));
		typeNames.Add(StringTable.Z(-1807008715), StringTable.Z(-1807008725));
		typeNames.Add(StringTable.Z(-1807008743), StringTable.Z(-1807008753));
		typeNames.Add(StringTable.Z(-1807008642), StringTable.Z(-1807008652));
		typeNames.Add(StringTable.Z(-1807008676), StringTable.Z(-1807008686));
		typeNames.Add(StringTable.Z(-1807007815), StringTable.Z(-1807007825));
		typeNames.Add(StringTable.Z(-1807007849), StringTable.Z(-1807007859));
		typeNames.Add(StringTable.Z(-1807007755), StringTable.Z(-1807007765));
		typeNames.Add(StringTable.Z(-1807007795), StringTable.Z(-1807007805));
		typeNames.Add(StringTable.Z(-1807007962), StringTable.Z(-1807007972));
		typeNames.Add(StringTable.Z(-1807008000), StringTable.Z(-1807007882));
		typeNames.Add(StringTable.Z(-1807007910), StringTable.Z(-1807007920));
		typeNames.Add(StringTable.Z(-1807008070), StringTable.Z(-1807008080));
		typeNames.Add(StringTable.Z(-1807008106), StringTable.Z(-1807008116));
		typeNames.Add(StringTable.Z(-1807008026), StringTable.Z(-1807008036));
		typeNames.Add(StringTable.Z(-1807008195), StringTable.Z(-1807008205));
	}

	/// <summary>
	/// kind, profile and level are hints: Unknown, the not-found value or an unrecognised entry
	/// triggers detection from the document. Null comes back for empty input, unparsable XML or any
	/// exception, an undetectable kind, an unusable profile, or a Secondary level that can't be
	/// resolved.
	/// </summary>
	public static DetectedDocument? Detect(string xml, DocumentKind kind, string profile, string level, TitleCase titleCase)
	{
		if (string.IsNullOrEmpty(xml))
		{
			return null;
		}
		// Runs outside the try, so a null profile or level throws instead of giving null; profile
		// table keys must already be in this lower-cased form to match.
		profile = profile.ToLower().Replace(StringTable.Z(-1806754316), string.Empty);
		// A level equal to the not-found value is not normalized.
		if (level != StringTable.Z(-1806756572))
		{
			// Turns e.g. "A-b c" into "a_b_c" before the knownLevels comparison.
			level = level.ToLower().Replace('-', '_').Replace(' ', '_');
		}
		try
		{
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, LoadXml fetches no external DTD or entity the input refers to.
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(xml);
			if (kind == DocumentKind.Unknown)
			{
				kind = DetectKind(xmlDocument);
			}
			if (kind == DocumentKind.Unknown)
			{
				DetectedDocument? result = null;
				return result;
			}
			// A profile left at the not-found value is detected and kept even if detection fails;
			// only a given but unrecognised profile turns a failed detection into null.
			if (profile == StringTable.Z(-1806756572))
			{
				profile = DetectProfile(xmlDocument);
			}
			else if (kind == DocumentKind.Primary && !primaryProfiles.ContainsKey(profile) || kind == DocumentKind.Secondary && !secondaryProfiles.ContainsKey(profile))
			{
				// Tertiary documents skip this check and keep any profile given.
				profile = DetectProfile(xmlDocument);
				if (profile == StringTable.Z(-1806756572))
				{
					DetectedDocument? result2 = null;
					return result2;
				}
			}
			// The first two primaryProfiles keys override the caller's title case.
			if (kind == DocumentKind.Primary && (profile == StringTable.Z(-1807008793) || profile == StringTable.Z(-1807008982)))
			{
				titleCase = TitleCase.Default;
			}
			// Only Secondary documents need a level; one outside knownLevels is looked up from the
			// document.
			if (kind == DocumentKind.Secondary && !knownLevels.Contains(level))
			{
				level = DetectLevel(xmlDocument);
				if (level == StringTable.Z(-1806756572))
				{
					DetectedDocument? result3 = null;
					return result3;
				}
			}
			DetectedDocument value = CreateResult(ReadMetadata(xmlDocument));
			value.Kind = kind;
			value.Case = titleCase;
			value.Profile = profile;
			return value;
		}
		catch
		{
			// Malformed XML, XPath errors and lookup exceptions all end here as null.
			DetectedDocument? result4 = null;
			return result4;
		}
	}

	private static DetectedDocument CreateResult(DocumentMetadata metadata)
	{
		// TypeCode is never null because ReadMetadata defaults it, which matters since TryGetValue
		// throws on a null key.
		if (!typeNames.TryGetValue(metadata.TypeCode, out var value))
		{
			value = StringTable.Z(-1807008540);
		}
		string text = metadata.Date.ToString(StringTable.Z(-1806956924));
		string text2;
		string item;
		string item2;
		string identifier;
		// The third levelsByCode code titles by number, label and party, and leaves the type name
		// only in FileName.
		if (metadata.TypeCode == StringTable.Z(-1807008309))
		{
			text2 = metadata.Number + StringTable.Z(-1807008244) + metadata.Label + StringTable.Z(-1807008149) + metadata.Party;
			item = StringTable.Z(-1807008162) + metadata.Number + StringTable.Z(-1807008181) + text + StringTable.Z(-1807008192) + metadata.Label + StringTable.Z(-1807008149) + metadata.Party;
			item2 = StringTable.Z(-1807011409);
			identifier = metadata.Number;
		}
		else if (metadata.TypeCode == StringTable.Z(-1807008289) || metadata.TypeCode == StringTable.Z(-1807008299))
		{
			// For the first two codes, the party leads the title and becomes the Identifier.
			text2 = metadata.Party + StringTable.Z(-1806760599) + value + StringTable.Z(-1806754316) + metadata.Label;
			item = value + StringTable.Z(-1806754316) + metadata.Label + StringTable.Z(-1807011423) + metadata.Party + StringTable.Z(-1807008181) + text;
			item2 = StringTable.Z(-1807011409);
			identifier = metadata.Party;
		}
		else
		{
			// Every other code, unknown ones included, leads with the number, puts the date before
			// it in the description and uses another second FileName part.
			text2 = metadata.Number + StringTable.Z(-1806760599) + value + StringTable.Z(-1806754316) + metadata.Label;
			item = value + StringTable.Z(-1806754316) + metadata.Label + StringTable.Z(-1807011441) + text + StringTable.Z(-1807011423) + metadata.Number;
			item2 = StringTable.Z(-1807011455);
			identifier = metadata.Number;
		}
		// FileName holds no number or party, so documents with the same type name and layout share
		// one FileName.
		return new DetectedDocument
		{
			Identifier = identifier,
			FileName = value + StringTable.Z(-1806760902) + item2,
			Title = text2,
			Description = item
		};
	}

	private static DocumentMetadata ReadMetadata(XmlDocument document)
	{
		// Only the root element's attributes are registered, so prefixes declared deeper are
		// unknown to the XPath queries; an attribute named by the compared key maps the empty
		// prefix, and one prefixed by it maps its local name.
		XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(document.NameTable);
		if (document.DocumentElement != null)
		{
			foreach (XmlAttribute attribute in document.DocumentElement.Attributes)
			{
				if (attribute.LocalName == StringTable.Z(-1806743792) || attribute.Prefix == StringTable.Z(-1806743792))
				{
					xmlNamespaceManager.AddNamespace((attribute.LocalName == StringTable.Z(-1806743792)) ? string.Empty : attribute.LocalName, attribute.Value);
				}
			}
		}
		XmlNode? xmlNode = document.SelectSingleNode(StringTable.Z(-1807011342), xmlNamespaceManager);
		// An existing but empty node gives an empty string, not the fallback, since InnerText
		// isn't null.
		string text = ((xmlNode != null) ? xmlNode.InnerText : null);
		// A missing date node becomes the current UTC time in the default pattern, which the
		// default format below parses back.
		if (text == null)
		{
			DateTime dateTime = DateTime.UtcNow;
			text = dateTime.ToString(StringTable.Z(-1807008457));
		}
		string text2 = StringTable.Z(-1807008319);
		if (xmlNode != null && xmlNode.Attributes != null && xmlNode.Attributes.Count > 0)
		{
			XmlAttribute xmlAttribute = xmlNode.Attributes[StringTable.Z(-1806756692)];
			if (xmlAttribute != null)
			{
				text2 = xmlAttribute.Value;
			}
		}
		string format = (dateFormats.ContainsKey(text2) ? dateFormats[text2] : StringTable.Z(-1807008457));
		// Parsing is exact and culture-invariant; a mismatch falls back to the current UTC time.
		if (!DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
		{
			result = DateTime.UtcNow;
		}
		xmlNode = document.SelectSingleNode(StringTable.Z(-1807011537), xmlNamespaceManager);
		string text3 = ((xmlNode != null) ? xmlNode.InnerText : null);
		if (text3 == null)
		{
			text3 = StringTable.Z(-1806781659);
		}
		string label = text3;
		xmlNode = document.SelectSingleNode(StringTable.Z(-1807011574), xmlNamespaceManager);
		string text4 = ((xmlNode != null) ? xmlNode.InnerText : null);
		if (text4 == null)
		{
			text4 = StringTable.Z(-1807011519);
		}
		string number = text4;
		xmlNode = document.SelectSingleNode(StringTable.Z(-1807011668), xmlNamespaceManager);
		if (xmlNode == null)
		{
			// Party tries a second query before the fixed default.
			xmlNode = document.SelectSingleNode(StringTable.Z(-1807011612), xmlNamespaceManager);
		}
		string text5 = ((xmlNode != null) ? xmlNode.InnerText : null);
		if (text5 == null)
		{
			text5 = StringTable.Z(-1807011810);
		}
		string party = text5;
		xmlNode = document.SelectSingleNode(StringTable.Z(-1807011830), xmlNamespaceManager);
		string text6 = ((xmlNode != null) ? xmlNode.InnerText : null);
		if (text6 == null)
		{
			text6 = StringTable.Z(-1807008530);
		}
		string typeCode = text6;
		return new DocumentMetadata
		{
			Number = number,
			Party = party,
			TypeCode = typeCode,
			Date = result,
			Label = label
		};
	}

	/// <summary>
	/// Matches the node's text exactly, case-sensitively and untrimmed against levelsByCode; a
	/// missing root, node or code gives the not-found value.
	/// </summary>
	private static string DetectLevel(XmlDocument document)
	{
		if (document.DocumentElement == null)
		{
			return StringTable.Z(-1806756572);
		}
		XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(document.NameTable);
		foreach (XmlAttribute attribute in document.DocumentElement.Attributes)
		{
			if (attribute.LocalName == StringTable.Z(-1806743792) || attribute.Prefix == StringTable.Z(-1806743792))
			{
				xmlNamespaceManager.AddNamespace((attribute.LocalName == StringTable.Z(-1806743792)) ? string.Empty : attribute.LocalName, attribute.Value);
			}
		}
		XmlNode? xmlNode = document.SelectSingleNode(StringTable.Z(-1807011745), xmlNamespaceManager);
		if (xmlNode != null && levelsByCode.ContainsKey(xmlNode.InnerText))
		{
			return levelsByCode[xmlNode.InnerText];
		}
		return StringTable.Z(-1806756572);
	}

	private static string DetectProfile(XmlDocument document)
	{
		if (document.DocumentElement == null)
		{
			return StringTable.Z(-1806756572);
		}
		XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(document.NameTable);
		foreach (XmlAttribute attribute in document.DocumentElement.Attributes)
		{
			if (attribute.LocalName == StringTable.Z(-1806743792) || attribute.Prefix == StringTable.Z(-1806743792))
			{
				xmlNamespaceManager.AddNamespace((attribute.LocalName == StringTable.Z(-1806743792)) ? string.Empty : attribute.LocalName, attribute.Value);
			}
		}
		XmlNode? xmlNode = document.SelectSingleNode(StringTable.Z(-1807010925), xmlNamespaceManager);
		if (xmlNode == null)
		{
			xmlNode = document.SelectSingleNode(StringTable.Z(-1807011016), xmlNamespaceManager);
			if (xmlNode == null)
			{
				return StringTable.Z(-1806756572);
			}
		}
		string innerText = xmlNode.InnerText;
		if (string.IsNullOrEmpty(innerText))
		{
			return StringTable.Z(-1806756572);
		}
		// For "x:y:z", the last segment "z" is tried first, then "y", each lower-cased and
		// trimmed; a segment counts if either profile table has it, whatever the kind.
		string[] array = innerText.Split(':');
		if (array.Length != 0)
		{
			string text = array[array.Length - 1].ToLower().Trim();
			if (primaryProfiles.ContainsKey(text) || secondaryProfiles.ContainsKey(text))
			{
				return text;
			}
		}
		if (array.Length > 1)
		{
			string text2 = array[array.Length - 2].ToLower().Trim();
			if (primaryProfiles.ContainsKey(text2) || secondaryProfiles.ContainsKey(text2))
			{
				return text2;
			}
		}
		return StringTable.Z(-1806756572);
	}

	/// <summary>
	/// Uses ordinal, case-sensitive Contains on the root's qualified name, prefix included; checks
	/// run Primary, Tertiary, Secondary and the first match wins.
	/// </summary>
	private static DocumentKind DetectKind(XmlDocument document)
	{
		if (document.DocumentElement == null)
		{
			return DocumentKind.Unknown;
		}
		string name = document.DocumentElement.Name;
		if (name.Contains(StringTable.Z(-1807010988)))
		{
			return DocumentKind.Primary;
		}
		if (name.Contains(StringTable.Z(-1807011143)))
		{
			return DocumentKind.Tertiary;
		}
		if (name.Contains(StringTable.Z(-1807011171)))
		{
			return DocumentKind.Secondary;
		}
		return DocumentKind.Unknown;
	}
}
