/*
 * Translates names through a fixed table keyed by NameFilterLists tokens. Translate returns null
 * for unknown names, while TokenG maps to an empty string, so the two outcomes differ. TokenA and
 * TokenH share one value, as do TokenB and TokenI. A null name throws, as Dictionary lookups do.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
internal static class TokenNameMap
{
    private static readonly Dictionary<string, string> map = new Dictionary<string, string>
	{
		{
			NameFilterLists.TokenA,
			EmbeddedStrings.GetString(-1352088580)
		},
		{
			NameFilterLists.TokenB,
			EmbeddedStrings.GetString(-1352088587)
		},
		{
			NameFilterLists.TokenC,
			EmbeddedStrings.GetString(-1352088597)
		},
		{
			NameFilterLists.TokenG,
			string.Empty
		},
		{
			NameFilterLists.TokenH,
			EmbeddedStrings.GetString(-1352088580)
		},
		{
			NameFilterLists.TokenI,
			EmbeddedStrings.GetString(-1352088587)
		},
		{
			NameFilterLists.TokenL,
			EmbeddedStrings.GetString(-1352088608)
		},
		{
			NameFilterLists.TokenJ,
			EmbeddedStrings.GetString(-1352089063)
		},
		{
			NameFilterLists.TokenK,
			EmbeddedStrings.GetString(-1352089074)
		}
	};
    public static string Translate(string name)
    {
        string result;
        TokenNameMap.map.TryGetValue(name, out result);
        return result;
    }
}
