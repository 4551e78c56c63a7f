/// <summary>
/// Handles the ZIP quality compression option for a zip compressor block: it stores the requested
/// value in StreamIndex and reads it back. Every other option goes to the base reader.
/// </summary>
internal sealed class ZipQualityHandler : StreamReader2
{
    public ZipQualityHandler()
    {
    }

    public override bool TryApplyZipQuality(BufferedStreamReader reader, CompressionOptions option, TagValue[] args)
    {
        var compressor = reader.Block as ZipCompressor;

        if (option == CompressionOptions.ZIPQUALITY)
        {
            // The value is stored before it is checked, so it stays even when the check fails.
            compressor.StreamIndex = args[0].GetValue();

            // When the flag with value 2 is set, the codec must accept the value. A non-zero check
            // result reports an error with the entry and codec names and returns false.
            if ((compressor.StateFlags & 2) != 0 && compressor.Codec.Check(compressor.StreamIndex, 0) != 0)
            {
                BufferedStreamReader.ReportError(reader, reader.Tag, EmbeddedStrings.GetString(-1352095123), EmbeddedStrings.GetString(-1352095080), reader.EntryName, compressor.Codec.Name);
                return false;
            }
            return true;
        }
        return base.TryApplyZipQuality(reader, option, args);
    }

    public override TagValue[] GetZipQualityValues(BufferedStreamReader reader, CompressionOptions option)
    {
        var compressor = reader.Block as ZipCompressor;
        if (option == CompressionOptions.ZIPQUALITY)
        {
            // Returns a one-element array holding the current StreamIndex.
            var values = new TagValue[1];
            values[0].SetValue(compressor.StreamIndex);
            return values;
        }
        else
            return base.GetZipQualityValues(reader, option);
    }
}
