/*
 * Abstract rule holding a text and an alternate text. Subclasses decide IsMatch for a ParsedUri,
 * and WriteTo writes the text labelled with the quoted alternate text.
 */
using System.IO;

internal abstract class NameRuleBase : ITextSource2, IWritable
{
	private readonly string text;
	private readonly string altText;
	public abstract bool IsMatch(ParsedUri uri);
	internal NameRuleBase(string text, string altText)
	{
		this.text = text;
		this.altText = altText;
	}
	public string GetText()
	{
		return this.text;
	}
	public string GetAltText()
	{
		return this.altText;
	}
	public void WriteTo(TextWriter writer, WriteContext context)
	{
		writer.Write(StringUtil.ToLabeledString(this.text, StringUtil.ToQuotedLiteral(this.altText)));
	}
}
