/*
 * Holds four edge integers, a depth, and a four-slot Corners array.
 */
using System.Runtime.CompilerServices;

internal sealed class PageBounds {
	public int Left;
	public int Top;
	public int Right;
	public int Bottom;
	public int Depth;
	public int[] Corners = new int[4];
}
