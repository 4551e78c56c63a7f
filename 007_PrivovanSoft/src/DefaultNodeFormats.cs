using System.Text;
internal class DefaultNodeFormats : IElementFormatter
{
	public static readonly IElementFormatter Default = new DefaultNodeFormats();

	public virtual string FormatBorder(ProcessingNode node)
	{
		// Writes an entity reference: a Z of "amp" gives "&amp;".
		return "&" + ((TextNode2)node).Z + ";";
	}

	public virtual string FormatAlignment(DocumentTypeNode node)
	{
		// Empty or null parts are handled by FormatQualifiedName.
		string text = DefaultNodeFormats.FormatQualifiedName(node.u, node.C);
		return $"<!DOCTYPE {node.Z}{text}>";
	}

	public virtual string FormatSpacing(IElementName node)
	{
		string text = node.Z + ":" + ((TextNode2)node).Z;
		return $"<?{text}>";
	}

	public virtual string FormatValue(TextNode2 node)
	{
		// Returned unescaped, unlike FormatColor.
		return node.Z;
	}

	public virtual string FormatColor(TextNode2 node)
	{
		return DefaultNodeFormats.EscapeText(node.Z);
	}

	/// <summary>
	/// selfClosing does not change the start tag. It only suppresses the end tag in
	/// FormatElementText.
	/// </summary>
	public virtual string FormatElement(IMeasurable element, bool selfClosing)
	{
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		stringBuilder.Append('<');
		if (!string.IsNullOrEmpty(element.Z))
		{
			stringBuilder.Append(element.Z).Append(':');
		}
		stringBuilder.Append(element.u);
		foreach (EntryItem attribute in element.y)
		{
			stringBuilder.Append(' ').Append(FormatAttribute(attribute));
		}
		stringBuilder.Append('>');
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	public virtual string FormatElementText(IMeasurable element, bool selfClosing)
	{
		string prefix = element.Z;
		string localName = element.u;
		string name = ((!string.IsNullOrEmpty(prefix)) ? (prefix + ":" + localName) : localName);
		if (!selfClosing)
		{
			return $"</{name}>";
		}
		return string.Empty;
	}

	protected virtual string FormatAttribute(EntryItem attribute)
	{
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		DefaultNodeFormats.AppendAttributeName(attribute, stringBuilder);
		// An attribute with a null value is written as a bare name with no '='.
		if (attribute.C != null)
		{
			stringBuilder.Append('=').Append('"');
			AppendAttributeValue(attribute, stringBuilder);
			return BuilderPool.ReturnBuilder(stringBuilder.Append('"'));
		}
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	internal static void AppendAttributeName(EntryItem attribute, StringBuilder builder)
	{
		string namespaceUri = attribute.y;
		string localName = attribute.Z;
		// Namespaces are tested in this order. Any namespace not listed falls back to attribute.u
		// as stored.
		if (string.IsNullOrEmpty(namespaceUri))
		{
			builder.Append(localName);
			return;
		}
		if (StringUtil.EqualsOrdinal(namespaceUri, NameScopes.KeyFour))
		{
			builder.Append(NameScopes.KeyNine).Append(':').Append(localName);
			return;
		}
		if (StringUtil.EqualsOrdinal(namespaceUri, NameScopes.KeyThree))
		{
			builder.Append(NameScopes.KeyEight).Append(':').Append(localName);
			return;
		}
		if (StringUtil.EqualsOrdinal(namespaceUri, NameScopes.KeyTwo))
		{
			builder.Append(DefaultNodeFormats.QualifyName(localName));
			return;
		}
		builder.Append(attribute.u);
	}

	internal static void AppendAttributeValue(EntryItem attribute, StringBuilder builder)
	{
		// Escapes the double quote because the value sits inside double quotes. '<' and '>' are
		// left as they are.
		string text = attribute.C ?? string.Empty;
		for (int i = 0; i < text.Length; i++)
		{
			switch (text[i])
			{
			case '&':
				builder.Append("&amp;");
				break;
			case '\u00A0':
				builder.Append("&nbsp;");
				break;
			case '"':
				builder.Append("&quot;");
				break;
			default:
				builder.Append(text[i]);
				break;
			}
		}
	}

	public static string EscapeText(string text)
	{
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			switch (text[i])
			{
			case '&':
				stringBuilder.Append("&amp;");
				break;
			case '\u00A0':
				stringBuilder.Append("&nbsp;");
				break;
			case '>':
				stringBuilder.Append("&gt;");
				break;
			case '<':
				stringBuilder.Append("&lt;");
				break;
			default:
				stringBuilder.Append(text[i]);
				break;
			}
		}
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	public static string FormatQualifiedName(string first, string second)
	{
		if (string.IsNullOrEmpty(first) && string.IsNullOrEmpty(second))
		{
			return string.Empty;
		}
		if (string.IsNullOrEmpty(second))
		{
			return " PUBLIC \"" + first + "\"";
		}
		if (string.IsNullOrEmpty(first))
		{
			return " SYSTEM \"" + second + "\"";
		}
		return $" PUBLIC \"{first}\" \"{second}\"";
	}

	public static string QualifyName(string name)
	{
		// A name equal to KeySeven is kept as is; any other name gets the KeySeven prefix and ':'.
		if (!(name != NameScopes.KeySeven))
		{
			return name;
		}
		return NameScopes.KeySeven + ":" + name;
	}
}
