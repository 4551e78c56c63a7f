/*
 * Maps a URI scheme to a factory that creates the matching resource object. Lookups ignore case,
 * and four schemes from CommonStrings are registered from the start. Schemes that are unknown,
 * null or empty go to ResolveFallback, which here returns null.
 */
using System;
using System.Collections.Generic;

internal sealed class ProtocolResolver : ResolverBase
{
	internal delegate ResourceBase ResolverFactory(string uri);

	private readonly Dictionary<string, ResolverFactory> handlers = new Dictionary<string, ResolverFactory>(StringComparer.OrdinalIgnoreCase)
	{
		{
			CommonStrings.Z,
			(string uri) => new HttpResource(uri)
		},
		{
			CommonStrings.C,
			(string uri) => new FileResource(uri)
		},
		{
			CommonStrings.u,
			(string uri) => new DataResource(uri)
		},
		{
			CommonStrings.y,
			(string uri) => new FallbackResource(uri)
		}
	};

	public void RegisterHandler(string scheme, ResolverFactory factory)
	{
		// Dictionary.Add throws on a scheme that is already present, even one that differs only in
		// case, so a built-in handler must be unregistered before it can be replaced.
		handlers.Add(scheme, factory);
	}

	public ResolverFactory UnregisterHandler(string scheme)
	{
		// Returns the removed factory so the caller can put it back later; returns null when the
		// scheme was not registered.
		ResolverFactory factory = null;
		if (handlers.TryGetValue(scheme, out factory))
		{
			handlers.Remove(scheme);
		}
		return factory;
	}

	protected ResourceBase ResolveFallback(string scheme, string uri)
	{
		return null;
	}

	public ResourceBase ResolveResource(string scheme, string uri)
	{
		ResolverFactory factory = null;
		if (!string.IsNullOrEmpty(scheme) && handlers.TryGetValue(scheme, out factory))
		{
			return factory(uri);
		}
		return ResolveFallback(scheme, uri);
	}
}
