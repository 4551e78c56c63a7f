internal sealed class LinkTable : IRecordDispatcher
{
  /// <summary>It’s called after parsing an Xml tag and can be used for additional parsing.</summary>
  /// <param name="node">The node to fill.</param>
  /// <param name="prefix">tag prefix.</param>
  /// <param name="localName">A <see cref="T:System.String"/> that contains tag`s local name.</param>
  void IRecordDispatcher.SLFgZ(IMeasurable node, string prefix, string localName)
  {
    // Only tags whose prefix ordinally equals LookupText006 are handled, and only for StyledNode
    // or IShapeMarker nodes.
    if (!StringUtil.EqualsOrdinal(prefix, PropertyKeys.LookupText006))
      return;
    if (node is StyledNode || node is IShapeMarker)
      NodeAccess.u(node, localName);
  }
}
