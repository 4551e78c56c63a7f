/*
 * Turns a MessageBuilder into a ClientRequest by copying its target, embedded stream, mode and
 * info entries into the request. It then sends the request through the base handler with the
 * builder's encryption.
 */
using System;
using System.Collections.Generic;


internal sealed class PageFactory : RedirectingHandler, IFontResolver, IRequestHandler
{
	public PageFactory(Host host, Predicate<ClientRequest> filter = null)
		: base(host, filter)
	{
	}

	public AsyncOperation ResolveFont(MessageBuilder builder)
	{
		ClientRequest request = new ClientRequest();
		request.Options(builder.GetTarget());
		request.Body(builder.GetEmbeddedStream());
		request.Profile(builder.GetMode());
		foreach (KeyValuePair<string, string> item in builder.GetInfoEntries())
		{
			// Headers are set by key, so a repeated key keeps its last value.
			request.Headers()[item.Key] = item.Value;
		}
		return SendRequest(request, builder.GetEncryption());
	}
}
