/*
 * Matches an element when the attribute under the rule's full name starts with a fixed prefix,
 * compared ordinally with optional case folding, and writes the rule as its scoped name, a
 * separator string and the prefix.
 */
using System;

internal sealed class PrefixRule : NamedItem3, IRule
{
	private readonly string prefix;

	private readonly StringComparison comparison;

	public string Kind => EmbeddedStrings.GetString(-1352013737) + GetScopedName() + EmbeddedStrings.GetString(-1352011511) + StringUtil.Quote(prefix) + EmbeddedStrings.GetString(-1352013745);

	public PrefixRule(string name, string prefix, string scope = null, bool ignoreCase = false) : base(name, scope)
	{
		this.prefix = prefix;
		comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
	}

	public void Apply(ElementWriter writer)
	{
		writer.Write(GetScopedName(), EmbeddedStrings.GetString(-1352011511), prefix);
	}

	public bool Matches(IMeasurable element, IMeasurable context)
	{
		// A null or empty prefix never matches, and a missing attribute counts as empty, so it
		// fails any non-empty prefix. Example: prefix "ab" with ignoreCase matches "ABc".
		if (!string.IsNullOrEmpty(prefix))
		{
			return (element.GetAttribute(GetFullName()) ?? string.Empty).StartsWith(prefix, comparison);
		}
		return false;
	}
}
