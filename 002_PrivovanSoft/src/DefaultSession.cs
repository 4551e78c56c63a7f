/// <summary>
/// Builds a session object in a document context, handing the base a Session kind with fixed
/// Internal and ReadOnly flags.
/// </summary>
internal sealed class DefaultSession : ObjectBase
{
    public DefaultSession(DocumentContext context, string name = null)
        : base(context, NodeKind.Session, name, RecordFlags.Internal | RecordFlags.ReadOnly)
    {
    }
}
