/*
 * Adds ReadAsync overloads to IDocumentLoader for a path, a stream or an existing Context2; each
 * forwards to the matching load method with CancellationToken.None, so these calls cannot be
 * cancelled.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal static class StreamReadExtensions
{
    public static Task<Context2> ReadAsync(this IDocumentLoader loader, string path) => loader.LoadFromPathAsync(path, CancellationToken.None);
    public static Task<Context2> ReadAsync(this IDocumentLoader loader, Stream stream) => loader.LoadFromStreamAsync(stream, CancellationToken.None);
    public static Task<Context2> ReadAsync(this IDocumentLoader loader, Context2 context) => loader.LoadFromDocumentAsync(context, CancellationToken.None);
}
