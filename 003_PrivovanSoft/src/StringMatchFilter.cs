/// <summary>
/// Rule testing the value G0FgZ reads from an element against a fixed string, ordinally and
/// optionally ignoring case; BuildFilterText and WriteTo render the same name, separator and value.
/// </summary>
internal sealed class StringMatchFilter : RuleBase, IItem
{
	private readonly string value;

	private readonly System.StringComparison comparison;

	[System.Runtime.CompilerServices.SpecialName]
	public string BuildFilterText()
	{
		return StringTable.Z(-1806760819) + Z() + StringTable.Z(-1806754374) + Convert2.b(value) + StringTable.Z(-1806760827);
	}

	public void WriteTo(RuleWriter writer)
	{
		writer.h2FgZ(Z(), StringTable.Z(-1806754374), value);
	}

	public bool Matches(CallOptions element, CallOptions scope)
	{
		// A null or empty expected value never matches, not even an element whose value is empty.
		if (!string.IsNullOrEmpty(value))
		{
			// A null read is treated as empty before kiq and the comparison.
			return Convert2.Z(Convert2.kiq(element.G0FgZ(u()) ?? string.Empty), value, comparison);
		}
		return false;
	}

	public StringMatchFilter(string name, string value, string ns = null, bool ignoreCase = false)
		: base(name, ns)
	{
		this.value = value;
		this.comparison = (ignoreCase ? System.StringComparison.OrdinalIgnoreCase : System.StringComparison.Ordinal);
	}
}
