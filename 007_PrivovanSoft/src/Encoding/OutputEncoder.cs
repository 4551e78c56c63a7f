/*
 * Abstract base for encoders that write to a stream given at construction. Subclasses must supply
 * header writing, output-stream access and closing, and they reach the stored stream through
 * GetStream.
 */
namespace Encoding {
    using NvQnQbk43KC9w6n3hY0;
    using System.IO;
    using vaprcTMyp83ydVtRIyy;

    internal abstract class OutputEncoder
    {
        private Stream outputStream;

        public abstract void WriteHeader(
            ra5ovVM2siu3FRANDOV.ij7iZSMwaA0NyYr1tA5 p0);

        public abstract Stream GetOutputStream();
    
        public abstract void Close();
    
        protected OutputEncoder(
            Stream outStream)
        {
            outputStream = outStream;
        }
    
        [System.Runtime.CompilerServices.SpecialName]
        protected Stream GetStream()
        {
            return outputStream;
        }
    }
}
