/// <summary>
/// Holds a static xK.DebugSink field and a static Log method.
/// </summary>
internal sealed class LogSink
{
	public static xK.DebugSink Sink;

	public static void Log(string message)
	{
	}

	public LogSink()
	{
	}
}
