/*
 * A filter that reports fallback kind 7 and name Symbol.Fx. Its Encode step runs
 * ImageDecoder2.DecodeImage on the data, and its Decode step always throws NotSupportedException.
 */
using System;

sealed class DefaultEncoding : FilterBase2
{
    public DefaultEncoding()
    {
    }

    public override FilterType GetFallbackKind()
    {
        return (FilterType)7;
    }

    internal override Symbol GetFilterName()
    {
        return Symbol.Fx;
    }

    private protected override byte[] Encode(byte[] data)
    {
        return ImageDecoder2.DecodeImage(data);
    }

    private protected override byte[] Decode(byte[] data)
    {
        throw new NotSupportedException(EmbeddedStrings.GetString(-1351751181));
    }
}
