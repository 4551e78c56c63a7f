/*
 * Exception carrying an optional message; the parameterless form passes an empty string.
 */
using System;

internal sealed class DataFormatException : System.Exception {
  public DataFormatException() : base(string.Empty) {}
  public DataFormatException(string message) : base(message) {}
}
