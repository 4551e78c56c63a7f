/*
 * Convenience overloads that pass a string, a stream or a document to the handler's matching
 * LoadAsync with CancellationToken.None, so these loads cannot be cancelled by the caller.
 */
using System.Threading;
using System.Threading.Tasks;

internal static class ContentLoaderExtensions
{
	public static Task<ContentResult> LoadTextAsync(this IHandler handler, string text)
	{
		return handler.LoadAsync(text, CancellationToken.None);
	}
	public static Task<ContentResult> LoadStreamAsync(this IHandler handler, System.IO.Stream stream)
	{
		return handler.LoadAsync(stream, CancellationToken.None);
	}
	public static Task<IDocument> LoadResourceAsync(this IHandler handler, IDocument document)
	{
		return handler.LoadAsync(document, CancellationToken.None);
	}
}
