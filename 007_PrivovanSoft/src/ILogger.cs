/// <summary>
/// Logging contract with leveled messages, a formatted variant with a code, and flushing.
/// </summary>
internal interface ILogger
{
	void Log(int level, string message);

	void LogFormatted(string message, int level, int code);

	void Flush();
}
