/*
 * Sends a query built from one content node and keeps the reply. ProcessAsync runs its checks,
 * then fills a RequestBuilder2 with a request kind taken from the node, a default ResultFormat and
 * a ServiceProvider. It passes the builder to the base class. InvokeAsync builds a QueryCommand
 * from the same node, awaits VAFgZ and stores the result. GetResponse returns null until
 * InvokeAsync has finished.
 */
using System.Threading;
using System.Threading.Tasks;

internal sealed class QueryRequestHandler : RequestHandlerBase2 {
    private readonly ContentNode2 _node;

    private readonly ElementOwner _owner;

    private ClientSession _session;

    private ContentTree _response;

    public QueryRequestHandler(ElementOwner owner, ContentNode2 node)
        : base(owner?.UAFgZ<IRequestSource>()) {
        _owner = owner;
        _node = node;
    }

    public ContentTree GetResponse() {
        return _response;
    }

    private void SetResponse(ContentTree response) {
        _response = response;
    }

    public ClientSession GetSession() {
        // Creates the session once and caches it; a null result is retried on the next call, since
        // ?? evaluates hzc again.
        return _session ?? (_session = EncodingResolver.hzc(_owner, GetEndpointName()));
    }

    public string GetEndpointName() {
        return _node.t ?? DefaultSettings5.t;
    }

    public override Task ProcessAsync(RequestContext context) {
        // Short-circuit order means the session is only created after the first check passes; on
        // any failure nothing is sent.
        if (base.Z() && GetSession() != null && base.Z(context.iqx())) {
            keh();
            RequestBuilder2 builder = new RequestBuilder2(context);
            builder.Z(Convert2.Z<RequestKind>(_node.m, default(RequestKind)));
            builder.Z(default(ResultFormat));
            builder.Z(EncodingResolver.u<ServiceProvider>(_owner));
            base.Z(base.Z(builder));
            return keg();
        }
        return Task.CompletedTask;
    }

    protected override async Task InvokeAsync(DispatchRequest request) {
        QueryCommand query = new QueryCommand(((IElement)_node).y);
        query.Z((CallOptions)_node);
        query.Z(_node.Z);
        query.u(_node.U.MCFgZ(ContentTypes.p));
        // CancellationToken.None means this call cannot be cancelled from here.
        ContentTree response = await VAFgZ(request, query, CancellationToken.None).ConfigureAwait(false);
        // A null node value becomes an empty string.
        response.U.Z = _node.b ?? string.Empty;
        SetResponse(response);
    }
}
