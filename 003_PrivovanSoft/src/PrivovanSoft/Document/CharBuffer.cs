/*
 * Keeps a growable array of UTF-16 chars plus a separate count of used slots, so appends, inserts
 * and removals edit it in place until ToString copies out the used part. Every write first calls
 * EnsureCapacity, which doubles the array until it fits, then shifts or block-copies chars.
 * Block-copy offsets and lengths are in bytes, which is why they are multiplied by two.
 */
namespace PrivovanSoft.Document {
	using System;

	internal sealed class CharBuffer {
		public const int DefaultCapacity = 16;

		/// <summary>
		/// Only the first _length slots hold content; later slots may still contain old chars after
		/// Remove or Clear.
		/// </summary>
		char[] _buffer;
		int	_length;

		public char this[int index] {
			get { return _buffer[index]; }
		}

		public int Length {
			get { return _length; }
		}

		public int Capacity {
			get { return _buffer.Length; }
		}

		/// <summary>
		/// Returns the live array, not a copy; callers such as Append(CharBuffer) read only its
		/// first Length chars.
		/// </summary>
		public char[] GetBuffer() {
			return _buffer;
		}

		public void Append(char value) {
			EnsureCapacity(this._length + 1);
			this._buffer[this._length] = value;
			_length++;
		}
		public void Append(char[] value) {
			EnsureCapacity(this._length + value.Length);
			Buffer.BlockCopy(value, 0, this._buffer, this._length * 2, value.Length * 2);
			this._length += value.Length;
		}

		public void Append(string s) {
			Append(s.ToCharArray());
		}

		public void Append(CharBuffer value) {
			EnsureCapacity(this._length + value.Length);
			Buffer.BlockCopy(value.GetBuffer(), 0, this._buffer, this._length * 2, value.Length * 2);
			this._length += value.Length;
		}

		public void Append(CharBuffer value, int startIndex, int length) {
			EnsureCapacity(this._length + length);
			Buffer.BlockCopy(value.GetBuffer(), startIndex * 2, this._buffer, this._length * 2, length * 2);
			this._length += length;
		}

		public void Insert(int index, char value) {
			EnsureCapacity(this._length + 1);
			// Walks from the end back toward index so each char moves before its slot is
			// overwritten; e.g. length 5 and index 2 copies slots 4, 3, 2 into 5, 4, 3.
			for (int firstIndex = index + 1, curIndex = this._length; curIndex >= firstIndex; curIndex--) {
				this._buffer[curIndex] = this._buffer[curIndex - 1];
			}
			this._buffer[index] = value;
			_length++;
		}
		public void Insert(int index, char[] value) {
			int count = value.Length;
			EnsureCapacity(this._length + count);
			for (int firstIndex = index + count, curIndex = this._length + count - 1; curIndex >= firstIndex; curIndex--) {
				this._buffer[curIndex] = this._buffer[curIndex - count];
			}
			Buffer.BlockCopy(value, 0, this._buffer, index * 2, count * 2);
			this._length += count;
		}

		public void Insert(int index, CharBuffer value) {
			int count = value.Length;
			EnsureCapacity(this._length + count);
			for (int firstIndex = index + count, curIndex = this._length + count - 1; curIndex >= firstIndex; curIndex--) {
				this._buffer[curIndex] = this._buffer[curIndex - count];
			}
			Buffer.BlockCopy(value.GetBuffer(), 0, this._buffer, index * 2, count * 2);
			this._length += count;
		}

		public void Remove(int startIndex, int length) {
			Buffer.BlockCopy(this._buffer, (startIndex + length) * 2, this._buffer, startIndex * 2, (this._length - startIndex - length) * 2);
			this._length -= length;
		}

		/// <summary>
		/// Doubles from the current size, which the constructor keeps at 16 or more so the loop
		/// can't stall at zero; e.g. 16 with a need of 40 grows to 32 then 64.
		/// </summary>
		public void EnsureCapacity(int capacity) {
			if (capacity <= this._buffer.Length)
				return;
			int newCapacity = this._buffer.Length;
			while (newCapacity < capacity) {
				newCapacity <<= 1;
			}
			char[] newBuffer = this._buffer;
			this._buffer = new char[newCapacity];
			Buffer.BlockCopy(newBuffer, 0, this._buffer, 0, newBuffer.Length * 2);
		}
		/// <summary>
		/// Keeps the array and its capacity; only the count resets.
		/// </summary>
		public void Clear() {
			this._length = 0;
		}

		public override string ToString() {
			return new String(this._buffer, 0, this._length);
		}

		public CharBuffer(int initialCapacity) {
			this._buffer = new char[Math.Max(DefaultCapacity, initialCapacity)];
			this._length = 0;
		}

		public CharBuffer() : this(DefaultCapacity) { }

		public CharBuffer(char c) : this() {
			Append(c);
		}

		public CharBuffer(char[] chars) : this() {
			Append(chars);
		}
	}
}
