/*
 * Gives subclasses, which implement ExecuteAsync, access to a shared context and options.
 * GetContext returns the options and GetOwner returns the context. CreateSourceReference wraps the
 * context's clipboard package in a RenderRequest, or returns null when that package is null or
 * empty.
 */
using System;
using System.Threading.Tasks;

internal abstract class ProcessorBase
{
	readonly ProcessingContext context;
	readonly ProcessingOptions options;

	public ProcessorBase(ProcessingContext context, ProcessingOptions options)
	{
		this.context = context;
		this.options = options;
	}

	public ProcessingOptions GetContext() { return this.options; }

	public ProcessingContext GetOwner() { return this.context; }

	public RenderRequest CreateSourceReference()
	{
		if (!String.IsNullOrEmpty (context.ClipboardPackage))
		{
			return new RenderRequest (context.ClipboardPackage);
		}
		return null;
	}

	public abstract Task ExecuteAsync ();
}
