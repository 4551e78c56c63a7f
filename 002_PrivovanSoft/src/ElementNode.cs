/*
 * Provides two lazy walks over ElementNode links. AncestorEnumerator repeatedly follows mon(moz),
 * and FollowingEnumerator repeatedly follows mom(mpi). Each walk starts at the owner itself when
 * its flag (mow or mpf) is true, otherwise at the first linked node. Each yields until a link
 * returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed partial class ElementNode : Part, zm, ro
{
	private sealed partial class AncestorEnumerator : IEnumerable<ElementNode>, IEnumerable, IEnumerator<ElementNode>, IDisposable, IEnumerator
	{
		[DebuggerHidden]
		public AncestorEnumerator(int state)
		{
			mot = state;
			mov = Environment.CurrentManagedThreadId;
		}

		bool IEnumerator.MoveNext()
		{
			ElementNode owner = moy;
			switch (mot)
			{
			case 0:
				mot = -1;
				// With mow false the owner is never yielded, and a null first link gives an empty
				// sequence; the same holds for mpf below.
				mpb = (mow ? owner : owner.mon(moz));
				break;
			case 1:
				mot = -1;
				mpb = mpb.mon(moz);
				break;
			default:
				return false;
			}
			if (mpb != null)
			{
				mou = mpb;
				mot = 1;
				return true;
			}
			return false;
		}
	}

	private sealed partial class FollowingEnumerator : IEnumerable<ElementNode>, IEnumerable, IEnumerator<ElementNode>, IDisposable, IEnumerator
	{
		[DebuggerHidden]
		public FollowingEnumerator(int state)
		{
			mpc = state;
			mpe = Environment.CurrentManagedThreadId;
		}

		bool IEnumerator.MoveNext()
		{
			ElementNode owner = mph;
			switch (mpc)
			{
			case 0:
				mpc = -1;
				mpk = (mpf ? owner : owner.mom(mpi));
				break;
			case 1:
				mpc = -1;
				mpk = mpk.mom(mpi);
				break;
			default:
				return false;
			}
			if (mpk != null)
			{
				mpd = mpk;
				mpc = 1;
				return true;
			}
			return false;
		}
	}
}
