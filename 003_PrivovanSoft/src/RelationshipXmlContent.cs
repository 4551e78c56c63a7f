/// <summary>
/// Holds an XML element whose attributes in one namespace carry relationship ids of a package part.
/// The public constructor resolves those ids into stored entries. ExportWithRelationships recreates
/// the relationships on a given part and writes the new ids back into a copy of the element.
/// </summary>
internal sealed class RelationshipXmlContent : ImportTransform {
    private System.Xml.Linq.XElement content;
    /// <summary>
    /// Keyed by the attribute value as read at load time. An id that appears on several attributes
    /// keeps a single entry, because the indexer overwrites.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, RelationshipXmlContent.RelationshipEntry> relationships;
    /// <summary>
    /// Starts with an empty map. ImportInto uses it to wrap a cloned element before copying the
    /// entries in.
    /// </summary>
    private RelationshipXmlContent(System.Xml.Linq.XElement content) {
        relationships = new System.Collections.Generic.Dictionary<string, RelationshipXmlContent.RelationshipEntry>();
        this.content = content;
    }
    public RelationshipXmlContent(System.IO.Packaging.PackagePart part, System.Xml.Linq.XElement content) : this(content) {
        System.IO.Packaging.PackageRelationship relationship;
        foreach (System.Xml.Linq.XElement element in content.DescendantsAndSelf()) {
            // The namespace predicate is wrapped in a delegate once and cached in a static field,
            // so later loads reuse it.
            foreach (System.Xml.Linq.XAttribute attribute in System.Linq.Enumerable.Where<System.Xml.Linq.XAttribute>(element.Attributes(), RelationshipXmlContent.NamespaceAttributeFilter.LoadFilter ?? (RelationshipXmlContent.NamespaceAttributeFilter.LoadFilter = new System.Func<System.Xml.Linq.XAttribute, bool>(RelationshipXmlContent.NamespaceAttributeFilter.Instance.IsRelationshipNamespaceCopy)))) {
                // Values that name no existing relationship on the part are skipped, and export
                // then leaves them unchanged.
                if (part.RelationshipExists(attribute.Value)) {
                    RelationshipXmlContent.RelationshipEntry entry;
                    relationship = part.GetRelationship(attribute.Value);
                    entry = new RelationshipXmlContent.RelationshipEntry();
                    entry.RelationshipType = relationship.RelationshipType;
                    entry.Mode = relationship.TargetMode;
                    // Internal targets are stored as absolute part URIs, so they stay valid when
                    // recreated on another part. For example, "media/a.png" from
                    // "/word/document.xml" resolves to "/word/media/a.png". External targets are
                    // kept as given.
                    entry.TargetUri = relationship.TargetMode == System.IO.Packaging.TargetMode.Internal ? System.IO.Packaging.PackUriHelper.ResolvePartUri(part.Uri, relationship.TargetUri) : relationship.TargetUri;
                    relationships[attribute.Value] = entry;
                }
            }
        }
    }
    public System.Xml.Linq.XElement ExportWithRelationships(System.IO.Packaging.PackagePart part) {
        // Works on a copy, so the stored element keeps its original ids and export can run again
        // for other parts.
        System.Xml.Linq.XElement result = new System.Xml.Linq.XElement(content);
        foreach (System.Xml.Linq.XElement element in result.DescendantsAndSelf()) {
            foreach (System.Xml.Linq.XAttribute attribute in System.Linq.Enumerable.Where<System.Xml.Linq.XAttribute>(element.Attributes(), RelationshipXmlContent.NamespaceAttributeFilter.SaveFilter ?? (RelationshipXmlContent.NamespaceAttributeFilter.SaveFilter = new System.Func<System.Xml.Linq.XAttribute, bool>(RelationshipXmlContent.NamespaceAttributeFilter.Instance.IsRelationshipNamespace)))) {
                RelationshipXmlContent.RelationshipEntry entry;
                if (relationships.TryGetValue(attribute.Value, out entry)) {
                    // A new relationship is created for each matching attribute. Two attributes
                    // sharing one original id therefore end up with two separate relationships.
                    System.IO.Packaging.PackageRelationship relationship = part.CreateRelationship(entry.TargetUri, entry.Mode, entry.RelationshipType);
                    // The lookup above used the old value, and it is replaced here by the id the
                    // part generated.
                    attribute.Value = relationship.Id;
                }
            }
        }
        return result;
    }
    public override ImportTransform ImportInto(PrivovanSoft.Document.ImportSession session) {
        byte[] source = session.SourceDocument.Z().u;
        // Copies the array only when the destination has none and the source has one. BlockCopy
        // into a fresh array keeps the two from sharing it.
        if (session.DestinationDocument.Z().u == null && source != null) {
            session.DestinationDocument.Z().u = new byte[source.Length];
            System.Buffer.BlockCopy(source, 0, session.DestinationDocument.Z().u, 0, source.Length);
        }
        // Clones the element and every entry, so the returned transform shares no mutable state
        // with this one.
        RelationshipXmlContent copy = new RelationshipXmlContent(new System.Xml.Linq.XElement(content));
        RelationshipXmlContent.RelationshipEntry entry;
        foreach (System.Collections.Generic.KeyValuePair<string, RelationshipXmlContent.RelationshipEntry> pair in relationships) {
            entry = new RelationshipXmlContent.RelationshipEntry(){Mode = pair.Value.Mode, TargetUri = pair.Value.TargetUri, RelationshipType = pair.Value.RelationshipType};
            copy.relationships.Add(pair.Key, entry);
        }
        return copy;
    }
    [System.Serializable]
    private sealed class NamespaceAttributeFilter {
        public static System.Func<System.Xml.Linq.XAttribute, bool> SaveFilter;
        public static System.Func<System.Xml.Linq.XAttribute, bool> LoadFilter;
        /// <summary>
        /// Shared instance whose methods back the two cached delegates.
        /// </summary>
        public static readonly RelationshipXmlContent.NamespaceAttributeFilter Instance = new RelationshipXmlContent.NamespaceAttributeFilter();
        public NamespaceAttributeFilter() {
        }
        /// <summary>
        /// Both predicates compare the attribute's namespace against the same table string.
        /// </summary>
        internal bool IsRelationshipNamespace(System.Xml.Linq.XAttribute attribute) {
            return attribute.Name.NamespaceName == StringTable.Z(-1806833907);
        }
        internal bool IsRelationshipNamespaceCopy(System.Xml.Linq.XAttribute attribute) {
            return attribute.Name.NamespaceName == StringTable.Z(-1806833907);
        }
    }
    /// <summary>
    /// Holds what CreateRelationship needs to rebuild a relationship.
    /// </summary>
    private sealed class RelationshipEntry {
        public System.IO.Packaging.TargetMode Mode;
        public System.Uri TargetUri;
        public string RelationshipType;
        public RelationshipEntry() {
        }
    }
}
