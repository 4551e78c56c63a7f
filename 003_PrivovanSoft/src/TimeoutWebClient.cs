/// <summary>
/// WebClient whose requests get a timeout set in seconds, 10 by default.
/// </summary>
internal sealed class TimeoutWebClient : System.Net.WebClient
{
	private int timeoutSeconds = 10;

	public TimeoutWebClient()
	{
	}

	public int GetTimeoutSeconds()
	{
		return timeoutSeconds;
	}

	public void SetTimeoutSeconds(int seconds)
	{
		timeoutSeconds = seconds;
	}

	protected override System.Net.WebRequest GetWebRequest(System.Uri address)
	{
		System.Net.WebRequest request = base.GetWebRequest(address);
		// Timeout is in milliseconds, so 10 seconds becomes 10000.
		request.Timeout = GetTimeoutSeconds() * 1000;
		return request;
	}
}
