/*
 * Maps color names to Color values in a static dictionary that the static constructor fills once.
 * Lookup returns Color.Empty for unknown names and Contains reports presence, and both lowercase
 * the query first.
 */
using PrivovanSoft.Document;
using System;
using System.Collections.Generic;

internal static class NamedColorTable
{
	/// <summary>
	/// Keys are compared ordinally and case-sensitively, so an entry can be found only if its key
	/// is stored in lowercase.
	/// </summary>
	private static Dictionary<string, Color> colors = new Dictionary<string, Color>();

	/// <summary>
	/// Register uses Add, so registering a name twice throws and the type fails to initialize;
	/// colors may repeat, as DarkGreen and DarkGray do.
	/// </summary>
	static NamedColorTable()
	{
		Register(StringTable.Z(-1806752022), Color.Black);
		Register(StringTable.Z(-1806752055), Color.Blue);
		Register(StringTable.Z(-1806739038), Color.Cyan);
		Register(StringTable.Z(-1806738433), Color.DarkGreen);
		Register(StringTable.Z(-1806738048), Color.Magenta);
		Register(StringTable.Z(-1806737611), Color.Red);
		Register(StringTable.Z(-1806737854), Color.Yellow);
		Register(StringTable.Z(-1806737825), Color.White);
		Register(StringTable.Z(-1806739049), Color.DarkBlue);
		Register(StringTable.Z(-1806739064), Color.DarkCyan);
		Register(StringTable.Z(-1806738986), Color.DarkGreen);
		Register(StringTable.Z(-1806739161), Color.DarkMagenta);
		Register(StringTable.Z(-1806739106), Color.DarkRed);
		Register(StringTable.Z(-1806852369), Color.DarkYellow);
		Register(StringTable.Z(-1806746882), Color.DarkGray);
		Register(StringTable.Z(-1806738971), Color.DarkGray);
		Register(StringTable.Z(-1806738702), Color.LightGray);
		// These entries pass raw integer values to the Color constructor instead of using named
		// members.
		Register(StringTable.Z(-1806737744), new Color(-4144960));
		Register(StringTable.Z(-1806737934), new Color(-8388608));
		Register(StringTable.Z(-1806737450), new Color(-8388480));
		Register(StringTable.Z(-1806739383), new Color(-65281));
		Register(StringTable.Z(-1806738009), new Color(-16711936));
		Register(StringTable.Z(-1806738373), new Color(-8355840));
		Register(StringTable.Z(-1806738220), new Color(-16777088));
		Register(StringTable.Z(-1806737874), new Color(-16744320));
		Register(StringTable.Z(-1806752085), new Color(-16711681));
	}

	public static Color Lookup(string name)
	{
		// ToLower uses the current culture, and a null name throws before the lookup runs.
		if (colors.TryGetValue(name.ToLower(), out Color value))
		{
			return value;
		}
		return Color.Empty;
	}

	public static bool Contains(string name)
	{
		return colors.ContainsKey(name.ToLower());
	}

	private static void Register(string name, Color color)
	{
		colors.Add(name, color);
	}
}
