/// <summary>
/// Holds jagged index and weight arrays; cMFgZ returns the constant NM.Z.
/// </summary>
internal sealed class MatrixData : cM
{
    public int[][] Indices;

    public float[][] Weights;
    public MatrixData() { }

    public override int cMFgZ() { return NM.Z; }
}
