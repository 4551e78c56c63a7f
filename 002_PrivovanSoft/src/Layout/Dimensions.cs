/*
 * Plain mutable holder of six integer edge, depth and margin values, each defaulting to zero.
 */
namespace Layout
{
	internal class Dimensions
	{
		internal int Left;

		internal int Top;

		internal int Depth;

		internal int Right;

		internal int Bottom;

		internal int Margin;
	}
}
