/*
 * Provides two lazy enumerators over a TextSegment's slice of its coo array, which starts at cop
 * and holds coq elements. ItemRangeEnumerator walks that slice element by element. SegmentFinder
 * runs a regex over the characters of segment.jez() and turns each match into a new TextSegment
 * over the same con and coo. Each match is widened so that it never splits a run of neighboring
 * elements sharing a non-null Z(). Both enumerators keep their progress in Z and the creating
 * thread in C. GetEnumerator returns the object itself only when Z is -2 and the call comes from
 * that thread, and otherwise makes a fresh copy in state 0.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed partial class TextSegment
{
	private sealed partial class SegmentFinder : System.Collections.Generic.IEnumerable<TextSegment>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<TextSegment>, System.Collections.IEnumerator, System.IDisposable
	{
		[System.Diagnostics.DebuggerHidden]
		public SegmentFinder(int state)
		{
			this.Z = state;
			this.C = global::System.Environment.CurrentManagedThreadId;
		}

		[System.Diagnostics.DebuggerHidden]
		void System.IDisposable.Dispose()
		{
			// States -3 and 1 mean a match enumerator is open, so only then is it released before
			// cou is dropped and the state set to -2.
			int num = this.Z;
			if (num == -3 || num == 1)
			{
				this.ReleaseMatches();
			}
			cou = null;
			this.Z = -2;
		}

		bool System.Collections.IEnumerator.MoveNext()
		{
			bool result;
			try
			{
				int num = this.Z;
				TextSegment segment = this.b;
				switch (num)
				{
					case 0:
					{
						this.Z = -1;
						// A null regex is reported on the first MoveNext, not when the sequence is
						// created.
						if (this.y == null)
						{
							throw new System.ArgumentNullException(ResourceStrings.Z(1309149312));
						}
						System.Text.RegularExpressions.Regex regex = this.y;
						System.Collections.Generic.IEnumerable<TextSegment.M> source = segment.jez();
						if (acr.y == null)
						{
							acr.y = new System.Func<TextSegment.M, char>(acr.cox.jfc);
						}
						// Match indices are later offset by cop, so character i of this string is
						// taken to belong to coo[cop + i].
						System.Text.RegularExpressions.MatchCollection let = regex.Matches(new string(System.Linq.Enumerable.ToArray<char>(System.Linq.Enumerable.Select<TextSegment.M, char>(source, acr.y))));
						cou = let.GetEnumerator();
						this.Z = -3;
						break;
					}
					case 1:
						this.Z = -3;
						break;
					default:
						return false;
				}
				if (cou.MoveNext())
				{
					System.Text.RegularExpressions.Match match = (System.Text.RegularExpressions.Match)cou.Current;
					// Example: with cop 10, a match at Index 3 of Length 2 gives num2 13 and num3
					// 14.
					int num2 = segment.cop + match.Index;
					int num3 = num2 + match.Length - 1;
					// A start element with a non-null Z() moves left over neighbors whose Z()
					// compares equal, never below cop; if coo[12] matches coo[13], the example
					// starts at 12 with length 3.
					if (segment.coo[num2].Z() != null)
					{
						while (num2 > segment.cop && segment.coo[num2].Z() == segment.coo[num2 - 1].Z())
						{
							num2 = num2 - 1;
						}
					}
					if (segment.coo[num3].Z() != null)
					{
						// num4 is the segment's last index, which bounds the rightward widening
						// the same way.
						int num4 = segment.cop + segment.coq - 1;
						while (num3 < num4 && segment.coo[num3].Z() == segment.coo[num3 + 1].Z())
						{
							num3 = num3 + 1;
						}
					}
					this.cot = new TextSegment(segment.con, segment.coo, num2, num3 - num2 + 1);
					this.Z = 1;
					result = true;
				}
				else
				{
					// The state is now -1, so later MoveNext calls fall to the default case and
					// return false.
					this.ReleaseMatches();
					cou = null;
					result = false;
				}
			}
			catch
			{
				((global::System.IDisposable)this).Dispose();
				// Dispose has already released any open match enumerator and set state -2 before
				// the exception propagates.
				throw;
			}
			return result;
		}

		private void ReleaseMatches()
		{
			this.Z = -1;
			System.IDisposable disposable = this.cou as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		TextSegment System.Collections.Generic.IEnumerator<TextSegment>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.cot;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new System.NotSupportedException();
		}

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.cot;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		System.Collections.Generic.IEnumerator<TextSegment> System.Collections.Generic.IEnumerable<TextSegment>.GetEnumerator()
		{
			TextSegment.SegmentFinder finder;
			// A fresh finder copies the segment b, while a reused one already holds it; either way
			// the regex comes from U.
			if (this.Z == -2 && this.C == global::System.Environment.CurrentManagedThreadId)
			{
				this.Z = 0;
				finder = this;
			}
			else
			{
				finder = new TextSegment.SegmentFinder(0);
				finder.b = this.b;
			}
			finder.y = this.U;
			return finder;
		}

		[System.Diagnostics.DebuggerHidden]
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((global::System.Collections.Generic.IEnumerable<TextSegment>)this).GetEnumerator();
		}
	}

	private sealed partial class ItemRangeEnumerator : System.Collections.Generic.IEnumerable<TextSegment.M>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<TextSegment.M>, System.Collections.IEnumerator, System.IDisposable
	{
		[System.Diagnostics.DebuggerHidden]
		public ItemRangeEnumerator(int state)
		{
			this.Z = state;
			this.C = global::System.Environment.CurrentManagedThreadId;
		}

		[System.Diagnostics.DebuggerHidden]
		void System.IDisposable.Dispose()
		{
			this.Z = -2;
		}

		bool System.Collections.IEnumerator.MoveNext()
		{
			int num = this.Z;
			TextSegment segment = this.y;
			switch (num)
			{
				case 0:
					this.Z = -1;
					// U is the exclusive end and b the current index, so cop 5 and coq 3 yield
					// coo[5], coo[6] and coo[7], while coq 0 yields nothing.
					this.U = segment.cop + segment.coq;
					this.b = segment.cop;
					break;
				case 1:
					this.Z = -1;
					// State 1 means an item was just returned, so b advances before the end check.
					this.b++;
					break;
				default:
					return false;
			}
			if (this.b >= this.U)
			{
				return false;
			}
			this.u = segment.coo[this.b];
			this.Z = 1;
			return true;
		}

		TextSegment.M System.Collections.Generic.IEnumerator<TextSegment.M>.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.u;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new System.NotSupportedException();
		}

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return this.u;
			}
		}

		[System.Diagnostics.DebuggerHidden]
		System.Collections.Generic.IEnumerator<TextSegment.M> System.Collections.Generic.IEnumerable<TextSegment.M>.GetEnumerator()
		{
			TextSegment.ItemRangeEnumerator enumerator;
			if (this.Z == -2 && this.C == global::System.Environment.CurrentManagedThreadId)
			{
				this.Z = 0;
				enumerator = this;
			}
			else
			{
				enumerator = new TextSegment.ItemRangeEnumerator(0);
				enumerator.y = this.y;
			}
			return enumerator;
		}

		[System.Diagnostics.DebuggerHidden]
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((global::System.Collections.Generic.IEnumerable<TextSegment.M>)this).GetEnumerator();
		}
	}
}
