/// <summary>
/// Holds two jagged arrays of indices and weights, of kind EM.Z.
/// </summary>
internal sealed class JaggedArrayHolder : HM
{
	public int[][] Indices;

	public float[][] Weights;

	public JaggedArrayHolder()
	{
	}

	public override int ResolveKind()
	{
		return EM.Z;
	}
}
