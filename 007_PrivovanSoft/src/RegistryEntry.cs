/*
 * Bundles a name, a resolver, an optional filter node, display flags and two tag lists into a
 * read-only entry. The constructor also works out the resolver actually used and a converter view
 * of it.
 */
using System;

internal sealed class RegistryEntry
{
	private readonly string name;

	private readonly INode filter;

	private readonly IResolver combined;

	private readonly IItemConverter adapter;

	private readonly DisplayMode2 flags;

	private readonly string[] tags;

	private readonly string[] exclusions;

	public RegistryEntry(string name, IResolver resolver, DisplayMode2 flags = default(DisplayMode2), INode filter = null, string[] tags = null, string[] exclusions = null)
	{
		this.name = name;
		// With a filter, the combined resolver runs the given resolver and then a leaf built from
		// the filter; without one, it is the resolver itself.
		this.combined = ((filter != null) ? RuleSets.Sequence(new IResolver[] { resolver, RuleSets.Leaf(filter) }) : resolver);
		// Null when the resolver does not implement IItemConverter.
		this.adapter = resolver as IItemConverter;
		this.flags = flags;
		this.filter = filter;
		// Null lists become empty arrays, so the getters never return null.
		this.tags = tags ?? Array.Empty<string>();
		this.exclusions = exclusions ?? Array.Empty<string>();
	}

	public string GetName()
	{
		return name;
	}

	public INode GetFilter()
	{
		return filter;
	}

	public IResolver GetCombined()
	{
		return combined;
	}

	public IItemConverter GetAdapter()
	{
		return adapter;
	}

	public DisplayMode2 GetFlags()
	{
		return flags;
	}

	public string[] GetTags()
	{
		return tags;
	}

	public string[] GetExclusions()
	{
		return exclusions;
	}
}
