/*
 * Runs a regex over the combined text in sb and maps each match back to a document range.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PrivovanSoft.Document
{
    internal sealed partial class ContentRangeSearch
    {
        private IEnumerable<ContentRange> GetMatches(Regex pattern)
        {
            // With no spans there is no text to search. Matches whose GetSubrange result is null
            // are skipped rather than ending the search.
            if (spans.Count == 0)
            {
                yield break;
            }

            var matches = pattern.Matches(sb.ToString());

            foreach (Match match in matches)
            {
                var bs = GetSubrange(match.Index, match.Length);

                if (bs == null)
                {
                    continue;
                }

                yield return bs;
            }
        }
    }
}
