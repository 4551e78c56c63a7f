/*
 * Builds an Encoder service set for a pipeline, reassigning services from each ServiceBinder
 * call's return value so that the final value goes back to the caller. Five type registrations are
 * each guarded by a negated ServiceBinder.U<T> check; the document loader is given as a factory
 * that captures the options and receives a Host when invoked. LinkTable and a new fA channel are
 * bound at the end with no guard. The second overload binds box metrics and substitutes a new
 * RenderOptions3 when none is given.
 */
using System;

internal static class ServiceCollectionExtensions
{
	public static Encoder AddPipeline(this Encoder services, ThreeFlags options)
	{
		// The options are kept in a helper object so the factory delegate below can reach them
		// later, when it is given a Host.
		ServiceCollectionExtensions.PipelineContext context = new ServiceCollectionExtensions.PipelineContext();
		context.options = options;
		// A null services argument throws before any binding takes place.
		services = (services ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352024144)));
		fA channel = new fA();
		if (!ServiceBinder.U<YA>(services))
		{
			services = ServiceBinder.Z(services, (object)new NodeContainer());
		}
		if (!ServiceBinder.U<ITypeResolver>(services))
		{
			services = ServiceBinder.Z(services, (object)StaticCaches.PuzzleStore);
		}
		if (!ServiceBinder.U<ObjectFactoryBase>(services))
		{
			services = ServiceBinder.Z(services, (object)StaticCaches.RowStore);
		}
		if (!ServiceBinder.U<TT>(services))
		{
			services = ServiceBinder.Z(services, (object)StaticCaches.ColumnStore);
		}
		if (!ServiceBinder.U<Registry2>(services))
		{
			services = ServiceBinder.Z(services, (object)StaticCaches.RegionStore);
		}
		if (!ServiceBinder.U<IDocumentLoader>(services))
		{
			services = ServiceBinder.C<IDocumentLoader>(services, new Func<Host, IDocumentLoader>(context.CreateHandler));
		}
		// These two bindings run on every call, with no guard.
		return ServiceBinder.Z<Channel>(ServiceBinder.Z<LinkTable>(services, StaticCaches.LinkStore), channel);
	}

	public static Encoder AddPipeline(this Encoder services, IBoxMetrics metrics)
	{
		// A null metrics argument is replaced by a new RenderOptions3, so a metrics object is
		// always bound.
		return ServiceBinder.Z<IBoxMetrics>(services, metrics ?? new RenderOptions3());
	}

	private sealed class PipelineContext
	{
		internal IDocumentLoader CreateHandler(Host host)
		{
			return new ServiceClient(this.options, host);
		}

		public ThreeFlags options;
	}
}
