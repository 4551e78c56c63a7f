using System;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Error of the library: a file or stream it cannot read or write.
    /// </summary>
    public class AppException : Exception
    {
        public AppException(string message)
            : base(message)
        {
        }

        public AppException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
