/*
 * Named filter that tests a node's value against a pattern, comparing either exactly or ignoring
 * case, and can describe itself or write its pattern through a setter.
 */
using System;

internal sealed class TextFilter : VT, IStyleSource
{
	private readonly string pattern;

	private readonly StringComparison comparison;

	public TextFilter(string name, string pattern, string ns = null, bool ignoreCase = false)
		: base(name, ns)
	{
		this.pattern = pattern;
		this.comparison = ((!ignoreCase) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
	}

	public string Description()
	{
		return StringTable.Z(401671435) + Z() + StringTable.Z(401677383) + PathJoiner.b(pattern) + StringTable.Z(401671443);
	}

	public void Apply(IDataSetter setter)
	{
		setter.Write(Z(), StringTable.Z(401677383), pattern);
	}

	public bool Matches(IChildNode node, IChildNode other)
	{
		// A null or empty pattern never matches, whatever the node holds.
		if (!string.IsNullOrEmpty(pattern))
		{
			// A missing node value is treated as an empty string before PathJoiner.ipn.
			return PathJoiner.Z(PathJoiner.ipn(node.G0FgZ(u()) ?? string.Empty), pattern, comparison);
		}
		return false;
	}
}
