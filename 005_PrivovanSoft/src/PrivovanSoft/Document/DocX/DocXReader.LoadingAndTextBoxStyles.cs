/*
 * Reads a DOCX package into a new DocumentCore. LoadDocument opens the package and ReadDocument
 * sets up the shared reader state (nai, naj, nak, nal), then ReadSettings walks the main part's
 * relationships: settings, styles, font table, theme, numbering, headers and footers, notes,
 * custom XML and comments, then the package-level properties and glossary. When
 * PreserveUnsupportedFeatures is set, the package is opened for writing over an in-memory copy,
 * and each part that has been read is deleted along with its relationship. The leftover package
 * bytes are then kept in Preservation.DocxData when nan is true. ReadTextBoxStyle and
 * ReadShapeInternalMargins parse shape attribute strings into ShapeText settings.
 */
using PrivovanSoft.Document.Drawing;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
	internal partial class DocXReader : IDocumentReader
	{
		/// <summary>
		/// isDocument true stops after the main part's relationships, skipping the package-level
		/// properties and the glossary; ReadDocument passes true, so the glossary's nested reader
		/// does not read the shared package properties again or load a glossary of its own.
		/// </summary>
		private void ReadSettings(bool isDocument)
		{
			// Only the first matching relationship is used; if there is none, the part is skipped
			// and reading goes on.
			var settingsPackageRelationship = this.nal.GetRelationships().Where(IsSettingsRelationship).FirstOrDefault();
			if (settingsPackageRelationship != null)
			{
				using (var stream = this.GetPart(settingsPackageRelationship.TargetUri).GetStream())
				{
					var settingsPart = XDocument.Load(stream);
					this.ReadSettings(settingsPart);
				}
			}

			var stylesPackageRelationship = this.nal.GetRelationships().Where(IsStylesRelationship).FirstOrDefault();
			if (stylesPackageRelationship != null)
			{
				using (var stream = this.GetPart(stylesPackageRelationship.TargetUri).GetStream())
				{
					var stylesPart = XDocument.Load(stream);
					this.ReadStyles(stylesPart);
				}
				// In preserve mode each handled part is removed from nak, so the package saved
				// later holds only content this reader did not turn into model objects.
				if (nai.PreserveUnsupportedFeatures)
				{
					this.nal.DeleteRelationship(stylesPackageRelationship.Id);
					this.nak.DeletePart(PackUriHelper.ResolvePartUri(this.nal.Uri, stylesPackageRelationship.TargetUri));
				}
			}

			var fontTablePackageRelationship = this.nal.GetRelationships().Where(IsFontTableRelationship).FirstOrDefault();
			if (fontTablePackageRelationship != null)
			{
				var part = this.GetPart(fontTablePackageRelationship.TargetUri);
				this.PrepareReadXml(part);
				using (var stream = part.GetStream())
				{
					var settingsPart = XDocument.Load(stream);
					this.ReadFonts(settingsPart);
				}
				if (nai.PreserveUnsupportedFeatures)
				{
					// Relationships whose ids are in nap are dropped from the part before the part
					// itself is deleted; the RelationshipExists check limits this to ids this part
					// actually has.
					foreach (var relationshipId in nap)
					{
						if (part.RelationshipExists(relationshipId))
							part.DeleteRelationship(relationshipId);
					}
					this.nal.DeleteRelationship(fontTablePackageRelationship.Id);
					this.nak.DeletePart(PackUriHelper.ResolvePartUri(this.nal.Uri, fontTablePackageRelationship.TargetUri));
				}
			}

			var webSettingsPackageRelationship = this.nal.GetRelationships().Where(IsWebSettingsRelationship).FirstOrDefault();
			// Web settings are never read; in preserve mode the part is only removed.
			if (webSettingsPackageRelationship != null && nai.PreserveUnsupportedFeatures)
			{
				this.nal.DeleteRelationship(webSettingsPackageRelationship.Id);
				this.nak.DeletePart(PackUriHelper.ResolvePartUri(this.nal.Uri, webSettingsPackageRelationship.TargetUri));
			}

			var themePackageRelationship = this.nal.GetRelationships().Where(IsThemeRelationship).FirstOrDefault();
			if (themePackageRelationship != null)
			{
				using (var stream = this.GetPart(themePackageRelationship.TargetUri).GetStream())
				{
					var settingsPart = XDocument.Load(stream);
					this.ReadTheme(settingsPart);
				}
				if (nai.PreserveUnsupportedFeatures)
				{
					this.nal.DeleteRelationship(themePackageRelationship.Id);
					this.nak.DeletePart(PackUriHelper.ResolvePartUri(this.nal.Uri, themePackageRelationship.TargetUri));
				}
			}

			var numberingRelationship = this.nal.GetRelationships().Where(IsNumberingRelationship).FirstOrDefault();
			if (numberingRelationship != null)
			{
				var part = this.GetPart(numberingRelationship.TargetUri);
				this.PrepareReadXml(part);
				using (var stream = part.GetStream())
				{
					var document = XDocument.Load(stream);
					this.ReadNumbering(document);
				}
				if (nai.PreserveUnsupportedFeatures)
				{
					foreach (var relationshipId in nap)
					{
						if (part.RelationshipExists(relationshipId))
							part.DeleteRelationship(relationshipId);
					}
					this.nal.DeleteRelationship(numberingRelationship.Id);
					this.nak.DeletePart(PackUriHelper.ResolvePartUri(this.nal.Uri, numberingRelationship.TargetUri));
				}
			}

			// Read and remember headers.
			foreach (var headerFooterRelationship in this.nal.GetRelationships().Where(IsHeaderFooterRelationship).ToArray())
			{
				// The relationships were copied with ToArray because the loop body deletes from
				// nal's relationship collection while iterating. Only non-null results are kept in
				// nas, under the relationship id, so later lookups by id find them.
				var part = this.GetPart(headerFooterRelationship.TargetUri);
				this.PrepareReadXml(part);
				var hf = this.ReadHeaderFooter(part);
				if (hf != null)
					this.nas[headerFooterRelationship.Id] = hf;
				if (nai.PreserveUnsupportedFeatures)
				{
					foreach (var relationshipId in nap)
					{
						if (part.RelationshipExists(relationshipId))
							part.DeleteRelationship(relationshipId);
					}
					this.nal.DeleteRelationship(headerFooterRelationship.Id);
					this.nak.DeletePart(PackUriHelper.ResolvePartUri(this.nal.Uri, headerFooterRelationship.TargetUri));
				}
			}

			var footnotesPackageRelationship = this.nal.GetRelationships().Where(IsFootnotesRelationship).FirstOrDefault();
			if (footnotesPackageRelationship != null)
			{
				var part = this.GetPart(footnotesPackageRelationship.TargetUri);
				this.PrepareReadXml(part);

				using (var stream = part.GetStream())
				{
					var document = XDocument.Load(stream);
					// Footnotes and endnotes go through the same reader and differ only in the
					// target collection (naw or nax) and the NoteType.
					this.ReadFootnotesEndnotes(document, this.naw, NoteType.Footnote);
				}
				if (nai.PreserveUnsupportedFeatures)
				{
					foreach (var relationshipId in nap)
					{
						if (part.RelationshipExists(relationshipId))
							part.DeleteRelationship(relationshipId);
					}
					this.nal.DeleteRelationship(footnotesPackageRelationship.Id);
					this.nak.DeletePart(PackUriHelper.ResolvePartUri(this.nal.Uri, footnotesPackageRelationship.TargetUri));
				}
			}
			var endnotesPackageRelationship = this.nal.GetRelationships().Where(IsEndnotesRelationship).FirstOrDefault();
			if (endnotesPackageRelationship != null)
			{
				var part = this.GetPart(endnotesPackageRelationship.TargetUri);
				this.PrepareReadXml(part);
				using (var stream = part.GetStream())
				{
					var document = XDocument.Load(stream);
					this.ReadFootnotesEndnotes(document, this.nax, NoteType.Endnote);
				}
				if (nai.PreserveUnsupportedFeatures)
				{
					foreach (var relationshipId in nap)
					{
						if (part.RelationshipExists(relationshipId))
							part.DeleteRelationship(relationshipId);
					}
					this.nal.DeleteRelationship(endnotesPackageRelationship.Id);
					this.nak.DeletePart(PackUriHelper.ResolvePartUri(this.nal.Uri, endnotesPackageRelationship.TargetUri));
				}
			}

			// ToArray takes a snapshot for the same reason as the header loop: relationships are
			// deleted inside the body.
			foreach (var packageRelationship in this.nal.GetRelationships().Where(IsCustomXmlRelationship).ToArray())
			{
				var part = this.GetPart(packageRelationship.TargetUri);
				var propertiesRelationship = part.GetRelationships().Where(IsCustomXmlPropertiesRelationship).FirstOrDefault();
				// A custom XML part without a properties relationship is skipped entirely and
				// stays in the package.
				if (propertiesRelationship == null)
					continue;

				var customPart = new CustomXmlPart();
				using (var stream = part.GetStream())
				{
					// The part bytes are copied raw rather than parsed. Read may return fewer
					// bytes than asked, so the loop keeps reading into the remaining space. A zero
					// or negative count breaks out early, leaving the rest of the array zeroed
					// instead of looping forever.
					stream.Position = 0;
					customPart.Data = new byte[stream.Length];
					var read = 0;
					while (read < customPart.Data.Length)
					{
						var count = stream.Read(customPart.Data, read, customPart.Data.Length - read);
						if (count <= 0)
							break;
						read += count;
					}
				}

				// The properties target is resolved against the custom part's own URI, not the
				// main part's, because the relationship belongs to that part.
				using (var stream = this.nak.GetPart(PackUriHelper.ResolvePartUri(part.Uri, propertiesRelationship.TargetUri)).GetStream())
				{
					var customItems = XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
					customPart.Id = DocXProperty.GetAttr<string>(customItems.Root, xmlns.ds, t.afc(945966655));

					XElement schemaRefs = customItems.Root.Element_withoutNS(XName.Get(t.afc(945966794), xmlns.ds.NamespaceName));

					if (schemaRefs != null)
						foreach (XElement schemaRef in schemaRefs.Elements_withoutNS(XName.Get(t.afc(945966809), xmlns.ds.NamespaceName)))
						{
							string customXmlUri = DocXProperty.GetAttr<string>(schemaRef, xmlns.ds, t.afc(946252180));
							// Empty or missing schema URIs are not added, so Schemas holds only
							// non-empty strings.
							if (!string.IsNullOrEmpty(customXmlUri))
								customPart.Schemas.Add(customXmlUri);
						}
				}

				this.naj.CustomXmlParts.Add(customPart);

				if (nai.PreserveUnsupportedFeatures)
				{
					// Both the properties relationship and the main part's relationship go before
					// the two parts are deleted, so no dangling relationship points at a removed
					// part.
					part.DeleteRelationship(propertiesRelationship.Id);
					this.nal.DeleteRelationship(packageRelationship.Id);
					this.nak.DeletePart(PackUriHelper.ResolvePartUri(part.Uri, propertiesRelationship.TargetUri));
					this.nak.DeletePart(PackUriHelper.ResolvePartUri(this.nal.Uri, packageRelationship.TargetUri));
				}
			}

			var commentsRelationship = this.nal.GetRelationshipsByType(t.afc(946311351)).FirstOrDefault();
			// comments stays null when there is no comments part; the extended data and ids below
			// depend on it.
			Dictionary<string, Comment> comments = null;

			if (commentsRelationship != null)
			{
				var part = this.GetPart(commentsRelationship.TargetUri);
				this.PrepareReadXml(part);
				using (var stream = part.GetStream())
				{
					var document = XDocument.Load(stream);
					comments = this.ReadComments(document);
				}
				if (nai.PreserveUnsupportedFeatures)
				{
					foreach (var relationshipId in nap)
					{
						if (part.RelationshipExists(relationshipId))
							part.DeleteRelationship(relationshipId);
					}
					this.nal.DeleteRelationship(commentsRelationship.Id);
					this.nak.DeletePart(PackUriHelper.ResolvePartUri(this.nal.Uri, commentsRelationship.TargetUri));
				}
			}

			var commentsExtendedRelationship = this.nal.GetRelationshipsByType(t.afc(945966825)).FirstOrDefault();
			// The extended comment data is merged into the dictionary ReadComments built, so it is
			// read only when that dictionary exists.
			if (commentsExtendedRelationship != null && comments != null)
			{
				var part = this.GetPart(commentsExtendedRelationship.TargetUri);
				this.PrepareReadXml(part);
				using (var stream = part.GetStream())
				{
					var document = XDocument.Load(stream);
					this.ReadCommentsExtended(document, comments);
				}
				if (nai.PreserveUnsupportedFeatures)
				{
					this.nal.DeleteRelationship(commentsExtendedRelationship.Id);
					this.nak.DeletePart(PackUriHelper.ResolvePartUri(this.nal.Uri, commentsExtendedRelationship.TargetUri));
				}
			}

			var commentsIdsRelationship = this.nal.GetRelationshipsByType(t.afc(945966779)).FirstOrDefault();
			// The comment ids part is never parsed; it is removed in preserve mode only when
			// comments were read, otherwise it stays in the package.
			if (nai.PreserveUnsupportedFeatures && commentsIdsRelationship != null && comments != null)
			{
				this.nal.DeleteRelationship(commentsIdsRelationship.Id);
				this.nak.DeletePart(PackUriHelper.ResolvePartUri(this.nal.Uri, commentsIdsRelationship.TargetUri));
			}

			if (isDocument)
				return;

			// Package-level relationships come from nak, not nal, so each part URI is resolved
			// against the relationship's SourceUri.
			var extendedPropertiesRelationship = this.nak.GetRelationshipsByType(t.afc(946195436)).FirstOrDefault();
			if (extendedPropertiesRelationship != null)
			{
				Uri partUri = PackUriHelper.ResolvePartUri(extendedPropertiesRelationship.SourceUri, extendedPropertiesRelationship.TargetUri);

				using (var stream = this.nak.GetPart(partUri).GetStream())
				{
					var settingsPart = XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
					this.ReadExtendedProperties(settingsPart);
				}
				if (nai.PreserveUnsupportedFeatures)
				{
					this.nak.DeleteRelationship(extendedPropertiesRelationship.Id);
					this.nak.DeletePart(partUri);
				}
			}

			// If no relationship of the first type exists, the second type is tried; if neither
			// exists, core properties are skipped.
			var corePropertiesRelationship = this.nak.GetRelationshipsByType(t.afc(946194816)).FirstOrDefault() ?? this.nak.GetRelationshipsByType(t.afc(945966855)).FirstOrDefault();
			if (corePropertiesRelationship != null)
			{
				Uri partUri = PackUriHelper.ResolvePartUri(corePropertiesRelationship.SourceUri, corePropertiesRelationship.TargetUri);

				using (var stream = this.nak.GetPart(partUri).GetStream())
				{
					var settingsPart = XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
					this.ReadCoreProperties(settingsPart);
				}
				if (nai.PreserveUnsupportedFeatures)
				{
					this.nak.DeleteRelationship(corePropertiesRelationship.Id);
					this.nak.DeletePart(partUri);
				}
			}

			var customPropertiesRelationship = this.nak.GetRelationshipsByType(t.afc(946195456)).FirstOrDefault();
			if (customPropertiesRelationship != null)
			{
				Uri partUri = PackUriHelper.ResolvePartUri(customPropertiesRelationship.SourceUri, customPropertiesRelationship.TargetUri);

				using (Stream stream = this.nak.GetPart(partUri).GetStream())
				{
					XDocument customProperties = XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
					this.ReadCustomProperties(customProperties);
				}
				if (nai.PreserveUnsupportedFeatures)
				{
					this.nak.DeleteRelationship(customPropertiesRelationship.Id);
					this.nak.DeletePart(partUri);
				}
			}

			var glossaryRelationship = this.nal.GetRelationshipsByType(t.afc(945967062)).FirstOrDefault();
			if (glossaryRelationship != null)
			{
				Uri partUri = PackUriHelper.ResolvePartUri(glossaryRelationship.SourceUri, glossaryRelationship.TargetUri);
				// The glossary is read by a separate DocXReader over the same package and options.
				// Its nan is OR-ed into this reader's, so a flag raised inside the glossary also
				// holds for the outer document.
				var docs = new DocXReader();
				this.naj.Glossary = docs.ReadDocument(this.nak, this.nak.GetPart(partUri), this.nai);
				this.nan = this.nan || docs.nan;
			}
		}

		/// <summary>
		/// Sets up a fresh document on an already open package and part, reads settings and body,
		/// and returns naj. Used for the glossary.
		/// </summary>
		private DocumentCore ReadDocument(Package package, PackagePart mainDocumentPart, DocxLoadOptions loadOptions)
		{
			this.BeginRead();
			this.nai = loadOptions;
			this.naj = new DocumentCore();
			// The compatibility mode starts at Word2010 before any settings are read, so
			// ReadSettings can change it.
			this.naj.Settings.CompatibilityMode = CompatibilitySettings.Word2010;
			this.nak = package;
			this.nal = mainDocumentPart;
			if (loadOptions.PreserveUnsupportedFeatures)
			{
				this.ReadSettings(true);

				this.ReadBody();

				// ActiveX parts get rewritten in place: each loaded XML root is passed to
				// BoldBIUSofDefaultFontAndSize and saved back. SetLength(0) empties the stream
				// first, so leftover bytes from longer old content cannot trail the new XML.
				foreach (var hf in this.nal.GetRelationships().Where(r => r.RelationshipType.EndsWith(".activeX")).Select(this.GetRelatedPart).Where(h => h != null))
				{
					using (var stream = hf.GetStream())
					{
						var customPart = XDocument.Load(stream);
						if (customPart.Root != null)
							this.BoldBIUSofDefaultFontAndSize(customPart.Root);
						stream.SetLength(0);
						customPart.Save(stream);
						stream.Flush();
					}
				}
			}
			else
			{
				this.ReadSettings(true);

				this.ReadBody();
			}
			return this.naj;
		}

		/// <summary>
		/// loadOptions must be a DocxLoadOptions; any other type makes the cast below throw.
		/// </summary>
		public DocumentCore LoadDocument(Stream stream, LoadOptions loadOptions)
		{
			this.BeginRead();
			this.nai = (DocxLoadOptions)loadOptions;
			// documentFolder is set only for file streams, to the file's directory; any other
			// stream leaves it null.
			this.documentFolder = stream is FileStream file ? Path.GetDirectoryName(file.Name) : null;
			this.naj = new DocumentCore();
			this.naj.Settings.CompatibilityMode = CompatibilitySettings.Word2010;

			if ((loadOptions as DocxLoadOptions).PreserveUnsupportedFeatures)
			{
				// Preserve mode copies the input into a MemoryStream and opens it read-write,
				// because parts are deleted during reading; the caller's stream is never changed.
				using (var ms = new MemoryStream())
				{
					stream.CopyTo(ms);
					this.nak = Package.Open(ms, FileMode.Open, FileAccess.ReadWrite);
					// Disposing the package writes its changes back into ms, which is why ToArray
					// runs after the using block.
					using (this.nak)
					{
						this.OpenMainDocumentPart();

						this.ReadSettings(false);

						this.GoToHeadersAndFooters();
						// Header and footer parts still related to the main part are rewritten in
						// the same way as the ActiveX parts in ReadDocument.
						foreach (var hf in this.nal.GetRelationships().Where(r => r.RelationshipType.EndsWith(".header") || r.RelationshipType.EndsWith(".footer")).Select(this.FindRelatedPart).Where(h => h != null))
						{
							using (var stream2 = hf.GetStream())
							{
								var customPart = XDocument.Load(stream2);
								if (customPart.Root != null)
									this.BoldBIUSofDefaultFontAndSize(customPart.Root);
								stream2.SetLength(0);
								customPart.Save(stream2);
								stream2.Flush();
							}
						}
					}
					// The leftover package bytes are kept only when nan was set during reading.
					if (this.nan)
						this.naj.Preservation.DocxData = ms.ToArray();
				}
			}
			else
			{
				// Without preservation the caller's stream is opened read-only, and nothing in the
				// package is deleted.
				this.nak = Package.Open(stream, FileMode.Open, FileAccess.Read);
				using (this.nak)
				{
					this.OpenMainDocumentPart();

					this.ReadSettings(false);

					this.GoToHeadersAndFooters();
				}
			}

			return this.naj;
		}

		#region Helpers
		public IEnumerable<Element> LoadContent(DocumentCore document, string content, LoadOptions loadOptions)
		{
			this.naj = document;
			this.nai = loadOptions as DocxLoadOptions;
			throw new NotSupportedException();
		}

		/// <summary>
		/// The attribute holds semicolon-separated key:value entries. An entry with fewer than two
		/// non-empty pieces after splitting on ':' is ignored, and any piece after the second is
		/// dropped; for example, "a:b;c" gives one usable pair, a=b. When both fit keys appear, the
		/// later matching entry decides AutoFit.
		/// </summary>
		private void ReadTextBoxStyle(Drawing.ShapeText shapeText, XElement element)
		{
			var vertOverflow = DocXProperty.GetAttr<string>(element, t.afc(946232824));
			if (string.IsNullOrEmpty(vertOverflow))
				return;

			var autoFit = ShapeAutoFit.NoAutoFit;
			var vert = false;
			var upright = false;
			foreach (var item in vertOverflow.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var parts = item.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length >= 2)
				{
					var key = parts[0];
					if (key == t.afc(945967027))
					{
						vert = parts[1] == t.afc(945966203);
					}
					else if (key == t.afc(945966145))
					{
						upright = parts[1] == t.afc(946215284);
					}
					else if (key == t.afc(946246507))
					{
						if (parts[1].StartsWith(t.afc(946285762)))
							autoFit = ShapeAutoFit.FitShapeToText;
					}
					else if (key == t.afc(945966175))
					{
						if (parts[1].StartsWith(t.afc(946285762)))
							autoFit = ShapeAutoFit.FitTextToShape;
					}
				}
			}
			// AutoFit is always set once the attribute is present, falling back to NoAutoFit.
			// TextDirection changes only when the vertical flag is set, and upright then picks
			// BottomToTop.
			shapeText.AutoFit = autoFit;
			if (vert)
			{
				if (upright)
					shapeText.TextDirection = TextDirection.BottomToTop;
				else
					shapeText.TextDirection = TextDirection.TopToBottom;
			}
		}

		private void ReadShapeInternalMargins(Drawing.ShapeText shapeText, XElement element)
		{
			// The defaults are 0.1 inch left and right and 0.05 inch top and bottom. They are set
			// before the attribute is checked, so they stay when the attribute is missing.
			shapeText.Margins = new Padding(0.1, 0.05, 0.1, 0.05, LengthUnit.Inch);
			var vertOverflow = DocXProperty.GetAttr<string>(element, t.afc(945972115));
			if (string.IsNullOrEmpty(vertOverflow))
				return;

			if (!string.IsNullOrEmpty(vertOverflow))
			{
				// Values are matched by position: left, top, right, bottom. A missing or blank
				// position keeps its default, so "0.2in,0.1in" sets only left and top.
				var strArray = vertOverflow.Split(new char[] { ',', ' ' });
				var left = shapeText.Margins.Left;
				var top = shapeText.Margins.Top;
				var right = shapeText.Margins.Right;
				var bottom = shapeText.Margins.Bottom;
				if ((strArray.Length >= 1) && !string.IsNullOrWhiteSpace(strArray[0]))
					left = DocXProperty.ST_UniversalMeasure_R(strArray[0]);

				if ((strArray.Length >= 2) && !string.IsNullOrWhiteSpace(strArray[1]))
					top = DocXProperty.ST_UniversalMeasure_R(strArray[1]);

				if ((strArray.Length >= 3) && !string.IsNullOrWhiteSpace(strArray[2]))
					right = DocXProperty.ST_UniversalMeasure_R(strArray[2]);

				if ((strArray.Length >= 4) && !string.IsNullOrWhiteSpace(strArray[3]))
					bottom = DocXProperty.ST_UniversalMeasure_R(strArray[3]);

				// The result is rebuilt from the four values, mixing parsed and default values.
				shapeText.Margins = new Padding(left, top, right, bottom);
			}
		}
		#endregion
	}
}
