/// <summary>
/// Abstract base for processors that work on single items or on row batches using ref cursors;
/// subclasses set isDirty, and IsDirty reports it.
/// </summary>
internal abstract class ScalerBase
{
  protected bool isDirty;

  public abstract void Process();

  public abstract void ProcessBatch(RowBuffer[] rows, ref int rowIndex, int rowCount, byte[][] buffers, ref int bufferIndex, int bufferCount);

  protected ScalerBase()
  {
  }

  public bool IsDirty() => isDirty;
}
