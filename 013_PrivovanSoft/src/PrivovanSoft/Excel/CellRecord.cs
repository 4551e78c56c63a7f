/*
 * Holds rectangle bounds, an owning container and a one-byte kind.
 */
using SkiaSharp;

namespace PrivovanSoft.Excel;

internal sealed class CellRecord
{
	public int Left;

	public int Top;

	public int Right;

	public int Bottom;

	public CellContainer Owner;

	public byte Kind;
}
