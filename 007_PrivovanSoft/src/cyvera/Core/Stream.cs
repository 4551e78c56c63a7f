/*
 * Wraps a compound-document stream behind a small read/write interface that reports results as
 * bools instead of throwing once the wrapper is released. After Release clears the inner stream,
 * Write and Read return false and Length returns -1, so the wrapper can't be reused.
 */
using cyvera.CompoundDocument;

namespace cyvera.Core
{
    internal class Stream
    {
        private CompoundStream compoundStream;
        private bool isReadWrite;
        internal Stream(CompoundStream stm, bool readWrite)
        {
            compoundStream = stm;
            isReadWrite = readWrite;
        }

        public void Release()
        {
            if (compoundStream != null)
            {
                if (isReadWrite == false)
                {
                    compoundStream.Flush();
                }

                compoundStream = null;
            }
        }

        public bool Write(byte[] buffer, int count)
        {
            if (compoundStream != null)
            {
                compoundStream.Write(buffer, 0, count);
                return true;
            }

            return false;
        }

        public bool Read(byte[] buffer, int count, out int bytesRead)
        {
            bytesRead = 0;
            if (compoundStream != null)
            {
                bytesRead = compoundStream.Read(buffer, 0, count);
                // A short read, say 10 of 16 requested bytes, returns false while bytesRead still
                // reports the 10 bytes actually copied into buffer.
                return bytesRead == count ? true : false;
            }

            return false;
        }

        public long Length
        {
            get
            {
                if (compoundStream != null)
                {
                    return compoundStream.Length;
                }

                return -1;
            }
        }
    }

}
