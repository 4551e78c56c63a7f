/*
 * Carries the state of one import of content from a source document into a different destination
 * document. GetOrAddStyle maps each source style to a destination style, caching the answer in a
 * mapping dictionary that only accepts source-to-destination pairs of the same style type. How a
 * style is matched depends on ImportMode; unmatched styles are handed to the style's own Export
 * with this session. Bookmark and comment dictionaries are exposed for other import code to record
 * its own correspondences across the same session.
 */
using System;
using System.Collections.Generic;
namespace PrivovanSoft.Document
{
	internal sealed class ImportSession
	{
		#region private fields

		private DocumentCore sourceDocument;
		private DocumentCore destinationDocument;
		private StyleImportingMode importMode;
		/// <summary>
		/// Cache of resolved style pairs; consulted first so each source style is matched at most
		/// once per session while it stays mapped.
		/// </summary>
		private readonly MappingDictionary mapping;
		private Dictionary<string, string> bookmarks;
		private readonly Dictionary<Comment, Comment> comments;

		#endregion

		#region private classes

		/// <summary>
		/// Dictionary whose ValidateKeyValue rejects pairs that are not source-to-destination or
		/// that differ in StyleType.
		/// </summary>
		private sealed class MappingDictionary : DictionaryBase<Style, Style>
		{
			private DocumentCore sourceDocument;
			private DocumentCore destinationDocument;

			public MappingDictionary(DocumentCore sourceDocument, DocumentCore destinationDocument)
			: base(false, (IEqualityComparer<Style>)null)
			{
				this.sourceDocument = sourceDocument;
				this.destinationDocument = destinationDocument;
			}

			protected override bool ValidateKeyValue(Style key, Style value)
			{
				if (key.Document != this.sourceDocument)
					return false;

				if (value.Document != this.destinationDocument)
					return false;

				if (key.StyleType != value.StyleType)
					return false;

				return true;
			}
		}
		#endregion

		#region constructors

		public ImportSession(DocumentCore sourceDocument, DocumentCore destinationDocument,
		StyleImportingMode importMode)
		{
			// Both documents are required, and importing a document into itself is rejected.
			if (sourceDocument == null || destinationDocument == null)
				throw new ArgumentNullException();

			if (sourceDocument== destinationDocument)
				throw new ArgumentException();

			this.sourceDocument = sourceDocument;
			this.destinationDocument = destinationDocument;
			this.importMode = importMode;
			this.bookmarks = new Dictionary<string, string>();
			this.comments = new Dictionary<Comment, Comment>();
			this.mapping = new MappingDictionary(sourceDocument, destinationDocument);
		}

		/// <summary>
		/// Defaults to reusing destination styles that share a name.
		/// </summary>
		public ImportSession(DocumentCore sourceDocument, DocumentCore destinationDocument)
		: this(sourceDocument, destinationDocument, StyleImportingMode.UseDestinationStyles)
		{
		}
		#endregion

		#region public properties

		public DocumentCore SourceDocument
		{
			get { return this.sourceDocument; }
		}

		public DocumentCore DestinationDocument
		{
			get { return this.destinationDocument; }
		}

		public StyleImportingMode ImportMode
		{
			get { return importMode; }
			set { importMode = value; }
		}

		public IDictionary<Style, Style> Mapping
		{
			get { return mapping; }
		}
		#endregion

		#region internal properties

		internal Dictionary<string, string> Bookmarks
		{
			get { return this.bookmarks; }
		}

		internal Dictionary<Comment, Comment> Comments
		{
			get { return this.comments; }
		}
		#endregion

		#region internal methods

		/// <summary>
		/// Returns the cached destination style if present, else tries the mode's match rule, and
		/// only when that fails falls back to style.Export(this).
		/// </summary>
		internal Style GetOrAddStyle(Style style)
		{
			Style destinationStyle;

			if (this.Mapping.TryGetValue(style, out destinationStyle))
				return destinationStyle;

			switch (this.ImportMode)
			{
				case StyleImportingMode.UseDestinationStyles:
					{
						// Matches by name but accepts only a style of the same type; a same-named
						// style of another type falls through to Export.
						destinationStyle = this.DestinationDocument.Styles[style.Name];

						if (destinationStyle != null && destinationStyle.StyleType == style.StyleType)
						{
							this.Mapping[style] = destinationStyle;
							return destinationStyle;
						}

						break;
					}

				case StyleImportingMode.KeepDifferentStyles:
					{
						// Takes the first destination style that compares equal by content; any
						// other mode goes straight to Export.
						foreach (Style styleFromCollection in this.DestinationDocument.Styles)
						{
							if (style.Equals((object)styleFromCollection))
							{
								this.Mapping[style] = styleFromCollection;
								return styleFromCollection;
							}
						}

						break;
					}
			}

			return style.Export(this);
		}
		#endregion
	}
}
