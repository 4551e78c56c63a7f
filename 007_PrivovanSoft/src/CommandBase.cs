/// <summary>
/// Base for asynchronous commands that hold a Config and a BindingTarget; ResolveLocation parses a
/// non-empty config.u into a ParsedUri and otherwise returns null.
/// </summary>
internal abstract class CommandBase
{
    private readonly Config config;
    private readonly BindingTarget context;
    public CommandBase(Config config, BindingTarget context)
    {
        this.config = config;
        this.context = context;
    }
    public BindingTarget Context()
    {
        return context;
    }
    public abstract System.Threading.Tasks.Task ExecuteAsync();
    public Config Definition()
    {
        return config;
    }
    public ParsedUri ResolveLocation()
    {
        if (!string.IsNullOrEmpty(config.u))
        {
            return new ParsedUri(config.u);
        }
        return null;
    }
}
