/// <summary>
/// Base for mutable settings. Each instance gets its own limits, policies, counters and buffers and
/// a 1000 ms timeout, while options keeps its default value.
/// </summary>
internal abstract class ServiceConfig
{
    public int timeoutMilliseconds;
    public OptionKind options;
    public PrintSettings limits;
    public CellRangeSet policies;
    public DisplayOption counters;
    public BufferSet2 buffers;

    internal ServiceConfig()
    {
        this.limits = new PrintSettings();
        this.policies = new CellRangeSet();
        this.counters = new DisplayOption();
        this.buffers = new BufferSet2();
        this.timeoutMilliseconds = 1000;
    }
}
