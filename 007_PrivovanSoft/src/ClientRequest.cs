/*
 * Holds the parts of a client request, namely its method, parsed target, headers and body stream,
 * each readable and replaceable through a pair of methods with no checks.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class ClientRequest
{
	private HttpMethod method;

	private ParsedUri options;

	private IDictionary<string, string> headers;

	private Stream body;

	public ClientRequest()
	{
		// Header names are matched ordinally ignoring case, so Accept and accept refer to the same
		// entry.
		Headers((IDictionary<string, string>)new Dictionary<string, string>((IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase));
	}

	public HttpMethod Profile()
	{
		return method;
	}

	public void Profile(HttpMethod value)
	{
		method = value;
	}

	public ParsedUri Options()
	{
		return options;
	}

	public void Options(ParsedUri value)
	{
		options = value;
	}

	public IDictionary<string, string> Headers()
	{
		return headers;
	}

	public void Headers(IDictionary<string, string> value)
	{
		headers = value;
	}

	public Stream Body()
	{
		return body;
	}

	public void Body(Stream value)
	{
		body = value;
	}
}
