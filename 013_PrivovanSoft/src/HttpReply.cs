/*
 * Carries one HTTP reply: a status, a header map, a body stream and its RenderRequest. Disposing
 * it releases the body and empties the headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

internal sealed class HttpReply : SP, IDisposable
{
    private HttpStatusCode statusCode;

    private RenderRequest session;

    private IDictionary<string, string> headers;

    private Stream body;

    public HttpStatusCode GetStatusCode()
    {
        return this.statusCode;
    }

    public void SetStatusCode(HttpStatusCode value)
    {
        this.statusCode = value;
    }

    public RenderRequest GetSession()
    {
        return this.session;
    }

    public void SetSession(RenderRequest value)
    {
        this.session = value;
    }

    public IDictionary<string, string> GetHeaders()
    {
        return this.headers;
    }

    public void SetHeaders(IDictionary<string, string> value)
    {
        this.headers = value;
    }

    public Stream GetBody()
    {
        return this.body;
    }

    public void SetBody(Stream value)
    {
        this.body = value;
    }

    public HttpReply()
    {
        // Headers ignore case, so "Content-Type" and "content-type" share one entry.
        this.SetHeaders(new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
        // Status is 202 Accepted until a caller sets another.
        this.SetStatusCode(HttpStatusCode.Accepted);
    }

    void IDisposable.Dispose()
    {
        // A reply may have no body, and the null check skips it.
        this.GetBody()?.Dispose();
        this.GetHeaders().Clear();
    }
}
