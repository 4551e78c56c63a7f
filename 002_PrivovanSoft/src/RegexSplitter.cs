/*
 * Yields a MatchScanner for each match of pvc in the text of owner.puv, built by owner.pux from
 * the match's index and length. Matches for which pux returns null are skipped. An empty puw gives
 * an empty sequence before any matching is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

internal sealed partial class RegexSplitter
{
	private sealed partial class RegexMatchEnumerator : IEnumerable<MatchScanner>, IEnumerable, IEnumerator<MatchScanner>, IDisposable, IEnumerator
	{
		[DebuggerHidden]
		public RegexMatchEnumerator(int state)
		{
			puy = state;
			pva = Environment.CurrentManagedThreadId;
		}

		bool IEnumerator.MoveNext()
		{
			bool rel = false;
			try
			{
				RegexSplitter owner = pvb;
				switch (puy)
				{
				case 0:
					puy = -1;
					if (owner.puw.Count == 0)
					{
						rel = true;
						return false;
					}
					pve = pvc.Matches(owner.puv.ToString()).GetEnumerator();
					puy = -3;
					break;
				case 1:
					puy = -3;
					break;
				default:
					rel = true;
					return false;
				}
				// State 1 resumes this same match enumerator, so each match is considered exactly
				// once.
				while (pve.MoveNext())
				{
					Match match = (Match)pve.Current;
					MatchScanner scanner = owner.pux(match.Index, match.Length);
					if (scanner != null)
					{
						puz = scanner;
						puy = 1;
						rel = true;
						return true;
					}
				}
				pvf();
				pve = null;
				rel = true;
				return false;
			}
			finally
			{
				if (!rel)
				{
					((IDisposable)this).Dispose();
				}
			}
		}
	}
}
