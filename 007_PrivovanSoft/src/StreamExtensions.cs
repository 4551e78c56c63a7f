/*
 * Picks a stream from a PayloadBuilder by transfer-encoding name, compared without regard to case
 * against four attribute values, and returns Stream.Null for any other name. The string overload
 * first resolves the charset to an Encoding.
 */
using System.IO;
using System.Text;

internal static class StreamExtensions
{
	public static Stream OpenStream(this PayloadBuilder builder, string transferEncoding, string charset)
	{
		Encoding encoding = TextEncodings.GetKnownEncoding(charset);
		return OpenStream(builder, transferEncoding, encoding);
	}

	public static Stream OpenStream(this PayloadBuilder builder, string transferEncoding, Encoding encoding)
	{
		if (StringUtil.EqualsIgnoreCase(transferEncoding, AttributeValues.O))
		{
			return builder.ToEncodedStream(encoding);
		}
		if (StringUtil.EqualsIgnoreCase(transferEncoding, AttributeValues.I))
		{
			return builder.ToStream(encoding);
		}
		if (StringUtil.EqualsIgnoreCase(transferEncoding, AttributeValues.U))
		{
			return builder.ToPlainStream(encoding);
		}
		if (StringUtil.EqualsIgnoreCase(transferEncoding, AttributeValues.e))
		{
			return builder.ToTrailerStream();
		}
		return Stream.Null;
	}
}
