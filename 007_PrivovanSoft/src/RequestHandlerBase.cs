/*
 * Keeps one current operation per handler and replaces it whenever a request arrives for a URI
 * other than the current operation's source. Each new operation is awaited in RunAsync. Its
 * response goes to the subclass's ProcessAsync and is then disposed, and a completed or failed
 * message is sent back to the operation's source.
 */
using System;
using System.Threading.Tasks;

internal abstract class RequestHandlerBase : BindingTarget
{
	private readonly ContextProvider provider;

	private AsyncOperation current;

	protected abstract Task ProcessAsync(ClientResponse response);

	public RequestHandlerBase(ContextProvider provider)
	{
		this.provider = provider;
	}

	public bool HasSource()
	{
		return provider != null;
	}

	public AsyncOperation Current()
	{
		return current;
	}

	protected void SetCurrent(AsyncOperation operation)
	{
		current = operation;
	}

	public virtual Task HandleRequestAsync(Envelope envelope)
	{
		if (HasSource() && IsChanged(envelope.GetUri()))
		{
			// The previous operation is cancelled before its reference is overwritten.
			ReleaseCurrent();
			SetCurrent(provider.CreateOperation(envelope));
			return RunAsync();
		}
		return Task.CompletedTask;
	}

	protected async Task RunAsync()
	{
		AsyncOperation operation = Current();
		ClientResponse response = await operation.GetResponseAsync().ConfigureAwait(false);
		// Stays the failure message when the response is null or ProcessAsync throws.
		string message = Constants.RequestFailed;
		if (response != null)
		{
			try
			{
				try
				{
					await ProcessAsync(response).ConfigureAwait(false);
					message = Constants.RequestCompleted;
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				response.Dispose();
			}
		}
		MessageDispatcher target = operation.GetSource() as MessageDispatcher;
		if (target != null)
		{
			NodeBase node = target as NodeBase;
			if (node != null)
			{
				// NodeBase targets receive the message through ChangeTracker.Invoke on their own
				// dispatcher; other targets get it sent directly.
				ChangeTracker.Invoke(node.GetDispatcher(), () => EventBus.SendWithOptions((EventTarget)target, message, false, false));
			}
			else
			{
				EventBus.SendWithOptions((EventTarget)target, message, false, false);
			}
		}
	}

	protected AsyncOperation CreateCurrent(Builder builder)
	{
		return ContextFactory.Create(provider, builder);
	}

	protected void ReleaseCurrent()
	{
		AsyncOperation operation = Current();
		if (operation != null && !((CancelHandler)operation).IsCanceled())
		{
			((CancelHandler)operation).Cancel();
		}
	}

	protected bool IsChanged(ParsedUri uri)
	{
		AsyncOperation operation = Current();
		// A null current operation counts as changed, so the first request always starts one.
		return operation == null || !uri.Equals(operation.GetSource());
	}
}
