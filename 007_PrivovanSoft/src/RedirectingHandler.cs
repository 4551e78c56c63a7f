/*
 * Sends requests through the first Interceptor service whose CanHandle accepts the request's
 * scheme, follows redirects up to a limit, and moves a per-URI string between the host and the
 * request headers. SendRequest wraps the async send in a PendingOperation and keeps it in a locked
 * list until the task ends; requests rejected by the filter get an operation over a null response.
 * Subclasses may override the tracking and the reading and writing of the stored string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

internal abstract class RedirectingHandler : IRequestHandler
{
	private readonly Host host;

	private readonly Predicate<ClientRequest> requestFilter;

	private readonly List<AsyncOperation> trackedRequests;

	private int maxRedirects;

	public RedirectingHandler(Host host, Predicate<ClientRequest> requestFilter)
	{
		this.host = host;
		// A null filter accepts every request.
		this.requestFilter = requestFilter ?? new Predicate<ClientRequest>((ClientRequest request) => true);
		trackedRequests = new List<AsyncOperation>();
		SetMaxRedirects(50);
	}

	public int GetMaxRedirects()
	{
		return maxRedirects;
	}

	protected void SetMaxRedirects(int value)
	{
		maxRedirects = value;
	}

	protected virtual void TrackRequest(AsyncOperation operation)
	{
		// The lock guards the list; GetTrackedRequests hands out an array copy.
		lock (this)
		{
			trackedRequests.Add(operation);
		}
	}

	protected virtual void UntrackRequest(AsyncOperation operation)
	{
		lock (this)
		{
			trackedRequests.Remove(operation);
		}
	}

	protected virtual string ReadCookie(ParsedUri uri)
	{
		return HostExtensions.GetStringProperty(host, uri);
	}

	protected virtual void WriteCookie(ParsedUri uri, string value)
	{
		HostExtensions.SetStringProperty(host, uri, value);
	}

	protected virtual AsyncOperation SendRequest(ClientRequest request, CompletionOption option)
	{
		CancellationTokenSource cts = new CancellationTokenSource();
		if (requestFilter(request))
		{
			Task<ClientResponse> resultTask = SendCoreAsync(request, cts.Token);
			PendingOperation operation = new PendingOperation(resultTask, cts, request.Options(), option);
			TrackRequest(operation);
			// The continuation untracks the operation however the task ends.
			resultTask.ContinueWith(delegate
			{
				UntrackRequest(operation);
			});
			return operation;
		}
		// A filtered request is never tracked and completes with null.
		return new PendingOperation(Task.FromResult<ClientResponse>(null), cts, request.Options(), option);
	}

	public IEnumerable<AsyncOperation> GetTrackedRequests()
	{
		lock (this)
		{
			return trackedRequests.ToArray();
		}
	}

	protected async Task<ClientResponse> SendCoreAsync(ClientRequest request, CancellationToken cancellationToken)
	{
		IEnumerable<Interceptor> possibleRules = host.GetServices<Interceptor>();
		ClientResponse response = null;
		int redirects = 0;
		ApplyCookies(request);
		// Each pass after the first counts a redirect, stores the response value and builds the
		// follow-up request; with 50 allowed, at most 50 follow-ups are sent.
		do
		{
			if (response != null)
			{
				redirects++;
				StoreCookies(response);
				request = CreateRedirectRequest(request, response);
				ApplyCookies(request);
			}
			foreach (Interceptor rule in possibleRules)
			{
				if (rule.CanHandle(request.Options().GetScheme()))
				{
					// Messages are sent before and after each interceptor call.
					EventBus.SendMessage(host, new SelectableFill(request, null));
					response = await rule.SendAsync(request, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
					EventBus.SendMessage(host, new SelectableFill(request, response));
					break;
				}
			}
		}
		while (response != null && ContextFactory.IsRedirect(response.StatusCode()) && redirects < GetMaxRedirects());
		// A null response means no interceptor handled the first request.
		if (response != null)
		{
			StoreCookies(response);
		}
		return response;
	}

	protected static ClientRequest CreateRedirectRequest(ClientRequest request, ClientResponse response)
	{
		HttpMethod method = request.Profile();
		Stream stream = request.Body() ?? Stream.Null;
		Dictionary<string, string> dictionary = new Dictionary<string, string>(request.Headers());
		string location = response.Headers()[StringKeys.StringConstant46];
		// Found and RedirectMethod switch to GET and drop the body and the StringConstant05
		// header; any other redirect rewinds the body so it can be sent again.
		if (response.StatusCode() == HttpStatusCode.Found || response.StatusCode() == HttpStatusCode.RedirectMethod)
		{
			method = HttpMethod.Get;
			dictionary.Remove(StringKeys.StringConstant05);
			stream = Stream.Null;
		}
		else if (stream.Length > 0)
		{
			stream.Position = 0L;
		}
		// ApplyCookies adds this header back from the stored value for the new URI.
		dictionary.Remove(StringKeys.StringConstant16);
		ClientRequest p = new ClientRequest();
		// The new URI is resolved against the old one.
		p.Options(new ParsedUri(request.Options(), location));
		p.Profile(method);
		p.Body(stream);
		p.Headers((IDictionary<string, string>)dictionary);
		return p;
	}

	private void ApplyCookies(ClientRequest request)
	{
		string cookie = ReadCookie(request.Options());
		if (cookie != null)
		{
			request.Headers()[StringKeys.StringConstant16] = cookie;
		}
	}

	private void StoreCookies(ClientResponse response)
	{
		string text = CollectionExtensions.GetValueOrDefault<string, string>(response.Headers(), StringKeys.StringConstant52, (string)null);
		if (text != null)
		{
			WriteCookie(response.ResponseUri(), text);
		}
	}
}
