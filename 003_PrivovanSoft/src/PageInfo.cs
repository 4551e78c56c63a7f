/*
 * Mutable holder for an id, a version, a left/top position, a count and a parent spec.
 */
using System;

internal sealed class PageInfo
{
	public PageInfo()
	{
	}

	public uint Id;

	public uint Version;

	public int Left;

	public int Top;

	public int Count;

	public LayoutSpec Parent;
}
