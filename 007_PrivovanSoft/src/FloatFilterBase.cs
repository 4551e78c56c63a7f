/*
 * Adapts the object-typed frame calls of ProcessorBase to float arrays. RenderFrame casts the
 * three buffers to float[] and passes every offset, stride and count unchanged to ProcessForward,
 * and ClearFrame does the same for ProcessInverse. Subclasses implement only the two typed
 * methods, and Limit reports 4.
 */
using System.Runtime.CompilerServices;

internal abstract class FloatFilterBase : ProcessorBase
{
    [SpecialName]
    public override int Limit()
    {
        return 4;
    }

    public abstract void ProcessForward(float[] left, int leftOffset, int leftStride, int leftCount, float[] right, int rightOffset,
        int rightStride, int rightCount, float[] result, int resultOffset, int resultStride);

    public override void RenderFrame(object left, int leftOffset, int leftStride, int leftCount, object right, int rightOffset,
        int rightStride, int rightCount, object result, int resultOffset, int resultStride)
    {
        // A non-null buffer of any other array type makes the cast throw InvalidCastException
        // before the subclass method runs.
        ProcessForward((float[])left, leftOffset, leftStride, leftCount, (float[])right, rightOffset, rightStride, rightCount, (float[])result, resultOffset, resultStride);
    }

    public abstract void ProcessInverse(float[] left, int leftOffset, int leftStride, int leftCount, float[] right, int rightOffset,
        int rightStride, int rightCount, float[] result, int resultOffset, int resultStride);

    public override void ClearFrame(object left, int leftOffset, int leftStride, int leftCount, object right, int rightOffset,
        int rightStride, int rightCount, object result, int resultOffset, int resultStride)
    {
        ProcessInverse((float[])left, leftOffset, leftStride, leftCount, (float[])right, rightOffset, rightStride, rightCount, (float[])result, resultOffset, resultStride);
    }
}
