/*
 * Matches a URI when its string form starts with the text from GetAltText, using an ordinal,
 * case-insensitive comparison.
 */
using System.Text;

internal sealed class PrefixMatcher : NameRuleBase
{
    public PrefixMatcher(string prefix)
        : base(CharSets.Text02, prefix)
    {
    }

    public override bool IsMatch(ParsedUri uri)
    {
        return uri.GetString().StartsWith(GetAltText(), System.StringComparison.OrdinalIgnoreCase);
    }
}
