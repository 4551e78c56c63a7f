/*
 * Exception for reader failures with the usual constructor set. The protected constructor lets
 * serialization rebuild instances, as the Serializable attribute requires.
 */
using System;
using System.Runtime.Serialization;
#nullable disable

[Serializable]
internal class ReaderException : Exception
{
  public ReaderException()
  {
  }

  public ReaderException(string message)
    : base(message)
  {
  }

  public ReaderException(string message, Exception innerException)
    : base(message, innerException)
  {
  }

  protected ReaderException(SerializationInfo info, StreamingContext context)
    : base(info, context)
  {
  }
}
