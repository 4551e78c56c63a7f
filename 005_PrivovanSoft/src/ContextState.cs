/// <summary>
/// Bundles a context's source, target, mapping, options, render context, settings and two flags.
/// Clone copies it shallowly, so class-typed fields stay shared between copies.
/// </summary>
internal sealed class ContextState
{
    public ContextState()
    {
    }

    public ContextState Clone()
    {
        return (ContextState) this.MemberwiseClone();
    }

    public ContextSource source;
    public Document2 target;
    public ContextMapping mapping;
    public ContextOptions options;
    public RenderContext context;
    public ContextSettings settings;
    public bool isEnabled;
    public bool isReadOnly;
}
