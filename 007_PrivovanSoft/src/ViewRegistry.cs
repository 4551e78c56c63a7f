/*
 * Maps event names, compared without regard to case, to factories that create a fresh event object
 * on each lookup. The constructor adds alias names that share an existing name's factory. Resolve
 * builds an event, or returns null for a null or unknown name.
 */
using System;
using System.Collections.Generic;

internal sealed class ViewRegistry : RegistryBase
{
	internal delegate DomEvent Factory2();

	private readonly Dictionary<string, Factory2> factories = new Dictionary<string, Factory2>(StringComparer.OrdinalIgnoreCase)
	{
		{
			EmbeddedStrings.GetString(-1352030327),
			() => new DomEvent()
		},
		{
			EmbeddedStrings.GetString(-1352029697),
			() => new UiEvent()
		},
		{
			EmbeddedStrings.GetString(-1352029711),
			() => new FocusEvent()
		},
		{
			EmbeddedStrings.GetString(-1352030178),
			() => new KeyboardEvent()
		},
		{
			EmbeddedStrings.GetString(-1352030198),
			() => new MouseEvent()
		},
		{
			EmbeddedStrings.GetString(-1352030149),
			() => new WheelEvent()
		},
		{
			EmbeddedStrings.GetString(-1352030168),
			() => new CustomEvent()
		}
	};

	public ViewRegistry()
	{
		Alias(EmbeddedStrings.GetString(-1352030122), EmbeddedStrings.GetString(-1352030327));
		Alias(EmbeddedStrings.GetString(-1352030133), EmbeddedStrings.GetString(-1352030327));
		Alias(EmbeddedStrings.GetString(-1352030088), EmbeddedStrings.GetString(-1352029697));
		Alias(EmbeddedStrings.GetString(-1352030101), EmbeddedStrings.GetString(-1352030178));
		Alias(EmbeddedStrings.GetString(-1352030053), EmbeddedStrings.GetString(-1352030198));
	}

	/// <summary>
	/// Add throws on a name already present in any case, including the built-in and alias names.
	/// </summary>
	public void Register(string name, Factory2 factory)
	{
		factories.Add(name, factory);
	}

	public Factory2 Take(string name)
	{
		// Only the given name is removed, so aliases sharing the same factory keep working. Null
		// is returned when the name is absent.
		if (factories.TryGetValue(name, out var value))
		{
			factories.Remove(name);
		}
		return value;
	}

	protected DomEvent Fallback(string name)
	{
		return null;
	}

	public DomEvent Resolve(string name)
	{
		if (name != null && factories.TryGetValue(name, out var value))
		{
			return value();
		}
		return Fallback(name);
	}

	private void Alias(string name, string target)
	{
		// The target must already exist, so an alias has to be added after its target.
		factories.Add(name, factories[target]);
	}
}
