/*
 * Matches a regex against the text of rcm and yields a ContentRange for each match through rco,
 * skipping matches that rco maps to null.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PrivovanSoft.Document;

internal sealed partial class ContentRangeSearcher
{
    internal IEnumerable<ContentRange> FindMatches(Regex regex)
    {
        // An empty rcn yields nothing, and the regex never runs.
        if (rcn.Count == 0)
            yield break;
        MatchCollection matches = regex.Matches(rcm.ToString());
        foreach (Match match in matches)
        {
            ContentRange range = rco(match.Index, match.Length);
            if (range != null)
            {
                yield return range;
            }
        }
    }
}
