/// <summary>
/// Arguments of ObjectEventHandler: a related file, its kind and where it points.
/// </summary>
internal sealed class RelatedFileEventArgs : System.EventArgs
{
    internal RelatedFileEventArgs(string name, RelatedFileKind kind, string target)
    {
        Name = name;
        Kind = kind;
        Target = target;
    }

    internal string Name { get; }

    internal RelatedFileKind Kind { get; }

    internal string Target { get; set; }
}
