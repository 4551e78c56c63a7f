/*
 * Iterator that yields delegates returning SKBitmap, one per entry of the collection taken from
 * b.jky(). If t.Z.nut() is null or empty, it covers a contiguous index range; otherwise it covers
 * each index listed in nut() that is within bounds. Z holds the resume state: 0 to start, 1 for
 * listed mode, 2 for range mode and -2 once disposed. GetEnumerator reuses this instance only when
 * Z is -2 on the creating thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using SkiaSharp;

internal sealed partial class BitmapSource : DocumentWriterBase2, IStreamSerializer
{
	private sealed partial class BitmapEnumerator : IEnumerable<Func<SKBitmap>>, IEnumerable, IEnumerator<Func<SKBitmap>>, IDisposable, IEnumerator
	{
		[DebuggerHidden]
		public BitmapEnumerator(int state)
		{
			this.Z = state;
			C = Environment.CurrentManagedThreadId;
		}

		[DebuggerHidden]
		void IDisposable.Dispose()
		{
			t = null;
			M = null;
			Z = -2;
		}

		bool IEnumerator.MoveNext()
		{
			switch (Z)
			{
			case 0:
				Z = -1;
				t = new BitmapSource.arv();
				t.Z = y;
				M = b.jky();
				// In range mode e is the exclusive end t.Z.Z() + t.Z.u() and m is the cursor. A
				// start of 2 and length of 3 yield entries 2, 3 and 4, as long as each stays below
				// M.Z().Count.
				if (t.Z.nut() == null || t.Z.nut().Length == 0)
				{
					e = t.Z.Z() + t.Z.u();
					m = t.Z.Z();
					return MoveToNextInRange();
				}
				// In listed mode e is reused as the position within nut().
				e = 0;
				return MoveToNextSelected();
			case 1:
				Z = -1;
				e = e + 1;
				return MoveToNextSelected();
			case 2:
				Z = -1;
				m = m + 1;
				return MoveToNextInRange();
			default:
				return false;
			}
		}

		private bool MoveToNextSelected()
		{
			while (e < t.Z.nut().Length)
			{
				BitmapSource.u closure = new BitmapSource.u();
				closure.fsc = t;
				int index = closure.fsc.Z.nut()[e];
				// Listed indices that are negative or not below M.Z().Count are skipped instead of
				// failing.
				if (index >= 0 && index < M.Z().Count)
				{
					closure.fsb = M.Z()[index].Z();
					u = new Func<SKBitmap>(closure.Z);
					Z = 1;
					return true;
				}
				e = e + 1;
			}
			return false;
		}

		private bool MoveToNextInRange()
		{
			if (m < e && m < M.Z().Count)
			{
				BitmapSource.C closure = new BitmapSource.C();
				closure.u = t;
				closure.frz = M.Z()[m].Z();
				u = new Func<SKBitmap>(closure.Z);
				Z = 2;
				return true;
			}
			return false;
		}

		Func<SKBitmap> IEnumerator<Func<SKBitmap>>.Current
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
		IEnumerator<Func<SKBitmap>> IEnumerable<Func<SKBitmap>>.GetEnumerator()
		{
			BitmapEnumerator enumerator;
			if (Z == -2 && C == Environment.CurrentManagedThreadId)
			{
				Z = 0;
				enumerator = this;
			}
			else
			{
				enumerator = new BitmapEnumerator(0);
			}
			enumerator.b = D;
			enumerator.y = fsa;
			return enumerator;
		}

		[DebuggerHidden]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<Func<SKBitmap>>)this).GetEnumerator();
		}
	}
}
