/*
 * Helpers over ICodec: GetBytes sizes its array by ComputeHash(text) and has ComputeMac fill it
 * from index 0, while GetString passes the whole array to Encode.
 */
using System.Text;

internal static class EncodingExtensions
{
    public static byte[] GetBytes(this ICodec codec, string text)
    {
        byte[] array = new byte[codec.ComputeHash(text)];
        codec.ComputeMac(text, array, 0);
        return array;
    }

    public static string GetString(this ICodec codec, byte[] bytes)
    {
        return codec.Encode(bytes, 0, bytes.Length);
    }
}
