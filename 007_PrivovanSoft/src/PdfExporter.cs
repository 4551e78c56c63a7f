/*
 * Renders laid-out content into a new PDF and saves it to a stream. WriteToStream draws one layout
 * as a single page; Save draws each requested page of a document model, then applies the
 * (ColorStyle2, page number) items gathered meanwhile to the recorded pages. Both then add a
 * signature when configured, set encryption, copy document properties into metadata and save,
 * disposing the PDF in every case. Each renderer receives this exporter, and ResolveFont depends
 * on the options the running save call stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

internal sealed class PdfExporter : DocumentWriterBase2, IStreamSerializer
{
	public PdfExporter()
	{
		this.fontCache = new Dictionary<FontReader, FontMatch>();
		this.pages = new Dictionary<int, RotatedElement>();
		this.SetPageItems(new List<ValueTuple<ColorStyle2, int>>());
	}

	public PdfSaveOptions GetOptions()
	{
		return this.options;
	}

	private void SetOptions(PdfSaveOptions value)
	{
		this.options = value;
	}

	public List<ValueTuple<ColorStyle2, int>> GetPageItems()
	{
		return this.pageItems;
	}

	private void SetPageItems(List<ValueTuple<ColorStyle2, int>> value)
	{
		this.pageItems = value;
	}

	/// <summary>
	/// Returns the cached match for a FontReader seen before; otherwise it may pick a standard
	/// match, then falls back to a match already listed by PackageLocator or a new one, and caches
	/// the choice. Options must already be set by a save call when the font is not cached.
	/// </summary>
	public FontMatch ResolveFont(FontReader font)
	{
		if (!this.fontCache.TryGetValue(font, out var match))
		{
			// Standard matches are tried only with size optimisation on and a version value of 7
			// or lower; otherwise match is still null from the failed lookup and the fallback
			// below runs.
			if (this.GetOptions().GetOptimizeSize() && (int)this.GetOptions().GetPdfVersion() <= 7)
			{
				// The lowercased family name is tested against four embedded names in turn; for
				// the first three, bold weight and HasEmbeddingRestriction pick the variant, e.g.
				// bold without the restriction gives the Bold variant and both give BoldItalic,
				// while the fourth maps to Symbol alone.
				if (font.FamilyName().ToLower() == EmbeddedStrings.GetString(-1351951729))
				{
					if (font.IsBoldWeight() && font.HasEmbeddingRestriction())
					{
						match = FontMatch.HelveticaBoldItalic;
					}
					else if (font.HasEmbeddingRestriction())
					{
						match = FontMatch.HelveticaItalic;
					}
					else if (font.IsBoldWeight())
					{
						match = FontMatch.HelveticaBold;
					}
					else
					{
						match = FontMatch.Helvetica;
					}
				}
				else if (font.FamilyName().ToLower() == EmbeddedStrings.GetString(-1351951687))
				{
					if (font.IsBoldWeight() && font.HasEmbeddingRestriction())
					{
						match = FontMatch.TimesBoldItalic;
					}
					else if (font.HasEmbeddingRestriction())
					{
						match = FontMatch.TimesItalic;
					}
					else if (font.IsBoldWeight())
					{
						match = FontMatch.TimesBold;
					}
					else
					{
						match = FontMatch.TimesRoman;
					}
				}
				else if (font.FamilyName().ToLower() == EmbeddedStrings.GetString(-1351951705))
				{
					if (font.IsBoldWeight() && font.HasEmbeddingRestriction())
					{
						match = FontMatch.CourierBoldItalic;
					}
					else if (font.HasEmbeddingRestriction())
					{
						match = FontMatch.CourierItalic;
					}
					else if (font.IsBoldWeight())
					{
						match = FontMatch.CourierBold;
					}
					else
					{
						match = FontMatch.Courier;
					}
				}
				else if (font.FamilyName().ToLower() == EmbeddedStrings.GetString(-1351951653))
				{
					match = FontMatch.Symbol;
				}
				// A family matching none of the four leaves match null, so the method continues to
				// the lookup below instead of returning.
				if (match != null)
				{
					this.fontCache[font] = match;
					return match;
				}
			}
			// Reuses the first primary link whose face's font source equals this font; otherwise
			// wraps the font in a new FontFace and FontMatch.
			FontMatch known = PackageLocator.GetPrimaryLinks().FirstOrDefault((r) => r.GetFontFace().GetFontSource() == font);
			match = ((known != null) ? known : new FontMatch(new FontFace(font)));
			this.fontCache[font] = match;
		}
		return match;
	}

	/// <summary>
	/// Exports one layout as a one-page PDF; handler must be a PdfSaveOptions, or the cast throws
	/// InvalidCastException before any PDF is created.
	/// </summary>
	public void WriteToStream(PathBuilder2 layout, Stream stream, FileHandler handler)
	{
		this.SetOptions((PdfSaveOptions)handler);
		BlockLayout source = layout.Source();
		// Taken from the source's default value with an as-cast; its document properties are read
		// further down, so it must not be null.
		DocumentModel model = ((LinkedNode)source).GetDefaultValue() as DocumentModel;
		FlagSet flags = new FlagSet();
		flags.IsEnabled(true);
		PaintState state = new PaintState();
		state.iqp = flags;
		state.u = model;
		state.C = source;
		Document4 pdf = new Document4();
		try
		{
			RotatedElement page = pdf.GetPageCollection().msi();
			Bounds bounds = ((LinkedNode)source).GetBounds();
			page.u(bounds.U(), bounds.b());
			Document3 content = page.GetCachedView();
			content.MarkDirty();
			PdfCanvasRenderer renderer = new PdfCanvasRenderer(this, content);
			bounds = ((LinkedNode)source).GetBounds();
			// The matrix flips y and shifts it by bounds.b(): with b() = 792, a point at y = 100
			// lands at 692 and y = 0 at 792.
			source.RenderChildren(renderer, state, new AffineMatrix(1.0, 0.0, 0.0, -1.0, 0.0, bounds.b()));
			// Runs before Commit so that anything the renderer still holds is in the content when
			// it is committed.
			renderer.FlushPendingText();
			content.Commit(false);
			// A signature is added only when the options' ResourceInfo has content and the PDF has
			// no SignatureField among its annotations yet.
			if (this.GetOptions().GetImageOptions().HasContent())
			{
				IEnumerable<KeyNode> fields = pdf.GetAnnotations().Z();
				if (!fields.Any((KeyNode r) => r is SignatureField))
				{
					SignatureField field = pdf.GetAnnotations().Z().nkf();
					ResourceInfo info = this.GetOptions().GetImageOptions();
					// A blank GetMimeType means the certificate is loaded from GetRawBytes with
					// GetFileName as the X509Certificate2 password; otherwise both strings go to
					// the other CertificateSource constructor.
					CadesSigner signer = new CadesSigner(string.IsNullOrWhiteSpace(info.GetMimeType()) ? new CertificateSource(new System.Security.Cryptography.X509Certificates.X509Certificate2(info.GetRawBytes(), info.GetFileName())) : new CertificateSource(info.GetMimeType(), info.GetFileName()));
					signer.CommitmentType(info.GetSourceUrl());
					signer.Description(info.GetDescriptionText());
					signer.Location(info.GetContentId());
					field.AddSignatureField(signer);
				}
			}
			ExportOptions exportOptions = new ExportOptions();
			exportOptions.SetFileName(this.GetOptions().GetSourcePath());
			exportOptions.SetTargetVersion(new ObjectType?((ObjectType)this.GetOptions().GetPdfVersion()));
			exportOptions.SetIncludeHeaders(false);
			exportOptions.SetIncludeMetadata(false);
			// Encryption is set up only if at least one password is non-empty, and each password
			// is applied only when it is itself non-empty.
			if (!string.IsNullOrEmpty(this.GetOptions().GetTextOptions().OwnerPassword()) || !string.IsNullOrEmpty(this.GetOptions().GetTextOptions().UserPassword()))
			{
				PdfSecurity security = exportOptions.ResolveProfile();
				EncryptionSettings settings = this.GetOptions().GetTextOptions();
				if (!string.IsNullOrEmpty(settings.UserPassword()))
				{
					security.SetUserPassword(settings.UserPassword());
				}
				if (!string.IsNullOrEmpty(settings.OwnerPassword()))
				{
					security.SetOwnerPassword(settings.OwnerPassword());
				}
				security.SetPermissions((SignatureFlags)settings.Permissions());
				// EncryptionLevel value 0 selects 40-bit RC4; every other value selects 128-bit
				// RC4.
				security.SetEncryptionMethod(((int)settings.EncryptionLevel()) == 0 ? new CipherSpec(CipherMode.RC4, 40) : new CipherSpec(CipherMode.RC4, 128));
			}
			// A non-zero validation result adds a watermark whose text joins two embedded strings
			// around this library's assembly name; the last argument is true only for version
			// values 9 through 18.
			if ((int)LicenseValidator.ValidateKey(DocumentModel.CurrentFile) != 0)
			{
				string text = EmbeddedStrings.GetString(-1351951668) + typeof(DocumentModel).Assembly.GetName().Name + EmbeddedStrings.GetString(-1351951639);
				pdf.ApplyWatermark(text, EmbeddedStrings.GetString(-1351957235), (int)this.GetOptions().GetPdfVersion() >= 9 && (int)this.GetOptions().GetPdfVersion() <= 18);
			}
			// Each built-in property is passed to its own metadata setter only when non-empty.
			if (!string.IsNullOrEmpty(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Title]))
			{
				pdf.GetMetadata().b(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Title]);
			}
			if (!string.IsNullOrEmpty(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Subject]))
			{
				pdf.GetMetadata().U(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Subject]);
			}
			if (!string.IsNullOrEmpty(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Author]))
			{
				pdf.GetMetadata().Z(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Author]);
			}
			if (!string.IsNullOrEmpty(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Producer]))
			{
				pdf.GetMetadata().y(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Producer]);
			}
			if (!string.IsNullOrEmpty(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Creator]))
			{
				pdf.GetMetadata().u(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Creator]);
			}
			if (!string.IsNullOrEmpty(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Keywords]))
			{
				pdf.GetMetadata().C(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Keywords]);
			}
			DateTime dateTime;
			// Parsed with a culture-independent DateTimeFormatInfo and adjusted to universal time;
			// a missing or unparsable value is skipped.
			if (DateTime.TryParse(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.DateContentCreated], new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out dateTime))
			{
				pdf.GetMetadata().Z(new DateTimeOffset?(dateTime));
			}
			DateTime dateTime2;
			if (DateTime.TryParse(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.DateLastSaved], new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out dateTime2))
			{
				pdf.GetMetadata().u(new DateTimeOffset?(dateTime2));
			}
			pdf.SaveToStream(stream, exportOptions);
		}
		finally
		{
			// Runs in finally so the document is disposed even when rendering, signing or saving
			// throws.
			pdf.Dispose();
		}
	}

	/// <summary>
	/// Exports a model's pages with the same handler rule as WriteToStream. The page map and
	/// page-item list are cleared first, while the font cache carries over between calls.
	/// </summary>
	public void Save(DocumentModel model, Stream stream, FileHandler handler)
	{
		this.SetOptions((PdfSaveOptions)handler);
		int firstPage;
		int endPage;
		// Without a selection the end is GetFirstPage plus GetLastPage, e.g. 2 and 3 give 5; this
		// end only goes to the TreeWalker, as the loop runs to the count of walker.Z().
		if (this.GetOptions().GetSelectedPages().Length == 0)
		{
			firstPage = this.GetOptions().GetFirstPage();
			endPage = this.GetOptions().GetFirstPage() + this.GetOptions().GetLastPage();
		}
		else
		{
			// The range spans the smallest to the largest selected index plus one, e.g. {4, 1, 6}
			// gives 1 and 7; the length check above keeps Min and Max off an empty array.
			firstPage = this.GetOptions().GetSelectedPages().Min();
			endPage = this.GetOptions().GetSelectedPages().Max() + 1;
		}
		this.pages.Clear();
		this.GetPageItems().Clear();
		Document4 pdf = new Document4();
		try
		{
			TreeWalker walker = new TreeWalker(model, this.GetOptions().GetSecurity(), endPage);
			for (int pageIndex = firstPage; pageIndex < walker.Z().Count; pageIndex++)
			{
				// Each index is checked against the whole selection, so a duplicated index still
				// renders its page once.
				if (this.GetOptions().GetSelectedPages().Length == 0 || this.GetOptions().GetSelectedPages().Any((int r) => r == pageIndex))
				{
					BlockLayout source = walker.Z()[pageIndex].Z();
					FlagSet flags = new FlagSet();
					flags.IsEnabled(true);
					PaintState state = new PaintState();
					state.iqp = flags;
					state.u = ((LinkedNode)source).GetDefaultValue() as DocumentModel;
					state.C = source;
					RotatedElement page = pdf.GetPageCollection().msi();
					Bounds bounds = ((LinkedNode)source).GetBounds();
					page.u(bounds.U(), bounds.b());
					// Keys are 1-based, index 0 is stored under 1; the page-item tuples are looked
					// up by these keys after the loop.
					this.pages[pageIndex + 1] = page;
					Document3 content = page.GetCachedView();
					content.MarkDirty();
					PdfCanvasRenderer renderer = new PdfCanvasRenderer(this, content);
					bounds = ((LinkedNode)source).GetBounds();
					source.RenderChildren(renderer, state, new AffineMatrix(1.0, 0.0, 0.0, -1.0, 0.0, bounds.b()));
					renderer.FlushPendingText();
					content.Commit(false);
				}
			}
			// Each item is applied with FitPage to the page stored under its number; numbers of
			// pages not rendered are skipped.
			foreach (ValueTuple<ColorStyle2, int> valueTuple in this.GetPageItems())
			{
				RotatedElement target;
				if (this.pages.TryGetValue(valueTuple.Item2, out target))
				{
					valueTuple.Item1.CreateColor(target, ActionOptions.FitPage, Array.Empty<double?>());
				}
			}
			if (this.GetOptions().GetImageOptions().HasContent())
			{
				IEnumerable<KeyNode> fields = pdf.GetAnnotations().Z();
				if (!fields.Any((KeyNode r) => r is SignatureField))
				{
					SignatureField field = pdf.GetAnnotations().Z().nkf();
					ResourceInfo info = this.GetOptions().GetImageOptions();
					CadesSigner signer = new CadesSigner(string.IsNullOrWhiteSpace(info.GetMimeType()) ? new CertificateSource(new System.Security.Cryptography.X509Certificates.X509Certificate2(info.GetRawBytes(), info.GetFileName())) : new CertificateSource(info.GetMimeType(), info.GetFileName()));
					signer.CommitmentType(info.GetSourceUrl());
					signer.Description(info.GetDescriptionText());
					signer.Location(info.GetContentId());
					field.AddSignatureField(signer);
				}
			}
			ExportOptions exportOptions = new ExportOptions();
			exportOptions.SetFileName(this.GetOptions().GetSourcePath());
			exportOptions.SetTargetVersion(new ObjectType?((ObjectType)this.GetOptions().GetPdfVersion()));
			exportOptions.SetIncludeHeaders(false);
			exportOptions.SetIncludeMetadata(false);
			if (!string.IsNullOrEmpty(this.GetOptions().GetTextOptions().OwnerPassword()) || !string.IsNullOrEmpty(this.GetOptions().GetTextOptions().UserPassword()))
			{
				PdfSecurity security = exportOptions.ResolveProfile();
				EncryptionSettings settings = this.GetOptions().GetTextOptions();
				if (!string.IsNullOrEmpty(settings.UserPassword()))
				{
					security.SetUserPassword(settings.UserPassword());
				}
				if (!string.IsNullOrEmpty(settings.OwnerPassword()))
				{
					security.SetOwnerPassword(settings.OwnerPassword());
				}
				security.SetPermissions((SignatureFlags)settings.Permissions());
				security.SetEncryptionMethod(((int)settings.EncryptionLevel()) == 0 ? new CipherSpec(CipherMode.RC4, 40) : new CipherSpec(CipherMode.RC4, 128));
			}
			if (!string.IsNullOrEmpty(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Title]))
			{
				pdf.GetMetadata().b(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Title]);
			}
			if (!string.IsNullOrEmpty(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Subject]))
			{
				pdf.GetMetadata().U(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Subject]);
			}
			if (!string.IsNullOrEmpty(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Author]))
			{
				pdf.GetMetadata().Z(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Author]);
			}
			if (!string.IsNullOrEmpty(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Producer]))
			{
				pdf.GetMetadata().y(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Producer]);
			}
			if (!string.IsNullOrEmpty(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Creator]))
			{
				pdf.GetMetadata().u(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Creator]);
			}
			if (!string.IsNullOrEmpty(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Keywords]))
			{
				pdf.GetMetadata().C(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Keywords]);
			}
			DateTime dateTime;
			if (DateTime.TryParse(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.DateContentCreated], new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out dateTime))
			{
				pdf.GetMetadata().Z(new DateTimeOffset?(dateTime));
			}
			DateTime dateTime2;
			if (DateTime.TryParse(model.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.DateLastSaved], new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out dateTime2))
			{
				pdf.GetMetadata().u(new DateTimeOffset?(dateTime2));
			}
			pdf.SaveToStream(stream, exportOptions);
		}
		finally
		{
			pdf.Dispose();
		}
	}

	/// <summary>
	/// Never cleared here, so matches live as long as this exporter.
	/// </summary>
	private readonly Dictionary<FontReader, FontMatch> fontCache;

	/// <summary>
	/// Rendered pages keyed by 1-based number, rebuilt on each Save.
	/// </summary>
	private readonly Dictionary<int, RotatedElement> pages;

	/// <summary>
	/// Set at the start of each save call; ResolveFont reads it through GetOptions.
	/// </summary>
	private PdfSaveOptions options;

	/// <summary>
	/// Cleared at the start of Save and applied to the rendered pages afterwards.
	/// </summary>
	private List<ValueTuple<ColorStyle2, int>> pageItems;
}
