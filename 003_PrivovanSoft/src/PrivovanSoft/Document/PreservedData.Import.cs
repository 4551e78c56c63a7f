/*
 * Reads preserved Open XML: for each attribute in the relationships namespace anywhere in the
 * element tree whose id exists on the package part, records the relationship's type, mode and
 * target so it can be recreated on export.
 */
namespace PrivovanSoft.Document {
	using System;
	using System.IO.Packaging;
	using System.Linq;
	using System.Xml.Linq;
	sealed partial class PreservedDocxData : PreservedData {
		PreservedDocxData(XElement element) {
			_element = element;
		}

		public PreservedDocxData(PackagePart packagePart, XElement element) : this(element) {
			foreach (XElement xCurElement in element.DescendantsAndSelf()) {
				foreach (XAttribute xRelId in xCurElement.Attributes().Where(a => a.Name.NamespaceName == "http://schemas.openxmlformats.org/officeDocument/2006/relationships")) {
					if (packagePart.RelationshipExists(xRelId.Value)) {
						PackageRelationship pkRel = packagePart.GetRelationship(xRelId.Value);
						Relationship rel = new Relationship();
						rel.RelationshipType = pkRel.RelationshipType;
						rel.TargetMode = pkRel.TargetMode;
						// Internal targets are resolved against this part's URI into an absolute
						// part URI, so the record no longer depends on this part's location.
						rel.TargetUri = (pkRel.TargetMode == TargetMode.Internal ? PackUriHelper.ResolvePartUri(packagePart.Uri, pkRel.TargetUri) : pkRel.TargetUri);
						// The same id may occur on two attributes in the element tree; it maps to one entry.
						this._rels[xRelId.Value] = rel;
					}
				}
			}
		}
	}
}
