/*
 * Builds a request from an envelope and sends it. Options come from envelope.kiq(), the body is an
 * empty stream, and the method is the default HttpMethod value. One header is filled from
 * envelope.Z().y.b, or an empty string when that chain yields null, and a cookie header is added
 * only when ReadCookie finds one.
 */
using System;
using System.IO;
using System.Collections.Generic;

sealed class PageResourceProvider : RedirectingHandler, ContextProvider, IRequestHandler
{
    public PageResourceProvider(Host host, Predicate<ClientRequest> filter = null) : base(host, filter) { }
    public AsyncOperation CreateResourceDictionary(Envelope envelope)
    {
        var request = new ClientRequest();
        request.Options(envelope.kiq());
        request.Body(System.IO.Stream.Null);
        request.Profile(default(HttpMethod));
        Dictionary<string, string> headers = new();
        ClientRequest prepared;
        string cookie;
        var headerName = StringKeys.StringConstant29;
        headers[headerName] = envelope?.Z().y.b ?? string.Empty;
        request.Headers(headers);
        prepared = request;
        cookie = ReadCookie(envelope.kiq());
        if (cookie != null)
            prepared.Headers()[StringKeys.StringConstant16] = cookie;

        // envelope.Z() is cast to CompletionOption to pass to SendRequest.
        return SendRequest(prepared, (CompletionOption)envelope.Z());
    }
}
