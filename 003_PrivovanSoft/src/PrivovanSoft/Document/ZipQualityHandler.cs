/*
 * Handles the ZIPQUALITY option for an ArchiveReader whose blockDecoder is a ZipDeflateStream,
 * storing the value in the stream's FlushMode and reading it back. Other keys go to the BitReader
 * base.
 */
#nullable disable
namespace PrivovanSoft.Document;

internal sealed class ZipQualityHandler : BitReader
{
  public ZipQualityHandler()
  {
  }

  public override bool TrySetOption(ArchiveReader reader, OptionKey key, OptionValue[] values)
  {
    ZipDeflateStream stream = reader.blockDecoder as ZipDeflateStream;
    if (key != OptionKey.ZIPQUALITY)
      return base.TrySetOption(reader, key, values);
    stream.FlushMode = values[0].iuc();
    // The store is final (true) unless StreamState has the 2 bit set and Engine.u returns nonzero
    // for the new mode. In that case ArchiveReader.Z is called with the file name and Engine.M,
    // and false is returned, while FlushMode keeps the new value.
    if ((stream.StreamState & 2) == 0 || stream.Engine.u(stream.FlushMode, 0) == 0)
      return true;
    ArchiveReader.Z(reader, reader.context, StringTable.Z(-1806809373), StringTable.Z(-1806809392), new object[2]
    {
      reader.fileName,
      stream.Engine.M
    });
    return false;
  }

  public override OptionValue[] GetOption(ArchiveReader reader, OptionKey key)
  {
    if (key != OptionKey.ZIPQUALITY)
      return base.GetOption(reader, key);
    ZipDeflateStream stream = reader.blockDecoder as ZipDeflateStream;
    OptionValue[] values = new OptionValue[1];
    values[0].Z((object) stream.FlushMode);
    return values;
  }
}
