/// <summary>
/// Event data carrying a source node. ContainsKey rejects a null password, and tests a password
/// only when the source is a PdfSecurity, returning false otherwise.
/// </summary>
internal sealed class RefEventArgs : System.EventArgs {
    private readonly OwnedNodeBase source;
    internal RefEventArgs(OwnedNodeBase source) {
        this.source = source;
    }
    public OwnedNodeBase Source() {
        return source;
    }
    public bool ContainsKey(string password) {
        if (password == null) {
            throw new System.ArgumentNullException();
        }
        PdfSecurity security = this.Source() as PdfSecurity;
        return security != null && security.TryPassword(password);
    }
}
