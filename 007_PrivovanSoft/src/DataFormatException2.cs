/*
 * IOException subtype with an optional message and no members of its own.
 */
using System.IO;

internal sealed class DataFormatException2 : IOException
{
    public DataFormatException2()
    {
    }

    public DataFormatException2(string message)
        : base(message)
    {
    }
}
