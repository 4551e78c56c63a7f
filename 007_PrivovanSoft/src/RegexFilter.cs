/*
 * Name rule that matches a URI's string form against a pattern compiled once with the ECMAScript
 * and culture-invariant options.
 */
using System.Text.RegularExpressions;

internal sealed class RegexFilter : NameRuleBase
{
	public RegexFilter(string pattern) : base(CharSets.y, pattern)
	{
		this.regex = new Regex(pattern, RegexOptions.ECMAScript | RegexOptions.CultureInvariant);
	}

	public override bool Matches(ParsedUri uri)
	{
		return this.regex.IsMatch(uri.GetString());
	}

	private readonly Regex regex;
}
