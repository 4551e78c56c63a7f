/*
 * Parses a font name list into pairs of name and rest, and exposes the names alone; null or empty
 * input gives no names.
 */
using System.Collections.Generic;

internal sealed partial class FontNameParser
{
    private static IEnumerable<NameEntry> ParseEntries(string names)
    {
        string[] parts = FontNameSplitter.alix(names.Trim());
        for (int i = 0; i < parts.Length; i++)
        {
            string name = parts[i];
            string rest = null;
            if (name.Length == 0)
                continue;
            // A trailing comma ends the entry here, with an empty rest.
            if (name[name.Length - 1] == ',')
            {
                name = name.Remove(name.Length - 1);
                rest = string.Empty;
            }
            else if (++i < parts.Length)
            {
                rest = parts[i];
                int comma = rest.IndexOf(',');
                // Text after the first comma goes back into parts[i] and i steps back, so it is
                // read as the next name: parts A and B,C give A with rest B, then C with rest
                // null.
                if (comma != -1)
                {
                    parts[i] = rest.Substring(comma + 1);
                    rest = rest.Substring(0, comma);
                    i--;
                }
            }
            var entry = new NameEntry();
            entry.tbf(name);
            entry.tbg(rest);
            yield return entry;
        }
    }

    internal static IEnumerable<string> GetFamilyNames(string names)
    {
        if (!string.IsNullOrEmpty(names))
        {
            foreach (NameEntry row in ParseEntries(names))
                yield return row.tbf();
        }
    }
}
