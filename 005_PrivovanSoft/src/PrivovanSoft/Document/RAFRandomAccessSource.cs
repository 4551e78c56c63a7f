/*
 * Reads single bytes or byte ranges from an open FileStream at absolute positions, seeking only
 * when the stream is not already at the requested offset. The length is read once at construction,
 * and closing or disposing this source disposes the wrapped stream.
 */
using System;
using System.IO;

namespace PrivovanSoft.Document
{
    internal class RAFRandomAccessSource : IRandomAccessSource, IDisposable
	{
		private readonly FileStream raf;
		private readonly long length;

		public RAFRandomAccessSource(FileStream raf)
		{
			this.raf = raf;
			this.length = raf.Length;
		}

		public virtual int Get(long position)
		{
			// A position equal to the length still reaches ReadByte, which returns -1 at end of
			// stream.
			if (position > length) return -1;
			if (raf.Position != position) raf.Seek(position, SeekOrigin.Begin);
			return raf.ReadByte();
		}

		public virtual int Get(long position, byte[] bytes, int off, int len)
		{
			if (position > length)
			{
				return -1;
			}
			if (raf.Position != position)
			{
                raf.Seek(position, SeekOrigin.Begin);
            }
			int count = raf.Read(bytes, off, len);
			// A read of zero bytes is reported as -1, the same result as a position past the end.
			if (count != 0) return count;
			return -1;
		}

		public virtual long Length
		{
			get { return this.length; }
		}

		public virtual void Close()
		{
			raf.Dispose();
		}

		public virtual void Dispose()
		{
			Close();
		}
	}
}
