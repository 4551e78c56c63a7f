/// <summary>
/// Expression that keeps an AutoFitKind. When evaluated, it wraps the inherited context and
/// variables in a new ElementGroup, and renders that group only if aj.TryApplyLocale accepts the
/// kind for it.
/// </summary>
internal sealed class FilteredRequestHandler : ExpressionBase2
{
    private AutoFitKind kind;

    internal FilteredRequestHandler(DrawableShape shape, AutoFitKind kind)
        : base(shape)
    {
        this.kind = kind;
    }

    public AutoFitKind GetContext()
    {
        return this.kind;
    }

    internal override void Evaluate(RenderContext renderContext, AffineMatrix matrix, bool flag)
    {
        ElementGroup group = new ElementGroup(context, variables);
        if (!aj.TryApplyLocale(kind, group))
        {
            return;
        }
        group.Evaluate(renderContext, matrix, flag);
    }
}
