/*
 * Holds a named set of key-value pairs, split at construction into two parallel arrays that the
 * getters return directly rather than as copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class NamedMapping : NamedBase, INamed
{
	private readonly string name;

	private readonly MappingKey[] keys;

	private readonly MappingValue[] values;

	public NamedMapping(string name, IEnumerable<Tuple<MappingKey, MappingValue>> pairs)
	{
		this.name = name;
		// Pairs is enumerated twice, so keys[i] and values[i] come from the same pair only if it
		// yields the same sequence both times.
		keys = pairs.Select((Tuple<MappingKey, MappingValue> pair) => pair.Item1).ToArray();
		values = pairs.Select((Tuple<MappingKey, MappingValue> pair) => pair.Item2).ToArray();
	}

	public string GetName()
	{
		return name;
	}

	public MappingKey[] GetKeys()
	{
		return keys;
	}

	public MappingValue[] GetValues()
	{
		return values;
	}

	public string GetDisplayName()
	{
		return name;
	}
}
