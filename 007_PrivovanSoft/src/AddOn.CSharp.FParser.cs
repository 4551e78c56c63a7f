/*
 * A recursive-descent parser that turns a token stream into rule nodes. ParseSheet loops over
 * top-level tokens. CreateRule dispatches each one to a style-rule parser or to one of several
 * at-rule parsers, and these read a prelude and then descend into ParseChildren, ParseFields,
 * ParseValues or ParseDeclarations for the block. Every method pulls from one shared tokenizer
 * through NextToken and passes the current token by ref, so each caller resumes exactly where the
 * callee stopped. Errors are reported to the tokenizer with a source position, and recovery skips
 * forward instead of throwing.
 */
using System;
using SkiaSharp;
using Svg.Skia;

internal sealed class StyleParser
{
	private readonly tL tokenizer;

	private readonly ThreeFlags options;

	private readonly Host host;

	public StyleParser(ThreeFlags options, tL tokenizer, Host host)
	{
		this.tokenizer = tokenizer;
		this.options = options;
		this.host = host;
	}

	/// <summary>
	/// Strings, URLs and stray closing tokens cannot start a rule, and neither can a bare "{". They
	/// are reported and skipped, and null is returned. Every caller treats null as "nothing to add"
	/// and simply moves on to the next token.
	/// </summary>
	public ElementState CreateRule(Context2 context, Holder token)
	{
		SymbolKind kind = token.Owner();
		switch (kind)
		{
		case SymbolKind.String:
		case SymbolKind.Url:
		case SymbolKind.CloseParen:
		case SymbolKind.CloseBrace:
		case SymbolKind.CloseBracket:
			ReportError(S2.UnexpectedToken, token.GetValue());
			SkipRule(ref token);
			return null;
		case SymbolKind.OpenBrace:
			ReportError(S2.UnexpectedBlock, token.GetValue());
			SkipRule(ref token);
			return null;
		case SymbolKind.AtKeyword:
			return CreateAtRule(context, token);
		default:
			return CreateStyleRule(context, token);
		}
	}

	private ElementState CreateStyleRule(Context2 context, Holder token)
	{
		tx rule = new tx(context);
		return ParseStyle(rule, token);
	}

	/// <summary>
	/// The at-keyword name is compared against each known name in order, and the first match picks
	/// both the node type and its parser. When nothing matches, the second option flag keeps the
	/// rule as an opaque node. Otherwise the rule is reported and skipped, and the method returns
	/// null.
	/// </summary>
	private ElementState CreateAtRule(Context2 context, Holder token)
	{
		if (StringUtil.Z(token.GetName(), LookupKeys.EighthName))
		{
			ReportSection section = new ReportSection(context);
			return ParseSection(section, token);
		}
		if (StringUtil.Z(token.GetName(), LookupKeys.FourthName))
		{
			ResourceEntry2 entry = new ResourceEntry2(context);
			return ParseResource(entry, token);
		}
		if (StringUtil.Z(token.GetName(), LookupKeys.SeventhName))
		{
			NamedItem4 item = new NamedItem4(context);
			return ParseNamedItem(item, token);
		}
		if (StringUtil.Z(token.GetName(), LookupKeys.SixthName))
		{
			NamedContainer2 container = new NamedContainer2(context);
			return ParseContainer(container, token);
		}
		if (StringUtil.Z(token.GetName(), LookupKeys.SecondName))
		{
			TextElement2 element = new TextElement2(context);
			return ParseTextElement(element, token);
		}
		if (StringUtil.Z(token.GetName(), LookupKeys.NinthName))
		{
			LabeledValue labeled = new LabeledValue(context);
			return ParseLabeledValue(labeled, token);
		}
		if (StringUtil.Z(token.GetName(), LookupKeys.TenthName))
		{
			ContentNode content = new ContentNode(context);
			return ParseContent(content, token);
		}
		if (StringUtil.Z(token.GetName(), LookupKeys.FirstName))
		{
			NamedReference2 reference = new NamedReference2(context);
			return ParseReference(reference, token);
		}
		if (StringUtil.Z(token.GetName(), LookupKeys.FifthName))
		{
			ReservedNameRule reserved = new ReservedNameRule(context);
			return ParseReserved(reserved, token);
		}
		if (StringUtil.Z(token.GetName(), LookupKeys.ThirdName))
		{
			Gn group = new Gn(context);
			return ParseGroup(group, token);
		}
		if (options.GetSecondFlag())
		{
			return SkipUnknownRule(context, token);
		}
		ReportError(S2.UnknownRule, token.GetValue());
		SkipRule(ref token);
		return null;
	}

