/*
 * Reads a DOCX package into a DocumentCore. LoadDocument opens the package in one of two ways:
 * read-only straight from the caller's stream, or, when unsupported features are preserved, from a
 * read-write in-memory copy. LoadParts then finds the main document part and parses the property,
 * settings, theme, styles, numbering, header/footer and note parts, with the body last. In
 * preserve mode most handled parts are deleted and relationship IDs gathered in
 * _removedRelationships are stripped, and the body's children are cleared, so the saved copy keeps
 * what was not handled. The nested VMLPathParser walks tokenized VML path terms with a shared
 * cursor and adds sub-paths to a CustomGeometry.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using PrivovanSoft.Document.Drawing;
using System.Text.RegularExpressions;
using System.IO.Packaging;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
	internal partial class DocXReader : IDocumentReader
	{
		/// <summary>
		/// Starts every lookup table empty; the parse steps fill them, and the number format uses
		/// "." as the decimal separator.
		/// </summary>
		public DocXReader()
		{
			_nfi = new NumberFormatInfo();
			_nfi.NumberDecimalSeparator = ".";
			_bookmarks = new Dictionary<string, string>();
			_lastBookmarkName = null;
			_removedRelationships = new List<string>();

			_headersFooters = new Dictionary<string, HeaderFooter>();
			_styles = new Dictionary<string, Style>();
			_abstractNumbering = new Dictionary<string, ListStyle>();
			_numbering = new Dictionary<string, ListFormat>();
			_footnotes = new Dictionary<string, Note>();
			_endnotes = new Dictionary<string, Note>();

			_themeLineStyleList = new List<Pen>();
			_themeFillStyleList = new List<Brush>();
			_themeBackgroundFillStyleList = new List<Brush>();
			_themeColorMappings = new Dictionary<ST_ThemeColor, Color>();
			_themeFontsMajor = new Dictionary<CultureInfo, string>();
			_themeFontsMinor = new Dictionary<CultureInfo, string>();

			_bcStack = new Stack<BlockCollection>();
		}

		/// <summary>
		/// Parts are read in a fixed order, with the main body last, after the styles, numbering,
		/// header/footer and note tables it can point to are filled.
		/// </summary>
		private void LoadParts()
		{
			_mainPart = null;

			// Only the package-level officeDocument relationship is used, and only its first
			// match; it is resolved against its source URI to reach the main part.
			PackageRelationship mainRel = _package.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument").FirstOrDefault();
			if (mainRel != null)
			{
				Uri mainUri = PackUriHelper.ResolvePartUri(mainRel.SourceUri, mainRel.TargetUri);
				_mainPart = _package.GetPart(mainUri);
			}
			if (_mainPart == null)
			{
				// make sure the file is a word processing file
				throw new IOException();
			}

			// Core, app and custom properties hang off the package itself, while the later parts
			// hang off the main part.
			PackageRelationship coreRel = _package.GetRelationshipsByType("http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties").FirstOrDefault();
			if (coreRel != null)
			{
				Uri coreUri = PackUriHelper.ResolvePartUri(coreRel.SourceUri, coreRel.TargetUri);
				using (var stream = _package.GetPart(coreUri).GetStream())
				{
					var doc = XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
					ParseCoreProperties(doc);
				}

				// remove core properties relationship as we handle core properties specially
				if (_options.PreserveUnsupportedFeatures)
				{
					_package.DeleteRelationship(coreRel.Id);
					_package.DeletePart(coreUri);
				}
			}

            //  app properties.
            PackageRelationship appRel = _package.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties").FirstOrDefault();
            if (appRel != null)
            {
                Uri appUri = PackUriHelper.ResolvePartUri(appRel.SourceUri, appRel.TargetUri);
                using (var stream = _package.GetPart(appUri).GetStream())
                {
                    var doc = XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
                    ParseAppProperties(doc);
                }

                // remove app properties relationship as we handle app properties specially
                if (_options.PreserveUnsupportedFeatures)
                {
                    _package.DeleteRelationship(appRel.Id);
                    _package.DeletePart(appUri);
                }
            }

            // custom properties.
            PackageRelationship customRel = _package.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties").FirstOrDefault();
            if (customRel != null)
            {
                Uri appUri = PackUriHelper.ResolvePartUri(customRel.SourceUri, customRel.TargetUri);
                using (var stream = _package.GetPart(appUri).GetStream())
                {
                    var doc = XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
                    ParseCustomProperties(doc);
                }

                // remove custom properties relationship as we handle custom properties specially
                if (_options.PreserveUnsupportedFeatures)
                {
                    _package.DeleteRelationship(customRel.Id);
                    _package.DeletePart(appUri);
                }
            }

			// The settings, theme and styles parts are loaded without whitespace preservation,
			// unlike the property parts.
			PackageRelationship settingsRel = _mainPart.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/settings").FirstOrDefault();
			if (settingsRel != null)
			{
				using (Stream stream = GetPackagePart(settingsRel.TargetUri).GetStream())
				{
					var doc = XDocument.Load(stream);
					ParseSettings(doc);
				}

				if (_options.PreserveUnsupportedFeatures)
				{
					_mainPart.DeleteRelationship(settingsRel.Id);
					// The relationship target is relative, so it is resolved against the main
					// part's URI before the part is deleted.
					_package.DeletePart(PackUriHelper.ResolvePartUri(_mainPart.Uri, settingsRel.TargetUri));
				}
			}

			PackageRelationship themeRel = _mainPart.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme").FirstOrDefault();
			// The theme part is parsed but never deleted, so in preserve mode it stays in the
			// package.
			if (themeRel != null)
			{
				using (Stream stream = GetPackagePart(themeRel.TargetUri).GetStream())
				{
					var doc = XDocument.Load(stream);
					ParseTheme(doc);
				}
			}

			PackageRelationship stylesRel = _mainPart.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles").FirstOrDefault();
			if (stylesRel != null)
			{
				using (Stream stream = GetPackagePart(stylesRel.TargetUri).GetStream())
				{
					var doc = XDocument.Load(stream);
					ParseStyles(doc);
				}

				if (_options.PreserveUnsupportedFeatures)
				{
					_mainPart.DeleteRelationship(stylesRel.Id);
					_package.DeletePart(PackUriHelper.ResolvePartUri(_mainPart.Uri, stylesRel.TargetUri));
				}
			}

			PackageRelationship numberingRel = _mainPart.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/numbering").FirstOrDefault();
			if (numberingRel != null)
			{
				PackagePart part = GetPackagePart(numberingRel.TargetUri);
				// ActivatePackagePart runs before parsing for every part whose content can carry
				// its own relationships: numbering, headers/footers, notes and the body.
				ActivatePackagePart(part);
				using (Stream stream = part.GetStream())
				{
					var doc = XDocument.Load(stream);
					ParseNumbering(doc);
				}

				if (_options.PreserveUnsupportedFeatures)
				{
					// _removedRelationships is shared by all parts, so only the IDs that exist on
					// this part are deleted from it.
					foreach (string removed in _removedRelationships)
					{
						if (part.RelationshipExists(removed))
						{
							part.DeleteRelationship(removed);
						}
					}

					_mainPart.DeleteRelationship(numberingRel.Id);
					_package.DeletePart(PackUriHelper.ResolvePartUri(_mainPart.Uri, numberingRel.TargetUri));
				}
			}

			// ToArray copies the matches first because in preserve mode the loop deletes
			// relationships from _mainPart while iterating.
			foreach (var rel in _mainPart.GetRelationships().Where(rel => rel.RelationshipType == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/header" || rel.RelationshipType == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/footer").ToArray())
			{
				PackagePart part = GetPackagePart(rel.TargetUri);
				ActivatePackagePart(part);
				HeaderFooter elem = ParseHeaderFooter(part);
				if (elem != null)
				{
					// Keyed by relationship ID; a null result is skipped, and a repeated ID would
					// overwrite the earlier entry.
					_headersFooters[rel.Id] = elem;
				}

				if (_options.PreserveUnsupportedFeatures)
				{
					foreach (string removed in _removedRelationships)
					{
						if (part.RelationshipExists(removed))
						{
							part.DeleteRelationship(removed);
						}
					}

					_mainPart.DeleteRelationship(rel.Id);
					_package.DeletePart(PackUriHelper.ResolvePartUri(_mainPart.Uri, rel.TargetUri));
				}
			}

			PackageRelationship footnotesRel = _mainPart.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/footnotes").FirstOrDefault();
			if (footnotesRel != null)
			{
				PackagePart part = GetPackagePart(footnotesRel.TargetUri);
				ActivatePackagePart(part);
				using (Stream stream = part.GetStream())
				{
					var doc = XDocument.Load(stream);
					ParseNotes(doc, _footnotes, NoteType.Footnote);
				}

				if (_options.PreserveUnsupportedFeatures)
				{
					foreach (string removed in _removedRelationships)
					{
						if (part.RelationshipExists(removed))
						{
							part.DeleteRelationship(removed);
						}
					}

					_mainPart.DeleteRelationship(footnotesRel.Id);
					_package.DeletePart(PackUriHelper.ResolvePartUri(_mainPart.Uri, footnotesRel.TargetUri));
				}
			}

			PackageRelationship endnotesRel = _mainPart.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/endnotes").FirstOrDefault();
			if (endnotesRel != null)
			{
				PackagePart part = GetPackagePart(endnotesRel.TargetUri);
				ActivatePackagePart(part);
				using (Stream stream = part.GetStream())
				{
					var doc = XDocument.Load(stream);
					ParseNotes(doc, _endnotes, NoteType.Endnote);
				}

				if (_options.PreserveUnsupportedFeatures)
				{
					foreach (string removed in _removedRelationships)
					{
						if (part.RelationshipExists(removed))
						{
							part.DeleteRelationship(removed);
						}
					}

					_mainPart.DeleteRelationship(endnotesRel.Id);
					_package.DeletePart(PackUriHelper.ResolvePartUri(_mainPart.Uri, endnotesRel.TargetUri));
				}
			}

			ActivatePackagePart(_mainPart);
			using (var stream = _mainPart.GetStream())
			{
				var doc = XDocument.Load(stream);
				ParseDocument(doc);

				// After ParseDocument, the root element keeps its own node but loses its children,
				// and the part is rewritten in place.
				if (_options.PreserveUnsupportedFeatures && doc.Root != null)
				{
					foreach (string removed in _removedRelationships)
					{
						if (_mainPart.RelationshipExists(removed))
						{
							_mainPart.DeleteRelationship(removed);
						}
					}

					doc.Root.RemoveNodes();
					// Truncating first stops leftover bytes of the longer original XML from
					// trailing after the shorter saved document.
					stream.SetLength(0);
					doc.Save(stream);
					stream.Flush();
				}
			}
		}

		/// <summary>
		/// The cast throws if options is not a DocxLoadOptions; _folder is the directory of a
		/// FileStream's file and null for any other stream.
		/// </summary>
		public DocumentCore LoadDocument(Stream stream, LoadOptions options)
		{
			_options = (DocxLoadOptions) options;
			_folder = stream is FileStream file ? Path.GetDirectoryName(file.Name) : null;
			_document = new DocumentCore();
			// this compatibility mode is for DOCX and follows Word 2010
			_document.Settings.CompatibilityMode = 14;
			// Reset runs after the new DocumentCore is created and before any part is parsed.
			Reset();


			if (_options.PreserveUnsupportedFeatures)
			{
				// Copying to a MemoryStream lets the package be opened read-write and altered
				// without touching the caller's stream.
				using (var memoryStream = new MemoryStream())
				{

					stream.CopyTo(memoryStream);

					using (_package = Package.Open(memoryStream, FileMode.Open, FileAccess.ReadWrite))
					{

						LoadParts();

						// Every remaining part whose content type is wordprocessingml, except
						// those with a .docx extension, has UpdateStyleRefs applied to its root
						// and is saved back.
						foreach (PackagePart part in _package.GetParts()) {

							string extFileLower = Path.GetExtension(part.Uri.OriginalString).ToLower();
							bool isWord = part.ContentType.ToLower().StartsWith("application/vnd.openxmlformats-officedocument.wordprocessingml");

							if (isWord && extFileLower != ".docx") {
								using (Stream stream1 = part.GetStream()) {
									XDocument doc = XDocument.Load(stream1);
									if (doc.Root != null)
									{
										UpdateStyleRefs(doc.Root);
									}
									stream1.SetLength(0);
									doc.Save(stream1);
									stream1.Flush();

								}
							}
						}
					}

					// The package is disposed by this point, so its changes are flushed into
					// memoryStream; the bytes are kept only when _hasPreservedInlines was set
					// during parsing.
					if (_hasPreservedInlines)
					{
						_document.Preservation.DocxData = memoryStream.ToArray();
					}
				}
			}
			else
			{
				// Read-only mode changes nothing in the package, so the caller's stream is left as
				// it was.
				using (_package = Package.Open(stream, FileMode.Open, FileAccess.Read))
				{
					LoadParts();
				}
			}

			return _document;
		}

		/// <summary>
		/// Stores the document and the options, which are null when loadOptions is not a
		/// DocxLoadOptions, and then throws NotSupportedException.
		/// </summary>
		public IEnumerable<Element> LoadContent(DocumentCore document, string text, LoadOptions loadOptions)
		{
			this._document = document;
			this._options = loadOptions as DocxLoadOptions;
			throw new NotSupportedException();
		}

		private Dictionary<string, XElement> _vmlShapeTemplates = new Dictionary<string, XElement>();

		private partial class VMLPathParser
		{
			private CustomGeometry _geo;
			private Size _size;

			private int[] _formulas;
			private MatchCollection _terms;
			private int _idx;

			private int[] ReadArgs()
			{
				var args = new List<int>();

				bool firstOrComma = true;
				bool parsed0 = false;
				++_idx;
				while (_idx < _terms.Count)
				{
					char c = _terms[_idx].Value[0];
					if (c == ',')
					{
						// The first comma, or a comma right after another comma, stands for a
						// missing value and so adds 0.
						if (parsed0 || firstOrComma)
							args.Add(0);
						parsed0 = true;
					}
					else if (c == '@')
					{
						parsed0 = false;
						int val;
						// A non-numeric "@" suffix, or one at or beyond the formula table's
						// length, adds 0.
						if (int.TryParse(_terms[_idx].Value.Substring(1), out val)
							&& val < _formulas.Length)
						{
							args.Add(_formulas[val]);
						}
						else
						{
							args.Add(0);
						}
					}
					else if ((c >= '0' && c <= '9')
						|| (c == '+' || c == '-'))
					{
						parsed0 = false;
						int val;
						// A number that fails to parse, such as a lone sign or one too large for
						// an int, adds 0.
						if (int.TryParse(_terms[_idx].Value, out val))
						{
							args.Add(val);
						}
						else
						{
							args.Add(0);
						}
					}
					else
					{
						break;
					}
					++_idx;
					firstOrComma = false;
				}
				if (parsed0)
					args.Add(0);
				// Steps back so that _idx rests on the last term consumed, or on the command
				// itself when no argument was read.
				--_idx;
				return args.ToArray();
			}

			/// <summary>
			/// Each call adds a new path sized to _size to _geo and starts it at moveTo.
			/// </summary>
			private CustomPath NewSubPath(Point moveTo)
			{
				CustomPath sub = _geo.AddPath(_size);
				sub.MoveTo(moveTo);
				return sub;
			}

			/// <summary>
			/// Applies the modes to each path from startIndex to the end of _geo, which covers the
			/// sub-paths added since that index was taken.
			/// </summary>
			private void SetFillAndStrokeMode(int startIndex, bool noFill, bool noStroke)
			{
				for (int i = startIndex; i < _geo.Count; i++)
				{
					_geo[i].FillMode = noFill ? PathFillMode.None : PathFillMode.Normal;
					_geo[i].Stroke = !noStroke;
				}
			}
		}
	}
}
