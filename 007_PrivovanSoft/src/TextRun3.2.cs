/*
 * Iterators for TextRun3. GlyphEnumerator yields the run's elements starting at offset, for length
 * items. MatchEnumerator runs the regex it is given over the run's characters and yields one
 * sub-run per match, widened so it never splits neighbouring elements whose Z() returns the same
 * object. Both keep their resume state in Z, and GetEnumerator resets it to 0, reusing the
 * instance only when Z was -2 on the creating thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

internal sealed partial class TextRun3
{
	private sealed partial class GlyphEnumerator : IEnumerable<Glyph>, IEnumerable, IEnumerator<Glyph>, IDisposable, IEnumerator
	{
		[DebuggerHidden]
		public GlyphEnumerator(int state)
		{
			this.Z = state;
			C = Environment.CurrentManagedThreadId;
		}

		[DebuggerHidden]
		void IDisposable.Dispose()
		{
			Z = -2;
		}

		bool IEnumerator.MoveNext()
		{
			TextRun3 run = y;
			switch (Z)
			{
			case 0:
				Z = -1;
				// U holds the exclusive end offset + length, so a zero-length run yields nothing.
				U = run.offset + run.length;
				b = run.offset;
				break;
			case 1:
				Z = -1;
				int next = b;
				b = next + 1;
				break;
			default:
				return false;
			}
			if (b < U)
			{
				u = run.elements[b];
				Z = 1;
				return true;
			}
			return false;
		}

		Glyph IEnumerator<Glyph>.Current
		{
			[DebuggerHidden]
			get
			{
				return u;
			}
		}

		[DebuggerHidden]
		void IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return u;
			}
		}

		[DebuggerHidden]
		IEnumerator<Glyph> IEnumerable<Glyph>.GetEnumerator()
		{
			GlyphEnumerator obj = ((Z != -2 || C != Environment.CurrentManagedThreadId) ? new GlyphEnumerator(0) : this);
			obj.Z = 0;
			obj.y = y;
			return obj;
		}

		[DebuggerHidden]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<Glyph>)this).GetEnumerator();
		}
	}

	private sealed partial class MatchEnumerator : IEnumerable<TextRun3>, IEnumerable, IEnumerator<TextRun3>, IDisposable, IEnumerator
	{
		[DebuggerHidden]
		public MatchEnumerator(int state)
		{
			this.Z = state;
			C = Environment.CurrentManagedThreadId;
		}

		[DebuggerHidden]
		void IDisposable.Dispose()
		{
			int state = Z;
			// States -3 and 1 mean the regex match enumerator in D is still open, so it is
			// disposed. In other states only the reference is dropped.
			if (state == -3 || state == 1)
			{
				try
				{
				}
				finally
				{
					DisposeEnumerator();
				}
			}
			D = null;
			Z = -2;
		}

		bool IEnumerator.MoveNext()
		{
			try
			{
				int state = Z;
				TextRun3 run = b;
				switch (state)
				{
				case 0:
					Z = -1;
					if (y == null)
					{
						// The null check on the regex runs on the first MoveNext, not when the
						// sequence is created.
						throw new ArgumentNullException(EmbeddedStrings.GetString(-1351747302));
					}
					// The glyph-to-char delegate is created once and cached in
					// Selectors.SelectGlyphChar.
					Func<Glyph, char> selector = Selectors.SelectGlyphChar ?? (Selectors.SelectGlyphChar = new Func<Glyph, char>(Selectors.Instance.mgm));
					D = y.Matches(new string(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(run.GetGlyphs(), selector)))).GetEnumerator();
					Z = -3;
					break;
				case 1:
					Z = -3;
					break;
				default:
					return false;
				}
				if (D.MoveNext())
				{
					Match match = (Match)D.Current;
					// Match positions are relative to the built string, so adding offset maps them
					// back into elements.
					int start = run.offset + match.Index;
					int end = start + match.Length - 1;
					// start and end widen while neighbouring elements return the same Z() object.
					// With Z() values A, A, B, B from offset 0, a match over 1..2 becomes a run
					// over 0..3.
					if (run.elements[start].Z() != null)
					{
						while (start > run.offset && (object)run.elements[start].Z() == (object)run.elements[start - 1].Z())
						{
							start--;
						}
					}
					if (end >= start && run.elements[end].Z() != null)
					{
						int last = run.offset + run.length - 1;
						while (end < last && (object)run.elements[end].Z() == (object)run.elements[end + 1].Z())
						{
							end++;
						}
					}
					fto = new TextRun3(run.owner, run.elements, start, end - start + 1);
					Z = 1;
					return true;
				}
				DisposeEnumerator();
				D = null;
				return false;
			}
			catch
			{
				((IDisposable)this).Dispose();
				throw;
			}
		}

		private void DisposeEnumerator()
		{
			Z = -1;
			if (D is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}

		TextRun3 IEnumerator<TextRun3>.Current
		{
			[DebuggerHidden]
			get
			{
				return fto;
			}
		}

		[DebuggerHidden]
		void IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return fto;
			}
		}

		[DebuggerHidden]
		IEnumerator<TextRun3> IEnumerable<TextRun3>.GetEnumerator()
		{
			MatchEnumerator obj = ((Z != -2 || C != Environment.CurrentManagedThreadId) ? new MatchEnumerator(0) : this);
			obj.Z = 0;
			obj.b = b;
			obj.y = U;
			return obj;
		}

		[DebuggerHidden]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<TextRun3>)this).GetEnumerator();
		}
	}
}