	/// <summary>
	/// Only a string token directly after the keyword (past trivia) is stored as the text. Any
	/// other token is ignored without an error. In both cases the statement is consumed up to its
	/// terminator.
	/// </summary>
	private TextElement2 ParseTextElement(TextElement2 element, Holder token)
	{
		Holder current = NextToken();
		SkipTrivia(ref current);
		if (current.Owner() == SymbolKind.String)
		{
			element.Text(current.GetName());
		}
		SkipStatement(ref current);
		return element;
	}

	/// <summary>
	/// The prelude text is handed to the group first, and its boolean result is kept. The group is
	/// returned only when that call succeeded and the block closed with "}". A block cut short by
	/// end of file therefore yields null, even though its children were already parsed and
	/// attached.
	/// </summary>
	private Gn ParseGroup(Gn group, Holder token)
	{
		Holder current = NextToken();
		SkipTrivia(ref current);
		string name = ReadText(ref current);
		bool flag = group.Z(name, false);
		SkipTrivia(ref current);
		if (current.Owner() != SymbolKind.OpenBrace)
		{
			ReportUnexpected(current);
		}
		else if (ParseChildren(group) && flag)
		{
			return group;
		}
		return null;
	}

	private ReservedNameRule ParseReserved(ReservedNameRule reserved, Holder token)
	{
		Holder current = NextToken();
		SkipTrivia(ref current);
		if (current.Owner() != SymbolKind.OpenBrace)
		{
			ReportUnexpected(current);
			return null;
		}
		ParseValues(reserved);
		return reserved;
	}

	private ResourceEntry2 ParseResource(ResourceEntry2 entry, Holder token)
	{
		Holder current = NextToken();
		SkipTrivia(ref current);
		if (current.Owner() != SymbolKind.OpenBrace)
		{
			ReportUnexpected(current);
			return null;
		}
		ParseValues(entry);
		return entry;
	}

	/// <summary>
	/// When a string or URL token follows the keyword, its name is looked up as a resource, and any
	/// non-empty text after it goes to the container's document. Without such a token, the
	/// statement is just skipped. The container is returned in both cases.
	/// </summary>
	private NamedContainer2 ParseContainer(NamedContainer2 container, Holder token)
	{
		Holder current = NextToken();
		SkipTrivia(ref current);
		if (bL.Z(current, SymbolKind.String, SymbolKind.Url))
		{
			container.LookupResource(current.GetName());
			current = NextToken();
			SkipTrivia(ref current);
			string text = ReadText(ref current);
			if (!string.IsNullOrEmpty(text))
			{
				container.GetDocument().Z(text, false);
			}
		}
		SkipTrivia(ref current);
		SkipStatement(ref current);
		return container;
	}

	private NamedItem4 ParseNamedItem(NamedItem4 item, Holder token)
	{
		Holder current = NextToken();
		SkipTrivia(ref current);
		item.FindSymbol(ReadIdent(ref current));
		SkipTrivia(ref current);
		if (current.Owner() != SymbolKind.OpenBrace)
		{
			ReportUnexpected(current);
			return null;
		}
		ParseFields(item);
		return item;
	}

