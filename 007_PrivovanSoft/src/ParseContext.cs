/*
 * Carries parse state. The document and IAsyncRunner are fixed at construction, while the handler
 * and Encoding start null and are set later through the one-argument overloads. Each getter
 * returns the stored reference unchanged.
 */
using System.IO.Compression;
using System.Text;
internal sealed class ParseContext
{
    private readonly IAsyncRunner options;
    private readonly IDocument source;
    private et handler;
    private Encoding encoding;
    public ParseContext(IDocument source, IAsyncRunner options)
    {
        this.source = source;
        this.options = options;
    }

    public IAsyncRunner Options()
    {
        return this.options;
    }

    public IDocument Source()
    {
        return this.source;
    }

    public et Handler()
    {
        return this.handler;
    }

    public void Handler(et value)
    {
        this.handler = value;
    }

    public Encoding Encoding()
    {
        return this.encoding;
    }

    public void Encoding(Encoding value)
    {
        this.encoding = value;
    }
}
