/// <summary>
/// Holds one set of layout values (header and footer styles, zoom mode, scale, alignment and
/// margins) behind plain getter and setter pairs. It also holds a ChainBuilder owner that is
/// created around the instance. The constructors seed fixed defaults. CloneSettings builds a copy
/// whose owner comes from CreateChild on the source's owner, then copies every value across.
/// SetOwner is reachable only through IShapeContext.
/// </summary>
internal sealed class DocumentSettings : IShapeContext
{
    private ChainBuilder owner;
    private DashStyle headerStyle;
    private KkKind footerStyle;
    private GlowEffect zoomMode;
    private double scale;
    private Alignment4 alignment;
    private JkKind leftMargin;
    private JkKind rightMargin;
    private Alignment4 topMargin;
    private JkKind bottomMargin;
    private JkKind gutter;

    public ChainBuilder Owner()
    {
        return this.owner;
    }

    void IShapeContext.SetOwner(ChainBuilder owner)
    {
        this.owner = owner;
    }

    public DashStyle HeaderStyle()
    {
        return this.headerStyle;
    }

    public void SetHeaderStyle(DashStyle value)
    {
        this.headerStyle = value;
    }

    public KkKind FooterStyle()
    {
        return this.footerStyle;
    }

    public void SetFooterStyle(KkKind value)
    {
        this.footerStyle = value;
    }

    public GlowEffect ZoomMode()
    {
        return this.zoomMode;
    }

    public void SetZoomMode(GlowEffect value)
    {
        this.zoomMode = value;
    }

    public double Scale()
    {
        return this.scale;
    }

    public void SetScale(double value)
    {
        this.scale = value;
    }

    public Alignment4 Alignment()
    {
        return this.alignment;
    }

    public void SetAlignment(Alignment4 value)
    {
        this.alignment = value;
    }

    public JkKind LeftMargin()
    {
        return this.leftMargin;
    }

    public void SetLeftMargin(JkKind value)
    {
        this.leftMargin = value;
    }

    public JkKind RightMargin()
    {
        return this.rightMargin;
    }

    public void SetRightMargin(JkKind value)
    {
        this.rightMargin = value;
    }

    public Alignment4 TopMargin()
    {
        return this.topMargin;
    }

    public void SetTopMargin(Alignment4 value)
    {
        this.topMargin = value;
    }

    public JkKind BottomMargin()
    {
        return this.bottomMargin;
    }

    public void SetBottomMargin(JkKind value)
    {
        this.bottomMargin = value;
    }

    public JkKind Gutter()
    {
        return this.gutter;
    }

    public void SetGutter(JkKind value)
    {
        this.gutter = value;
    }

    internal DocumentSettings(Color color)
    {
        // The owner is built around this instance before ForkWith receives the color. The field
        // defaults follow, with Scale starting at 0.5.
        this.owner = new ChainBuilder(this);
        this.Owner().ForkWith(color);
        this.SetHeaderStyle(DashStyle.Solid);
        this.SetFooterStyle(KkKind.None);
        this.SetZoomMode(GlowEffect.Normal);
        this.SetScale(0.5);
        this.SetAlignment(Alignment4.Start);
        this.SetLeftMargin(JkKind.Auto);
        this.SetRightMargin(JkKind.Auto);
        this.SetTopMargin(Alignment4.Start);
        this.SetBottomMargin(JkKind.Auto);
        this.SetGutter(JkKind.Auto);
    }

    /// <summary>
    /// Parameterless construction uses Color.Black.
    /// </summary>
    internal DocumentSettings()
      : this(Color.Black)
    {
    }

    internal DocumentSettings CloneSettings()
    {
        // The clone is first built with its own black-colored owner, which the next line replaces
        // with a child of this instance's owner.
        DocumentSettings settingsClone = new DocumentSettings();
        settingsClone.owner = this.Owner().CreateChild(settingsClone);
        // Values are copied through the setters one by one. A new field needs its own copy line
        // here, or the clone keeps the constructor default.
        settingsClone.SetHeaderStyle(this.HeaderStyle());
        settingsClone.SetFooterStyle(this.FooterStyle());
        settingsClone.SetZoomMode(this.ZoomMode());
        settingsClone.SetScale(this.Scale());
        settingsClone.SetAlignment(this.Alignment());
        settingsClone.SetLeftMargin(this.LeftMargin());
        settingsClone.SetRightMargin(this.RightMargin());
        settingsClone.SetTopMargin(this.TopMargin());
        settingsClone.SetBottomMargin(this.BottomMargin());
        settingsClone.SetGutter(this.Gutter());
        return settingsClone;
    }
}
