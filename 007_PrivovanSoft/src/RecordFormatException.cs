/*
 * Thrown by the record readers' AvailableCount when a byte count is too large. The private
 * constructor supports deserialization.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class RecordFormatException : ReaderException
{
    public RecordFormatException()
    {
    }

    public RecordFormatException(string message)
        : base(message)
    {
    }

    private RecordFormatException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
