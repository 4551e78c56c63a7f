/*
 * WebClient subclass that sets a timeout, counted in seconds, on every request it creates.
 */
using System;
using System.Net;

internal sealed class TimeoutWebClient : WebClient
{
    private int timeoutSeconds = 10;

    public int TimeoutSeconds()
    {
        return timeoutSeconds;
    }

    public void TimeoutSeconds(int value)
    {
        this.timeoutSeconds = value;
    }

    protected override WebRequest GetWebRequest(Uri address)
    {
        WebRequest webRequest = base.GetWebRequest(address);
        // WebRequest.Timeout takes milliseconds, so the default of 10 seconds becomes 10000.
        webRequest.Timeout = TimeoutSeconds() * 1000;
        return webRequest;
    }
}
