/*
 * Mutable holder for a reply's status, content, headers and body stream. New instances start with
 * an empty case-insensitive header map and status Accepted. Disposing closes any stream and
 * empties the headers but keeps the other fields.
 */
using System;
using System.Collections.Generic;
using System.Net;

internal sealed class HttpReply : ClientResponse, IDisposable
{
	private HttpStatusCode statusCode;

	private ParsedUri content;

	private IDictionary<string, string> headers;

	private System.IO.Stream responseStream;

	public HttpReply()
	{
		// OrdinalIgnoreCase makes "Content-Type" and "content-type" the same key.
		SetHeaders(new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
		SetStatusCode(HttpStatusCode.Accepted);
	}

	public HttpStatusCode GetStatusCode()
	{
		return statusCode;
	}

	public void SetStatusCode(HttpStatusCode value)
	{
		statusCode = value;
	}

	public ParsedUri GetContent()
	{
		return content;
	}

	public void SetContent(ParsedUri value)
	{
		content = value;
	}

	public IDictionary<string, string> GetHeaders()
	{
		return headers;
	}

	public void SetHeaders(IDictionary<string, string> value)
	{
		headers = value;
	}

	public System.IO.Stream GetResponseStream()
	{
		return responseStream;
	}

	public void SetResponseStream(System.IO.Stream value)
	{
		responseStream = value;
	}

	void IDisposable.Dispose()
	{
		GetResponseStream()?.Dispose();
		GetHeaders().Clear();
	}
}