	/// <summary>
	/// Tokens between the prelude and the opening "{" are discarded. A ";" met first means there is
	/// no block, so the method returns null. If end of file comes first, ParseChildren still runs
	/// and returns at once.
	/// </summary>
	private ReportSection ParseSection(ReportSection section, Holder token)
	{
		Holder current = NextToken();
		SkipTrivia(ref current);
		string name = ReadText(ref current);
		section.GetBuffer().Z(name, false);
		SkipTrivia(ref current);
		while (bL.u(current, SymbolKind.EndOfFile, SymbolKind.OpenBrace))
		{
			if (current.Owner() == SymbolKind.Semicolon)
			{
				return null;
			}
			current = NextToken();
		}
		ParseChildren(section);
		return section;
	}

	private LabeledValue ParseLabeledValue(LabeledValue labeled, Holder token)
	{
		Holder current = NextToken();
		SkipTrivia(ref current);
		labeled.Label = ReadIdent(ref current);
		SkipTrivia(ref current);
		if (current.Owner() == SymbolKind.Url)
		{
			labeled.Value = current.GetName();
		}
		SkipStatement(ref current);
		return labeled;
	}

	/// <summary>
	/// Unlike the other at-rule parsers, this one does not skip whitespace before reading the link
	/// name. Its block is parsed as plain declarations into the node's document rather than as
	/// child rules.
	/// </summary>
	private ContentNode ParseContent(ContentNode content, Holder token)
	{
		token = NextToken();
		content.SetLinkName(ReadText(ref token));
		SkipTrivia(ref token);
		if (token.Owner() != SymbolKind.OpenBrace)
		{
			ReportUnexpected(token);
			return null;
		}
		ParseDeclarations(content.GetDocument(), NextToken());
		return content;
	}

	/// <summary>
	/// This mirrors ParseGroup: the node is returned only if TryBind accepted the name and the
	/// block ended with "}".
	/// </summary>
	private NamedReference2 ParseReference(NamedReference2 reference, Holder token)
	{
		Holder current = NextToken();
		SkipTrivia(ref current);
		string name = ReadText(ref current);
		bool flag = reference.TryBind(name, false);
		SkipTrivia(ref current);
		if (current.Owner() != SymbolKind.OpenBrace)
		{
			ReportUnexpected(current);
		}
		else if (ParseChildren(reference) && flag)
		{
			return reference;
		}
		return null;
	}

	/// <summary>
	/// The prelude before the block becomes the selector text through DxFgZ. A missing "{" is
	/// reported and the rule is skipped, which yields null. Otherwise the declarations fill the
	/// rule's collection, starting from the token after the brace.
	/// </summary>
	public tx ParseStyle(tx rule, Holder token)
	{
		SkipTrivia(ref token);
		rule.DxFgZ(ReadText(ref token));
		if (token.Owner() != SymbolKind.OpenBrace)
		{
			ReportUnexpected(token);
			return null;
		}
		ParseDeclarations(rule.Z(), NextToken());
		return rule;
	}

	public TextField2 ParseField(TextField2 field, Holder token)
	{
		SkipTrivia(ref token);
		field.TextValue(ReadText(ref token));
		ParseDeclarations(field.GetDocument(), NextToken());
		return field;
	}

	/// <summary>
	/// Each entry inside the braces becomes a field parsed by ParseField: its leading text first,
	/// then a declaration list. The field is attached to the item only after parsing. The loop
	/// stops at "}" or at end of file.
	/// </summary>
	private NamedItem4 ParseFields(NamedItem4 item)
	{
		Holder current = NextToken();
		SkipTrivia(ref current);
		while (bL.u(current, SymbolKind.EndOfFile, SymbolKind.CloseBrace))
		{
			TextField2 field = new TextField2(((ObjectNode)item).OnFgZ());
			ParseField(field, current);
			current = NextToken();
			SkipTrivia(ref current);
			item.SetLinkedNode(field);
		}
		return item;
	}

	private NamedValueCollection ParseValues(NamedValueCollection values)
	{
		Holder current = NextToken();
		SkipTrivia(ref current);
		while (bL.u(current, SymbolKind.EndOfFile, SymbolKind.CloseBrace))
		{
			ParseDeclaration(values, ref current);
			SkipTrivia(ref current);
		}
		return values;
	}

