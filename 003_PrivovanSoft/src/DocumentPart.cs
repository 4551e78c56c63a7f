/// <summary>
/// A composite document element that keeps its title, label, enabled flag, tag and requested size
/// in PropertyStore. Its measured width and height come from an AsyncDispatcher built from the
/// context handle. The requested sizes are stored as strings, and each read passes the measured
/// size to the conversion alongside the stored text. After base initialization, the stored title is
/// pushed to the dispatcher. Rotation is disallowed, and Source and Descriptor always return null.
/// </summary>
internal sealed class DocumentPart : ElementBase2, IPartProperties, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode, IPartNode, IModelProvider
{
    private readonly AsyncDispatcher dispatcher;
    public DocumentPart(ContainerContext context, string name = null) : base(context, CurveDefaults.Part, name, ElementFlags.Composite)
    {
        dispatcher = new AsyncDispatcher(context.Handle);
    }
    public PartModel Model
    {
        get { return dispatcher?.Model; }
    }
    public string Title
    {
        get { return PropertyStore.GetEffectiveValue(this, FieldKey.Title); }
        set { PropertyStore.SetValue(this, FieldKey.Title, value, false); }
    }
    public string Label
    {
        get { return PropertyStore.GetValue(this, FieldKey.Label); }
        set { PropertyStore.SetValue(this, FieldKey.Label, value, false); }
    }
    public bool IsEnabled
    {
        get { return PropertyStore.GetBool(this, FieldKey.Enabled); }
        set { PropertyStore.SetValue(this, FieldKey.Enabled, value); }
    }
    public string Tag
    {
        get { return PropertyStore.GetValue(this, FieldKey.Tag); }
        set { PropertyStore.SetValue(this, FieldKey.Tag, value, false); }
    }
    public int RequestedWidth
    {
        // Width() is handed to Convert2.ToInt32 together with the stored string, so the dispatcher
        // count is queried on every read of this property.
        get { return Convert2.ToInt32(PropertyStore.GetValue(this, FieldKey.Width), Width()); }
        set { PropertyStore.SetValue(this, FieldKey.Width, value.ToString(), false); }
    }
    public int RequestedHeight
    {
        get { return Convert2.ToInt32(PropertyStore.GetValue(this, FieldKey.Height), Height()); }
        set { PropertyStore.SetValue(this, FieldKey.Height, value.ToString(), false); }
    }
    public int Width()
    {
        // The null-conditional with ?? 0 makes both measured sizes 0 whenever dispatcher is null.
        return dispatcher?.GetCount() ?? 0;
    }
    public int Height()
    {
        return dispatcher?.GetLength() ?? 0;
    }
    public SourceDocument Source
    {
        get { return null; }
    }
    public PartDescriptor Descriptor
    {
        get { return null; }
    }
    protected override bool AllowsRotation()
    {
        return false;
    }
    internal override void InitializeState()
    {
        base.InitializeState();
        // The raw stored title is read here, not the effective value, so only an explicitly stored
        // title triggers ApplyTitle.
        ApplyTitle(PropertyStore.GetValue(this, FieldKey.Title));
    }
    internal void ApplyTitle(string title)
    {
        // The argument serves only as a null gate. The value sent is the Title property's
        // effective value, which may differ from the argument.
        if (title != null)
        {
            PropertyStore.Apply(this, dispatcher, new TitleValue(Title));
        }
    }
}
