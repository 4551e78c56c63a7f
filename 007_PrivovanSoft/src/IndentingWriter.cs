/*
 * Extends the default node formatting to produce indented output. Before processing instructions,
 * elements and some doctypes it inserts the newline string followed by indentUnit repeated depth
 * times. The opening-element override raises depth and the closing override lowers it, so the two
 * must be called in matching pairs in document order for the indentation to stay right. Text nodes
 * have newlines turned into spaces and surrounding whitespace trimmed depending on their
 * neighbouring nodes.
 */
using System;
using System.Linq;

internal sealed class IndentingWriter : DefaultNodeFormats
{
	public IndentingWriter()
	{
		this.depth = 0;
		this.indentUnit = EmbeddedStrings.GetString(-1352016227);
		this.newLine = EmbeddedStrings.GetString(-1352016235);
	}

	public string IndentUnit()
	{
		return this.indentUnit;
	}

	public void IndentUnit(string value)
	{
		this.indentUnit = value;
	}

	public string NewLine()
	{
		return this.newLine;
	}

	public void NewLine(string value)
	{
		this.newLine = value;
	}

	public override string w3FgZ(ProcessingNode node)
	{
		return this.LineBreak() + base.w3FgZ(node);
	}

	public override string w3FgZ(DocumentTypeNode node)
	{
		string text = string.Empty;
		if (((CompletionOption)node).U != null)
		{
			text = this.LineBreak();
		}
		// The doctype is always followed by a newline, but a line break in front of it is added
		// only when U is not null.
		return text + base.w3FgZ(node) + this.NewLine();
	}

	public override string w3FgZ(IElementName node)
	{
		return this.LineBreak() + base.w3FgZ(node);
	}

	public override string w3FgZ(TextNode2 node)
	{
		string value = node.Z;
		string prefix = string.Empty;
		// Embedded newlines become spaces, so the only line breaks in the output are the ones this
		// writer inserts.
		string text = value.Replace('\n', ' ');
		if (!(((CompletionOption)node).M is TextNode2))
		{
			// An empty char array makes TrimEnd remove trailing whitespace; this is done unless M
			// is another text node.
			text = text.TrimEnd(new char[0]);
		}
		if (text.Length > 0 && !(node.e is TextNode2) && CharClassifier.p(text[0]))
		{
			// The leading characters removed here are replaced by a full line break plus
			// indentation, so the text starts on its own indented line.
			text = text.TrimStart(new char[0]);
			prefix = this.LineBreak();
		}
		return prefix + DefaultNodeFormats.Z(text);
	}

	public override string w3FgZ(IMeasurable element, bool flag)
	{
		string text = string.Empty;
		SplittableText previous = ((CompletionOption)element).e as SplittableText;
		if (((CompletionOption)element).U != null && (previous == null || IndentingWriter.EndsWithWhitespace((TextNode2)previous)))
		{
			text = this.LineBreak();
		}
		// Depth is raised after the line break is computed, so the opening tag keeps its parent's
		// indentation and only its children move one level deeper.
		this.depth++;
		return text + base.w3FgZ(element, flag);
	}

	public override string w3Fgu(IMeasurable element, bool flag)
	{
		// Depth is lowered before the line break is computed, so the closing tag lines up with its
		// matching opening tag.
		this.depth--;
		string text = string.Empty;
		SplittableText next = ((CompletionOption)element).t as SplittableText;
		if (((CompletionOption)element).O && (next == null || IndentingWriter.EndsWithWhitespace((TextNode2)next)))
		{
			text = this.LineBreak();
		}
		return text + base.w3Fgu(element, flag);
	}

	private static bool EndsWithWhitespace(TextNode2 node)
	{
		string value = node.Z;
		return value.Length > 0 && CharClassifier.p(value[value.Length - 1]);
	}

	private string LineBreak()
	{
		// With depth 2 this returns newLine followed by two copies of indentUnit; with depth 0 it
		// returns newLine alone.
		return this.newLine + string.Join(string.Empty, Enumerable.Repeat<string>(this.indentUnit, this.depth));
	}

	private string indentUnit;

	private string newLine;

	private int depth;
}
