/*
 * A rule that matches when a value looked up from the item ends with the configured text. The
 * comparison is ordinal, and case-insensitive when requested. Describe and WriteTo render the rule
 * using its tag from Z().
 */
using System;

internal sealed class SuffixMatchRule : RuleBase, IItem
{
	private readonly string watermarkText;

	private readonly StringComparison comparisonType;

	public SuffixMatchRule(string tag, string watermarkText, string modifier = null, bool ignoreCase = false)
		: base(tag, modifier)
	{
		this.watermarkText = watermarkText;
		comparisonType = (ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
	}

	public string Describe()
	{
		return StringTable.Z(-1806760819) + Z() + StringTable.Z(-1806754401) + Convert2.b(watermarkText) + StringTable.Z(-1806760827);
	}

	public void WriteTo(RuleWriter writer)
	{
		writer.h2FgZ(Z(), StringTable.Z(-1806754401), watermarkText);
	}

	public bool Matches(CallOptions item, CallOptions other)
	{
		// Null or empty configured text never matches.
		if (!string.IsNullOrEmpty(watermarkText))
		{
			// A missing value is treated as empty, so it never ends with a non-empty suffix.
			return (item.G0FgZ(u()) ?? string.Empty).EndsWith(watermarkText, comparisonType);
		}
		return false;
	}
}
