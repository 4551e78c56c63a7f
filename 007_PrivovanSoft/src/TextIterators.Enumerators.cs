/*
 * Four iterators convert between code points and UTF-16 chars. CharSequenceEnumerator expands a
 * counted slice of an int array, PackedCharEnumerator splits a long into 16-bit chars from the
 * high end, CodePointEnumerator joins surrogate pairs of a char array into code points, and
 * ExpandedCharEnumerator expands any code point sequence. Each is a state machine that is its own
 * enumerable. GetEnumerator reuses the object on its creating thread while at state -2, otherwise
 * makes a new one, and copies the *Argument fields into working fields, so every enumeration
 * starts from the arguments. Reset always throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal static partial class TextIterators {
	private sealed class CharSequenceEnumerator : IEnumerable<char>, IEnumerable, IEnumerator<char>, IEnumerator, IDisposable {
		/// <summary>
		/// Position: 1 high half yielded and low half pending, 2 low half yielded, 3 single char
		/// yielded, -1 running or ended, -2 before GetEnumerator or disposed.
		/// </summary>
		private int state;
		private char[] pair;
		private char current;
		private int[] codePoints;
		private int index;
		/// <summary>
		/// Counts code points, not chars. For example, with count 2 and a second code point that
		/// IsSupplementary accepts, three chars are produced.
		/// </summary>
		private int remaining;
		private int initialThreadId;
		public int[] codePointsArgument;
		public int startArgument;
		public int countArgument;
		char IEnumerator<char>.Current
		{
			[DebuggerHidden]
			get
			{
				return this.current;
			}
		}
		object System.Collections.IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return this.current;
			}
		}
		[DebuggerHidden]
		public CharSequenceEnumerator(int state)
		{
			this.state = state;
			this.initialThreadId = Environment.CurrentManagedThreadId;
		}
		[DebuggerHidden]
		void IDisposable.Dispose()
		{
			this.pair = null;
			this.state = -2;
		}
		bool System.Collections.IEnumerator.MoveNext()
		{
			switch (this.state)
			{
			case 0:
				this.state = -1;
				break;
			case 1:
				this.state = -1;
				this.current = this.pair[1];
				this.state = 2;
				return true;
			case 2:
				this.state = -1;
				this.pair = null;
				// remaining drops only after the low half, so a surrogate pair counts as one code
				// point.
				this.remaining--;
				break;
			case 3:
				this.state = -1;
				this.remaining--;
				break;
			default:
				return false;
			}
			// There is no bounds check: startArgument + countArgument must stay within codePoints,
			// or the array access throws.
			if (this.remaining <= 0)
			{
				return false;
			}
			int codePoint = this.codePoints[this.index];
			this.index++;
			// A supplementary code point is split by ToSurrogatePair, and pair[0] is yielded
			// before pair[1].
			if (TextIterators.IsSupplementary((long)codePoint))
			{
				this.pair = TextIterators.ToSurrogatePair((long)codePoint);
				this.current = this.pair[0];
				this.state = 1;
				return true;
			}
			this.current = (char)codePoint;
			this.state = 3;
			return true;
		}
		[DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}
		[DebuggerHidden]
		IEnumerator<char> System.Collections.Generic.IEnumerable<char>.GetEnumerator()
		{
			TextIterators.CharSequenceEnumerator enumerator;
			if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
			{
				this.state = 0;
				enumerator = this;
			}
			else
			{
				enumerator = new TextIterators.CharSequenceEnumerator(0);
			}
			enumerator.codePoints = this.codePointsArgument;
			enumerator.index = this.startArgument;
			enumerator.remaining = this.countArgument;
			return enumerator;
		}
		[DebuggerHidden]
		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<char>)this).GetEnumerator();
		}
	}
	private sealed class PackedCharEnumerator : IEnumerable<char>, IEnumerable, IEnumerator<char>, IEnumerator, IDisposable {
		private int state;
		private char current;
		/// <summary>
		/// Position: 1 to 4 mean the top, second, third or lowest 16-bit group was yielded, and
		/// state 4 ends the sequence on the next call.
		/// </summary>
		private ulong packed;
		private long value;
		private int initialThreadId;
		public long valueArgument;
		char IEnumerator<char>.Current
		{
			[DebuggerHidden]
			get
			{
				return this.current;
			}
		}
		object System.Collections.IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return this.current;
			}
		}
		[DebuggerHidden]
		public PackedCharEnumerator(int state)
		{
			this.state = state;
			this.initialThreadId = Environment.CurrentManagedThreadId;
		}
		[DebuggerHidden]
		void IDisposable.Dispose()
		{
			this.state = -2;
		}
		bool System.Collections.IEnumerator.MoveNext()
		{
			int stage;
			switch (this.state)
			{
			case 0:
				this.state = -1;
				// The long is reinterpreted as unsigned, so a negative value always yields all
				// four groups.
				this.packed = (ulong)this.value;
				// Leading all-zero groups are skipped, but once a higher group is emitted, every
				// lower threshold also holds, so inner zero groups still yield a zero char. For
				// example, 0x000100000002 yields 0x0001, 0x0000, 0x0002.
				if (this.packed > 281474976710655uL)
				{
					this.current = (char)(this.packed >> 48);
					this.state = 1;
					return true;
				}
				stage = 1;
				break;
			case 1:
				this.state = -1;
				stage = 1;
				break;
			case 2:
				this.state = -1;
				stage = 2;
				break;
			case 3:
				this.state = -1;
				stage = 3;
				break;
			case 4:
				this.state = -1;
				return false;
			default:
				return false;
			}
			// The stage variable lets a resumed state fall through to the next lower group check
			// without re-testing the groups already yielded.
			if (stage == 1)
			{
				if (this.packed > 4294967295uL)
				{
					this.current = (char)(this.packed >> 32);
					this.state = 2;
					return true;
				}
				stage = 2;
			}
			if (stage == 2)
			{
				if (this.packed > 65535uL)
				{
					this.current = (char)(this.packed >> 16);
					this.state = 3;
					return true;
				}
			}
			// The lowest 16 bits are always yielded, so 0 gives a single zero char, and 0x00410042
			// gives 0x0041 then 0x0042.
			this.current = (char)this.packed;
			this.state = 4;
			return true;
		}
		[DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}
		[DebuggerHidden]
		IEnumerator<char> System.Collections.Generic.IEnumerable<char>.GetEnumerator()
		{
			TextIterators.PackedCharEnumerator enumerator;
			if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
			{
				this.state = 0;
				enumerator = this;
			}
			else
			{
				enumerator = new TextIterators.PackedCharEnumerator(0);
			}
			enumerator.value = this.valueArgument;
			return enumerator;
		}
		[DebuggerHidden]
		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<char>)this).GetEnumerator();
		}
	}
	private sealed class CodePointEnumerator : IEnumerable<int>, IEnumerable, IEnumerator<int>, IEnumerator, IDisposable {
		private int state;
		/// <summary>
		/// Position: 1 a surrogate pair was combined and its low half still has to be skipped, 2 a
		/// single char was yielded.
		/// </summary>
		private int current;
		private char[] chars;
		private int index;
		private int initialThreadId;
		public char[] charsArgument;
		public int startArgument;
		int IEnumerator<int>.Current
		{
			[DebuggerHidden]
			get
			{
				return this.current;
			}
		}
		object System.Collections.IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return this.current;
			}
		}
		[DebuggerHidden]
		public CodePointEnumerator(int state)
		{
			this.state = state;
			this.initialThreadId = Environment.CurrentManagedThreadId;
		}
		[DebuggerHidden]
		void IDisposable.Dispose()
		{
			this.state = -2;
		}
		bool System.Collections.IEnumerator.MoveNext()
		{
			switch (this.state)
			{
			case 0:
				this.state = -1;
				break;
			case 1:
				this.state = -1;
				// Skips the low surrogate consumed by the previous combined code point.
				this.index++;
				break;
			case 2:
				this.state = -1;
				break;
			default:
				return false;
			}
			// A start index at or past the end yields nothing.
			if (this.index >= this.chars.Length)
			{
				return false;
			}
			char c = this.chars[this.index];
			this.index++;
			// Only a high surrogate followed directly by a low surrogate is combined. A lone or
			// reversed surrogate is yielded as its own char value, so {high, low, 'x'} yields one
			// combined code point and then 'x'.
			if (char.IsHighSurrogate(c) && this.index < this.chars.Length && char.IsLowSurrogate(this.chars[this.index]))
			{
				this.current = char.ConvertToUtf32(c, this.chars[this.index]);
				this.state = 1;
				return true;
			}
			this.current = c;
			this.state = 2;
			return true;
		}
		[DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}
		[DebuggerHidden]
		IEnumerator<int> System.Collections.Generic.IEnumerable<int>.GetEnumerator()
		{
			TextIterators.CodePointEnumerator enumerator;
			if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
			{
				this.state = 0;
				enumerator = this;
			}
			else
			{
				enumerator = new TextIterators.CodePointEnumerator(0);
			}
			enumerator.chars = this.charsArgument;
			enumerator.index = this.startArgument;
			return enumerator;
		}
		[DebuggerHidden]
		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<int>)this).GetEnumerator();
		}
	}
	private sealed class ExpandedCharEnumerator : IEnumerable<char>, IEnumerable, IEnumerator<char>, IEnumerator, IDisposable {
		private int state;
		/// <summary>
		/// Owned by this iterator: it is created on the first MoveNext and disposed at the end, on
		/// Dispose, or when an exception escapes.
		/// </summary>
		private IEnumerator<int> source;
		private char current;
		private char[] pair;
		private IEnumerable<int> codePoints;
		private int initialThreadId;
		public IEnumerable<int> codePointsArgument;
		char IEnumerator<char>.Current
		{
			[DebuggerHidden]
			get
			{
				return this.current;
			}
		}
		object System.Collections.IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return this.current;
			}
		}
		[DebuggerHidden]
		public ExpandedCharEnumerator(int state)
		{
			this.state = state;
			this.initialThreadId = Environment.CurrentManagedThreadId;
		}
		[DebuggerHidden]
		void IDisposable.Dispose()
		{
			int currentState = this.state;
			// States -3 and 1 to 3 are the ones in which the source enumerator is open and must be
			// disposed.
			if (currentState == -3 || (currentState >= 1 && currentState <= 3))
			{
				this.CloseEnumerator();
			}
			this.source = null;
			this.pair = null;
			this.state = -2;
		}
		bool System.Collections.IEnumerator.MoveNext()
		{
			bool completed = false;
			try
			{
				switch (this.state)
				{
				case 0:
					this.state = -1;
					// The source is enumerated afresh for each enumerator, so a lazy codePoints
					// sequence is re-evaluated every time.
					this.source = this.codePoints.GetEnumerator();
					this.state = -3;
					break;
				case 1:
					// State -3 while the pending low surrogate is produced, so an exception at
					// this point still disposes the source.
					this.state = -3;
					this.current = this.pair[1];
					this.state = 2;
					completed = true;
					return true;
				case 2:
					this.state = -3;
					break;
				case 3:
					this.state = -3;
					break;
				default:
					completed = true;
					return false;
				}
				if (this.source.MoveNext())
				{
					int codePoint = this.source.Current;
					// Handles the same cases as CharSequenceEnumerator, but without a count, so it
					// stops only when the source runs out.
					if (TextIterators.IsSupplementary((long)codePoint))
					{
						this.pair = TextIterators.ToSurrogatePair((long)codePoint);
						this.current = this.pair[0];
						this.state = 1;
						completed = true;
						return true;
					}
					this.current = (char)codePoint;
					this.state = 3;
					completed = true;
					return true;
				}
				this.CloseEnumerator();
				this.source = null;
				completed = true;
				return false;
			}
			finally
			{
				if (!completed)
				{
					((IDisposable)this).Dispose();
				}
			}
		}
		private void CloseEnumerator()
		{
			this.state = -1;
			if (this.source != null)
			{
				this.source.Dispose();
			}
		}
		[DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}
		[DebuggerHidden]
		IEnumerator<char> System.Collections.Generic.IEnumerable<char>.GetEnumerator()
		{
			TextIterators.ExpandedCharEnumerator enumerator;
			if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
			{
				this.state = 0;
				enumerator = this;
			}
			else
			{
				enumerator = new TextIterators.ExpandedCharEnumerator(0);
			}
			enumerator.codePoints = this.codePointsArgument;
			return enumerator;
		}
		[DebuggerHidden]
		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<char>)this).GetEnumerator();
		}
	}
}
