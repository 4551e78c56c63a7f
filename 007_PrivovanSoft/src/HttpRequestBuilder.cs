/*
 * Builds an in-memory ClientResponse. Build creates the builder, passes it to a configuration
 * callback and returns that same object through the ClientResponse interface. The With methods set
 * the URL, status, headers and body, and each returns the builder for chaining. The body stream
 * carries an ownership flag. ReleaseBody runs before each body replacement and on Dispose, and
 * disposes the stream only when it is owned, so a stream supplied by the caller can stay open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

internal sealed class HttpRequestBuilder : ClientResponse, IDisposable
{
    private ParsedUri url;
    private HttpStatusCode statusCode;
    private Dictionary<string, string> headers;
    private Stream body;
    private bool ownsBody;

    private HttpRequestBuilder()
    {
        // Until configured, the response has a URL parsed from an embedded string, status 200, no
        // headers and an empty stream that it does not own.
        this.url = ParsedUri.Parse(EmbeddedStrings.GetString(-1352010510));
        this.statusCode = HttpStatusCode.OK;
        this.headers = new Dictionary<string, string>();
        this.body = Stream.Null;
        this.ownsBody = false;
    }

    public static ClientResponse Build(Action<HttpRequestBuilder> pConfigure)
    {
        var clBuilder = new HttpRequestBuilder();
        pConfigure(clBuilder);

        return clBuilder;
    }

    ParsedUri ClientResponse.Url => url;

    Stream ClientResponse.Body => this.body;

    IDictionary<string, string> ClientResponse.Headers => this.headers;

    HttpStatusCode ClientResponse.StatusCode => this.statusCode;

    public HttpRequestBuilder WithUrl(ParsedUri pUri)
    {
        this.url = pUri;
        return this;
    }

    /// <summary>
    /// A null string is parsed as an empty string.
    /// </summary>
    public HttpRequestBuilder WithUrl(string pUri) => this.WithUrl(ParsedUri.Parse(pUri ?? string.Empty));

    public HttpRequestBuilder WithUrl(Uri pUri) => this.WithUrl(ParsedUri.FromUri(pUri));

    public HttpRequestBuilder WithContentType(string pContentType) => this.WithHeader(StringKeys.StringConstant52, pContentType);

    public HttpRequestBuilder WithStatus(HttpStatusCode pStatusCode)
    {
        this.statusCode = pStatusCode;
        return this;
    }

    public HttpRequestBuilder WithStatus(int pStatusCode) => this.WithStatus((HttpStatusCode)pStatusCode);

    public HttpRequestBuilder WithHeader(string pKey, string pValue)
    {
        // Indexer assignment replaces any existing value, so the last call for a key wins.
        this.headers[pKey] = pValue;

        return this;
    }

    public HttpRequestBuilder WithHeaders(object pHeaders)
    {
        // Turns an arbitrary object into a dictionary through CollectionExtensions, then copies
        // its pairs in as headers.
        var clDict = CollectionExtensions.ToDictionary(pHeaders);
        return this.WithHeaders((IDictionary<string, string>)clDict);
    }

    public HttpRequestBuilder WithHeaders(IDictionary<string, string> pHeaders)
    {
        foreach (KeyValuePair<string, string> clWord in pHeaders)
            this.WithHeader(clWord.Key, clWord.Value);

        return this;
    }

    public HttpRequestBuilder WithBody(string pContents)
    {
        this.ReleaseBody();
        // The text is encoded as UTF-8 without a byte order mark into a stream that the builder
        // owns and disposes.
        byte[] clData = TextEncodings.Utf8NoBom.GetBytes(pContents);
        this.body = new MemoryStream(clData);
        this.ownsBody = true;

        return this;
    }

    public HttpRequestBuilder WithBody(Stream pContents, bool pOwnership)
    {
        this.ReleaseBody();
        this.body = pContents;
        // With pOwnership false, the caller stays responsible for disposing the stream.
        this.ownsBody = pOwnership;

        return this;
    }

    private void ReleaseBody()
    {
        if (this.ownsBody)
        {
            this.body?.Dispose();
        }
        this.ownsBody = false;
        // The body is left null, so after Dispose the Body property returns null, not a stream.
        this.body = null;
    }

    void IDisposable.Dispose()
    {
        this.ReleaseBody();
    }

}
