/*
 * Two-way lookup between names and Color values, filled once by the static constructor with 16
 * pairs taken from EmbeddedStrings. Add writes both dictionaries together, so each name and each
 * color appears in at most one pair; a duplicate of either would throw during type initialization.
 * FromName and ToName fall back to Color.q and an embedded string when a key is absent, while
 * HasName and HasValue only test membership.
 */
using System.Collections.Generic;

internal static class ValueNameMap
{
    private static Dictionary<string, Color> byName;

    private static Dictionary<Color, string> byValue;

    static ValueNameMap()
    {
        ValueNameMap.byName = new Dictionary<string, Color>();
        ValueNameMap.byValue = new Dictionary<Color, string>();
        ValueNameMap.Add(EmbeddedStrings.GetString(-1352021390), Color.fkt);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1352021357), Color.fku);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1352026838), Color.fkw);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1352026295), Color.p);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1352027832), Color.I);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1352027201), Color.v);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1352024822), Color.H);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1352027415), Color.N);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1351944294), Color.U);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1351944307), Color.b);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1351944260), Color.t);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1351944276), Color.M);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1351944230), Color.e);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1351944244), Color.m);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1351944195), Color.D);
        ValueNameMap.Add(EmbeddedStrings.GetString(-1351944212), Color.O);
    }

    public static Color FromName(string name)
    {
        Color result;
        // Names use the dictionary's default comparer, so matching is case-sensitive; a null name
        // throws ArgumentNullException.
        if (ValueNameMap.byName.TryGetValue(name, out result))
        {
            return result;
        }
        return Color.q;
    }

    public static string ToName(Color value)
    {
        string result;
        // A color is found only if it matches a stored key by Equals and GetHashCode; an unlisted
        // color returns the fallback name.
        if (ValueNameMap.byValue.TryGetValue(value, out result))
        {
            return result;
        }
        return EmbeddedStrings.GetString(-1352009287);
    }

    public static bool HasName(string name)
    {
        return ValueNameMap.byName.ContainsKey(name);
    }

    public static bool HasValue(Color value)
    {
        return ValueNameMap.byValue.ContainsKey(value);
    }

    private static void Add(string name, Color value)
    {
        ValueNameMap.byName.Add(name, value);
        ValueNameMap.byValue.Add(value, name);
    }
}
