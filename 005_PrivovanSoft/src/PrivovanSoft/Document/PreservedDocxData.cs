/*
 * Keeps a DOCX XML fragment together with the package relationships its attributes point to, so
 * the fragment can later be written into another part with working references. The constructor
 * reads the source part and records the type, target mode and target URI of each referenced
 * relationship id. GetElement then copies the fragment, creates matching relationships on a
 * destination part and rewrites the ids to the new ones. Export makes an independent copy for
 * another document, and first copies the source document's raw DOCX bytes into the destination if
 * it has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Packaging;
using System.Xml.Linq;

namespace PrivovanSoft.Document
{
	internal sealed class PreservedDocxData : PreservedData
	{
		/// <summary>
		/// Fragment as it was captured; GetElement and Export work on copies of it and never change
		/// it.
		/// </summary>
		XElement _Element;
		/// <summary>
		/// Keyed by the relationship id found in the source fragment; each value holds what is
		/// needed to recreate that relationship on another part.
		/// </summary>
		Dictionary<string, RelationshipClone> _Relationships = new Dictionary<string, RelationshipClone>();


		PreservedDocxData(XElement element)
		{
			_Element = element;
		}

		public PreservedDocxData(PackagePart part, XElement element)
			: this(element)
		{
			foreach (XElement element1 in element.DescendantsAndSelf())
			{
				// Picks attributes that may carry relationship ids; a value is recorded only if
				// the part really has a relationship with that id, so any other values are
				// ignored.
				foreach (XAttribute attr in from attr in element1.Attributes()
											where attr.Value != null
												  && (attr.Name.Namespace == OpenXml.DrawingMainNs
													  || attr.Name.Namespace == OpenXml.diagramnamespace)
												  && attr.Name.LocalName.StartsWith("embed") || attr.Name.LocalName == "id"
												  || attr.Name.LocalName == "cs" || attr.Name.LocalName == "dm"
												  || attr.Name.LocalName == "lo" || attr.Name.LocalName == "qs"
											select attr)
				{
					if (part.RelationshipExists(attr.Value))
					{
						PackageRelationship relationship;
						RelationshipClone relationshipClone;
						relationship = part.GetRelationship(attr.Value);
						relationshipClone = new RelationshipClone();
						relationshipClone.RelationType = relationship.RelationshipType;
						relationshipClone.TargetMode = relationship.TargetMode;
						// Internal targets are made absolute so they still resolve from a
						// different part: for part /word/document.xml and target media/image1.png
						// the stored URI is /word/media/image1.png. External targets are kept as
						// given.
						relationshipClone.TargetUri = (relationship.TargetMode == TargetMode.Internal) ? PackUriHelper.ResolvePartUri(part.Uri, relationship.TargetUri) : relationship.TargetUri;
						// The same id may occur on two attributes in the element tree; it maps to one entry.
						_Relationships[attr.Value] = relationshipClone;
					}
				}
			}
		}

		public XElement GetElement(PackagePart part)
		{
			// Works on a copy so the stored fragment stays unchanged and reusable for later calls.
			XElement element = new XElement(_Element);
			foreach (XElement element1 in element.DescendantsAndSelf())
			{
				foreach (XAttribute attr in from attr in element1.Attributes()
											where attr.Value != null
												  && (attr.Name.Namespace == OpenXml.DrawingMainNs
													  || attr.Name.Namespace == OpenXml.diagramnamespace)
												  && attr.Name.LocalName.StartsWith("embed") || attr.Name.LocalName == "id"
												  || attr.Name.LocalName == "cs" || attr.Name.LocalName == "dm"
												  || attr.Name.LocalName == "lo" || attr.Name.LocalName == "qs"
											select attr)
				{
					RelationshipClone relationshipClone;
					// Values with no recorded relationship are left as they are. Each matching
					// attribute gets its own new relationship, with an id chosen by the
					// destination part.
					if (_Relationships.TryGetValue(attr.Value, out relationshipClone))
					{
						PackageRelationship relationship;
						relationship = part.CreateRelationship(relationshipClone.TargetUri, relationshipClone.TargetMode, relationshipClone.RelationType);
						attr.Value = relationship.Id;
					}
				}
			}
			return element;
		}

		public override PreservedData Export(ImportSession session)
		{
			PreservedDocxData clone;
			byte[] bp2;
			bp2 = session.SourceDocument.Preservation.DocxData;
			// The raw bytes are copied only when the destination has none yet and the source has
			// some; an existing destination copy is never replaced.
			if ((session.DestinationDocument.Preservation.DocxData == null)
				&& (bp2 != null))
			{
				session.DestinationDocument.Preservation.DocxData = new byte[bp2.Length];
				Buffer.BlockCopy(bp2, 0, session.DestinationDocument.Preservation.DocxData, 0, bp2.Length);
			}
			// Both the fragment and the relationship entries are copied, so the clone shares no
			// mutable state with this instance.
			clone = new PreservedDocxData(new XElement(_Element));
			foreach (var rel in _Relationships)
			{
				RelationshipClone relClone;
				relClone = new RelationshipClone();
				relClone.TargetMode = rel.Value.TargetMode;
				relClone.TargetUri = rel.Value.TargetUri;
				relClone.RelationType = rel.Value.RelationType;
				clone._Relationships.Add(rel.Key, relClone);
			}
			return clone;
		}

		private sealed class RelationshipClone
		{
			public TargetMode TargetMode;
			public Uri TargetUri;
			public string RelationType;
		}
	}
}
