/*
 * Runs the loading of an embed node. StartSession builds an operation from an envelope through the
 * context provider, and RunAsync awaits its response, dispatches beforeload, DOMContentLoaded,
 * load or error events through ChangeTracker and hands the response to the persistence service,
 * then disposes it. GetConnection finds and caches the persistence service by display name, taken
 * from the node's Subtitle, else from a string built from Charset, else a default type.
 * RegisterName builds a request with the name as body and the node's base URI as URL and stores it
 * as the pending response.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.IO;

internal sealed class SessionController : BindingTarget
{
	public SessionController(Host host, EmbedNode node)
	{
		this.host = host;
		this.context = node.GetContext();
		this.node = node;
		this.contextProvider = host.GetService<ContextProvider>();
	}

	public AsyncOperation CurrentState()
	{
		AsyncOperation operation = this.currentState;

		return operation;
	}

	void SetCurrentState(AsyncOperation operation)
	{
		this.currentState = operation;
	}

	/// <summary>
	/// Only a non-null lookup is cached, so a missing service is looked up again on every call.
	/// </summary>
	public IPersistenceService GetConnection()
	{
		IPersistenceService service;
		service = this.persistence;
		object found = service;
		if (found == null)
		{
			found = HostExtensions.FindPE(this.host, this.GetDisplayName());
			service = (IPersistenceService)found;
			this.persistence = service;
		}
		return service;
	}

	public string ResolveHostName()
	{
		string value = PropertyStore.GetValue(this.node, PropertyKeys.Charset);
		string result;
		if (value == null)
		{
			result = null;
		}
		else
		{
			// Null when the node has no Charset; otherwise a fixed prefix followed by the charset
			// value.
			result = EmbeddedStrings.GetString(-1352089081) + value;
		}
		return result;
	}

	public string GetDisplayName()
	{
		string type = this.node.Subtitle();
		object value = type;
		if (value == null)
		{
			value = this.ResolveHostName();
		}
		type = (string)value;
		if (!string.IsNullOrEmpty(type))
		{
			return type;
		}
		// An empty Subtitle is not null, so it skips ResolveHostName and falls straight to the
		// default type.
		return AttributeValues.DefaultType;
	}

	public async Task RunAsync(CancellationToken cancellationToken)
	{
		// A failed operation fires the error event and leaves response as it was, which may still
		// hold a request from RegisterName.
		AsyncOperation operation = this.CurrentState();
		if (operation != null)
		{
			try
			{
				this.response = await operation.GetResultAsync().ConfigureAwait(false);
			}
			catch
			{
				await ChangeTracker.StartWork(this.context, new Action<CancellationToken>(this.FireError)).ConfigureAwait(false);
			}
		}
		// Nothing is loaded or fired when no response is pending.
		if (this.response == null)
		{
			return;
		}
		// When the beforeload dispatch returns true, loading stops here and the response is
		// neither saved nor disposed.
		if (await ChangeTracker.StartWorkWithResultAsync<bool>(this.context, new Func<CancellationToken, bool>(this.FireBeforeLoad)).ConfigureAwait(false))
		{
			return;
		}
		ParseContext options = this.CreateParseContext();
		// Exceptions from SaveAsync are caught and reported, so the load delay token is always
		// released and the later events still fire.
		int loadToken = this.context.GetLoadDelay().Acquire();
		try
		{
			await this.persistence.SaveAsync(this.response, options, cancellationToken).ConfigureAwait(false);
		}
		catch (Exception exception)
		{
			HostExtensions.ReportError(this.host, exception);
		}
		this.context.GetLoadDelay().Release(loadToken);
		await ChangeTracker.StartWork(this.context, new Action<CancellationToken>(this.FireContentLoaded)).ConfigureAwait(false);
		await ChangeTracker.StartWork(this.context, new Action<CancellationToken>(this.FireLoad)).ConfigureAwait(false);
		// The response is disposed only after both events have been sent, and then cleared so a
		// later run does nothing.
		this.response.Dispose();
		this.response = null;
	}

	public void RegisterName(string name)
	{

		SessionController.SessionNameBinding binding = new SessionController.SessionNameBinding();
		binding.name = name;
		binding.owner = this;
		// The request is built only when a persistence service can be found for this node.
		if (this.GetConnection() != null)
		{
			this.response = HttpRequestBuilder.Build(new Action<HttpRequestBuilder>(binding.Apply));
		}
	}

	public Task StartSession(Envelope envelope)
	{
		// Without both a context provider and a connection the state is left unchanged and an
		// already completed task is returned.
		if (this.contextProvider != null && this.GetConnection() != null)
		{
			ContextProvider provider = this.contextProvider;
			Builder builder = new Builder(envelope);
			builder.SetFlag(Flag2.None);
			// The node's Hint is parsed as a Role, with Role.None when it does not match.
			builder.SetRole(StringUtil.ToEnumOrDefault<Role>(this.node.Hint(), Role.None));
			builder.SetVerifier(HostExtensions.GetOptionalProvider<ISignatureVerifier>(this.host));
			this.SetCurrentState(ContextFactory.Create(provider, builder));
			return this.CurrentState().GetResultAsync();
		}

		return Task.CompletedTask;
	}

	/// <summary>
	/// The parse context uses this node as handler and picks the encoding named by the node's
	/// Caption.
	/// </summary>
	ParseContext CreateParseContext()
	{

		ParseContext options = new ParseContext(this.context, this.context.GetSource());
		options.Handler(this.node);
		options.Encoding(TextEncodings.GetKnownEncoding(this.node.Caption()));
		return options;
	}

	void FireLoad(CancellationToken cancellationToken)
	{
		EventBus.SendWithOptions(this.node, Constants.LoadEvent, false, false);
	}

	void FireError(CancellationToken cancellationToken)
	{
		EventBus.SendWithOptions(this.node, Constants.ErrorEvent, false, false);
	}

	bool FireBeforeLoad(CancellationToken cancellationToken)
	{
		return EventBus.SendWithOptions(this.node, Constants.BeforeLoadEvent, false, true);
	}

	/// <summary>
	/// Unlike the other events, this one is sent with the first option set to true.
	/// </summary>
	void FireContentLoaded(CancellationToken cancellationToken)
	{
		EventBus.SendWithOptions(this.node, Constants.DomContentLoadedEvent, true, false);
	}

	readonly Host host;

	readonly DocumentContext context;

	readonly EmbedNode node;

	readonly ContextProvider contextProvider;

	ClientResponse response;

	IPersistenceService persistence;

	AsyncOperation currentState;
	
	/// <summary>
	/// Captures the name and the controller for the request-builder callback passed to
	/// HttpRequestBuilder.Build.
	/// </summary>
	private sealed class SessionNameBinding
	{
		internal void Apply(HttpRequestBuilder request)
		{
			request.WithBody(this.name).WithUrl(((ContainerNode3)this.owner.node).BaseUri());
		}
		public string name;
		public SessionController owner;
	}
}
