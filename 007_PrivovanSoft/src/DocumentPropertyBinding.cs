/*
 * Resolves a text value for a document field in one of two ways. The value comes either from one
 * of twelve built-in document properties, or from an XPath evaluated over the XML bytes of a named
 * content item in the same document. Create parses a field's instruction and expression and picks
 * the mode. Evaluate gives the built-in property priority over the part. The part must stay
 * attached to the binding's document: SetPart rejects a detached item, and GetPart reports a
 * detached one as null. Clone keeps the same document, while CopyTo rebinds to another document
 * and reuses or adds a content item with the same name there.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using PrivovanSoft.Document;

/// <summary>
/// Represents single mapping instance.
/// </summary>
internal sealed class DocumentPropertyBinding
{
	private readonly DocumentModel document;
	private BuiltInDocumentProperty? builtInProperty;
	private NamedItem? part;
	private string? namespaceDeclarations;
	private string? xPath;


	/// <summary>
	/// Captures the prefix and URI of each xmlns:prefix="uri" declaration; for example,
	/// xmlns:a="urn:x" yields groups "a" and "urn:x".
	/// </summary>
	private static readonly Regex namespaceRegex = new Regex("\\s*xmlns:([^=]+)=\"([^\"]+)\"", RegexOptions.IgnoreCase | RegexOptions.Compiled);

	/// <summary>
	/// Matches text such as PROPERTY DOC.Title \* MERGEFORMAT, with the dot and backslash optional,
	/// and captures the word after DOC, which may be empty.
	/// </summary>
	private static readonly Regex propertyFieldRegex = new Regex("PROPERTY\\s+DOC\\.?(\\w*)\\s+\\\\?\\*\\s*MERGEFORMAT", RegexOptions.IgnoreCase | RegexOptions.Compiled);

	public DocumentPropertyBinding(DocumentModel document)
	{
		if (document == null)
		{
			throw new ArgumentNullException();
		}
		this.document = document;
	}

	internal DocumentModel GetDocument()
	{
		return this.document;
	}

	public BuiltInDocumentProperty? GetBuiltInProperty()
	{
		return this.builtInProperty;
	}

	internal void SetBuiltInProperty(BuiltInDocumentProperty? value)
	{
		this.builtInProperty = value;
	}

	public NamedItem? GetPart()
	{
		// A part whose group is missing, or whose group's Z() is not this document, reads as null,
		// so a removed item behaves as no part.
		if (this.part == null || this.part.GetGroup() == null || this.part.GetGroup().Z() != this.GetDocument())
		{
			return null;
		}
		return this.part;
	}

	public void SetPart(NamedItem? value)
	{
		// Same attachment rule as GetPart, enforced by throwing; passing null clears the part.
		if (value != null && (value.GetGroup() == null || value.GetGroup().Z() != GetDocument()))
		{
			throw new ArgumentException("Custom part should be added to the document before being used as mapping source.");
		}
		this.part = value;
	}

	public string? GetNamespaceDeclarations()
	{
		return this.namespaceDeclarations;
	}

	public void SetNamespaceDeclarations(string? value)
	{
		this.namespaceDeclarations = value;
	}

	public string? GetXPath()
	{
		return this.xPath;
	}

	public void SetXPath(string? value)
	{
		this.xPath = value;
	}

	internal DocumentPropertyBinding Clone()
	{
		DocumentPropertyBinding copy = new DocumentPropertyBinding(GetDocument());
		copy.SetBuiltInProperty(GetBuiltInProperty());
		copy.SetNamespaceDeclarations(GetNamespaceDeclarations());
		copy.SetXPath(this.GetXPath());
		// The part goes through GetPart, so a part already detached is copied as null instead of
		// making SetPart throw.
		copy.SetPart(GetPart());
		return copy;
	}

	internal DocumentPropertyBinding CopyTo(DocumentModel target)
	{
		DocumentPropertyBinding copy = new DocumentPropertyBinding(target);
		copy.SetBuiltInProperty(GetBuiltInProperty());
		copy.SetNamespaceDeclarations(GetNamespaceDeclarations());
		copy.SetXPath(this.GetXPath());
		if (GetPart() != null)
		{
			// A null result means the target has no item with this name, so a duplicate is created
			// and added.
			NamedItem targetPart = target.GetContentItems()[GetPart().GetName()];
			if (targetPart != null)
			{
				copy.SetPart(targetPart);
			}
			else
			{
				targetPart = GetPart().Duplicate();
				// Add runs before SetPart because SetPart throws for an item that is not attached
				// to the target document.
				target.GetContentItems().Add(targetPart);
				copy.SetPart(targetPart);
			}
		}
		return copy;
	}

	internal string? Evaluate()
	{
		// When a built-in property is set, the part and XPath are ignored entirely.
		if (GetBuiltInProperty().HasValue)
		{
			return GetDocument().GetDocumentProperties().Z()[GetBuiltInProperty().Value];
		}
		if (GetPart() == null)
		{
			return null;
		}
		using MemoryStream input = new MemoryStream(GetPart().GetValue());
		try
		{
			XPathDocument xPathDocument = new XPathDocument(input);
			XPathNavigator xPathNavigator = xPathDocument.CreateNavigator();
			System.Xml.XmlNamespaceManager xmlNamespaceManager = new System.Xml.XmlNamespaceManager(xPathNavigator.NameTable);
			System.Xml.XPath.XPathExpression xPathExpression;
			string? text;
			// Null declarations become an empty string with no matches; each match registers one
			// prefix so that the prefixed names in the XPath can resolve.
			foreach (Match match in namespaceRegex.Matches(GetNamespaceDeclarations() ?? string.Empty))
			{
				xmlNamespaceManager.AddNamespace(match.Groups[1].Value, match.Groups[2].Value);
			}
			// An XPath that fails to compile throws here and is caught below, so Evaluate returns
			// null instead of an exception.
			xPathExpression = System.Xml.XPath.XPathExpression.Compile(this.GetXPath());
			xPathExpression.SetContext(xmlNamespaceManager);
			// The compiled expression's return type decides the formatting. A number such as
			// count(//a) over three elements gives "3", formatted with the current culture, and a
			// boolean gives "True" or "False".
			switch (xPathExpression.ReturnType)
			{
			case System.Xml.XPath.XPathResultType.Number:
				return ((double)xPathNavigator.Evaluate(xPathExpression)).ToString();
			case System.Xml.XPath.XPathResultType.String:
				return xPathNavigator.Evaluate(xPathExpression).ToString();
			case System.Xml.XPath.XPathResultType.Boolean:
				return ((bool)xPathNavigator.Evaluate(xPathExpression)).ToString();
			case XPathResultType.NodeSet:
				{
					XPathNodeIterator xPathNodeIterator = xPathNavigator.Select(xPathExpression);
					System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
					// Each node's string value is appended with no separator, so nodes "a" and "b"
					// give "ab"; an empty node set gives an empty string, not null.
					while (xPathNodeIterator.MoveNext())
					{
						stringBuilder.Append(xPathNodeIterator.Current.ToString());
					}
					text = stringBuilder.ToString();
					break;
				}
			default:
				// Any other result type yields null.
				text = null;
				break;
			}
			return text;
		}
		catch
		{
			// Malformed XML, unknown prefixes and any other evaluation failure all end here as
			// null.
			return null;
		}
	}

	internal static DocumentPropertyBinding? Create(DocumentModel document, string instruction, string expression, string partName)
	{
		// Both strings must be non-empty and the instruction must contain "property" in any case;
		// otherwise the XPath mode below is used.
		if (!string.IsNullOrEmpty(instruction) && !string.IsNullOrEmpty(expression) && (instruction.IndexOf("property", StringComparison.InvariantCultureIgnoreCase) > -1 || instruction.IndexOf("docproperty", StringComparison.InvariantCultureIgnoreCase) > -1))
		{
			MatchCollection matchCollection = propertyFieldRegex.Matches(expression);
			// No match returns null here, even if a part named partName exists.
			if (matchCollection.Count == 0)
			{
				return null;
			}
			DocumentPropertyBinding binding = new DocumentPropertyBinding(document);
			// The last match wins and its lower-cased name selects the property; for example,
			// "PROPERTY DOC.Author \* MERGEFORMAT" gives "author", which maps to Author. An empty
			// or unknown name returns null.
			switch (matchCollection[matchCollection.Count - 1].Groups[1].Value.ToLower())
			{
			case "title":
				binding.SetBuiltInProperty(BuiltInDocumentProperty.Title);
				break;
			case "subject":
				binding.SetBuiltInProperty(BuiltInDocumentProperty.Subject);
				break;
			case "author":
				binding.SetBuiltInProperty(BuiltInDocumentProperty.Author);
				break;
			case "keywords":
				binding.SetBuiltInProperty(BuiltInDocumentProperty.Keywords);
				break;
			case "comments":
				binding.SetBuiltInProperty(BuiltInDocumentProperty.Comments);
				break;
			case "lastsavedby":
				binding.SetBuiltInProperty(BuiltInDocumentProperty.LastSavedBy);
				break;
			case "datecontentcreated":
				binding.SetBuiltInProperty(BuiltInDocumentProperty.DateContentCreated);
				break;
			case "datelastsaved":
				binding.SetBuiltInProperty(BuiltInDocumentProperty.DateLastSaved);
				break;
			case "category":
				binding.SetBuiltInProperty(BuiltInDocumentProperty.Category);
				break;
			case "status":
				binding.SetBuiltInProperty(BuiltInDocumentProperty.Status);
				break;
			case "manager":
				binding.SetBuiltInProperty(BuiltInDocumentProperty.Manager);
				break;
			case "company":
				binding.SetBuiltInProperty(BuiltInDocumentProperty.Company);
				break;
			default:
				return null;
			}
			return binding;
		}
		// In XPath mode the instruction is stored as namespace declarations and the expression as
		// the XPath; an unknown part name returns null.
		NamedItem part = document.GetContentItems()[partName];
		if (part == null)
		{
			return null;
		}
		DocumentPropertyBinding result = new DocumentPropertyBinding(document);
		result.SetNamespaceDeclarations(instruction);
		result.SetXPath(expression);
		result.SetPart(part);
		return result;
	}
}
