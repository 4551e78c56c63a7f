using System;
namespace PrivovanSoft.Document
{
    /// <summary>
    /// Read-only byte source over an in-memory array. Positions at or past the end read as -1, like
    /// end of stream.
    /// </summary>
    internal class ArrayRandomAccessSource : IRandomAccessSource, IDisposable
    {
        /// <summary>
        /// The source of bytes for this RandomAccessSource.
        /// </summary>
        private byte[] array;

        /// <summary>
        /// Create a new source of bytes, based on an array.
        /// </summary>
        /// <param name="array">the byte array to use as a source
        /// </param>
        public ArrayRandomAccessSource(byte[] array)
        {
            if (array == null)
                throw new ArgumentNullException();
            this.array = array;
        }

        /// <summary>Get the byte at position </summary>
        public virtual int Get(long position)
        {
            if (position >= array.Length)
            {
                return -1;
            }
            // Masking returns the byte as 0..255, so a stored byte is never confused with the -1
            // end marker.
            return 0xff & array[(int)position];
        }

        /// <summary>Get a range of bytes from the source, starting at </summary>
        public virtual int Get(long position, byte[] bytes, int off, int len)
        {
            if (array == null)
            {
                throw new InvalidOperationException(t.afc(946050218));
            }
            if (position >= array.Length)
            {
                return -1;
            }
            // Reads running past the end are shortened to what is left. Example: length 10,
            // position 8 and len 5 copy 2 bytes and return 2.
            if (position + len > array.Length)
            {
                len = (int)(array.Length - position);
            }
            System.Array.Copy(array, (int)position, bytes, off, len);
            return len;
        }

        /// <summary>Get the total number of bytes in the data source</summary>
        public virtual long Length
        {
            get { return array.Length; }
        }

		/// <summary>
		/// Closes this array source. The underlying buffer is set to null.
		/// </summary>
        public virtual void Close()
        {
            array = null;
        }

        public virtual void Dispose()
        {
            Close();
        }
    }
}
