/*
 * IOException subtype with only a parameterless constructor and one taking a message.
 */
using System.IO;

internal sealed class StreamFormatException : IOException
{
    public StreamFormatException()
    {
    }

    public StreamFormatException(string message) : base(message)
    {
    }
}
