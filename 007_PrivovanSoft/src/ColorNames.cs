/*
 * Maps colour names to Color values through a dictionary that the static constructor fills once.
 * GetColor and ContainsColor lower-case the query before an exact-match lookup. GetColor returns
 * Color.q for names that are not present.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal static class ColorNames
{
	private static System.Collections.Generic.Dictionary<string, Color> colors;

	static ColorNames()
	{
		colors = new System.Collections.Generic.Dictionary<string, Color>();
		// Add calls Dictionary.Add, so two names with the same text would throw during type
		// initialisation and leave the class unusable. Repeated Color values, such as Color.t and
		// Color.D, are allowed.
		Add(EmbeddedStrings.GetString(-1352021390), Color.fkt);
		Add(EmbeddedStrings.GetString(-1352021357), Color.fku);

		Add(EmbeddedStrings.GetString(-1352026838), Color.fkw);
		Add(EmbeddedStrings.GetString(-1352026295), Color.t);
		Add(EmbeddedStrings.GetString(-1352027832), Color.I);
		Add(EmbeddedStrings.GetString(-1352027201), Color.v);
		Add(EmbeddedStrings.GetString(-1352024822), Color.H);
		Add(EmbeddedStrings.GetString(-1352027415), Color.N);
		Add(EmbeddedStrings.GetString(-1352026847), Color.U);
		Add(EmbeddedStrings.GetString(-1352026800), Color.b);
		Add(EmbeddedStrings.GetString(-1352026722), Color.t);
		Add(EmbeddedStrings.GetString(-1352026703), Color.M);
		Add(EmbeddedStrings.GetString(-1352026650), Color.e);
		Add(EmbeddedStrings.GetString(-1351911138), Color.m);
		Add(EmbeddedStrings.GetString(-1352018362), Color.D);
		Add(EmbeddedStrings.GetString(-1352026769), Color.D);
		Add(EmbeddedStrings.GetString(-1352026502), Color.O);
		// From here the colours are built from packed integers instead of named Color members.
		Add(EmbeddedStrings.GetString(-1352027592), new Color(-4144960));
		Add(EmbeddedStrings.GetString(-1352027782), new Color(-8388608));
		Add(EmbeddedStrings.GetString(-1352027234), new Color(-8388480));
		Add(EmbeddedStrings.GetString(-1352026349), new Color(-65281));
		Add(EmbeddedStrings.GetString(-1352027855), new Color(-16711936));
		Add(EmbeddedStrings.GetString(-1352028027), new Color(-8355840));
		Add(EmbeddedStrings.GetString(-1352028004), new Color(-16777088));
		Add(EmbeddedStrings.GetString(-1352027466), new Color(-16744320));
		Add(EmbeddedStrings.GetString(-1352021451), new Color(-16711681));
	}

	public static Color GetColor(string @string)
	{
		// ToLower follows the current culture, and a null name throws before the lookup.
		if (colors.TryGetValue(@string.ToLower(), out Color color))
		{
			return color;
		}
		return Color.q;
	}

	public static bool ContainsColor(string @string)
	{
		return colors.ContainsKey(@string.ToLower());
	}

	private static void Add(string @string, Color color)
	{
		colors.Add(@string, color);
	}
}
