/*
 * Base for writers that visit a canvas cell by cell: Walk reads the grid size, then for each
 * column selects every row (row passed first) and calls VisitCell.
 */
using System.Runtime.CompilerServices;

internal abstract class ImageWriterBase
{
	protected internal ICellTransform canvas;

	protected internal int left;

	protected internal int top;

	/// <summary>
	/// Nothing suppresses finalization, so End may also run here after a caller already called it.
	/// </summary>
	~ImageWriterBase()
	{
		End();
	}

	public abstract void Begin();

	public abstract void End();

	public abstract void VisitCell();

	public abstract void Reset(int x, int y, int width, int height);

	public virtual void Walk()
	{
		GridPosition size = ((ICodec2)canvas).NvFgu(null);
		for (int i = 0; i < size.Column; i++)
		{
			for (int j = 0; j < size.Row; j++)
			{
				((ICodec2)canvas).NvFgZ(j, i);
				VisitCell();
			}
		}
	}
}
