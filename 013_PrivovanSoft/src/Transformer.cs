/// <summary>
/// Abstract base whose Transform returns a Transformer for a given TransformContext.
/// </summary>
internal abstract class Transformer
{
	public abstract Transformer Transform(TransformContext context);
}
