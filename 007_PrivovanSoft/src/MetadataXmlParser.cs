/*
 * Several independent helpers live here. MetadataXmlParser checks an XML string against lookup
 * tables that its static constructor fills once, and turns it into a ParsedEntry: the kind comes
 * from the root element name, category and variant come from arguments or the document, and a
 * record read by XPath becomes name, identifier, file name and link strings. GuidPair keeps two
 * GUIDs as string values at positions 0 and 1 of a node list. ItemList4 derives selection, export
 * and required state from one lazily built option collection. CompressionStream3 holds input and
 * output cursors for a deflate or inflate engine, and only one engine may be active at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

internal static partial class MetadataXmlParser
{
	/// <summary>
	/// Result of Parse. BuildEntry fills Name, Identifier, FileName and Link, and Parse then sets
	/// Kind, Mode and Category.
	/// </summary>
	public struct ParsedEntry
	{
		public string Name;

		public string Identifier;

		public string FileName;

		public string Link;

		public SignatureLevel Mode;

		public SignatureKind Kind;

		public string Category;
	}

	/// <summary>
	/// Raw values that ReadRecord copies out of the document. BuildEntry needs EntryKind to be a
	/// kindLabels key; otherwise the lookup throws and Parse returns null.
	/// </summary>
	private struct EntryRecord
	{
		public string EntryName;

		public string EntryCode;

		public string EntryDescription;

		public DateTime EntryDate;

		public string EntryKind;
	}

	/// <summary>
	/// Categories accepted for SignatureKind.Primary. Parse and ResolveCategory only test its keys;
	/// two of them are also keys of secondaryCategories, so such a category passes for either kind.
	/// </summary>
	private static Dictionary<string, string> primaryCategories;

	private static Dictionary<string, string> secondaryCategories;

	/// <summary>
	/// Maps a code read from the document to a variant. Its three values are the same strings as
	/// knownVariants, so ResolveVariant returns either an accepted variant or the no-match marker.
	/// </summary>
	private static Dictionary<string, string> variantCodes;

	/// <summary>
	/// Keyed by the value of the date node's first attribute, and gives the exact format for
	/// DateTime.ParseExact. An unlisted key throws KeyNotFoundException, which Parse turns into
	/// null.
	/// </summary>
	private static Dictionary<string, string> dateFormats;

	/// <summary>
	/// Maps a record's kind text to the label that starts Identifier and appears in FileName and
	/// Link. The lookup uses the default comparer, so matching is case-sensitive.
	/// </summary>
	private static Dictionary<string, string> kindLabels;

	/// <summary>
	/// Variants that Parse accepts as given for Secondary entries; any other variant is looked up
	/// in the document instead.
	/// </summary>
	private static readonly string[] knownVariants;

	/// <summary>
	/// Runs once before first use. Dictionary.Add throws on a repeated key, so adding a duplicate
	/// entry here would make the type initializer fail and every later call throw
	/// TypeInitializationException.
	/// </summary>
	static MetadataXmlParser()
	{
		primaryCategories = new Dictionary<string, string>();
		secondaryCategories = new Dictionary<string, string>();
		variantCodes = new Dictionary<string, string>();
		dateFormats = new Dictionary<string, string>();
		kindLabels = new Dictionary<string, string>();
		knownVariants = new string[3]
		{
			EmbeddedStrings.GetString(-1352016863),
			EmbeddedStrings.GetString(-1351783885),
			EmbeddedStrings.GetString(-1351783842)
		};
		primaryCategories.Add(EmbeddedStrings.GetString(-1351783861), EmbeddedStrings.GetString(-1351783811));
		primaryCategories.Add(EmbeddedStrings.GetString(-1351783796), EmbeddedStrings.GetString(-1351783746));
		primaryCategories.Add(EmbeddedStrings.GetString(-1351783730), EmbeddedStrings.GetString(-1351783742));
		primaryCategories.Add(EmbeddedStrings.GetString(-1351789287), EmbeddedStrings.GetString(-1351789301));
		primaryCategories.Add(EmbeddedStrings.GetString(-1351789222), EmbeddedStrings.GetString(-1351789235));
		secondaryCategories.Add(EmbeddedStrings.GetString(-1351783730), EmbeddedStrings.GetString(-1351789158));
		secondaryCategories.Add(EmbeddedStrings.GetString(-1351789096), EmbeddedStrings.GetString(-1351789110));
		secondaryCategories.Add(EmbeddedStrings.GetString(-1351789222), EmbeddedStrings.GetString(-1351789562));
		// These three keys are the same strings that kindLabels gets first and that BuildEntry
		// tests to pick its output layout.
		variantCodes.Add(EmbeddedStrings.GetString(-1351789501), EmbeddedStrings.GetString(-1352016863));
		variantCodes.Add(EmbeddedStrings.GetString(-1351789447), EmbeddedStrings.GetString(-1351783885));
		variantCodes.Add(EmbeddedStrings.GetString(-1351789457), EmbeddedStrings.GetString(-1351783842));
		dateFormats.Add(EmbeddedStrings.GetString(-1351789467), EmbeddedStrings.GetString(-1351789413));
		dateFormats.Add(EmbeddedStrings.GetString(-1351789430), EmbeddedStrings.GetString(-1351789440));
		kindLabels.Add(EmbeddedStrings.GetString(-1351789501), EmbeddedStrings.GetString(-1351773757));
		kindLabels.Add(EmbeddedStrings.GetString(-1351789447), EmbeddedStrings.GetString(-1351789393));
		kindLabels.Add(EmbeddedStrings.GetString(-1351789457), EmbeddedStrings.GetString(-1351789350));
		kindLabels.Add(EmbeddedStrings.GetString(-1351789369), EmbeddedStrings.GetString(-1351789315));
		kindLabels.Add(EmbeddedStrings.GetString(-1351789342), EmbeddedStrings.GetString(-1351788776));
		kindLabels.Add(EmbeddedStrings.GetString(-1351788740), EmbeddedStrings.GetString(-1351788750));
		kindLabels.Add(EmbeddedStrings.GetString(-1351788720), EmbeddedStrings.GetString(-1351788730));
		kindLabels.Add(EmbeddedStrings.GetString(-1351788680), EmbeddedStrings.GetString(-1351788690));
		kindLabels.Add(EmbeddedStrings.GetString(-1351788701), EmbeddedStrings.GetString(-1351788730));
		kindLabels.Add(EmbeddedStrings.GetString(-1351788647), EmbeddedStrings.GetString(-1351788657));
		kindLabels.Add(EmbeddedStrings.GetString(-1351788611), EmbeddedStrings.GetString(-1351788621));
	}

	/// <summary>
	/// Returns null for an empty string, an undetectable kind, a category or variant that cannot be
	/// resolved, or any exception raised inside the try. Category and variant must be non-null:
	/// they are normalized before the try, so a null throws to the caller.
	/// </summary>
	public static ParsedEntry? Parse(string xml, SignatureKind kind, string category, string variant, SignatureLevel level)
	{
		if (string.IsNullOrEmpty(xml))
		{
			ParsedEntry? result = default(ParsedEntry?);
			result = null;
			return result;
		}
		// Lower-cases the category and removes every occurrence of one table string, the same
		// string BuildEntry puts between label and description.
		category = category.ToLower().Replace(EmbeddedStrings.GetString(-1352011435), string.Empty);
		// The no-match marker string passes through unchanged. Any other variant is lower-cased,
		// with '-' and ' ' replaced by '_', so "Ab-C d" becomes "ab_c_d".
		if (variant != EmbeddedStrings.GetString(-1352009300))
		{
			variant = variant.ToLower().Replace('-', '_').Replace(' ', '_');
		}
		try
		{
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities.
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(xml);
			// A caller passing Unknown lets the root element name decide the kind.
			if (kind == SignatureKind.Unknown)
			{
				kind = DetectKind(xmlDocument);
			}
			if (kind == SignatureKind.Unknown)
			{
				ParsedEntry? result = default(ParsedEntry?);
				result = null;
				return result;
			}
			// A category equal to the no-match marker means none was given, so it is read from the
			// document.
			if (category == EmbeddedStrings.GetString(-1352009300))
			{
				category = ResolveCategory(xmlDocument);
			}
			else if ((kind == SignatureKind.Primary && !primaryCategories.ContainsKey(category)) || (kind == SignatureKind.Secondary && !secondaryCategories.ContainsKey(category)))
			{
				// A category missing from the table for its kind is replaced from the document.
				// Tertiary entries skip this check, so any category passes for them.
				category = ResolveCategory(xmlDocument);
				if (category == EmbeddedStrings.GetString(-1352009300))
				{
					ParsedEntry? result = default(ParsedEntry?);
					result = null;
					return result;
				}
			}
			// For Primary entries in either of the first two primary categories, the caller's
			// level is overridden with Default.
			if (kind == SignatureKind.Primary && (category == EmbeddedStrings.GetString(-1351783861) || category == EmbeddedStrings.GetString(-1351783796)))
			{
				level = SignatureLevel.Default;
			}
			// A Secondary entry needs a known variant. The resolved variant only decides whether
			// parsing goes on; ParsedEntry has no field for it.
			if (kind == SignatureKind.Secondary && !knownVariants.Contains(variant))
			{
				variant = ResolveVariant(xmlDocument);
				if (variant == EmbeddedStrings.GetString(-1352009300))
				{
					ParsedEntry? result = default(ParsedEntry?);
					result = null;
					return result;
				}
			}
			// A missing node (NullReferenceException), an unlisted date format or kind
			// (KeyNotFoundException) or an unparsable date (FormatException) all end in the catch
			// and yield null.
			ParsedEntry value = BuildEntry(ReadRecord(xmlDocument));
			value.Kind = kind;
			value.Mode = level;
			value.Category = category;
			return value;
		}
		catch
		{
			ParsedEntry? result = default(ParsedEntry?);
			result = null;
			return result;
		}
	}

	/// <summary>
	/// Picks one of three layouts from EntryKind. Every layout sets Identifier to the kind label, a
	/// separator and a suffix string.
	/// </summary>
	private static ParsedEntry BuildEntry(EntryRecord record)
	{
		// Throws for a kind not in kindLabels; Parse catches this.
		string text = kindLabels[record.EntryKind];
		// DateTime.ToString(format) uses the current culture, so culture-dependent parts of the
		// format can differ between machines.
		string text2 = record.EntryDate.ToString(EmbeddedStrings.GetString(-1351952657));
		string text3;
		string text4;
		string text5;
		string name;
		// In this layout Name is the entry name. FileName joins name, description and code, and
		// Link also carries the formatted date.
		if (record.EntryKind == EmbeddedStrings.GetString(-1351789457))
		{
			text3 = record.EntryName + EmbeddedStrings.GetString(-1351788640) + record.EntryDescription + EmbeddedStrings.GetString(-1351788607) + record.EntryCode;
			text4 = EmbeddedStrings.GetString(-1351788558) + record.EntryName + EmbeddedStrings.GetString(-1351788575) + text2 + EmbeddedStrings.GetString(-1351789036) + record.EntryDescription + EmbeddedStrings.GetString(-1351788607) + record.EntryCode;
			text5 = EmbeddedStrings.GetString(-1351789051);
			name = record.EntryName;
		}
		else if (record.EntryKind == EmbeddedStrings.GetString(-1351789501) || record.EntryKind == EmbeddedStrings.GetString(-1351789447))
		{
			// For these two kinds the code leads FileName and becomes Name.
			text3 = record.EntryCode + EmbeddedStrings.GetString(-1352013325) + text + EmbeddedStrings.GetString(-1352011435) + record.EntryDescription;
			text4 = text + EmbeddedStrings.GetString(-1352011435) + record.EntryDescription + EmbeddedStrings.GetString(-1351789001) + record.EntryCode + EmbeddedStrings.GetString(-1351788575) + text2;
			text5 = EmbeddedStrings.GetString(-1351789051);
			name = record.EntryCode;
		}
		else
		{
			// Every other kind uses a third layout with a different Identifier suffix and the
			// entry name as Name.
			text3 = record.EntryName + EmbeddedStrings.GetString(-1352013325) + text + EmbeddedStrings.GetString(-1352011435) + record.EntryDescription;
			text4 = text + EmbeddedStrings.GetString(-1352011435) + record.EntryDescription + EmbeddedStrings.GetString(-1351789019) + text2 + EmbeddedStrings.GetString(-1351789001) + record.EntryName;
			text5 = EmbeddedStrings.GetString(-1351788969);
			name = record.EntryName;
		}
		// Kind, Mode and Category stay default here; Parse assigns them after this returns.
		return new ParsedEntry
		{
			Name = name,
			Identifier = text + EmbeddedStrings.GetString(-1352013694) + text5,
			FileName = text3,
			Link = text4
		};
	}

	/// <summary>
	/// Registers every root attribute as a prefix, with its local name as the prefix and its value
	/// as the URI, so prefixed XPath queries resolve against prefixes declared on the root. The
	/// same setup is repeated in ResolveVariant and ResolveCategory.
	/// </summary>
	private static EntryRecord ReadRecord(XmlDocument document)
	{
		XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(document.NameTable);
		foreach (XmlAttribute attribute in document.DocumentElement.Attributes)
		{
			xmlNamespaceManager.AddNamespace(attribute.LocalName, attribute.Value);
		}
		// The date node's text is parsed with the format chosen by its first attribute. A missing
		// node or a node without attributes throws.
		XmlNode xmlNode = document.SelectSingleNode(EmbeddedStrings.GetString(-1351788986), xmlNamespaceManager);
		string innerText = xmlNode.InnerText;
		string value = xmlNode.Attributes[0].Value;
		DateTime dateTime = DateTime.ParseExact(innerText, dateFormats[value], System.Globalization.CultureInfo.InvariantCulture);
		xmlNode = document.SelectSingleNode(EmbeddedStrings.GetString(-1351788923), xmlNamespaceManager);
		string innerText2 = xmlNode.InnerText;
		xmlNode = document.SelectSingleNode(EmbeddedStrings.GetString(-1351788834), xmlNamespaceManager);
		string innerText3 = xmlNode.InnerText;
		// The code is read from a first path and, if that node is absent, from a second one.
		xmlNode = document.SelectSingleNode(EmbeddedStrings.GetString(-1351790313), xmlNamespaceManager);
		if (xmlNode == null)
		{
			xmlNode = document.SelectSingleNode(EmbeddedStrings.GetString(-1351790257), xmlNamespaceManager);
		}
		string innerText4 = xmlNode.InnerText;
		// The text of this node becomes EntryKind and must match a kindLabels key exactly.
		xmlNode = document.SelectSingleNode(EmbeddedStrings.GetString(-1351790199), xmlNamespaceManager);
		string innerText5 = xmlNode.InnerText;
		return new EntryRecord
		{
			EntryName = innerText3,
			EntryCode = innerText4,
			EntryKind = innerText5,
			EntryDate = dateTime,
			EntryDescription = innerText2
		};
	}

	/// <summary>
	/// Returns the variant mapped from one node's text, or the no-match marker for an unmapped
	/// value. A missing node throws NullReferenceException, which Parse catches.
	/// </summary>
	private static string ResolveVariant(XmlDocument document)
	{
		XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(document.NameTable);
		foreach (XmlAttribute attribute in document.DocumentElement.Attributes)
		{
			xmlNamespaceManager.AddNamespace(attribute.LocalName, attribute.Value);
		}
		XmlNode xmlNode = document.SelectSingleNode(EmbeddedStrings.GetString(-1351790116), xmlNamespaceManager);
		if (variantCodes.ContainsKey(xmlNode.InnerText))
		{
			return variantCodes[xmlNode.InnerText];
		}
		return EmbeddedStrings.GetString(-1352009300);
	}

	/// <summary>
	/// Takes the text of the first node found at one of two paths, splits it on ':' and tests the
	/// last segment, then the one before it. For "a:b:c" it tries "c", then "b". Text without ':'
	/// that fails the first test indexes -1 and throws, which Parse catches. The match is
	/// case-sensitive on raw node text, unlike the caller's lower-cased argument.
	/// </summary>
	private static string ResolveCategory(XmlDocument document)
	{
		XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(document.NameTable);
		foreach (XmlAttribute attribute in document.DocumentElement.Attributes)
		{
			xmlNamespaceManager.AddNamespace(attribute.LocalName, attribute.Value);
		}
		XmlNode xmlNode = document.SelectSingleNode(EmbeddedStrings.GetString(-1351790576), xmlNamespaceManager);
		if (xmlNode == null)
		{
			xmlNode = document.SelectSingleNode(EmbeddedStrings.GetString(-1351790473), xmlNamespaceManager);
			if (xmlNode == null)
			{
				return EmbeddedStrings.GetString(-1352009300);
			}
		}
		string[] array = xmlNode.InnerText.Split(':');
		if (primaryCategories.ContainsKey(array[array.Length - 1]) || secondaryCategories.ContainsKey(array[array.Length - 1]))
		{
			return array[array.Length - 1];
		}
		if (primaryCategories.ContainsKey(array[array.Length - 2]) || secondaryCategories.ContainsKey(array[array.Length - 2]))
		{
			return array[array.Length - 2];
		}
		return EmbeddedStrings.GetString(-1352009300);
	}

	/// <summary>
	/// Tests substrings of the root's qualified name in the order Primary, Tertiary, Secondary. The
	/// first hit wins, so a name containing both the first and third strings is Primary.
	/// </summary>
	private static SignatureKind DetectKind(XmlDocument document)
	{
		string name = document.DocumentElement.Name;
		if (name.Contains(EmbeddedStrings.GetString(-1351790381)))
		{
			return SignatureKind.Primary;
		}
		if (name.Contains(EmbeddedStrings.GetString(-1351790346)))
		{
			return SignatureKind.Tertiary;
		}
		if (name.Contains(EmbeddedStrings.GetString(-1351789798)))
		{
			return SignatureKind.Secondary;
		}
		return SignatureKind.Unknown;
	}
}
internal sealed partial class GuidPair : DeferredBase
{
	/// <summary>
	/// Private, so instances come only through Create. Owner is called with the new wrapper on the
	/// list it wraps.
	/// </summary>
	private GuidPair(NodeList2 list)
	{
		store = list;
		((TreeNodeBase)store).Owner(this);
	}

	/// <summary>
	/// Returns the wrapped list itself; the count checks in SetSecondGuid read it through this
	/// method.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override TreeNodeBase GetOrCreateResult()
	{
		return store;
	}

	/// <summary>
	/// new Guid(byte[]) throws unless it gets exactly 16 bytes. Any failure returns Guid.Empty.
	/// </summary>
	public Guid FirstGuid()
	{
		try
		{
			return new Guid(FirstGuidBytes());
		}
		catch
		{
			return Guid.Empty;
		}
	}

	/// <summary>
	/// When position 0 does not resolve to a StringValue, this returns the 16 zero bytes of
	/// Guid.Empty.
	/// </summary>
	public byte[] FirstGuidBytes()
	{
		StringValue cr = ValueHelpers.GetResolvedObject(store, 0, true, new ValueKind[] { ValueKind.String }) as StringValue;
		if (cr == null)
		{
			return Guid.Empty.ToByteArray();
		}
		return cr.ToArray<byte>();
	}

	public Guid SecondGuid()
	{
		try
		{
			return new Guid(SecondGuidBytes());
		}
		catch
		{
			return Guid.Empty;
		}
	}

	/// <summary>
	/// Rejects Guid.Empty and a value equal to the first GUID. With two or more entries, position 1
	/// is overwritten. Otherwise the value is appended until two exist: a list holding one entry
	/// gets a single append, which lands at position 1.
	/// </summary>
	public void SetSecondGuid(Guid guid)
	{
		if (guid.Equals(Guid.Empty) || guid.Equals(FirstGuid()))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351775975));
		}
		if (GetOrCreateResult().Count >= 2)
		{
			store[1] = StringValue.Z(guid.ToByteArray(), StringFormat.Default);
			return;
		}
		while (GetOrCreateResult().Count < 2)
		{
			store.Add(StringValue.Z(guid.ToByteArray(), StringFormat.Default));
		}
	}

	public byte[] SecondGuidBytes()
	{
		StringValue cr = ValueHelpers.GetResolvedObject(store, 1, true, new ValueKind[] { ValueKind.String }) as StringValue;
		if (cr == null)
		{
			return Guid.Empty.ToByteArray();
		}
		return cr.ToArray<byte>();
	}

	public override string ToString()
	{
		// Both GUIDs use the same format string from the table, and an unreadable one prints as
		// Guid.Empty.
		return string.Format(EmbeddedStrings.GetString(-1351775956), (object)FirstGuid().ToString(EmbeddedStrings.GetString(-1351923103)), (object)SecondGuid().ToString(EmbeddedStrings.GetString(-1351923103)));
	}

	/// <summary>
	/// Goes through ElementExtensions2.GetOrCreate with the list as key and the private constructor
	/// as factory.
	/// </summary>
	internal static GuidPair Create(NodeList2 list)
	{
		GuidPair result = ElementExtensions2.GetOrCreate<GuidPair>((TreeNodeBase)list, (Func<GuidPair>)(() => new GuidPair(list)));
		return result;
	}
}
/// <summary>
/// Wraps the dictionary of a stream object. Create uses the same GetOrCreate pattern, keyed by that
/// dictionary.
/// </summary>
internal sealed class BoundWrapper : DataNode
{
	private BoundWrapper(PdfStreamObject source)
		: base(source.GetDictionary())
	{
	}

	public static BoundWrapper Create(PdfStreamObject source)
	{
		BoundWrapper result = ElementExtensions2.GetOrCreate<BoundWrapper>(source.GetDictionary(), (Func<BoundWrapper>)(() => new BoundWrapper(source)));
		return result;
	}
}
internal sealed class ItemList4 : StatefulEntry, ISelectElement, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IFormValidity
{
	/// <summary>
	/// Created on the first Options() call and reused afterwards; every member below reads options
	/// through Options().
	/// </summary>
	private NestedItemCollection options;

	/// <summary>
	/// Built once, on first request, from the options whose U is true; later calls return the same
	/// collection object.
	/// </summary>
	private NodeCollection<IToggleable> selectedOptions;

	public ItemList4(DocumentContext document, string prefix = null)
		: base(document, KeyNames.nA, prefix, ElementFlags2.None)
	{
	}

	public IToggleable this[int index]
	{
		get
		{
			return Options().hCFgZ(index);
		}
		set
		{
			Options().SetItem(index, value);
		}
	}

	/// <summary>
	/// Reads the stored property and passes 0 to StringUtil.ToIntOrDefault as the fallback value.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int SelectedIndex()
	{
		return StringUtil.ToIntOrDefault(PropertyStore.Z((NodeBase)this, PropertyKeys.Uh), 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SelectedIndex(int value)
	{
		// Stored as text; the getter converts it back.
		PropertyStore.Z((NodeBase)this, PropertyKeys.Uh, value.ToString(), false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsRequired()
	{
		return PropertyStore.mti((NodeBase)this, PropertyKeys.BA);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRequired(bool value)
	{
		PropertyStore.Z((NodeBase)this, PropertyKeys.BA, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IHtmlCollection<IToggleable> SelectedOptions()
	{
		// Lazily builds the filtered collection and caches it in selectedOptions.
		return this.selectedOptions ?? (this.selectedOptions = new NodeCollection<IToggleable>(Options().Where(option => option.U)));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int ActiveIndex()
	{
		return Options().Z;
	}

	/// <summary>
	/// Returns b of the first option whose U is true, or null when there is none.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string SelectedValue()
	{
		foreach (IToggleable item in Options())
		{
			if (item.U)
			{
				return item.b;
			}
		}
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSelectedValue(string value)
	{
		SelectByName(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int ItemCount()
	{
		return ((IHtmlCollection<IToggleable>)Options()).Z;
	}

	/// <summary>
	/// Reads the same key (PropertyKeys.lA) that SetAllowsMultiple writes, so that setter changes
	/// this result and TypeName.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsReadOnly()
	{
		return PropertyStore.mti((NodeBase)this, PropertyKeys.lA);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAllowsMultiple(bool value)
	{
		PropertyStore.Z((NodeBase)this, PropertyKeys.lA, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IOptionsCollection Options()
	{
		return options ?? (options = new NestedItemCollection(this));
	}

	/// <summary>
	/// Chooses between two lookup keys according to the lA flag.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string TypeName()
	{
		if (!IsReadOnly())
		{
			return EntryKind.lookupKey25;
		}
		return EntryKind.lookupKey24;
	}

	public void AddItem(IToggleable item, StyledNode before = null)
	{
		Options().Add(item, before);
	}

	public void AddByKey(IElement item, StyledNode before = null)
	{
		Options().Add(item, before);
	}

	/// <summary>
	/// Calls Remove on the item at index only when it is a CompletionOption; otherwise does
	/// nothing.
	/// </summary>
	public void SelectIndex(int index)
	{
		CompletionOption option = Options().hCFgZ(index) as CompletionOption;
		if (option != null)
		{
			option.Remove();
		}
	}

	/// <summary>
	/// Captures caption, type and selected value. SetHandle restores the value only when type and
	/// caption match ordinally.
	/// </summary>
	internal override StringTriple GetHandle()
	{
		return new StringTriple(Caption(), TypeName(), SelectedValue());
	}

	internal override void SetHandle(StringTriple handle)
	{
		if (StringUtil.EqualsOrdinal(handle.GetSecond(), TypeName()) && StringUtil.EqualsOrdinal(handle.GetFirst(), Caption()))
		{
			SetSelectedValue(handle.GetThird());
		}
	}

	/// <summary>
	/// Writes an entry for each option whose U is true and whose Z is false, all under the same
	/// caption. If none was written, it falls back to the first option whose Z is false; if there
	/// is none, nothing is written.
	/// </summary>
	internal override void ExportSelections(PayloadBuilder payload, StyledNode source)
	{
		IOptionsCollection val = Options();
		bool flag = false;
		for (int num = 0; num < ((IHtmlCollection<IToggleable>)val).Z; num++)
		{
			IToggleable val2 = val.hCFgZ(num);
			if (val2.U && !val2.Z)
			{
				payload.SetNamedEntry(Caption(), val2.b, TypeName());
				flag = true;
			}
		}
		if (!flag)
		{
			IToggleable val3 = FirstAvailableOption();
			if (val3 != null)
			{
				payload.SetNamedEntry(Caption(), val3.b, TypeName());
			}
		}
	}

	/// <summary>
	/// Returns the first option whose Z is false, or null.
	/// </summary>
	private IToggleable FirstAvailableOption()
	{
		IOptionsCollection val = Options();
		for (int i = 0; i < ((IHtmlCollection<IToggleable>)val).Z; i++)
		{
			IToggleable val2 = val.hCFgZ(i);
			if (!val2.Z)
			{
				return val2;
			}
		}
		return null;
	}

	/// <summary>
	/// Base entries are applied first; a stored value under PropertyKeys.I then selects options by
	/// name.
	/// </summary>
	internal override void ApplyInitialValue()
	{
		base.ApplyEntries();
		string text = PropertyStore.Z((NodeBase)this, PropertyKeys.I);
		if (text != null)
		{
			SelectByName(text);
		}
	}

	/// <summary>
	/// Copies y into U for every option, counting how many are true and remembering the last true
	/// index. If that count is not exactly one, lA is false and the list is not empty, only one
	/// option keeps U. For example, y = true,false,true leaves only index 2 true, and all-false
	/// leaves index 0 true.
	/// </summary>
	internal override void UpdateSelection()
	{
		IOptionsCollection val = Options();
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < ((IHtmlCollection<IToggleable>)val).Z; i++)
		{
			IToggleable val2 = val.hCFgZ(i);
			val2.U = val2.y;
			if (val2.U)
			{
				num2 = i;
				num++;
			}
		}
		if (num != 1 && !IsReadOnly() && ((IHtmlCollection<IToggleable>)val).Z > 0)
		{
			foreach (IToggleable item in val)
			{
				item.U = false;
			}
			val[num2].U = true;
		}
	}

	/// <summary>
	/// Sets U on every option. Options whose b matches ignoring case become true and the rest
	/// false, so duplicate names all stay true.
	/// </summary>
	internal void SelectByName(string name)
	{
		foreach (IToggleable item in Options())
		{
			string text = item.b;
			item.U = StringUtil.EqualsIgnoreCase(text, name);
		}
	}

	/// <summary>
	/// Editing is allowed only when TreeExtensions.HasDescendantOfKind reports false for this
	/// element.
	/// </summary>
	protected override bool AllowsEditing()
	{
		return !TreeExtensions.HasDescendantOfKind((CompletionOption)this);
	}

	/// <summary>
	/// After the base snapshot, the flag is enabled only when the element is required and no
	/// non-empty value is selected.
	/// </summary>
	protected override void ApplyRequiredState(FlagSet2 state)
	{
		base.UpdateSnapshot(state);
		state.SetEnabled(IsRequired() && string.IsNullOrEmpty(SelectedValue()));
	}
}
/// <summary>
/// The accessor names do not line up with the fields: Index and SetPosition use first, Offset and
/// SetCapacity use second, Count and SetOffset use third.
/// </summary>
internal sealed class BoundedCounter2 : IntTriple
{
	internal BoundedCounter2(int first, int second, int third)
		: base(first, second, third)
	{
	}

	public int Index()
	{
		return base.first;
	}

	public void SetPosition(int value)
	{
		base.first = value;
	}

	public int Offset()
	{
		return base.second;
	}

	public void SetCapacity(int value)
	{
		base.second = value;
	}

	public int Count()
	{
		return base.third;
	}

	public void SetOffset(int value)
	{
		base.third = value;
	}

	/// <summary>
	/// Changes first only when it is already at or above threshold, clamping first + delta to
	/// between threshold and 16383. For example, first 100, threshold 50, delta -80 gives 50 and
	/// returns true. It returns false only when threshold exceeds 16383; a value below threshold is
	/// left as is and returns true.
	/// </summary>
	internal bool TryAdvance(int threshold, int delta)
	{
		if (base.first >= threshold)
		{
			base.first = Math.Min(Math.Max(base.first + delta, threshold), 16383);
			if (base.first < threshold)
			{
				return false;
			}
		}
		return true;
	}
}
internal sealed class NamedReference2 : SectionBase, ICssSupportsRule, ITextValued, GroupNode, ElementState, IWritable
{
	/// <summary>
	/// Set only by a successful TryBind or by CopyFrom; it is null until then.
	/// </summary>
	private IMatchFilter condition;

	internal NamedReference2(Context2 context)
		: base(context, ElementKind4.Supports)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string TargetName()
	{
		return DocumentTextExtensions.ToDocumentText((IWritable)condition);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetReferenceName(string value)
	{
		TryBind(value, true);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IMatchFilter Target()
	{
		return condition;
	}

	/// <summary>
	/// Parses text with FilterParser, using a host taken from the owner chain (null when OnFgZ
	/// returns null). On failure it throws DomException(Syntax) when asked, otherwise returns false
	/// and keeps the earlier condition.
	/// </summary>
	public bool TryBind(string text, bool throwOnError)
	{
		Host host = ((ElementFlags3)((ObjectNode)this).OnFgZ())?.MxFgZ();
		IMatchFilter val = FilterParser.Parse(text, host);
		if (val == null)
		{
			if (throwOnError)
			{
				throw new DomException(ErrorCode2.Syntax);
			}
			return false;
		}
		condition = val;
		return true;
	}

	/// <summary>
	/// Shares the source's condition object rather than parsing text again.
	/// </summary>
	protected override void CopyFrom(ElementState source)
	{
		base.AttachNode(source);
		ICssSupportsRule val = (ICssSupportsRule)source;
		condition = val.Target();
	}

	public override void WriteTo(TextWriter writer, WriteContext context)
	{
		string text = context.RAFgC(NnFgZ());
		writer.Write(context.RAFgZ(LookupKeys.FirstName, TargetName(), text));
	}
}
/// <summary>
/// Holds seven optional parts that Render writes in fixed order.
/// </summary>
internal sealed class CompositeSpec : ExpressionBase, INode
{
	private readonly INode head;

	private readonly INode body;

	private readonly INode argument;

	private readonly INode tail;

	private readonly INode modifier;

	private readonly INode suffix;

	private readonly INode trailer;

	public CompositeSpec(INode head, INode body, INode argument, INode tail, INode modifier, INode suffix, INode trailer)
	{
		this.head = head;
		this.body = body;
		this.argument = argument;
		this.tail = tail;
		this.modifier = modifier;
		this.suffix = suffix;
		this.trailer = trailer;
	}

	public INode GetHead()
	{
		return head;
	}

	public INode GetBody()
	{
		return body;
	}

	public INode GetArgument()
	{
		return argument;
	}

	public INode GetTail()
	{
		return tail;
	}

	public INode GetModifier()
	{
		return modifier;
	}

	public INode GetSuffix()
	{
		return suffix;
	}

	public INode GetTrailer()
	{
		return trailer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Render()
	{
		// The builder is rented, and the string comes from ReturnBuilder, which hands it back.
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		if (head != null)
		{
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(head.Render());
		}
		if (body != null)
		{
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(body.Render());
			// The argument is written only when body is present, right after it with a table
			// separator and no space. Parts a, b, c, d for head, body, argument and tail give "a
			// b", the separator, then "c d".
			if (argument != null)
			{
				stringBuilder.Append(EmbeddedStrings.GetString(-1352013764));
				stringBuilder.Append(argument.Render());
			}
		}
		if (tail != null)
		{
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(tail.Render());
		}
		if (modifier != null)
		{
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(modifier.Render());
		}
		if (suffix != null)
		{
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(suffix.Render());
		}
		if (trailer != null)
		{
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(trailer.Render());
		}
		return BuilderPool.ReturnBuilder(stringBuilder);
	}
}
/// <summary>
/// Plain version-and-payload holder; ToString reports only the payload's length.
/// </summary>
internal class DataBlockInfo
{
	public int Minor;

	public int Major;

	public int Revision;

	public byte[] Payload;

	public DataBlockInfo()
	{
	}

	public DataBlockInfo(int major, int minor, int revision, byte[] payload)
	{
		this.Major = major;
		this.Minor = minor;
		this.Revision = revision;
		this.Payload = payload;
	}

	public override string ToString()
	{
		string[] parts = new string[8];
		parts[0] = EmbeddedStrings.GetString(-1351884274);
		parts[1] = Major.ToString();
		parts[2] = EmbeddedStrings.GetString(-1351884281);
		parts[3] = Minor.ToString();
		parts[4] = EmbeddedStrings.GetString(-1351884230);
		parts[5] = Revision.ToString();
		parts[6] = EmbeddedStrings.GetString(-1351884248);
		string payloadText;
		// A null payload prints a fixed table string instead of a length. For example, Major 1,
		// Minor 2, Revision 3 and a 10-byte payload produce the labels interleaved with "1", "2",
		// "3" and "10".
		if (Payload == null)
		{
			payloadText = EmbeddedStrings.GetString(-1351884203);
		}
		else
		{
			payloadText = Payload.Length.ToString() ?? string.Empty;
		}
		parts[7] = payloadText;
		return string.Concat(parts);
	}
}
/// <summary>
/// Allowed on methods and constructors and not inherited. Level and flag are fixed at construction
/// because the setters are private.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, Inherited = false)]
internal sealed class OptionAttribute2 : System.Attribute
{
	private int level;

	private bool enabled;

	public OptionAttribute2(int level = 0, bool enabled = false)
	{
		this.SetLevel(level);
		this.SetEnabled(enabled);
	}

	public int GetLevel()
	{
		return level;
	}

	private void SetLevel(int value)
	{
		level = value;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	private void SetEnabled(bool value)
	{
		enabled = value;
	}
}
[System.Runtime.InteropServices.ComVisible(true)]
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
internal sealed class CompressionStream3
{
	/// <summary>
	/// Input cursor. Callers set buffer, offset and available count; CopyInput advances the offset
	/// and TotalIn and lowers InputAvailable.
	/// </summary>
	public byte[] InputBuffer;

	public int InputOffset;

	public int InputAvailable;

	public long TotalIn;

	/// <summary>
	/// Output cursor. CopyOutput advances OutputOffset and TotalOut and lowers OutputRemaining.
	/// </summary>
	public byte[] OutputBuffer;

	public int OutputOffset;

	public int OutputRemaining;

	public long TotalOut;

	public string Message;

	internal DeflateState Deflater;

	internal InflateEngine Inflater;

	/// <summary>
	/// Adler-32 sum, updated in CopyInput when Deflater.mbt() is true. GetChecksum casts it to int,
	/// so 0x80000000 comes out as -2147483648.
	/// </summary>
	internal uint Checksum;

	/// <summary>
	/// Despite their names, this field is of type Strategy and the next one holds a
	/// CompressionLevel; both are passed to Deflater.Z by StartDeflater.
	/// </summary>
	public Strategy PresetDictionary;

	public CompressionLevel Strategy = CompressionLevel.Default;

	/// <summary>
	/// Default of 15. Init methods that take a window size overwrite it, and those that don't use
	/// whatever it currently holds.
	/// </summary>
	public int WindowBits = 15;

	public CompressionStream3()
	{
	}

	/// <summary>
	/// A nonzero init result or an unknown mode throws ProcessingException.
	/// </summary>
	public CompressionStream3(CompressionMode2 mode)
	{
		switch (mode)
		{
		case CompressionMode2.Compress:
			if (InitDeflateDefault() != 0)
			{
				throw new ProcessingException(EmbeddedStrings.GetString(-1351907625));
			}
			break;
		case CompressionMode2.Decompress:
			if (InitDefault() != 0)
			{
				throw new ProcessingException(EmbeddedStrings.GetString(-1351907600));
			}
			break;
		default:
			throw new ProcessingException(EmbeddedStrings.GetString(-1351909107));
		}
	}

	public int GetChecksum()
	{
		return (int)Checksum;
	}

	public int InitDefault()
	{
		return InitWithWindowBits(WindowBits);
	}

	/// <summary>
	/// Uses the stored WindowBits and only chooses whether a header is expected.
	/// </summary>
	public int InitWithFlag(bool expectHeader)
	{
		return StartInflater(WindowBits, expectHeader);
	}

	public int InitWithWindowBits(int windowBits)
	{
		WindowBits = windowBits;
		return this.StartInflater(windowBits, true);
	}

	/// <summary>
	/// Fails while a deflater exists. Otherwise it stores the window size and creates a new
	/// InflateEngine, returning its Initialize code.
	/// </summary>
	public int StartInflater(int windowBits, bool expectHeader)
	{
		WindowBits = windowBits;
		if (Deflater != null)
		{
			throw new ProcessingException(EmbeddedStrings.GetString(-1351909075));
		}
		Inflater = new InflateEngine(expectHeader);
		return Inflater.Initialize(this, windowBits);
	}

	public int Inflate(Dictionary2 flush)
	{
		if (Inflater == null)
		{
			throw new ProcessingException(EmbeddedStrings.GetString(-1351908961));
		}
		return Inflater.Decompress(flush);
	}

	/// <summary>
	/// Clears Inflater, which is required before a deflater can be started.
	/// </summary>
	public int EndInflate()
	{
		if (Inflater == null)
		{
			throw new ProcessingException(EmbeddedStrings.GetString(-1351908961));
		}
		int result = Inflater.End();
		Inflater = null;
		return result;
	}

	public int GetInflateResult()
	{
		if (Inflater == null)
		{
			throw new ProcessingException(EmbeddedStrings.GetString(-1351908961));
		}
		return Inflater.SyncFlush();
	}

	public int InitDeflateDefault()
	{
		return this.StartDeflater(true);
	}

	/// <summary>
	/// Each deflate init overwrites only the fields it takes; here WindowBits keeps its current
	/// value.
	/// </summary>
	public int InitDeflateWithStrategy(CompressionLevel level)
	{
		Strategy = level;
		return StartDeflater(true);
	}

	public int InitDeflateWithFlush(CompressionLevel level, bool wantHeader)
	{
		Strategy = level;
		return this.StartDeflater(wantHeader);
	}

	public int InitDeflateWindow(CompressionLevel level, int windowBits)
	{
		Strategy = level;
		WindowBits = windowBits;
		return this.StartDeflater(true);
	}

	public int InitDeflateFull(CompressionLevel level, int windowBits, bool wantHeader)
	{
		Strategy = level;
		WindowBits = windowBits;
		return this.StartDeflater(wantHeader);
	}

	/// <summary>
	/// Fails while an inflater exists. The header choice goes to u before Z initializes with the
	/// stored level, window size and PresetDictionary.
	/// </summary>
	private int StartDeflater(bool wantHeader)
	{
		if (Inflater != null)
		{
			throw new ProcessingException(EmbeddedStrings.GetString(-1351908985));
		}
		Deflater = new DeflateState();
		Deflater.u(wantHeader);
		return Deflater.Z(this, Strategy, WindowBits, PresetDictionary);
	}

	public int Deflate(Dictionary2 flush)
	{
		if (Deflater == null)
		{
			throw new ProcessingException(EmbeddedStrings.GetString(-1351908871));
		}
		return Deflater.mbw(flush);
	}

	/// <summary>
	/// Drops the deflater without further calls and always returns 0.
	/// </summary>
	public int EndDeflate()
	{
		if (Deflater == null)
		{
			throw new ProcessingException(EmbeddedStrings.GetString(-1351908871));
		}
		Deflater = null;
		return 0;
	}

	public void FlushDeflate()
	{
		if (Deflater == null)
		{
			throw new ProcessingException(EmbeddedStrings.GetString(-1351908871));
		}
		Deflater.M();
	}

	public int SetParams(CompressionLevel level, Strategy strategy)
	{
		if (Deflater == null)
		{
			throw new ProcessingException(EmbeddedStrings.GetString(-1351908871));
		}
		return Deflater.Z(level, strategy);
	}

	/// <summary>
	/// Routes to the inflater first, then the deflater, and throws when neither is active.
	/// </summary>
	public int SetDictionary(byte[] dictionary)
	{
		if (Inflater != null)
		{
			return Inflater.SetInput(dictionary);
		}
		if (Deflater != null)
		{
			return Deflater.Z(dictionary);
		}
		throw new ProcessingException(EmbeddedStrings.GetString(-1351908895));
	}

	/// <summary>
	/// Copies the smaller of Deflater.P and OutputRemaining bytes from Deflater.A, starting at
	/// Deflater.X. For example, P=100 and OutputRemaining=40 copies 40, leaving P=60 with X
	/// advanced by 40. X returns to 0 only once P reaches 0. Ranges outside either array throw
	/// before copying.
	/// </summary>
	internal void CopyOutput()
	{
		int num = Deflater.P;
		if (num > OutputRemaining)
		{
			num = OutputRemaining;
		}
		if (num != 0)
		{
			if (Deflater.A.Length <= Deflater.X || OutputBuffer.Length <= OutputOffset || Deflater.A.Length < Deflater.X + num || OutputBuffer.Length < OutputOffset + num)
			{
				throw new ProcessingException(string.Format(EmbeddedStrings.GetString(-1351909316), Deflater.A.Length, Deflater.P));
			}
			Array.Copy(Deflater.A, Deflater.X, OutputBuffer, OutputOffset, num);
			OutputOffset += num;
			Deflater.X += num;
			TotalOut += num;
			OutputRemaining -= num;
			Deflater.P -= num;
			if (Deflater.P == 0)
			{
				Deflater.X = 0;
			}
		}
	}

	/// <summary>
	/// Requires an active Deflater, which it reads unchecked. It copies at most count bytes and
	/// returns how many were copied. With nothing available it returns 0 and leaves the checksum
	/// alone; otherwise the checksum covers exactly the bytes copied.
	/// </summary>
	internal int CopyInput(byte[] buffer, int offset, int count)
	{
		int num = InputAvailable;
		if (num > count)
		{
			num = count;
		}
		if (num == 0)
		{
			return 0;
		}
		InputAvailable -= num;
		if (Deflater.mbt())
		{
			Checksum = Adler32.Update(Checksum, InputBuffer, InputOffset, num);
		}
		Array.Copy(InputBuffer, InputOffset, buffer, offset, num);
		InputOffset += num;
		TotalIn += num;
		return num;
	}
}
internal sealed class PolicyEvaluator : BaseMatcher
{
	public PolicyEvaluator()
	{
	}

	/// <summary>
	/// No query result gives false. Otherwise it returns whether the result's boolean equals
	/// metrics.rTFgC(), so false and false also give true.
	/// </summary>
	public bool EvaluateMatch(AccessRequest request, IBoxMetrics metrics)
	{
		INode val = QueryExtensions.ExecuteQuery(RuleSets.IntRuleE, request.axFgu());
		if (val != null)
		{
			bool flag = ValueExtensions.ToBoolean(val);
			bool flag2 = metrics.rTFgC();
			return flag == flag2;
		}
		return false;
	}
}
