/// <summary>
/// Pairs a TextPartCollection with DisplayOptions behind plain get and set methods, and the setters
/// store whatever value is passed, with no null check.
/// </summary>
internal sealed class Configuration
{
    private TextPartCollection settings;
    private DisplayOptions options;
    public Configuration(TextPartCollection settings, DisplayOptions options)
    {
        SetSettings(settings);
        SetOptions(options);
    }
    /// <summary>
    /// The parameterless form starts with default-constructed instances, so both getters return
    /// non-null until a setter replaces them.
    /// </summary>
    public Configuration()
    {
        SetSettings(new TextPartCollection());
        SetOptions(new DisplayOptions());
    }
    public TextPartCollection GetSettings()
    {
        return settings;
    }
    public void SetSettings(TextPartCollection value)
    {
        settings = value;
    }
    public DisplayOptions GetOptions()
    {
        return options;
    }
    public void SetOptions(DisplayOptions value)
    {
        options = value;
    }
}
