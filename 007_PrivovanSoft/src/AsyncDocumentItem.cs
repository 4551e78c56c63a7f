/*
 * Runs an asynchronous load for this node each time entries are applied or a child is added or
 * changed. StartLoading looks up a channel by the Tooltip path and hands the load task to the
 * document context. LoadAsync sends the node's rendered text through that channel and keeps the
 * result only if no newer load began in the meantime. It then pushes the current Label to the
 * loaded object. IsEnabled is also passed on to the loaded object once one exists.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

internal sealed class AsyncDocumentItem(DocumentContext context, string? name = null)
    : NodeBase3(context, KeyNames.e, name, ElementFlags2.EmbeddedContent), Xt, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, ReferenceHolder {
    /// <summary>
    /// Result of the newest completed load. It stays null until a load finishes and is written only
    /// under loadGate.
    /// </summary>
    private ElementFlags3? document;

    private readonly object loadGate = new object();

    /// <summary>
    /// Each load takes the next value, so a load that finishes after a newer one has started can
    /// tell that it is stale.
    /// </summary>
    private int loadVersion;

    public bool IsLocked {
        get => PropertyStore.mti(this, PropertyKeys.kA);
        set => PropertyStore.Z(this, PropertyKeys.kA, value);
    }

    public ElementFlags3? GetDocument() {
        return this.document;
    }

    public bool IsEnabled {
        get => PropertyStore.mti(this, PropertyKeys.p);
        set {
            PropertyStore.Z(this, PropertyKeys.p, value);
            // Before any load has completed, the flag reaches the load only through
            // options.SetEnabled in LoadAsync.
            if (this.document != null) {
                this.document.b = value;
            }
        }
    }

    public string? Label {
        get => PropertyStore.Z(this, PropertyKeys.q);
        set => PropertyStore.Z(this, PropertyKeys.q, value, false);
    }

    public string? Tooltip {
        get => PropertyStore.Z(this, PropertyKeys.x);
        set => PropertyStore.Z(this, PropertyKeys.x, value, false);
    }

    internal override void ApplyEntries() {
        base.ApplyEntries();
        this.StartLoading();
    }

    internal void NotifyChanged(string? label) {
        if (this.document != null) {
            this.document.U.Z = label;
        }
    }

    protected override void OnChildChanged(ContainerNode3 oldChild, ContainerNode3 newChild) {
        base.OnChildChanged(oldChild, newChild);
        this.StartLoading();
    }

    protected override void OnChildAdded(ContainerNode3 child) {
        base.OnChildAdded(child);
        this.StartLoading();
    }

    private void StartLoading() {
        // Nothing is loaded when mvw returns null or when no channel matches the path. The path
        // falls back to AttributeValues.t when Tooltip is null.
        DocumentContext? documentContext = this.mvw();
        if (documentContext != null) {
            Host host = ((NodeBase)this).GetStyleSheet();
            string path = this.Tooltip ?? AttributeValues.t;
            Channel? channel = HostExtensions.FindVA(host, path);
            if (channel != null) {
                Task task = this.LoadAsync(channel, (IDocument)documentContext);
                // The task is not awaited here; the context receives it through Z.
                documentContext.Z(task);
            }
        }
    }

    private async Task LoadAsync(Channel channel, IDocument hostDocument) {
        int version;
        lock (this.loadGate) {
            // Example: loads 1 and 2 start, and load 1 finishes last; 1 != 2, so its result is
            // dropped.
            version = ++this.loadVersion;
        }
        ClientResponse request = HttpRequestBuilder.Build(new Action<HttpRequestBuilder>(this.ConfigureRequest));
        ContextHolder2 options = new ContextHolder2(hostDocument);
        options.SetPending(this);
        options.SetEnabled(this.IsEnabled);
        options.SetHidden(false);
        // The load cannot be cancelled. With ConfigureAwait(false) the continuation may run on
        // another thread, which is why the version check takes the lock again.
        ElementFlags3? loaded = await channel.VAFgZ(request, options, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
        lock (this.loadGate) {
            if (version != this.loadVersion) {
                return;
            }
            this.document = loaded;
        }
        this.NotifyChanged(this.Label);
    }

    private void ConfigureRequest(HttpRequestBuilder builder) {
        // The body is the node's RenderText output, and the URL is set explicitly to null.
        builder.WithBody(this.RenderText()).WithUrl((ParsedUri?)null);
    }
}
