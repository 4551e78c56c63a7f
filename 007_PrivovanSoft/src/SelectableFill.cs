/// <summary>
/// DomEvent carrying a request and an optional response: the event name is Constants.nA when a
/// response is present and Constants.gA when it is null, and both are only settable through the
/// constructor.
/// </summary>
internal sealed class SelectableFill : DomEvent
{
    private ClientRequest request;

    private ClientResponse response;

    public SelectableFill(ClientRequest request, ClientResponse response)
        : base((response != null) ? Constants.nA : Constants.gA, false, false)
    {
        SetTarget(response);
        SetSource(request);
    }

    public ClientRequest Source()
    {
        return request;
    }

    private void SetSource(ClientRequest value)
    {
        request = value;
    }

    public ClientResponse Target()
    {
        return response;
    }

    private void SetTarget(ClientResponse value)
    {
        response = value;
    }
}
