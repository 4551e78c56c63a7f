/*
 * Exception type for a failed load. Its message puts the source string into a StringTable
 * template, and it keeps the inner exception.
 */
using System;
using System.Runtime.Serialization;

internal sealed class LoadFailedException : ExceptionBase, ISerializable
{
    internal LoadFailedException(string source, Exception innerException) :
        base(string.Format(StringTable.Z(-1806924342), source), innerException)
    {
    }
}
