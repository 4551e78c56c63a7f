/*
 * Compression method codes: None, Deflate, and three further numbered methods.
 */
namespace CompressionMethods
{
    internal enum CompressionMethod
    {
        None = 0,
        Deflate = 1,
        Method2 = 2,
        Method3 = 3,
        Method4 = 4
    }
}
