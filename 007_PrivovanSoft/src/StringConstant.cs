/*
 * Exposes one fixed string, fetched from the embedded string table on each call.
 */
using System.Text;
using SkiaSharp;

internal sealed class StringConstant
{
	public StringConstant()
	{
	}

	public static string Get()
	{
		return EmbeddedStrings.GetString(-1351901388);
	}
}
