/// <summary>
/// Node built from the context with key KeyNames.k, flags 6 and an optional prefix.
/// </summary>
internal sealed class ImageLoader : NodeBase3
{
    public ImageLoader(DocumentContext context, string prefix = null) : base(context, KeyNames.k, prefix, (ElementFlags2)6u)
    {
    }
}
