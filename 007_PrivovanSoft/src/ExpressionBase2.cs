/*
 * Base for nodes tied to a drawable shape that carry a name-to-number variable table and render
 * through Evaluate. Each GetOrCreate method returns this node when it already has the wanted type;
 * otherwise it builds one on the same shape and passes it to the shape's Style method.
 */
using System.Collections.Generic;

internal abstract class ExpressionBase2
{
    protected DrawableShape context;

    protected Dictionary<string, double> variables;

    internal DrawableShape GetContext()
    {
        return context;
    }

    internal ExpressionBase2(DrawableShape context, Dictionary<string, double> variables)
    {
        this.context = context;
        this.variables = variables;
    }

    internal ExpressionBase2(DrawableShape context)
        : this(context, new Dictionary<string, double>())
    {
    }

    internal abstract void Evaluate(RenderContext renderContext, AffineMatrix transform, bool flag);

    /// <summary>
    /// Returns the live dictionary, so changes made by callers are seen by this node.
    /// </summary>
    public IDictionary<string, double> GetVariables()
    {
        return variables;
    }

    public bool IsOkNode()
    {
        return this is FilteredRequestHandler;
    }

    public FilteredRequestHandler GetOrCreateOk(AutoFitKind kind)
    {
        // Reuse needs both the type and the same AutoFitKind; a handler with another kind is
        // replaced by a new one.
        if (this is FilteredRequestHandler && ((FilteredRequestHandler)this).GetContext() == kind)
            return this as FilteredRequestHandler;

        FilteredRequestHandler handler = new FilteredRequestHandler(context, kind);
        context.Style(handler);
        return handler;
    }

    public ElementGroup GetOrCreateEk()
    {
        if (this is ElementGroup)
            return this as ElementGroup;

        ElementGroup group = new ElementGroup(context);
        context.Style(group);
        return group;
    }
}
