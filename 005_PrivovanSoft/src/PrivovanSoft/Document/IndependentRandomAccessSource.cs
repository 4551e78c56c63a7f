using System;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Implementation of IRandomAccessSource that delegates all reads to an underlying source.
    /// </summary>
    internal class IndependentRandomAccessSource : IRandomAccessSource, IDisposable
    {
        /**
        * The underlying data source
        */
        private readonly IRandomAccessSource _randomAccessSource;

        /**
        * Creates a new RandomAccessSource
        * @param source the source that all reads are delegated to
        */
        public IndependentRandomAccessSource(IRandomAccessSource source)
        {
            // The source is stored without a null check; a null source fails on the first read.
            this._randomAccessSource = source;
        }

        /**
        * Reads a single byte at the given position from the underlying source
        */
        public virtual int Get(long position)
        {
            return _randomAccessSource.Get(position);
        }

        /**
        * Reads some data to the given byte array at the given position from the underlying source
        */
        public virtual int Get(long position, byte[] bytes, int off, int len)
        {
            return _randomAccessSource.Get(position, bytes, off, len);
        }

        /**
        * Gets the total length of the underlying source
        */
        public virtual long Length => _randomAccessSource.Length;

        /// <summary>
        /// Close does nothing, so disposing this wrapper leaves the underlying source open.
        /// </summary>
        public virtual void Close()
        {
        }

        public virtual void Dispose()
        {
            Close();
        }
    }
}
