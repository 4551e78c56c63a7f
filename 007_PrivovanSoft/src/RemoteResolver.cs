using System;
using System.Threading.Tasks;

internal sealed class RemoteResolver : CommandBase
{
    public RemoteResolver(Config config) : base(config, new AsyncSender(((CompletionOption)config)?.OwnerDocument.GetHost(), config)) { }
    /// <summary>
    /// Null when the base context is not an AsyncSender.
    /// </summary>
    public new ElementFlags3 Context() => (base.Context() as AsyncSender)?.HasSource();

    public override async Task ExecuteAsync()
    {
        // Nothing is sent when no location resolves.
        if (ResolveLocation() != null)
            await base.Context()?.HandleRequestAsync(PropertyStore.CreateEnvelope((IMeasurable)this.Definition(), this.ResolveLocation()));
    }
}
