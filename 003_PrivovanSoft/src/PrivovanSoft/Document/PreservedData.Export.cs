/*
 * Writes preserved Open XML back out. GetElement clones the stored element and, for each attribute
 * in the relationships namespace whose id was recorded at import, creates a fresh relationship on
 * the target package part and rewrites the attribute to the new id. Ids with no record are left as
 * they are. Export duplicates the stored element and relationship records for another document,
 * and copies the source document's raw docx bytes to the destination if it has none yet.
 */
namespace PrivovanSoft.Document {
	using System;
	using System.Collections.Generic;
	using System.IO.Packaging;
	using System.Linq;
	using System.Xml.Linq;
	sealed partial class PreservedDocxData : PreservedData {
		XElement _element;
		Dictionary<string, Relationship> _rels = new Dictionary<String, Relationship>();

		public System.Xml.Linq.XElement GetElement(System.IO.Packaging.PackagePart packagePart) {
			// Clones first so the stored element keeps its import-time ids across repeated calls.
			XElement retval = new XElement(_element);
			foreach (XElement element in retval.DescendantsAndSelf()) {
				foreach (XAttribute xRelId in element.Attributes().Where(a => a.Name.NamespaceName == "http://schemas.openxmlformats.org/officeDocument/2006/relationships")) {
					Relationship rel;
					if (_rels.TryGetValue(xRelId.Value, out rel)) {
						PackageRelationship newRel = packagePart.CreateRelationship(rel.TargetUri, rel.TargetMode, rel.RelationshipType);
						xRelId.Value = newRel.Id;
					}
				}
			}
			return retval;
		}

		public override PreservedData Export(ImportSession session) {
			byte[] originalDocx = session.SourceDocument.Preservation.DocxData;
			if ((session.DestinationDocument.Preservation.DocxData == null) && (originalDocx != null)) {
				session.DestinationDocument.Preservation.DocxData = new byte[originalDocx.Length];
				Buffer.BlockCopy(originalDocx, 0, session.DestinationDocument.Preservation.DocxData, 0, originalDocx.Length);
			}

			PreservedDocxData copy = new PreservedDocxData(new XElement(this._element));
			foreach (var kvp in _rels) {
				Relationship rel = new Relationship() {
					TargetMode = kvp.Value.TargetMode,
					TargetUri = kvp.Value.TargetUri,
					RelationshipType = kvp.Value.RelationshipType
				};
				copy._rels.Add(kvp.Key, rel);
			}

			return copy;
		}
	}
}
