/*
 * A parser whose OpenStream always throws an Exception with an embedded message, without reading
 * the stream or using the provider.
 */
using System;
using System.IO;


internal sealed class UnsupportedFormatParser : ParserBase
{
  public UnsupportedFormatParser()
  {
  }

  public DocumentModel OpenStream(Stream stream, CodecProviderBase provider) => throw new Exception(EmbeddedStrings.GetString(-1351909685));
}
