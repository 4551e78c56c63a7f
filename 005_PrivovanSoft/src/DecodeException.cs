using System;

/// <summary>
/// Exception raised for decode failures, with or without a message.
/// </summary>
internal sealed class DecodeException : System.Exception
{
    internal DecodeException(string message) : 
            base(message)
    {
    }

    internal DecodeException() : 
            base()
    {
    }
}
