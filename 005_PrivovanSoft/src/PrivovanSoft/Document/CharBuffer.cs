using System;

namespace PrivovanSoft.Document
{
	/// <summary>
	/// Growable char array; Length counts the live characters and Capacity is the array size, so
	/// characters past Length are stale.
	/// </summary>
	internal sealed class CharBuffer
	{
		private char[] buf;
		private int length;
		
		public const int DefaultCapacity = 16;
		
		public CharBuffer(int capacity)
		{
			// Capacity never starts below 16; for example, new CharBuffer(4) allocates 16 chars.
			buf = new char[Math.Max(DefaultCapacity, capacity)];
			length = 0;
		}

		public CharBuffer() : this(DefaultCapacity)
		{

		}

		public CharBuffer(char c) : this()
		{
			Append(c);
		}

		public CharBuffer(char[] v) : this()
		{
			Append(v);
		}

		public char this[int index] => buf[index];

		public int Length => length;
		public int Capacity => buf.Length;

		/// <summary>
		/// Returns the live backing array, not a copy, and it is replaced whenever capacity grows.
		/// </summary>
		public char[] GetBuffer()
		{
			return buf;
		}

		public void Append(char c)
		{
			EnsureCapacity(length+1);
			buf[length] = c;
			length++;
		}

		public void Append(char[] v)
		{
			EnsureCapacity(this.length + v.Length);
			Buffer.BlockCopy(v, 0, this.buf, this.length*sizeof(char), v.Length * sizeof(char));
			length += v.Length;
		}

		public void Append(string value)
		{
			Append(value.ToCharArray());
		}

		public void Append(CharBuffer bufferData)
		{
			EnsureCapacity(this.length + bufferData.Length);
			Buffer.BlockCopy(bufferData.GetBuffer(), 0, this.buf, this.length * sizeof(char), bufferData.Length * sizeof(char));
			length += bufferData.Length;
		}

		public void Append(CharBuffer bufferData, int start, int length)
		{
			EnsureCapacity(this.length + length);
			// arguments of type int, sizeof can return a value of type int, so no cast problems here
			Buffer.BlockCopy(bufferData.GetBuffer(), start * sizeof(char), this.buf, this.length * sizeof(char), length * sizeof(char));
			this.length += length;
		}

		public void Insert(int idx, char c)
		{
			EnsureCapacity(this.length + 1);
			// Shifts right from the end so no character is overwritten before it is moved; idx
			// must lie between 0 and Length.
			for (int i = this.length, m = idx + 1; i >= m; i--)
				this.buf[i] = this.buf[i - 1];
			this.buf[idx] = c;
			this.length++;
		}

		public void Insert(int idx, char[] v)
		{
			int n = v.Length;
			EnsureCapacity(this.length + n);
			// Moves the tail n places right, starting from the last slot, before the new
			// characters are copied into the gap.
			for (int i = this.length + n - 1, m = idx + n; i >= m; i--)
				this.buf[i] = this.buf[i - n];
			// arguments of type int, sizeof can return a value of type int, so no cast problems here
			Buffer.BlockCopy(v, 0, this.buf, idx * sizeof(char), n * sizeof(char));
			this.length += n;
		}

		public void Insert(int idx, CharBuffer v)
		{
			int n = v.Length;
			EnsureCapacity(this.length + n);
			for (int i = this.length + n - 1, m = idx + n; i >= m; i--)
				this.buf[i] = this.buf[i - n];
			// arguments of type int, sizeof can return a value of type int, so no cast problems here
			Buffer.BlockCopy(v.GetBuffer(), 0, this.buf, idx * sizeof(char), n * sizeof(char));
			this.length += n;
		}

		/// <summary>
		/// Closes the gap by copying the tail left over the removed range.
		/// </summary>
		public void Remove(int start, int length)
		{
			// arguments of type int, sizeof can return a value of type int, so no cast problems here
			Buffer.BlockCopy(this.buf, (start + length) * sizeof(char), this.buf, start * sizeof(char), (this.length - start - length) * sizeof(char));
			this.length -= length;
		}

		/// <summary>
		/// Doubling keeps appends amortised constant time; with a capacity of 16, a request for 40
		/// grows to 32 and then 64.
		/// </summary>
		public void EnsureCapacity(int capacity)
		{
			if (capacity <= this.buf.Length)
				return;
			int newCap = this.buf.Length;
			while (newCap < capacity)
				newCap <<= 1;
			char[] temp = this.buf;
			this.buf = new char[newCap];
			// Copies the whole old array, including stale slots past Length.
			Buffer.BlockCopy(temp, 0, this.buf, 0, temp.Length * sizeof(char));
		}

		public void Clear()
		{
			// Only resets the count; old characters stay in the array and are overwritten by later
			// appends.
			this.length = 0;
		}

		public override string ToString()
		{
			return new string(this.buf, 0, this.length);
		}
	}
}
