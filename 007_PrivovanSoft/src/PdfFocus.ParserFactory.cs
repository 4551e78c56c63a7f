/// <summary>
/// Turns rule text into an IRule. When no host is given, one is obtained from ServiceProvider. A
/// window factory, handler and resolver are taken from the host once, and each Resolve call runs a
/// new ParseRun over a TokenReader2 character stream.
/// </summary>
internal sealed class ParserFactory : IResourceResolver
{
    private readonly IWindowFactory windowFactory;

    private readonly HandlerBase handler;

    private readonly IResolver2 resolver;

    public ParserFactory()
        : this(null)
    {
    }

    internal ParserFactory(Host host)
    {
        if (host == null)
        {
            host = ServiceProvider.IsSubscribed<IResourceResolver>(this);
        }
        windowFactory = HostExtensions.GetEncoding<IWindowFactory>(host);
        handler = HostExtensions.GetEncoding<HandlerBase>(host);
        resolver = HostExtensions.GetEncoding<IResolver2>(host);
    }

    public IRule Resolve(string text)
    {
        ParseRun parseRun = new ParseRun(new CharStream(new TokenReader2(text)), windowFactory, handler, resolver, false);
        return parseRun.lyu();
    }
}
