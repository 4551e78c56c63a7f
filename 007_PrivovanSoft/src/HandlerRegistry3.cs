/*
 * Maps entry-kind names, compared case-insensitively, to factories that build a FilterBase for an
 * input element. ResolveValue looks up the name and falls back to the factory registered under
 * EntryKind.u when the name is null, empty or unknown. Register and Unregister change the table at
 * run time.
 */
using System;
using System.Collections.Generic;

internal sealed class HandlerRegistry3 : IValueResolver
{
	private readonly Dictionary<string, HandlerRegistry3.HandlerFactory> handlers = new Dictionary<string, HandlerRegistry3.HandlerFactory>(StringComparer.OrdinalIgnoreCase)
	{
		{
			EntryKind.u, (IInputElement element) => new bP(element, EntryKind.u)
		},
		{
			EntryKind.e, (IInputElement element) => new DateValueConverter(element, EntryKind.e)
		},
		{
			EntryKind.k, (IInputElement element) => new MP(element, EntryKind.k)
		},
		{
			EntryKind.t, (IInputElement element) => new DateTimeValueConverter(element, EntryKind.t)
		},
		{
			EntryKind.M, (IInputElement element) => new DateConverter(element, EntryKind.M)
		},
		{
			EntryKind.p, (IInputElement element) => new TimeValueConverter(element, EntryKind.p)
		},
		{
			EntryKind.m, (IInputElement element) => new YearMonthParser(element, EntryKind.m)
		},
		{
			EntryKind.I, (IInputElement element) => new CP(element, EntryKind.I)
		},
		{
			EntryKind.O, (IInputElement element) => new CP(element, EntryKind.O)
		},
		{
			EntryKind.Z, (IInputElement element) => new f3(element, EntryKind.Z)
		},
		{
			EntryKind.C, (IInputElement element) => new bP(element, EntryKind.C)
		},
		{
			EntryKind.b, (IInputElement element) => new NameFilter(element, EntryKind.b)
		},
		{
			EntryKind.y, (IInputElement element) => new ConditionalFlagRule(element, EntryKind.y)
		},
		{
			EntryKind.U, (IInputElement element) => new tP(element, EntryKind.U)
		},
		{
			EntryKind.D, (IInputElement element) => new ConditionalFlagRule(element, EntryKind.D)
		},
		{
			EntryKind.d, (IInputElement element) => new TextValidationRule(element, EntryKind.d)
		},
		{
			EntryKind.x, (IInputElement element) => new L3(element, EntryKind.x)
		},
		{
			EntryKind.E, (IInputElement element) => new L3(element, EntryKind.E)
		},
		{
			EntryKind.v, (IInputElement element) => new SegmentWriter(element, EntryKind.v)
		},
		{
			EntryKind.N, (IInputElement element) => new UP(element, EntryKind.N)
		},
		{
			EntryKind.q, (IInputElement element) => new f3(element, EntryKind.q)
		},
		{
			EntryKind.H, (IInputElement element) => new ZP(element, EntryKind.H)
		},
		{
			EntryKind.c, (IInputElement element) => new f3(element, EntryKind.c)
		}
	};

	public HandlerRegistry3()
	{
	}

	/// <summary>
	/// Throws when the name is already present, including a name that differs only in case. To
	/// replace a handler, call Unregister first.
	/// </summary>
	public void Register(string name, HandlerRegistry3.HandlerFactory factory)
	{
		handlers.Add(name, factory);
	}

	/// <summary>
	/// Returns the removed factory, or null when the name was not registered.
	/// </summary>
	public HandlerRegistry3.HandlerFactory Unregister(string name)
	{
		if (handlers.TryGetValue(name, out var value))
		{
			handlers.Remove(name);
		}
		return value;
	}

	/// <summary>
	/// Ignores the name. If u has been unregistered, the indexer throws KeyNotFoundException.
	/// </summary>
	protected FilterBase CreateDefaultHandler(IInputElement element, string name)
	{
		return handlers[EntryKind.u].Invoke(element);
	}

	public FilterBase ResolveValue(IInputElement element, string name)
	{
		if (!string.IsNullOrEmpty(name) && handlers.TryGetValue(name, out var value))
		{
			return value(element);
		}
		return CreateDefaultHandler(element, name);
	}

	internal delegate FilterBase HandlerFactory(IInputElement element);
}
