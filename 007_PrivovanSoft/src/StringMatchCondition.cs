/*
 * An attribute condition that compares an element's attribute, looked up by full name, with a
 * stored value, ordinally and optionally ignoring case. Kind and WriteTo build a text form from
 * the scoped name and the value.
 */
using System;

internal sealed class StringMatchCondition : NamedItem3, IRule
{
	private readonly string value;

	private readonly StringComparison comparison;

	public StringMatchCondition(string name, string value, string prefix = null, bool ignoreCase = false)
		: base(name, prefix)
	{
		this.value = value;
		comparison = (ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
	}

	public string Kind()
	{
		return EmbeddedStrings.GetString(-1352013737) + GetScopedName() + EmbeddedStrings.GetString(-1352011504) + StringUtil.Quote(value) + EmbeddedStrings.GetString(-1352013745);
	}

	public void WriteTo(ElementWriter writer)
	{
		writer.WriteCondition(GetScopedName(), EmbeddedStrings.GetString(-1352011504), value);
	}

	public bool Matches(IMeasurable element, IMeasurable scope)
	{
		// A null or empty expected value never matches; a missing attribute compares as an empty
		// string.
		if (!string.IsNullOrEmpty(value))
		{
			return StringUtil.MatchesValue(element.GetAttribute(GetFullName()) ?? string.Empty, value, comparison);
		}
		return false;
	}
}
