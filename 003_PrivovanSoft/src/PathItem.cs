/// <summary>
/// A node that wraps a path string: its single child is a leaf over the path, and its summary
/// combines the name with the converted path.
/// </summary>
internal sealed class PathItem(string value): Ry(), IChildHost, INode {
    private readonly string path = value;

    public string Name => CommonStrings.Z;

    public INode[] Children => [new NamedLeaf(path)];

    public string Summary => Convert2.kis(Name, Convert2.b(path));

    public string GetPath() => this.path;
}
