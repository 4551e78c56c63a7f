/// <summary>
/// Mutable holder for a few settings: an ElementStyle made once and only exposed by reference, two
/// MergeKind values that start at their defaults, and a version that starts at 1. No setter checks
/// its input. GetTables returns the same instance each time, so changes made through it persist in
/// this holder.
/// </summary>
internal sealed class FontSettingsHolder
{
    private ElementStyle tables;

    private MergeKind primaryFont;

    private MergeKind secondaryFont;

    private int version;

    public FontSettingsHolder()
    {
        this.tables = new ElementStyle();
        this.primaryFont = default(MergeKind);
        this.secondaryFont = default(MergeKind);
        this.version = 1;
    }

    public ElementStyle GetTables()
    {
        return this.tables;
    }

    public MergeKind GetPrimaryFont()
    {
        return this.primaryFont;
    }

    public void SetPrimaryFont(MergeKind value)
    {
        this.primaryFont = value;
    }

    public MergeKind GetSecondaryFont()
    {
        return this.secondaryFont;
    }

    public void SetSecondaryFont(MergeKind value)
    {
        this.secondaryFont = value;
    }

    public int GetVersion()
    {
        return this.version;
    }

    public void SetVersion(int value)
    {
        this.version = value;
    }
}
