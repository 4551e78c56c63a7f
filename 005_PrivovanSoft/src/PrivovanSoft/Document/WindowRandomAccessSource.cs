using System;
using System.Linq;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Implementation of IRandomAccessSource that wraps another IRandomAccessSource, providing
    /// access to only a subset of the underlying source
    /// </summary>
    internal class WindowRandomAccessSource : IRandomAccessSource, IDisposable
    {
        /// <summary>
        /// The source that is being wrapped
        /// </summary>
        private readonly IRandomAccessSource source;
        /// <summary>
        /// The offset where the window starts
        /// </summary>
        private readonly long offset;
        /// <summary>
        /// The length of the window
        /// </summary>
        private readonly long length;

        /// <summary>
        /// Creates a new source based on a window of another source.
        /// </summary>
        /// <param name="source">The source to wrap</param>
        /// <param name="offset">The offset into source where the window should start</param>
        public WindowRandomAccessSource(IRandomAccessSource source, long offset) : this(source, offset, source.Length - offset)
        {
        }

        /// <summary>
        /// Creates a new source based on a window of another source.
        /// </summary>
        /// <param name="source">The source to wrap</param>
        /// <param name="offset">The offset into source where the window should start</param>
        /// <param name="length">The length of the window</param>
        public WindowRandomAccessSource(IRandomAccessSource source, long offset, long length)
        {
            // The two-argument constructor runs the window to the end of the source. For example,
            // offset 10 on a 100-byte source gives length 90.
            this.source = source;
            this.offset = offset;
            this.length = length;
        }

        /// <summary>
        /// Positions are relative to the window start. Reading at or past the window length returns
        /// -1.
        /// </summary>
        public virtual int Get(long position)
        {
            if (position >= length)
                return -1;
            return source.Get(offset + position);
        }

        public virtual int Get(long position, byte[] bytes, int off, int len)
        {
            if (position >= length)
                return -1;
            // The read is clamped to what is left in the window. With length 100, position 90 and
            // len 32, at most 10 bytes are read. The result never exceeds len, so the cast fits.
            long maxReadableBytesFromOffset = Math.Min(len, length - position);
            return source.Get(offset + position, bytes, off, (int)maxReadableBytesFromOffset);
        }

        public virtual long Length
        {
            get { return length; }
        }

        public virtual void Close()
        {
            // Closing the window also closes the wrapped source.
            this.source.Close();
        }

        public virtual void Dispose()
        {
            this.Close();
        }
    }
}
