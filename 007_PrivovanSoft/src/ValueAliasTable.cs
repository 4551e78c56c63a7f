/*
 * Maps normalised words to arrays of strings, built once on first use through a thread-safe Lazy.
 * Keys and lookups pass through the same normalisation, which drops characters that TextIterators
 * counts as separator spaces or dashes and lowercases the rest, so variants in spacing, dashes or
 * case meet on one key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class ValueAliasTable
{
    private static readonly Lazy<Dictionary<string, string[]>> table = new Lazy<Dictionary<string, string[]>>(CreateTable,
                                                                                                             System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

    public static bool TryGetAliases(string key, out string[] aliases)
	{
		// For example, a lookup of "Jun" normalises to "jun" and finds that entry; char.ToLower
		// here uses the current culture.
		key = new string(key.ToCharArray().Where(c => !TextIterators.IsSeparatorSpace(c) && !TextIterators.IsDash(c)).Select(char.ToLower).ToArray());
		// A key that normalises to empty or whitespace never matches.
		if (!string.IsNullOrWhiteSpace(key) && table.Value.TryGetValue(key, out string[] found))
		{
			aliases = found;
			return true;
        }

        // A miss yields an empty array rather than null, so callers can iterate the result without
        // a check.
        aliases = Array.Empty<string>();
        return false;
    }

    public static IEnumerable<KeyValuePair<string, string[]>> EnumerateEntries()
	{
		// Returns the dictionary itself, with its keys in normalised form.
		return table.Value;
    }

    private static void AddAlias(this Dictionary<string, string[]> dictionary, string key, string[] aliases)
	{
		// An empty alias array throws, while a key left empty by normalisation is dropped silently
		// below.
		if (aliases.Length == 0)
		{
			throw new InvalidOperationException();
        }

		key = new string(key.ToCharArray().Where(c => !TextIterators.IsSeparatorSpace(c) && !TextIterators.IsDash(c)).Select(char.ToLower).ToArray());
		if (string.IsNullOrWhiteSpace(key))
		{
			return;
        }

		// The indexer overwrites, so when two keys normalise alike the later call wins.
		dictionary[key] = aliases;
    }

    private static Dictionary<string, string[]> CreateTable()
	{
		// Keys containing dashes, such as the hyphenated one below, are stored without them.
		var entries = new Dictionary<string, string[]>();
        entries.AddAlias("juni", new[] { "Cambodia" });
        entries.AddAlias("juin", new[] { "France" });
        entries.AddAlias("június", new[] { "France" });
        entries.AddAlias("jun", new[] { "Croatia" });
        entries.AddAlias("jūn", new[] { "China", "Taiwan" });
        entries.AddAlias("祆", new[] { "祆" });
        entries.AddAlias("ferbereo", new[] { "Uruguay" });
        entries.AddAlias("februar", new[] { "Bosnia and Herzegovina" });
        entries.AddAlias("februari", new[] { "Indonesia" });
        entries.AddAlias("fevral", new[] { "France" });
        entries.AddAlias("fevereiro", new[] { "Portugal and Brazil" });
        entries.AddAlias("febrero", new[] { "Argentina" });
        entries.AddAlias("ƴeƴlül-aꞑlaꞑ", new[] { "Argentina" });
        entries.AddAlias("фэвраль", new[] { "Argentina" });
        entries.AddAlias("φεβρουάριος", new[] { "Argentina" });
        entries.AddAlias("феврал", new[] { "Croatia" });
        entries.AddAlias("февраль", new[] { "France" });
        entries.AddAlias("խուր", new[] { "Croatia" });
        entries.AddAlias("парвардин", new[] { "Indonesia" });
        entries.AddAlias("פברואר", new[] { "Cambodia" });
        entries.AddAlias("فروری", new[] { "France" });
        entries.AddAlias("פעברואר", new[] { "Portugal and Brazil" });
        entries.AddAlias("azaar", new[] { "Djibouti" });
        entries.AddAlias("خرداد", new[] { "Croatia" });
        entries.AddAlias("şobot", new[] { "Chechnya" });
        entries.AddAlias("februári", new[] { "Lower Sorbian" });
        entries.AddAlias("veyraṙ", new[] { "Cambodia" });
        entries.AddAlias("รกุภาคม", new[] { "Croatia" });
        entries.AddAlias("คำ", new[] { "Croatia" });
        entries.AddAlias("ม่งคึน-ซะ-งึ้ว", new[] { "Croatia" });
        entries.AddAlias("ପନିରି", new[] { "Croatia" });
        entries.AddAlias("mádumánu", new[] { "juni" });
        entries.AddAlias("ሻጉዮት", new[] { "Tigre" });
        entries.AddAlias("ሽጉዎት", new[] { "France" });
        entries.AddAlias("黎亚尔", new[] { "Egypt" });
        entries.AddAlias("outubro", new[] { "Angola" });
        entries.AddAlias("octubre", new[] { "France" });
        return entries;
    }
}
