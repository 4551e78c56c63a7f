/// <summary>
/// Abstract shape for a processor. It declares nine integer dimension getters, and RenderFrame and
/// ClearFrame, which take source and overlay buffers as object with offset, stride and length plus
/// a target with offset and stride. IsValid checks a row, column and depth.
/// </summary>
internal abstract class ProcessorBase : IDimensions
{
	public abstract int Depth();

	public abstract int Rows();

	public abstract int Capacity();

	public abstract int Padding();

	public abstract int Length();

	public abstract int Columns();

	public abstract int Limit();

	public abstract int Stride();

	public abstract int Offset();

	public abstract void RenderFrame(object source, int sourceOffset, int sourceStride, int sourceLength, object overlay, int overlayOffset, int overlayStride, int overlayLength, object target, int targetOffset, int targetStride);

	public abstract void ClearFrame(object source, int sourceOffset, int sourceStride, int sourceLength, object overlay, int overlayOffset, int overlayStride, int overlayLength, object target, int targetOffset, int targetStride);

	public abstract bool IsValid(int row, int column, int depth);
}
