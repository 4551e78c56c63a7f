/*
 * Picks a document-building handler for a session by matching the session's store value against
 * string keys. Route asks AttributeValues.Z about each registered key and invokes the first
 * handler it accepts, falling back to ProcessDefault through RouteDefault. ProcessDefault builds
 * and publishes a Document2, then passes it to an HP obtained from the host. ProcessAsync builds
 * and publishes one itself, creates four elements, and fills the last from the session's text
 * reader after awaiting it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

internal sealed class RequestRouter : Serializer
{
	internal delegate Task<IDocument> RouteHandler(Host host, StoreSession session, CancellationToken token);

	[CompilerGenerated]
	private static class HandlerCache
	{
		public static RouteHandler Standard;

		public static RouteHandler Alternate;
	}

	/// <summary>
	/// Two keys share the ProcessDefault delegate and four share ProcessAsync; HandlerCache keeps
	/// one delegate instance per method across all routers.
	/// </summary>
	private readonly Dictionary<string, RouteHandler> handlers = new Dictionary<string, RouteHandler>
	{
		{ AttributeValues.C, HandlerCache.Standard ?? (HandlerCache.Standard = ProcessDefault) },
		{ AttributeValues.k, HandlerCache.Standard ?? (HandlerCache.Standard = ProcessDefault) },
		{ AttributeValues.U, HandlerCache.Alternate ?? (HandlerCache.Alternate = ProcessAsync) },
		{ AttributeValues.e, HandlerCache.Alternate ?? (HandlerCache.Alternate = ProcessAsync) },
		{ AttributeValues.M, HandlerCache.Alternate ?? (HandlerCache.Alternate = ProcessAsync) },
		{ AttributeValues.t, HandlerCache.Alternate ?? (HandlerCache.Alternate = ProcessAsync) }
	};

	/// <summary>
	/// Dictionary.Add throws ArgumentException when the key is already present, including the six
	/// built-in keys.
	/// </summary>
	public void Register(string key, RouteHandler handler)
	{
		handlers.Add(key, handler);
	}

	/// <summary>
	/// Returns the removed handler, or null when the key was absent.
	/// </summary>
	public RouteHandler Unregister(string key)
	{
		if (handlers.TryGetValue(key, out var value))
		{
			handlers.Remove(key);
		}
		return value;
	}

	protected Task<IDocument> RouteDefault(Host host, StoreSession session, CancellationToken token)
	{
		return ProcessDefault(host, session, token);
	}

	public Task<IDocument> Route(Host host, StoreSession session, CancellationToken token)
	{
		MediaType m = session.GetStore();
		// Dictionary enumeration order is not guaranteed, so if Z accepts more than one key, which
		// handler runs is not fixed.
		foreach (KeyValuePair<string, RouteHandler> item in handlers)
		{
			if (AttributeValues.Z(m, item.Key))
			{
				return item.Value(host, session, token);
			}
		}
		return RouteDefault(host, session, token);
	}

	protected static Task<IDocument> ProcessDefault(Host host, StoreSession session, CancellationToken token)
	{
		HP hP = host.UAFgZ<HP>();
		Document2 gU = new Document2(host, session.GetTextReader());
		gU.Z(session.GetHost(), session.GetStore(), session.GetOptions());
		HostExtensions.PublishState(host, gU);
		return hP.HPFgZ(gU, token);
	}

	protected static async Task<IDocument> ProcessAsync(Host host, StoreSession session, CancellationToken token)
	{
		Document2 document = new Document2(host, session.GetTextReader());
		document.Z(session.GetHost(), session.GetStore(), session.GetOptions());
		HostExtensions.PublishState(host, document);
		// Creates the four elements first, then calls c0FgZ on the document with root, on root
		// with head and then body, and on body with content.
		IMeasurable root = ((DocumentContext)document).DSFgZ(KeyNames.u);
		IMeasurable head = ((DocumentContext)document).DSFgZ(KeyNames.y);
		IMeasurable body = ((DocumentContext)document).DSFgZ(KeyNames.C);
		IMeasurable content = ((DocumentContext)document).DSFgZ(KeyNames.mA);
		((ContainerNode3)document).c0FgZ((CompletionOption)root);
		((CompletionOption)root).c0FgZ((CompletionOption)head);
		((CompletionOption)root).c0FgZ((CompletionOption)body);
		((CompletionOption)body).c0FgZ((CompletionOption)content);
		content.G0FgZ(PropertyKeys.b, EmbeddedStrings.GetString(-1352030519));
		// The reader's Z(token) must complete before its Z() result is assigned to content's p;
		// ConfigureAwait(false) lets the rest run on any thread.
		await session.GetTextReader().Z(token).ConfigureAwait(false);
		((CompletionOption)content).p = session.GetTextReader().Z();
		return document;
	}
}
