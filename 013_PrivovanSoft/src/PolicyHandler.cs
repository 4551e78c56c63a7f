/*
 * Runs a conversion session each time the request changes. ExecuteAsync cancels the previous
 * session and stores a new one from the converter, and RunAsync then awaits that session's data,
 * processes and disposes it, and reports a message to the session's target.
 */
using System;
using System.Threading.Tasks;

internal abstract class PolicyHandler : ProcessingOptions
{
	private readonly IFormatConverter converter;
	private u7 session;

	protected abstract Task ProcessAsync(SP data);

	public PolicyHandler(IFormatConverter converter)
	{
		this.converter = converter;
	}

	public bool HasProvider()
	{
		return converter != null;
	}

	public u7 GetSession()
	{
		return session;
	}

	protected void SetSession(u7 session)
	{
		this.session = session;
	}

	public virtual Task ExecuteAsync(G7 options)
	{
		// Runs again only when the request differs from the current session's request; an
		// unchanged request gets a completed task.
		if (HasProvider() && IsSessionChanged(options.ije()))
		{
			ReleaseSession();
			SetSession(converter.Convert(options));
			return RunAsync();
		}
		return Task.CompletedTask;
	}

	protected async Task RunAsync()
	{
		// The session is read once, so a SetSession during the await does not change which target
		// gets notified.
		u7 current = GetSession();
		SP data = await current.kAFgZ().ConfigureAwait(false);
		// Stays ValidationRule.y when the data is null or ProcessAsync throws; only a completed
		// ProcessAsync switches it to ValidationRule.u.
		string message = ValidationRule.y;
		if (data != null)
		{
			try
			{
				await ProcessAsync(data).ConfigureAwait(false);
				message = ValidationRule.u;
			}
			catch (Exception)
			{
			}
			finally
			{
				// Disposed whether processing succeeds or throws.
				data.Dispose();
			}
		}
		yA target = current.u7FgZ() as yA;
		if (target != null)
		{
			IPropertyHost host = (object)target as IPropertyHost;
			if (host != null)
			{
				// A target that implements IPropertyHost is notified through MS.Z with host.lai()
				// instead of directly.
				MS.Z(host.lai(), new Action(() => RuleEvaluator.Z((IEventTarget)target, message, false, false)));
			}
			else
			{
				RuleEvaluator.Z((IEventTarget)target, message, false, false);
			}
		}
	}

	protected u7 CreateSession(sP request)
	{
		return P7.Z(converter, request);
	}

	protected void ReleaseSession()
	{
		u7 current = GetSession();
		// Cancels only a session that does not yet report ready.
		if (current != null && !((IReadyCheck)current).mAFgZ())
		{
			((CancelHandler)current).mAFgZ();
		}
	}

	protected bool IsSessionChanged(RenderRequest request)
	{
		u7 current = GetSession();
		return current == null || !request.Equals(current.u7FgZ());
	}
}