	private Ox SkipUnknownRule(Context2 context, Holder token)
	{
		Holder current = NextToken();
		while (bL.Z(current, SymbolKind.OpenBrace, SymbolKind.Semicolon, SymbolKind.EndOfFile))
		{
			current = NextToken();
		}
		if (current.Owner() == SymbolKind.OpenBrace)
		{
			int depth = 1;
			do
			{
				current = NextToken();
				switch (current.Owner())
				{
				case SymbolKind.OpenBrace:
					depth++;
					break;
				case SymbolKind.CloseBrace:
					depth--;
					break;
				case SymbolKind.EndOfFile:
					depth = 0;
					break;
				}
			}
			while (depth != 0);
		}
		iE range = new iE(token.GetValue(), current.GetValue());
		return new Ox(context, token.GetName(), new YE(((ElementFlags3)context).MxFgZ(), range));
	}

	/// <summary>
	/// Failed child rules return null and are not attached. The result is true only when a "}"
	/// ended the loop rather than end of file. ParseGroup and ParseReference depend on this to
	/// reject unterminated blocks.
	/// </summary>
	private bool ParseChildren(ChildContainer container)
	{
		Holder current = NextToken();
		SkipTrivia(ref current);
		while (bL.u(current, SymbolKind.EndOfFile, SymbolKind.CloseBrace))
		{
			ElementState node = CreateRule(((ObjectNode)container).OnFgZ(), current);
			current = NextToken();
			SkipTrivia(ref current);
			if (node != null)
			{
				container.SetLinkedNode(node);
			}
		}
		return current.Owner() == SymbolKind.CloseBrace;
	}

	/// <summary>
	/// Top-level rules are added to the sheet in source order. The position of the end-of-file
	/// token is returned.
	/// </summary>
	public SourcePosition ParseSheet(ElementNode3 sheet)
	{
		Holder current = NextToken();
		SkipTrivia(ref current);
		while (current.Owner() != SymbolKind.EndOfFile)
		{
			ElementState node = CreateRule(sheet, current);
			current = NextToken();
			SkipTrivia(ref current);
			if (node != null)
			{
				sheet.Z(node);
			}
		}
		return current.GetValue();
	}

	public EntryCollection ParseDeclarations(EntryCollection entries, Holder token)
	{
		SkipTrivia(ref token);
		while (bL.u(token, SymbolKind.EndOfFile, SymbolKind.CloseBrace))
		{
			ParseDeclaration(entries, ref token);
			SkipTrivia(ref token);
		}
		return entries;
	}

	/// <summary>
	/// A delimiter token is joined to the token after it to build the name. A name must be followed
	/// by a colon and then a non-empty value; otherwise ValueExpected or ColonExpected is reported.
	/// Either way SkipDeclaration moves to the next ";" or closing "}". A token that cannot begin a
	/// name is reported at the declaration's start position.
	/// </summary>
	public void ParseDeclaration(ElementWrapper2 target, ref Holder token)
	{
		SkipTrivia(ref token);
		SourcePosition start = token.GetValue();
		if (bL.Z(token, SymbolKind.EndOfFile, SymbolKind.CloseBrace, SymbolKind.Colon) && bL.u(token, SymbolKind.Semicolon, SymbolKind.OpenBrace))
		{
			string name = token.GetName();
			while (token.Owner() == SymbolKind.Delimiter)
			{
				token = NextToken();
				name += token.GetName();
			}
			token = NextToken();
			SkipTrivia(ref token);
			if (token.Owner() == SymbolKind.Colon)
			{
				token = NextToken();
				SkipTrivia(ref token);
				bool important;
				string value = ReadValue(ref token, out important);
				if (string.IsNullOrEmpty(value))
				{
					ReportError(S2.ValueExpected, token.GetValue());
				}
				else
				{
					// Important values get the EasingNames.G priority; all others get null.
					target.cnFgZ(name, value, important ? EasingNames.G : null);
				}
			}
			else
			{
				ReportError(S2.ColonExpected, token.GetValue());
			}
			SkipDeclaration(ref token);
		}
		else if (token.Owner() != SymbolKind.EndOfFile)
		{
			ReportError(S2.NameExpected, start);
			SkipDeclaration(ref token);
		}
		// The trailing ";" is consumed here, so the caller's loop starts on the next declaration
		// instead of on the separator.
		if (token.Owner() == SymbolKind.Semicolon)
		{
			token = NextToken();
		}
	}

