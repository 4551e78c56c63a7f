/*
 * Tests whether the query stored under a key finds the given value, and writes the key/value pair
 * through a write context. Matches looks up a Registry2 through the host. If the host is null or
 * yields none, it falls back to the shared RegionStore. It returns false when the key has no entry
 * or the entry holds the empty matcher.
 */
using System;
using System.Collections.Generic;

internal sealed class ResourceMatcher : IMatchFilter, IWritable
{
	private readonly string key;
	private readonly string value;
	private readonly Host host;

	public ResourceMatcher(Host host, string key, string value)
    {
		this.host = host;
		this.key = key;
		this.value = value;
	}

	public bool Matches(IBoxMetrics metrics)
	{
		var registry = host?.UAFgZ<Registry2>() ?? StaticCaches.RegionStore;

		var entry = registry?.HTFgZ(key);
		if (entry != null && !object.Equals(entry.klg(), RuleSets.EmptyMatcher))
		{
			var trimmed = TrimSuffix(this.value);
			return QueryExtensions.ExecuteQuery(entry.klg(), trimmed) != null;
		}

		return false;
	}


	public void WriteTo(System.IO.TextWriter writer, WriteContext context)
	{
		writer.Write(context.RAFgZ(key, this.value, false));
	}

	/// <summary>
	/// Removes one trailing EasingNames.K and then trims surrounding whitespace. Text without that
	/// suffix comes back unchanged and untrimmed.
	/// </summary>
	private static string TrimSuffix(string text)
	{
		string space = EasingNames.K;
		if (text.EndsWith(space))
		{
			return text.Remove(text.Length - space.Length).Trim();
		}
		return text;
	}

	
}
