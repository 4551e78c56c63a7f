/// <summary>
/// Element node built over a container context with the fixed element tag, an optional name and no
/// flags.
/// </summary>
internal sealed class ConfigurableElement : CopyableNode, IVisualElement, IIdentifiable, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder
{
    public ConfigurableElement(ContainerContext context, string name = null)
        : base(context, CurveDefaults.ElementTag, name, ElementFlags.None)
    {
    }
}
