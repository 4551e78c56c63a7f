/// <summary>
/// Plain mutable holder for retry fields: an on/off flag, two attempt counts, a delay and a
/// timeout.
/// </summary>
internal sealed class RetryState
{
    public bool IsEnabled;

    public int Attempts;

    public int MaxAttempts;

    public int DelayMs;

    public int TimeoutMs;
}
