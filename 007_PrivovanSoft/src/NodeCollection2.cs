internal sealed partial class NodeCollection2 : SceneNode, System.Collections.Generic.IList<RotatedElement>, System.Collections.Generic.ICollection<RotatedElement>, System.Collections.Generic.IEnumerable<RotatedElement>, System.Collections.IEnumerable {
    /// <summary>
    /// Walks this node's children, yielding RotatedElement leaves depth-first and recursing into
    /// anything else.
    /// </summary>
    internal System.Collections.Generic.IEnumerable<RotatedElement> EnumerateLeaves() {
        // Nested iterators yield leaves lazily, in child order, as the caller pulls them.
        foreach (SceneNode node in GetChildren()) {
            RotatedElement leaf = node as RotatedElement;
            if (leaf != null) {
                yield return leaf;
            } else {
                // Every child that is not a RotatedElement must be a NodeCollection2, because this
                // cast is not checked.
                foreach (RotatedElement item in ((NodeCollection2)node).EnumerateLeaves()) {
                    yield return item;
                }
            }
        }
    }
}
