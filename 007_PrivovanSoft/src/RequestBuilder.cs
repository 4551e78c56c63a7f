/*
 * Creates document-type nodes and new skeleton documents for a given context, and answers
 * feature-support questions. Features are looked up in a fixed case-insensitive table that maps
 * each feature name to its accepted versions. CreateQuery builds a new document with its doctype,
 * html, head, an optional title and a body, and only then gives it the host of this builder's
 * context.
 */
using System;

internal sealed class RequestBuilder : RequestBase
{
	private readonly DocumentContext context;

	public RequestBuilder(DocumentContext context)
	{
		this.context = context;
	}

	/// <summary>
	/// Thirteen feature keys. Two of them accept two versions, and the rest accept one. The key
	/// comparer ignores case, and adding the same key twice would make the initializer throw.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<string, string[]> featureVersions = new System.Collections.Generic.Dictionary<string, string[]>(System.StringComparer.OrdinalIgnoreCase)
		{
			{ EmbeddedStrings.GetString(-1352031827), new string[] { EmbeddedStrings.GetString(-1352031837), EmbeddedStrings.GetString(-1352031783) } },
			{ EmbeddedStrings.GetString(-1352031793), new string[] { EmbeddedStrings.GetString(-1352031837), EmbeddedStrings.GetString(-1352031783) } },
			{ EmbeddedStrings.GetString(-1352031806), new string[] { EmbeddedStrings.GetString(-1352031783) } },
			{ EmbeddedStrings.GetString(-1352031751), new string[] { EmbeddedStrings.GetString(-1352031783) } },
			{ EmbeddedStrings.GetString(-1352031763), new string[] { EmbeddedStrings.GetString(-1352031783) } },
			{ EmbeddedStrings.GetString(-1352032229), new string[] { EmbeddedStrings.GetString(-1352031783) } },
			{ EmbeddedStrings.GetString(-1352032239), new string[] { EmbeddedStrings.GetString(-1352031783) } },
			{ EmbeddedStrings.GetString(-1352032252), new string[] { EmbeddedStrings.GetString(-1352031783) } },
			{ EmbeddedStrings.GetString(-1352032204), new string[] { EmbeddedStrings.GetString(-1352031783) } },
			{ EmbeddedStrings.GetString(-1352032215), new string[] { EmbeddedStrings.GetString(-1352031783) } },
			{ EmbeddedStrings.GetString(-1352032168), new string[] { EmbeddedStrings.GetString(-1352031783) } },
			{ EmbeddedStrings.GetString(-1352032183), new string[] { EmbeddedStrings.GetString(-1352031783) } },
			{ EmbeddedStrings.GetString(-1352032131), new string[] { EmbeddedStrings.GetString(-1352031783) } }
		};

	/// <summary>
	/// Validation runs in order. A null name throws ArgumentNullException. A name that fails the
	/// NCName test throws InvalidArgument before the QName test is reached. publicId and systemId
	/// are stored without any checks.
	/// </summary>
	public DocumentTypeNode CreateRequest(string name, string publicId, string systemId)
	{
		if (name == null)
		{
			throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1352032154));
		}

		if (!CharacterClasses.IsNCName(name))
		{
			throw new DomException(ErrorCode2.InvalidArgument);
		}

		if (!CharacterClasses.IsQName(name))
		{
			throw new DomException(ErrorCode2.UnsupportedOperation);
		}

		// The node belongs to this builder's context, not to a new document.
		var node = new LabeledElement(this.context, name);
		node.SetName(publicId);
		node.SetTitle(systemId);

		return node;
	}

	public IDocument CreateQuery(string title)
	{
		// The new document starts with a null host. It receives a doctype node and an html
		// element, and the head and body are appended to the node that GetDefaultSheet returns.
		var document = new Document2((Host)null);
		((ContainerNode3)document).AppendChild((CompletionOption)new LabeledElement(document, KeyNames.Html));
		((ContainerNode3)document).AppendChild((CompletionOption)((DocumentContext)document).CreateElement(KeyNames.Html));
		IMeasurable headElement = ((DocumentContext)document).CreateElement(KeyNames.Head);
		((CompletionOption)((DocumentContext)document).GetDefaultSheet()).AppendChild((CompletionOption)headElement);

		// A null or empty title adds no title element, so head stays empty.
		if (!string.IsNullOrEmpty(title))
		{
			IMeasurable titleElement = ((DocumentContext)document).CreateElement(KeyNames.Title);
			((CompletionOption)titleElement).AppendChild((CompletionOption)new RopeText(document, title));
			((CompletionOption)headElement).AppendChild((CompletionOption)titleElement);
		}

		((CompletionOption)((DocumentContext)document).GetDefaultSheet()).AppendChild((CompletionOption)((DocumentContext)document).CreateElement(KeyNames.Body));
		((ContainerNode3)document).SetHost(((ContainerNode3)this.context).GetHost());

		return document;
	}

	/// <summary>
	/// A null feature throws. A feature missing from the table returns false whatever the version.
	/// </summary>
	public bool IsAllowed(string feature, string version = null)
	{
		if (feature == null)
		{
			throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1352032099));
		}

		string[] versions;
		if (RequestBuilder.featureVersions.TryGetValue(feature, out versions))
		{
			// A null version becomes string.Empty and is then compared with each listed version,
			// ignoring case.
			return StringUtil.Contains(versions, version ?? string.Empty, System.StringComparison.OrdinalIgnoreCase);
		}

		return false;
	}
}
