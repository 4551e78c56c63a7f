/*
 * Runs a regular expression over fop's text. Each match's index and length go to Z, and the
 * resulting TextSelection is yielded unless it is null. Nothing is yielded while foq is empty.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal sealed partial class PatternScanner
{
    internal IEnumerable<TextSelection> EnumerateMatches(Regex pattern)
    {
        if (foq.Count == 0)
        {
            yield break;
        }

        foreach (Match match in pattern.Matches(fop.ToString()))
        {
            // Get the selection associated with the match.
            TextSelection element = Z(match.Index, match.Length);

            if (element == null)
                continue;

            yield return element;
        }
    }
}
