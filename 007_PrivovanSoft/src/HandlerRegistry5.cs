/*
 * Maps names, compared without regard to case, to factories that build a CommandBase from a
 * Config, with two entries preset. Locate runs the factory for a known name and otherwise returns
 * the result of CreateFallback, which is null.
 */
using System;
using System.Collections.Generic;

internal sealed class HandlerRegistry5 : IEntryLocator
{
	internal delegate CommandBase HandlerFactory(Config config);

	private readonly Dictionary<string, HandlerFactory> handlers = new Dictionary<string, HandlerFactory>(StringComparer.OrdinalIgnoreCase)
	{
		{
			ConstantStrings.KeyFirst,
			config => new RemoteResolver(config)
		},
		{
			ConstantStrings.KeySecond,
			config => new ScopeResolver(config)
		}
	};

	public HandlerRegistry5()
	{
	}

	/// <summary>
	/// Dictionary.Add throws on a name already present, including either preset name in any casing.
	/// </summary>
	public void Register(string name, HandlerFactory factory)
	{
		handlers.Add(name, factory);
	}

	/// <summary>
	/// Returns the removed factory, or null when the name was not registered.
	/// </summary>
	public HandlerFactory Unregister(string name)
	{
		if (handlers.TryGetValue(name, out var value))
		{
			handlers.Remove(name);
		}
		return value;
	}

	protected CommandBase CreateFallback(Config config, string name)
	{
		return null;
	}

	public CommandBase Locate(Config config, string name)
	{
		// A null name skips the lookup, which would otherwise throw, and goes to the fallback.
		if (name != null && handlers.TryGetValue(name, out var value))
		{
			return value(config);
		}
		return CreateFallback(config, name);
	}
}
