    /// <summary>
    /// Node wrapping another node: the wrapped node is its only element, and its full name combines
    /// CharSets.Marker with the inner node's full name.
    /// </summary>
    internal sealed class WrappedTypeSymbol : INode, IAxisLike
    {
        private readonly INode inner;

        public WrappedTypeSymbol(INode inner) => this.inner = inner;

        public INode GetInner()
        {
            return inner;
        }

        // Methods

        public string GetName() => CharSets.Marker;

        public INode[] GetElements() => [inner];

        public string GetFullName() => StringUtil.Combine(GetName(), inner.GetFullName());
    }

#nullable restore
