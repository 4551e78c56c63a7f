/*
 * Routes log callbacks to the host's reader. Traces are logged as warnings. Exceptions are logged
 * as errors, cancel the host's operation, and are then thrown as an Exception carrying the
 * message.
 */
using System;

internal sealed class ReaderLogHandler : LogHandlerBase
{
	private ReaderHost host;

	public ReaderLogHandler(ReaderHost host)
	{
		this.host = host;
	}

	public override void OnException()
	{
		string message = GetMessage();
		BufferedStreamReader.LogError(host.GetReader(), host.GetReader().Tag, EmbeddedStrings.GetString(-1352100233), EmbeddedStrings.GetString(-1352100247), new object[] { message });
		host.Operation.Cancel();
		throw new Exception(message);
	}

	public override void OnTrace()
	{
		string message = GetMessage();
		BufferedStreamReader.LogWarning(host.GetReader(), host.GetReader().Tag, EmbeddedStrings.GetString(-1352100233), EmbeddedStrings.GetString(-1352100247), new object[] { message });
	}
}
