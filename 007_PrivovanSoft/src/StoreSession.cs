using System.Text;

/// <summary>
/// Wraps a response together with its media type, a reader that decodes the body
/// with the declared charset when that charset is known, and optional document options.
/// </summary>
internal sealed class StoreSession
{
    private readonly ClientResponse host;
    private readonly MediaType store;
    private readonly EventSource reader;
    private readonly IDocument options;

    public StoreSession(ClientResponse host, Encoding encoding = null, IDocument options = null)
    {
        // The media type is parsed before the reader exists so its charset parameter can override
        // the caller's encoding.
        MediaType mediaType = StoreFactory.Create(host, AttributeValues.ContentType);
        string charset = mediaType.GetParameter(PropertyKeys.Charset);
        // A UTF-8 fallback applies only when no encoding is passed; a known declared charset still
        // wins below.
        Encoding fallback = encoding ?? Encoding.UTF8;
        EventSource textReader = new EventSource(host.GetContent(), fallback);
        // An empty or unrecognised charset leaves the fallback in force instead of failing the
        // session.
        if (!string.IsNullOrEmpty(charset) && TextEncodings.IsKnownEncoding(charset))
        {
            textReader.SetEncoding(TextEncodings.GetKnownEncoding(charset));
        }
        this.reader = textReader;
        this.store = mediaType;
        this.host = host;
        this.options = options;
    }

    /// <summary>The wrapped response.</summary>
    public ClientResponse GetHost() => host;

    /// <summary>The media type of the response.</summary>
    public MediaType GetStore() => this.store;

    /// <summary>The reader over the response body.</summary>
    public EventSource GetTextReader() => this.reader;

    /// <summary>The document options, if any.</summary>
    public IDocument GetOptions() => this.options;
}
