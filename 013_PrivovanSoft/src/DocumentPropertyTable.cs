/*
 * Fixed lookup table of eleven property elements, each pairing a name, a group string, a flag and
 * a SummaryProperty kind. The static constructor builds the table once, and both finders scan it
 * linearly, returning the first match or null when nothing matches.
 */
using System.Collections.Generic;

internal static class DocumentPropertyTable
{
	private static IList<PropertyElement> properties;

	static DocumentPropertyTable()
	{
		// The first four entries share one group string with flag true, the next four share a
		// second group with flag true, and the last three share a third group with flag false.
		properties = new PropertyElement[]
		{
			new PropertyElement(StringTable.Z(401691817), StringTable.Z(401743662), true, SummaryProperty.Title),
			new PropertyElement(StringTable.Z(401838646), StringTable.Z(401743662), true, SummaryProperty.Author),
			new PropertyElement(StringTable.Z(401838628), StringTable.Z(401743662), true, SummaryProperty.Subject),
			new PropertyElement(StringTable.Z(401838747), StringTable.Z(401743662), true, SummaryProperty.Comments),
			new PropertyElement(StringTable.Z(401838728), StringTable.Z(401838474), true, SummaryProperty.Category),
			new PropertyElement(StringTable.Z(401838914), StringTable.Z(401838474), true, SummaryProperty.Status),
			new PropertyElement(StringTable.Z(401838830), StringTable.Z(401838474), true, SummaryProperty.Keywords),
			new PropertyElement(StringTable.Z(401838761), StringTable.Z(401838474), true, SummaryProperty.LastSavedBy),
			new PropertyElement(StringTable.Z(401842776), StringTable.Z(401838676), false, SummaryProperty.Manager),
			new PropertyElement(StringTable.Z(401842794), StringTable.Z(401838676), false, SummaryProperty.Company),
			new PropertyElement(StringTable.Z(401842804), StringTable.Z(401838676), false, SummaryProperty.HyperlinkBase)
		};
	}

	/// <summary>
	/// A match needs the name, the group and the flag to agree; the same name in another group, or
	/// with the other flag value, gives null.
	/// </summary>
	public static PropertyElement FindByNameAndGroup(string name, string group, bool flag)
	{
		foreach (PropertyElement property in properties)
		{
			if (property.Z().Equals(name) && property.u().Equals(group))
			{
				if (property.iyu().Equals(flag))
				{
					return property;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Each SummaryProperty value appears only once in the table, so at most one entry can match.
	/// </summary>
	public static PropertyElement FindByKind(SummaryProperty kind)
	{
		foreach (PropertyElement property in properties)
		{
			if (property.iyv().Equals(kind))
			{
				return property;
			}
		}
		return null;
	}
}