	private void SkipStatement(ref Holder token)
	{
		while (bL.u(token, SymbolKind.EndOfFile, SymbolKind.Semicolon))
		{
			token = NextToken();
		}
	}

	/// <summary>
	/// A "}" decrements the depth before the check. Example: starting on "{" in "{ b { } }" the
	/// depth goes 1, 2, 1, 0, and the loop stops on the final "}" without consuming it.
	/// </summary>
	private void SkipRule(ref Holder token)
	{
		int depth = 0;
		while (token.Owner() != SymbolKind.EndOfFile)
		{
			if (token.Owner() == SymbolKind.OpenBrace)
			{
				depth++;
			}
			else if (token.Owner() == SymbolKind.CloseBrace)
			{
				depth--;
			}
			if (depth <= 0 && bL.Z(token, SymbolKind.CloseBrace, SymbolKind.Semicolon))
			{
				break;
			}
			token = NextToken();
		}
	}

	/// <summary>
	/// Unlike SkipRule, a "}" at depth 0 is checked before it is counted. The enclosing block's "}"
	/// is therefore left in place, so ParseDeclarations can see it and end its loop.
	/// </summary>
	private void SkipDeclaration(ref Holder token)
	{
		int depth = 0;
		while (token.Owner() != SymbolKind.EndOfFile)
		{
			if (token.Owner() == SymbolKind.OpenBrace)
			{
				depth++;
			}
			else
			{
				if (depth <= 0 && bL.Z(token, SymbolKind.CloseBrace, SymbolKind.Semicolon))
				{
					break;
				}
				if (token.Owner() == SymbolKind.CloseBrace)
				{
					depth--;
				}
			}
			token = NextToken();
		}
	}

	private Holder NextToken()
	{
		return tokenizer.Z();
	}

	/// <summary>
	/// Whitespace, comments and both HTML comment markers are all trivia. The tokenizer is advanced
	/// past them until a meaningful token is reached.
	/// </summary>
	private void SkipTrivia(ref Holder token)
	{
		while (token.Owner() == SymbolKind.Whitespace || token.Owner() == SymbolKind.Comment || token.Owner() == SymbolKind.HtmlCommentClose || token.Owner() == SymbolKind.HtmlCommentOpen)
		{
			token = tokenizer.Z();
		}
	}

	private void ReportUnexpected(Holder token)
	{
		ReportError(S2.UnexpectedToken, token.GetValue());
		SkipRule(ref token);
	}

	private void ReportError(S2 code, SourcePosition position)
	{
		tokenizer.Z(code, position);
	}

	/// <summary>
	/// The tokenizer supplies the raw value starting at the token's offset. If the value ends with
	/// the important suffix (matched case-insensitively), the suffix is cut off and the remainder
	/// trimmed. So a value X followed by the suffix yields X.Trim() with important set to true.
	/// </summary>
	private string ReadValue(ref Holder token, out bool important)
	{
		string suffix = EasingNames.K;
		string value = tokenizer.Z(token.GetValue().Offset());
		important = value.EndsWith(suffix, StringComparison.OrdinalIgnoreCase);
		token = NextToken();
		if (!important)
		{
			return value;
		}
		return value.Substring(0, value.Length - suffix.Length).Trim();
	}

	private string ReadText(ref Holder token)
	{
		string result = tokenizer.Z(token.GetValue().Offset());
		token = NextToken();
		return result;
	}

	/// <summary>
	/// For any token that is not an identifier, this returns an empty string and leaves the token
	/// where it is.
	/// </summary>
	private string ReadIdent(ref Holder token)
	{
		string result = string.Empty;
		if (token.Owner() == SymbolKind.Ident)
		{
			result = token.GetName();
			token = NextToken();
		}
		return result;
	}
}
