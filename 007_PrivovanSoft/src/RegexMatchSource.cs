/*
 * Yields InsertResult values for the matches of the static regex hha in the text of hgt. Each
 * match's index and length go to hgv, and each non-null result is returned on its own MoveNext.
 * Nothing is matched when hgu is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
internal sealed partial class RegexMatchSource
{
    private sealed partial class RegexMatchEnumerator : IEnumerable<InsertResult>, IEnumerable, IEnumerator<InsertResult>, IDisposable, IEnumerator
    {
        [DebuggerHidden]
        public RegexMatchEnumerator(int state)
        {
            hgw = state;
            hgy = Environment.CurrentManagedThreadId;
        }

        bool IEnumerator.MoveNext()
        {
            bool finished = false;
            try
            {
                RegexMatchSource source = this.hgz;
                // State 0 starts the scan and 1 resumes the match loop after a yield; any other
                // state ends it. -3 marks that the match enumerator hhc is in use.
                switch (this.hgw)
                {
                    case 0:
                        this.hgw = -1;
                        if (source.hgu.Count == 0)
                        {
                            finished = true;
                            return false;
                        }

                        // The text is turned into a string once, when the scan starts. Its matches
                        // are then read through hhc across calls.
                        MatchCollection matches = RegexMatchSource.hha.Matches(source.hgt.ToString());
                        this.hhc = matches.GetEnumerator();
                        this.hgw = -3;
                        break;
                    case 1:
                        this.hgw = -3;
                        break;
                    default:
                        finished = true;
                        return false;
                }

                while (this.hhc.MoveNext())
                {
                    Match match = (Match)this.hhc.Current;
                    InsertResult result = source.hgv(match.Index, match.Length);
                    if (result != null)
                    {
                        this.hgx = result;
                        this.hgw = 1;
                        finished = true;
                        return true;
                    }
                }

                hhd();
                this.hhc = null;
                finished = true;
                return false;
            }
            finally
            {
                // Only an exception leaves finished false, and in that case Dispose runs before
                // the exception propagates.
                if (!finished)
                {
                    ((IDisposable)this).Dispose();
                }
            }
        }
    }
}
