/*
 * Keeps an XML fragment together with the package relationships its attributes point to, so it can
 * be placed into another package part. The part-taking constructor scans every element for
 * attributes in the namespace returned by EmbeddedStrings. For each value naming an existing
 * relationship of the source part, it records the type, mode and target. RemapRelationshipIds
 * copies the fragment, creates a relationship in the destination part for each mapped attribute,
 * and writes the new id into that attribute. Transform clones the fragment and its map.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

internal sealed class RelationshipAwareElement : ExpressionNode
{
    private XElement _element;
    private Dictionary<string, RelationshipTarget> _relationships;

    /// <summary>
    /// Starts with an empty map; Transform uses this constructor and fills the map itself instead
    /// of rescanning a part.
    /// </summary>
    private RelationshipAwareElement(XElement element)
    {
        _relationships = new Dictionary<string, RelationshipTarget>();
        _element = element;
    }

    public RelationshipAwareElement(PackagePart part, XElement element) : this(element)
    {
        foreach (var item in element.DescendantsAndSelf())
        {
            foreach (XAttribute item2 in from p in item.Attributes()
                                         where p.Name.NamespaceName == EmbeddedStrings.GetString(-1351944554)
                                         select p)
            {
                // Values that name no relationship are not recorded, so RemapRelationshipIds
                // leaves those attributes unchanged.
                if (part.RelationshipExists(item2.Value))
                {
                    PackageRelationship relationship = part.GetRelationship(item2.Value);
                    RelationshipTarget value2 = new RelationshipTarget
                    {
                        RelationshipType = relationship.RelationshipType,
                        Mode = relationship.TargetMode,
                        TargetUri = ((relationship.TargetMode == TargetMode.Internal) ? PackUriHelper.ResolvePartUri(part.Uri, relationship.TargetUri) : relationship.TargetUri)
                    };
                    // The same id may appear on several attributes in the fragment. Each occurrence
                    // resolves to the same relationship, so one entry per id is kept.
                    _relationships[item2.Value] = value2;
                }
            }
        }
    }
    public XElement RemapRelationshipIds(PackagePart part)
    {
        // Working on a deep copy leaves _element holding the original ids, so the same fragment
        // can be remapped into several parts.
        XElement xElement = new XElement(_element);
        foreach (XElement item in xElement.DescendantsAndSelf())
        {
            foreach (XAttribute item2 in from p in item.Attributes()
                                         where p.Name.NamespaceName == EmbeddedStrings.GetString(-1351944554)
                                         select p)
            {
                RelationshipTarget value;
                if (_relationships.TryGetValue(item2.Value, out value))
                {
                    // A relationship is created for each attribute occurrence, so an id that
                    // appears twice gets two new relationships in the destination part.
                    PackageRelationship packageRelationship = part.CreateRelationship(value.TargetUri, value.Mode, value.RelationshipType);
                    item2.Value = packageRelationship.Id;
                }
            }
        }
        return xElement;
    }
    public override ExpressionNode Transform(ReferenceResolver context)
    {
        // The byte array is copied from the source to the target only when the target has none; an
        // existing target array is kept.
        byte[] array = context.GetSource().jkt().u;
        if (context.GetTarget().jkt().u == null && array != null)
        {
            context.GetTarget().jkt().u = new byte[array.Length];
            Buffer.BlockCopy(array, 0, context.GetTarget().jkt().u, 0, array.Length);
        }
        RelationshipAwareElement ac = new RelationshipAwareElement(new XElement(_element));
        foreach (KeyValuePair<string, RelationshipTarget> keyValuePair in _relationships)
        {
            // Fresh RelationshipTarget objects keep later changes to the clone's map from reaching
            // this instance.
            RelationshipTarget value = new RelationshipTarget
            {
                Mode = keyValuePair.Value.Mode,
                TargetUri = keyValuePair.Value.TargetUri,
                RelationshipType = keyValuePair.Value.RelationshipType
            };
            ac._relationships.Add(keyValuePair.Key, value);
        }
        return ac;
    }
    private sealed class RelationshipTarget
    {
        public TargetMode Mode;
        public Uri TargetUri;
        public string RelationshipType;
    }
}
