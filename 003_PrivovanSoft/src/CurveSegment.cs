/// <summary>
/// Subclass whose constructor passes the context and optional name to the base, together with fixed
/// defaults and flags.
/// </summary>
internal sealed class CurveSegment : CopyableNode, IDescribable, IIdentifiable, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder
{
    public CurveSegment(ContainerContext context, string name = null) : base(context, CurveDefaults.lh, name, (ElementFlags)578u)
    {
    }
}
