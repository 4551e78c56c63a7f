/*
 * Yields up to four resources from owner.nhd for the same nhn. It tries the first two flags as
 * (false,false), (true,false), (false,true) and (true,true), in that order, with the third flag
 * always false, and skips any attempt that returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal partial class CandidateFinder
{
	private sealed partial class CandidateEnumerator : IEnumerable<ResourceBase>, IEnumerable, IEnumerator<ResourceBase>, IDisposable, IEnumerator
	{
		[DebuggerHidden]
		public CandidateEnumerator(int state)
		{
			nhj = state;
			nhl = Environment.CurrentManagedThreadId;
		}

		bool IEnumerator.MoveNext()
		{
			int state = nhj;
			CandidateFinder owner = nhm;
			ResourceBase resource;
			// The saved state is the index of the next attempt, and the if-blocks fall through.
			// After the second attempt yields, nhj is 2, so the next call starts at the third
			// attempt. Any state outside 0..4 ends the sequence.
			if (state < 0 || state > 4)
			{
				return false;
			}
			nhj = -1;
			if (state == 0)
			{
				resource = owner.nhd(nhn, false, false, false);
				if (resource != null)
				{
					nhk = resource;
					nhj = 1;
					return true;
				}
			}
			if (state <= 1)
			{
				resource = owner.nhd(nhn, true, false, false);
				if (resource != null)
				{
					nhk = resource;
					nhj = 2;
					return true;
				}
			}
			if (state <= 2)
			{
				resource = owner.nhd(nhn, false, true, false);
				if (resource != null)
				{
					nhk = resource;
					nhj = 3;
					return true;
				}
			}
			if (state <= 3)
			{
				resource = owner.nhd(nhn, true, true, false);
				if (resource != null)
				{
					nhk = resource;
					nhj = 4;
					return true;
				}
			}
			return false;
		}
	}
}
