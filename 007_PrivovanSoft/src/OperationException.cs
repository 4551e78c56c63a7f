/*
 * Exception type with only a parameterless constructor and a message constructor.
 */
using System;

internal sealed class OperationException : Exception
{
    public OperationException()
    {
    }

    public OperationException(string message)
        : base(message)
    {
    }
}
