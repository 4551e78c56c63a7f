/*
 * Builds a DocumentCore from a WordprocessingML package by reading its parts one after another.
 * LoadFromStream and LoadDocument reset state, pick the main part and call LoadAllParts before the
 * body is read; LoadAllParts follows relationships from the main part and then from the package
 * root. Each part is parsed into an XDocument and handed to a matching Read method. When
 * PreserveUnsupportedFeatures is set, each part that was read is then removed from the writable
 * package, and some text parts are rewritten. The last methods turn VML text box attributes into
 * ShapeText auto-fit, direction and margins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;
using Drawing=PrivovanSoft.Document.Drawing;
using ShapeAutoFit=PrivovanSoft.Document.Drawing.ShapeAutoFit;
using LoadOptions=PrivovanSoft.Document.LoadOptions;

/// <summary>
/// Loader of docx format.
/// Contains methods for loading content from stream.
/// For more info about WordprocessingML read https://msdn.microsoft.com/en-us/library/office/gg278317, please.
/// </summary>
internal sealed partial class DocxReader : DocumentLoaderBase
{
	/// <summary>
	/// Reads every supporting part except the body: styles, settings, numbering, notes, headers and
	/// footers, custom XML, comments, package properties and the glossary. Each relationship is
	/// re-queried from mainPart just before use, because earlier steps may already have deleted
	/// relationships. Every stream is disposed in a finally block, even when XDocument.Load throws
	/// on malformed XML.
	/// </summary>
	private void LoadAllParts(bool skipPackageProperties)
	{
		#region main document parts

		// Only the first relationship the predicate matches is used. If none matches, styles are
		// left as they are and loading goes on.
		PackageRelationship rel = mainPart.GetRelationships().FirstOrDefault(PredicateCache.Instance.RelTypeMatchTwo);
		if (rel != null)
		{
			Stream stream = ResolvePart(rel.TargetUri).GetStream();
			try
			{
				XDocument xDoc = XDocument.Load(stream);
				ReadStyles(xDoc);
			}
			finally
			{
				if (stream != null)
					((IDisposable)stream).Dispose();
			}
		}

		PackageRelationship packageRelationship = mainPart.GetRelationships().FirstOrDefault(PredicateCache.Instance.RelTypeMatchThree);
		if (packageRelationship != null)
		{
			Stream _settingsPart = ResolvePart(packageRelationship.TargetUri).GetStream();
			try
			{
				XDocument xDocSettings = XDocument.Load(_settingsPart);
				ReadSettings(xDocSettings);
			}
			finally
			{
				if (_settingsPart != null)
					((IDisposable)_settingsPart).Dispose();
			}

			// The part is deleted only after its stream is disposed. The relationship goes first
			// and then the part, whose URI is resolved against the main part's URI.
			if (this.loadOptions.PreserveUnsupportedFeatures)
			{
				mainPart.DeleteRelationship(packageRelationship.Id);
				package.DeletePart(PackUriHelper.ResolvePartUri(mainPart.Uri, packageRelationship.TargetUri));
			}
		}

		PackageRelationship relationship = mainPart.GetRelationships().FirstOrDefault(PredicateCache.Instance.RelTypeMatchFour);
		if (relationship != null)
		{
			PackagePart tpackPart = ResolvePart(relationship.TargetUri);

			// Parts whose content is read with themselves as context are made current before
			// parsing; styles, settings and web settings are read without this call.
			SetCurrentPart(tpackPart);

			Stream tpackStream = tpackPart.GetStream();

			try
			{
				XDocument xDoc = XDocument.Load(tpackStream);
				ReadHeadersAndFooters(xDoc);
			}
			finally
			{
				if (tpackStream != null)
					((IDisposable)tpackStream).Dispose();
			}

			if (this.loadOptions.PreserveUnsupportedFeatures)
			{
				// Each id in preservedRelationshipIds that this part also carries is removed
				// before the part is deleted. RelationshipExists limits the deletion to ids the
				// part actually has.
				foreach (string id in preservedRelationshipIds)
					if (tpackPart.RelationshipExists(id))
						tpackPart.DeleteRelationship(id);
				mainPart.DeleteRelationship(relationship.Id);
				package.DeletePart(PackUriHelper.ResolvePartUri(mainPart.Uri, relationship.TargetUri));
			}
		}

		// This relationship type is never read. It is only removed, and only when features are
		// preserved.
		PackageRelationship deletedRelationship = mainPart.GetRelationships().FirstOrDefault(PredicateCache.Instance.RelTypeMatchFive);
		if (deletedRelationship != null && this.loadOptions.PreserveUnsupportedFeatures)
		{
			mainPart.DeleteRelationship(deletedRelationship.Id);
			package.DeletePart(PackUriHelper.ResolvePartUri(mainPart.Uri, deletedRelationship.TargetUri));
		}

		PackageRelationship webSettingsRelationship = mainPart.GetRelationships().FirstOrDefault(PredicateCache.Instance.RelTypeMatchSix);
		if (webSettingsRelationship != null)
		{
			Stream webSettingsStream = ResolvePart(webSettingsRelationship.TargetUri).GetStream();
			try
			{
				XDocument xDoc = XDocument.Load(webSettingsStream);
				ReadWebSettings(xDoc);
			}
			finally
			{
				if (webSettingsStream != null)
					((IDisposable)webSettingsStream).Dispose();
			}

			if (this.loadOptions.PreserveUnsupportedFeatures)
			{
				mainPart.DeleteRelationship(webSettingsRelationship.Id);
				package.DeletePart(PackUriHelper.ResolvePartUri(mainPart.Uri, webSettingsRelationship.TargetUri));
			}
		}

		PackageRelationship numberingRelationship = mainPart.GetRelationships().FirstOrDefault(PredicateCache.Instance.RelTypeMatchSeven);
		if (numberingRelationship != null)
		{
			PackagePart numberingPart = ResolvePart(numberingRelationship.TargetUri);

			SetCurrentPart(numberingPart);

			Stream numberingStream = numberingPart.GetStream();

			try
			{
				XDocument xDoc = XDocument.Load(numberingStream);
				ReadNumbering(xDoc);
			}
			finally
			{
				if (numberingStream != null)
					((IDisposable)numberingStream).Dispose();
			}

			if (this.loadOptions.PreserveUnsupportedFeatures)
			{
				foreach (string id in preservedRelationshipIds)
					if (numberingPart.RelationshipExists(id))
						numberingPart.DeleteRelationship(id);
				mainPart.DeleteRelationship(numberingRelationship.Id);
				package.DeletePart(PackUriHelper.ResolvePartUri(mainPart.Uri, numberingRelationship.TargetUri));
			}
		}

		// ToArray takes a snapshot first, because the loop body deletes relationships from the
		// same mainPart collection it would otherwise be enumerating.
		foreach (PackageRelationship packageRelationship2 in mainPart.GetRelationships().Where(PredicateCache.Instance.RelTypeMatchEight).ToArray())
		{
			PackagePart bodyPart = ResolvePart(packageRelationship2.TargetUri);

			SetCurrentPart(bodyPart);

			var builtInFooter = ReadHeaderFooterPart(bodyPart);
			// Results are keyed by the relationship id that refers to the part. A null result from
			// ReadHeaderFooterPart is simply not stored.
			if(builtInFooter!=null)
				headerFooters[packageRelationship2.Id] = builtInFooter;

			if (this.loadOptions.PreserveUnsupportedFeatures)
			{
				foreach (string id in preservedRelationshipIds)
					if (bodyPart.RelationshipExists(id))
						bodyPart.DeleteRelationship(id);
				mainPart.DeleteRelationship(packageRelationship2.Id);
				package.DeletePart(PackUriHelper.ResolvePartUri(mainPart.Uri, packageRelationship2.TargetUri));
			}
		}

		PackageRelationship footnotesRelationship = mainPart.GetRelationships().FirstOrDefault(PredicateCache.Instance.RelTypeMatchNine);
		if (footnotesRelationship != null)
		{
			PackagePart _footnotesPart = ResolvePart(footnotesRelationship.TargetUri);
			SetCurrentPart(_footnotesPart);
			Stream stream = _footnotesPart.GetStream();

			try
			{
				XDocument xDocFootnotes = XDocument.Load(stream);
				// Footnotes and endnotes use the same reader; only the target collection and
				// NoteType differ.
				ReadNotes(xDocFootnotes, this.footnotes, NoteType.Footnote);
			}
			finally
			{
				if (stream != null)
					((IDisposable)stream).Dispose();
			}

			if (this.loadOptions.PreserveUnsupportedFeatures)
			{
				foreach (string id in preservedRelationshipIds)
					if (_footnotesPart.RelationshipExists(id))
						_footnotesPart.DeleteRelationship(id);
				mainPart.DeleteRelationship(footnotesRelationship.Id);
				package.DeletePart(PackUriHelper.ResolvePartUri(mainPart.Uri, footnotesRelationship.TargetUri));
			}
		}

		PackageRelationship endnotesRelationship = mainPart.GetRelationships().FirstOrDefault(PredicateCache.Instance.RelTypeMatchTen);
		if (endnotesRelationship != null)
		{
			PackagePart _endnotesPart = ResolvePart(endnotesRelationship.TargetUri);
			SetCurrentPart(_endnotesPart);
			Stream stream2 = _endnotesPart.GetStream();

			try
			{
				XDocument xDocEndnotes = XDocument.Load(stream2);
				ReadNotes(xDocEndnotes, this.endnotes, NoteType.Endnote);
			}
			finally
			{
				if (stream2 != null)
					((IDisposable)stream2).Dispose();
			}
			if (this.loadOptions.PreserveUnsupportedFeatures)
			{
				foreach (string id in preservedRelationshipIds)
					if (_endnotesPart.RelationshipExists(id))
						_endnotesPart.DeleteRelationship(id);
				mainPart.DeleteRelationship(endnotesRelationship.Id);
				package.DeletePart(PackUriHelper.ResolvePartUri(mainPart.Uri, endnotesRelationship.TargetUri));
			}
		}

		// Again a snapshot, since matched items and their relationships may be deleted inside the
		// loop. An item is added to document.CustomXmlParts only if it has the nested relationship
		// that the second predicate matches.
		foreach (PackageRelationship oleRelationship in mainPart.GetRelationships().Where(PredicateCache.Instance.RelTypeMatchEleven).ToArray())
		{
			PackagePart packagePart = ResolvePart(oleRelationship.TargetUri);
			PackageRelationship customXmlRelationship = packagePart.GetRelationships().FirstOrDefault(PredicateCache.Instance.RelTypeMatchTwelve);
			if (customXmlRelationship != null)
			{
				CustomXmlPart part = new CustomXmlPart();

				Stream stream3 = packagePart.GetStream();
				try
				{
					// The raw item bytes are copied whole into part.Data. Read may return fewer
					// bytes than asked, so the loop keeps reading until the buffer is full or Read
					// returns 0. For a 10-byte stream read as 6 then 4, total goes 0, 6, 10 and
					// the loop stops.
					stream3.Position = 0;
					part.Data = new byte[stream3.Length];
					int total = 0;
					int read;
					while (total < part.Data.Length && (read = stream3.Read(part.Data, total, part.Data.Length - total)) > 0)
					{
						total += read;
					}
				}
				finally
				{
					if (stream3 != null)
						((IDisposable)stream3).Dispose();
				}

				// The nested target is resolved against the item part's URI, not the main part's.
				Stream stream4 = package.GetPart(PackUriHelper.ResolvePartUri(packagePart.Uri, customXmlRelationship.TargetUri)).GetStream();
				try
				{
					XDocument xDocument = XDocument.Load(stream4, System.Xml.Linq.LoadOptions.PreserveWhitespace);

					// Id and schema URIs come from the datastore namespace. Schema entries with a
					// missing or empty uri attribute are skipped.
					part.Id = ValueConverter.ReadAttribute<string>(xDocument.Root, WordNamespaces.DataStore, "id");

					//Reading schemas.
					var schemas = XmlHelper.GetElement(xDocument.Root, XName.Get("schemaRefs", WordNamespaces.DataStore.NamespaceName));
					if (schemas != null)
					{
						foreach (var schema in XmlHelper.GetElements(schemas, XName.Get("schemaRef", WordNamespaces.DataStore.NamespaceName)))
						{
							string schemaUri = ValueConverter.ReadAttribute<string>(schema, WordNamespaces.DataStore, "uri");
							if (!string.IsNullOrEmpty(schemaUri))
								part.Schemas.Add(schemaUri);
						}
					}
				}
				finally
				{
					if (stream4 != null)
						((IDisposable)stream4).Dispose();
				}

				document.CustomXmlParts.Add(part);


				if (this.loadOptions.PreserveUnsupportedFeatures)
				{
					// Both relationships are removed before either part, and the nested properties
					// part is deleted along with the item.
					packagePart.DeleteRelationship(customXmlRelationship.Id);

					mainPart.DeleteRelationship(oleRelationship.Id);

					package.DeletePart(PackUriHelper.ResolvePartUri(packagePart.Uri, customXmlRelationship.TargetUri));
					package.DeletePart(PackUriHelper.ResolvePartUri(mainPart.Uri, oleRelationship.TargetUri));
				}
			}
		}


		// Only the first comments relationship is read. If there is none, commentsInfo stays null.
		IEnumerable<PackageRelationship> commentRelationships = mainPart.GetRelationshipsByType(@"http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments");
		PackageRelationship commentsRelationship = commentRelationships.FirstOrDefault();
		Dictionary<string, Comment> commentsInfo = null;
		if (commentsRelationship != null)
		{
			PackagePart _commentsPackagePart = ResolvePart(commentsRelationship.TargetUri);
			SetCurrentPart(_commentsPackagePart);
			Stream stream5 = _commentsPackagePart.GetStream();
			try
			{
				XDocument xDoc = XDocument.Load(stream5);
				commentsInfo = ReadComments(xDoc);
			}
			finally
			{
				if (stream5 != null)
					((IDisposable)stream5).Dispose();
			}

			if (this.loadOptions.PreserveUnsupportedFeatures)
			{
				foreach (string id in preservedRelationshipIds)
					if (_commentsPackagePart.RelationshipExists(id))
						_commentsPackagePart.DeleteRelationship(id);
				mainPart.DeleteRelationship(commentsRelationship.Id);
				package.DeletePart(PackUriHelper.ResolvePartUri(mainPart.Uri, commentsRelationship.TargetUri));
			}
		}

		var commentsExtensible = mainPart.GetRelationshipsByType(@"http://schemas.microsoft.com/office/2011/relationships/commentsExtensible");
		PackageRelationship commentsExtensibleRelationship = commentsExtensible.FirstOrDefault();
		// The extended comments data is merged into the dictionary that ReadComments returned.
		// Without a comments part it is ignored and left in the package.
		if (commentsExtensibleRelationship != null && commentsInfo != null)
		{
			PackagePart _commentsExtensiblePackagePart = ResolvePart(commentsExtensibleRelationship.TargetUri);
			SetCurrentPart(_commentsExtensiblePackagePart);
			Stream commentsExtensibleStream = _commentsExtensiblePackagePart.GetStream();
			try
			{
				XDocument xDoc = XDocument.Load(commentsExtensibleStream);
				ReadCommentsExtended(xDoc, commentsInfo);
			}
			finally
			{
				if (commentsExtensibleStream != null)
					((IDisposable)commentsExtensibleStream).Dispose();
			}

			if (this.loadOptions.PreserveUnsupportedFeatures)
			{
				mainPart.DeleteRelationship(commentsExtensibleRelationship.Id);
				package.DeletePart(PackUriHelper.ResolvePartUri(mainPart.Uri, commentsExtensibleRelationship.TargetUri));
			}
		}

		var people = mainPart.GetRelationshipsByType(@"http://schemas.microsoft.com/office/2011/relationships/people");
		PackageRelationship peopleRealationship = people.FirstOrDefault();
		// The people part is never read. It is removed only when features are preserved and
		// comments were loaded.
		if (this.loadOptions.PreserveUnsupportedFeatures && peopleRealationship != null && commentsInfo != null)
		{
			mainPart.DeleteRelationship(peopleRealationship.Id);
			package.DeletePart(PackUriHelper.ResolvePartUri(mainPart.Uri, peopleRealationship.TargetUri));
		}

		// The early return also skips the glossary region. LoadDocument always passes true, so a
		// nested glossary load can never start another glossary load.
		if (skipPackageProperties)
			return;

		#endregion

		#region package parts

		// Package-level relationships are resolved from their SourceUri, the package root, rather
		// than from mainPart.
		PackageRelationship VbaProjectRelationship =
			package.GetRelationshipsByType(@"http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties").FirstOrDefault();
		if (VbaProjectRelationship != null)
		{
			// Get the absolute path to the target
			Uri targetUri = PackUriHelper.ResolvePartUri(VbaProjectRelationship.SourceUri, VbaProjectRelationship.TargetUri);

			Stream stream = package.GetPart(targetUri).GetStream();

			try
			{
				XDocument xDoc = XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
				ReadCoreProperties(xDoc);
			}
			finally
			{
				if (stream != null)
					((IDisposable)stream).Dispose();
			}

			// These relationships belong to the package, so they are deleted from package, not
			// from mainPart.
			if (this.loadOptions.PreserveUnsupportedFeatures)
			{
				package.DeleteRelationship(VbaProjectRelationship.Id);
				package.DeletePart(targetUri);
			}
		}

		PackageRelationship VbaProjectSignatureRelationship =
			package.GetRelationshipsByType(@"http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties").FirstOrDefault();

		// The transitional relationship type is preferred, and the strict type is used only when
		// the transitional one is absent.
		if (VbaProjectSignatureRelationship == null)
			VbaProjectSignatureRelationship = package.GetRelationshipsByType(@"http://purl.oclc.org/ooxml/officeDocument/relationships/extendedProperties").FirstOrDefault();

		if (VbaProjectSignatureRelationship != null)
		{
			// Get the absolute path to the target
			Uri targetUri = PackUriHelper.ResolvePartUri(VbaProjectSignatureRelationship.SourceUri, VbaProjectSignatureRelationship.TargetUri);

			Stream stream = package.GetPart(targetUri).GetStream();

			try
			{
				XDocument xDoc = XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
				ReadExtendedProperties(xDoc);
			}
			finally
			{
				if (stream != null)
					((IDisposable)stream).Dispose();
			}

			if (this.loadOptions.PreserveUnsupportedFeatures)
			{
				package.DeleteRelationship(VbaProjectSignatureRelationship.Id);
				package.DeletePart(targetUri);
			}
		}

		// Custom properties are looked up under the transitional relationship type only.
		PackageRelationship VbaDataStorageRelationship =
			package.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties").FirstOrDefault();
		if (VbaDataStorageRelationship != null)
		{
			// Get the absolute path to the target
			Uri targetUri = PackUriHelper.ResolvePartUri(VbaDataStorageRelationship.SourceUri, VbaDataStorageRelationship.TargetUri);

			Stream stream = package.GetPart(targetUri).GetStream();

			try
			{
				XDocument xDocVbaData =
				XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
				ReadCustomProperties(xDocVbaData);
			}
			finally
			{
				if (stream != null)
					((IDisposable)stream).Dispose();
			}

			if (this.loadOptions.PreserveUnsupportedFeatures)
			{
				package.DeleteRelationship(VbaDataStorageRelationship.Id);
				package.DeletePart(targetUri);
			}
		}

		#endregion

		#region glossary

		var glossary = mainPart.GetRelationshipsByType(@"http://schemas.microsoft.com/office/2006/relationships/glossaryDocument");
		PackageRelationship glossaryRelationship = glossary.FirstOrDefault();
		if (glossaryRelationship != null)
		{
			// Get the absolute path to the target
			Uri glossaryTargetUri = PackUriHelper.ResolvePartUri(glossaryRelationship.SourceUri, glossaryRelationship.TargetUri);

			// A separate reader loads the glossary part from the same package with the same
			// options. LoadDocument uses that part as its main part and passes
			// skipPackageProperties as true.
			DocxReader rdtReaderDocx = new DocxReader();
			document.LoadGlossaryContent(rdtReaderDocx.LoadDocument(package, package.GetPart(glossaryTargetUri), loadOptions));
			// The flag ends up true if either this reader or the glossary reader set it.
			isInitialized |= rdtReaderDocx.isInitialized;
		}

		#endregion
	}

	/// <summary>
	/// Loads document from specified package.
	/// </summary>
	/// <param name="package">The .docx package.</param>
	/// <returns>DocumentCore object.</returns>
	private DocumentCore LoadDocument(Package package, PackagePart primaryVdDocumentPart, DocxLoadOptions options)
	{
		// Clears whatever a previous load left in this reader, so one instance can be reused.
		ResetState();
		this.loadOptions = options;
		this.document = new DocumentCore();

		this.document.Settings.CompatibilityMode = CompatibilityOption.Office2010; //Default value - Office2010 (14).

		this.package = package;
		// The main part is supplied by the caller instead of being found with
		// FindMainDocumentPart, so any part, such as the glossary, can act as a main document.
		this.mainPart = primaryVdDocumentPart;

		if (options.PreserveUnsupportedFeatures)
		{
			LoadAllParts(true);
			ReadDocumentBody();
			// Under preservation, text parts that still hang off internal relationships of the
			// main part are reloaded, passed to ApplyStyleNames and saved back into the package.
			foreach (PackagePart textPart in mainPart.GetRelationships().Where(PredicateCache.Instance.IsInternalTargetOne).Select<PackageRelationship, PackagePart>(ResolvePart).Where(PredicateCache.Instance.IsTextPartOne))
			{
				using (Stream partStream = textPart.GetStream())
				{
					XDocument xDoc = XDocument.Load(partStream);
					if (xDoc.Root != null)
						ApplyStyleNames(xDoc.Root);
					// The stream is truncated before saving. If the new XML is shorter than the
					// old, no trailing old bytes remain: 900 bytes overwritten by 850 would
					// otherwise leave the last 50 bytes behind.
					partStream.SetLength(0);
					xDoc.Save(partStream);
					partStream.Flush();
				}
			}
		}
		else
		{
			LoadAllParts(true);
			ReadDocumentBody();
		}
		return this.document;
	}

	/// <summary>
	/// options must be a DocxLoadOptions, otherwise the cast throws InvalidCastException. The
	/// caller's stream is only read, from its current position, and is never changed.
	/// </summary>
	public override DocumentCore LoadFromStream(Stream stream, LoadOptions options)
	{
		ResetState();
		this.loadOptions = (DocxLoadOptions)options;
		// A folder is recorded only for file streams. For any other stream it is null.
		this.documentFolder = stream is FileStream file ? Path.GetDirectoryName(file.Name) : null;
		this.document = new DocumentCore();

		this.document.Settings.CompatibilityMode = CompatibilityOption.Office2010; //Default value - Office2010 (14).

		using (MemoryStream memoryStream = new MemoryStream())
		{
			// The input is copied into memory because the package is opened ReadWrite and parts
			// may be deleted or rewritten; those changes happen only in this copy.
			stream.CopyTo(memoryStream);
			if ((options as DocxLoadOptions).PreserveUnsupportedFeatures)
			{
				using (Package openedPackage = this.package = Package.Open(memoryStream, FileMode.Open, FileAccess.ReadWrite))
				{
					FindMainDocumentPart();
					LoadAllParts(false);
					// Unlike LoadDocument, this path finds the main part itself and reads it with
					// ReadMainDocument after all supporting parts are loaded.
					ReadMainDocument();
					foreach (PackagePart textPart in mainPart.GetRelationships().Where(PredicateCache.Instance.IsInternalTargetTwo).Select<PackageRelationship, PackagePart>(ResolveTargetPart).Where(PredicateCache.Instance.IsTextPartTwo))
					{
						using (Stream partStream = textPart.GetStream())
						{
							XDocument xDoc = XDocument.Load(partStream);
							if (xDoc.Root != null)
								ApplyStyleNames(xDoc.Root);
							partStream.SetLength(0);
							xDoc.Save(partStream);
							partStream.Flush();
						}
					}
				}
				// The bytes are taken after the package is disposed, so they include the deletions
				// and rewritten parts. They are stored only when isInitialized is true.
				if (isInitialized)
					this.document.GetPreservedPackage().ByteArray = memoryStream.ToArray();
			}
			else
			{
				using (Package openedPackage = this.package = Package.Open(memoryStream, FileMode.Open, FileAccess.ReadWrite))
				{
					FindMainDocumentPart();
					LoadAllParts(false);
					ReadMainDocument();
				}
			}
			return this.document;
		}
	}

	#region Shape

	#region TextFrame

	#region Auto fit
	/// <summary>
	/// Reads a CSS-like style attribute of key:value pairs separated by semicolons. With no style
	/// attribute nothing changes; otherwise AutoFit is always set and TextDirection may be set.
	/// </summary>
	private void ReadTextBodyProperties(Drawing.ShapeText text, XElement xTextBox)
	{
		string style = ValueConverter.ReadAttributeByName<string>(xTextBox, "style");

		if (string.IsNullOrEmpty(style))
			return;

		string[] items = style.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

		ShapeAutoFit autoFitTextToShape = ShapeAutoFit.NoAutoFit;

		bool orientationIsVertical = false;

		bool topToBottom = true;

		foreach (var item in items)
		{
			// Only the first two pieces are used, and keys are compared exactly, with no trimming
			// or case folding. A pair without a value, such as "layout-flow:", is ignored.
			string[] s = item.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

			if (s.Length >= 2)
			{
				string key = s[0];

				switch (key)
				{
					case "mso-layout-flow-alt":
						orientationIsVertical = s[1] == "bottom-to-top";
						break;

					case "layout-flow":
						topToBottom = s[1] == "vertical";
						break;

					case "mso-fit-shape-to-text":
						// Any value beginning with "t" turns the option on. If both fit keys turn
						// on, the one later in the string wins.
						if (s[1].StartsWith("t"))
						{
							autoFitTextToShape = ShapeAutoFit.FitShapeToText;
						}
						break;

					case "mso-fit-text-to-shape":
						if (s[1].StartsWith("t"))
						{
							autoFitTextToShape = ShapeAutoFit.FitTextToShape;
						}
						break;
				}
			}
		}

		// If no fit key turned on, AutoFit is reset to NoAutoFit rather than left as it was.
		text.AutoFit = autoFitTextToShape;

		// TextDirection is set only when mso-layout-flow-alt is bottom-to-top. With
		// layout-flow:vertical, or no layout-flow at all, the result is BottomToTop; with any
		// other layout-flow value it is TopToBottom.
		if (orientationIsVertical)
		{
			if (topToBottom)
			{
				text.TextDirection = TextDirection.BottomToTop;
			}
			else
			{
				text.TextDirection = TextDirection.TopToBottom;
			}
		}
	}
	/// <summary>
	/// Gets the margins of the <i>ShapeText</i>.
	/// </summary>
	/// <param name="text">
	/// The <i>ShapeText</i> instance.
	/// </param>
	private void ReadTextMargins(Drawing.ShapeText text, XElement xTextBox)
	{
		// Defaults are set first, so a text box with no inset attribute still gets these margins.
		text.Margins = new Padding(
			0.1, 0.05, 0.1, 0.05, LengthUnit.Inch);

		//because Word uses 0.1 inch
		//DXA for left/right margin,
		//but 0.05 inch for top/bottom margin.
		//Easier to hardcode the default value than read from docx.

		string padding = ValueConverter.ReadAttributeByName<string>(xTextBox, "inset");

		if (!String.IsNullOrEmpty(padding))
		{
			// The 'padding' element can contain two or four integers
			// that specify the margins along the edges of the
			// text frame (the left, top, right, and bottom side).

			string[] arr = padding.Split(new char[] { ',', ' ' }, StringSplitOptions.None);

			double left = text.Margins.Left,
				top = text.Margins.Top,
				right = text.Margins.Right,
				bottom = text.Margins.Bottom;

			if (arr.Length >= 1 && !String.IsNullOrWhiteSpace(arr[0]))
				left = ValueConverter.ParseLength(arr[0]);
			if (arr.Length >= 2 && !String.IsNullOrWhiteSpace(arr[1]))
				top = ValueConverter.ParseLength(arr[1]);
			if (arr.Length >= 3 && !String.IsNullOrWhiteSpace(arr[2]))
				right = ValueConverter.ParseLength(arr[2]);
			if (arr.Length >= 4 && !String.IsNullOrWhiteSpace(arr[3]))
				bottom =ValueConverter.ParseLength(arr[3]);

			// The final Padding is built from the four collected values, whether they were parsed
			// or kept.
			text.Margins = new Padding(left, top, right, bottom);
		}
	}
	#endregion
	#endregion
	#endregion Shape
}
