/*
 * An Element3 that stores layout data (header, origin, extent, margin, padding and child elements)
 * through paired getter and setter methods that do no validation. The children sequence is held by
 * reference, so a lazy sequence is enumerated again on every read.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class LayoutNode4 : Element3
{
	private CompletionOption header;

	private ElementKind2 origin;

	private ElementKind2 extent;

	private ReferencePair2 margin;

	private ReferencePair2 padding;

	/// <summary>
	/// This starts as an empty sequence, so callers can enumerate it before any setter runs; the
	/// setter accepts null and would replace it.
	/// </summary>
	private IEnumerable<Element3> children = Enumerable.Empty<Element3>();

	[System.Runtime.CompilerServices.SpecialName]
	public CompletionOption Header()
	{
		return header;
	}

	public void Header(CompletionOption value)
	{
		header = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IEnumerable<Element3> Children()
	{
		return children;
	}

	public void Children(IEnumerable<Element3> value)
	{
		children = value;
	}

	public ElementKind2 Origin()
	{
		return this.origin;
	}

	public void Origin(ElementKind2 value)
	{
		this.origin = value;
	}

	public ElementKind2 Extent()
	{
		return this.extent;
	}

	public void Extent(ElementKind2 value)
	{
		this.extent = value;
	}

	public ReferencePair2 Margin()
	{
		return this.margin;
	}

	public void Margin(ReferencePair2 value)
	{
		this.margin = value;
	}

	public ReferencePair2 Padding()
	{
		return this.padding;
	}

	public void Padding(ReferencePair2 value)
	{
		this.padding = value;
	}
}
