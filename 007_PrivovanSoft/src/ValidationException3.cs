/*
 * Exception whose parameterless constructor takes its message from the embedded string table.
 */
using System;

internal sealed class ValidationException3 : Exception
{
    public ValidationException3()
        : base(EmbeddedStrings.GetString(-1352131126))
    {
    }

    public ValidationException3(string message)
        : base(message)
    {
    }
}
