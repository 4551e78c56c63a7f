/*
 * Renders document pages into a new PDF model and writes it to a stream, for either a single
 * pre-laid-out page (SavePage) or a paginated range of a whole document (SaveDocument). Each save
 * first stores its options on the instance, and ResolveFont and the rendering path read those
 * stored options. A DocumentPainter built around this exporter draws each layout into the page's
 * content writer, and it calls back into ResolveFont to map fonts to PDF font targets. Each save
 * path then applies a signature, encryption, compliance and document-info settings before writing
 * the model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

/// <summary>
/// One instance keeps its font cache across saves. It also keeps the options and page bookkeeping
/// of whichever save ran last, so concurrent saves on a shared instance would see each other's
/// state.
/// </summary>
internal sealed class PdfDocumentSaver : IPageExporter, RtfWriterBase
{
	/// <summary>
	/// Maps each requested font to its resolved target. It is never cleared, so a font resolved in
	/// one save is reused by later saves on the same instance.
	/// </summary>
	private readonly Dictionary<EmbeddedFont, TargetAddress> fontCache = new Dictionary<EmbeddedFont, TargetAddress>();
	/// <summary>
	/// Keyed by 1-based page number (pageIndex + 1) and refilled on every SaveDocument call, so
	/// that page destinations can be bound to the rendered PdfPage.
	/// </summary>
	private readonly Dictionary<int, PdfPage> pagesByNumber = new Dictionary<int, PdfPage>();
	private PdfSaveOptions saveOptions;
	/// <summary>
	/// Each pair holds a destination and the 1-based number of the page it should point to. After
	/// SaveDocument renders its pages, every pair whose number was rendered is bound to that page.
	/// </summary>
	private List<(PageDestination page, int docIndex)> pageDestinations = new List<(PageDestination, int)>();

	/// <summary>
	/// Returns the options stored by the most recent SavePage or SaveDocument call. Before either
	/// has run it returns null, and ResolveFont would then fail when it reads UseCoreFonts.
	/// </summary>
	public PdfSaveOptions SaveOptions()
	{
		return this.saveOptions;
	}

	private void SetSaveOptions(PdfSaveOptions options)
	{
		this.saveOptions = options;
	}

	public List<(PageDestination page, int docIndex)> GetPageDestinations()
	{
		return this.pageDestinations;
	}

	private void SetPageDestinations(List<(PageDestination page, int docIndex)> destinations)
	{
		this.pageDestinations = destinations;
	}

	/// <summary>
	/// Returns the cached target when one exists. Otherwise it tries a standard core-font mapping,
	/// then an already loaded font, and finally creates a new embedded font file.
	/// </summary>
	public TargetAddress ResolveFont(EmbeddedFont font)
	{
		TargetAddress target;
		// When the lookup misses, target is left null, and the check further down depends on that
		// to detect that no core family matched.
		if (!this.fontCache.TryGetValue(font, out target))
		{
			// Core-font substitution only applies when the options ask for it and the compliance
			// value is 7 or lower. Higher values always fall through to the embedded-font path.
			if (this.SaveOptions().UseCoreFonts
			    && (int)this.SaveOptions().Compliance <= 7)
			{
				// The family name is lowercased, so the table entries it is compared with are
				// matched without regard to case.
				string text = font.GetFamilyName().ToLower();
				if (text == StringTable.Get(-1806945224))
				{
					// Bold and italic must be tested together first, because the single-style
					// branches would otherwise catch a bold italic font.
					if (font.IsBold() && font.IsItalic())
					{
						target = TargetAddress.HelveticaBoldOblique;
					}
					else if (font.IsItalic())
					{
						target = TargetAddress.HelveticaOblique;
					}
					else if (font.IsBold())
					{
						target = TargetAddress.HelveticaBold;
					}
					else
					{
						target = TargetAddress.Helvetica;
					}
				}
				else if (text == StringTable.Get(-1806945246))
				{
					if (font.IsBold() && font.IsItalic())
					{
						target = TargetAddress.TimesBoldItalic;
					}
					else if (font.IsItalic())
					{
						target = TargetAddress.TimesItalic;
					}
					else if (font.IsBold())
					{
						target = TargetAddress.TimesBold;
					}
					else
					{
						target = TargetAddress.TimesRoman;
					}
				}
				else if (text == StringTable.Get(-1806945264))
				{
					if (font.IsBold() && font.IsItalic())
					{
						target = TargetAddress.CourierBoldOblique;
					}
					else if (font.IsItalic())
					{
						target = TargetAddress.CourierOblique;
					}
					else if (font.IsBold())
					{
						target = TargetAddress.CourierBold;
					}
					else
					{
						target = TargetAddress.Courier;
					}
				}
				else if (text == StringTable.Get(-1806945276))
				{
					// This family maps to one target whatever the bold or italic flags are.
					target = TargetAddress.Symbol;
				}
				// Null here means the family matched none of the four names, so resolution
				// continues with loaded or embedded fonts instead of caching a null entry.
				if (target != null)
				{
					this.fontCache[font] = target;
					return target;
				}
			}
			// A font that is already loaded is reused when its font file wraps the same
			// EmbeddedFont (compared with ==), which avoids embedding a second copy.
			TargetAddress found = System.Linq.Enumerable.FirstOrDefault(FontCache.GetLoadedFonts(),
				(TargetAddress candidate) => candidate.GetFontFile().GetFont() == font);
			target = found ?? new TargetAddress(new FontFile2(font));
			this.fontCache[font] = target;
		}
		return target;
	}

	/// <summary>
	/// Renders one already laid-out page as a one-page PDF. Document metadata comes from the
	/// layout's padding object cast to DocumentCore.
	/// </summary>
	public void SavePage(DocumentPage page, Stream stream, SaveOptions options)
	{
		this.SetSaveOptions((PdfSaveOptions)options);
		PageLayout layout = page.GetLayout();
		// The `as` cast gives null if the padding object is not a DocumentCore. The metadata steps
		// further down dereference this value.
		DocumentCore documentCore = layout.GetPadding() as DocumentCore;
		RenderOptions renderOptions = new RenderOptions
		{
			PaginatorOptions = new PaginatorOptions
			{
				UpdateFields = true
			},
			Document = documentCore,
			Layout = layout
		};
		using (DocumentModel model = new DocumentModel())
		{
			PdfPage pdfPage = model.GetPages().Add();
			Rectangle rect = layout.Bounds();
			pdfPage.SetSize(rect.Width, rect.Height);
			OutputWriter writer = pdfPage.GetContentWriter();
			writer.Begin();
			DocumentPainter painter = new DocumentPainter(this, writer);
			rect = layout.Bounds();
			// This matrix flips the y axis and shifts it by the page height, mapping layout y to
			// height − y. On a 792-high page, layout y = 100 lands at PDF y = 692, and layout y =
			// 0 lands at the top edge.
			layout.Render(painter, renderOptions,
				new Matrix(1.0, 0.0, 0.0, -1.0, 0.0, rect.Height));
			// Pending text is flushed before End so that the last buffered run reaches the content
			// stream.
			painter.FlushPendingRun();
			writer.End(false);
			// A signature field is added only when a signature is configured and the form has no
			// signature field yet, so any existing field is left in place.
			if (this.SaveOptions().DigitalSignature.IsConfigured()
			    && !System.Linq.Enumerable.Any(model.GetForm().GetFields(), (FormField field) => field is SignatureField))
			{
				SignatureField signatureField = model.GetForm().GetFields().AddSignature();
				PdfDigitalSignatureDetails pdfDigitalSignatureDetails
					= this.SaveOptions().DigitalSignature;
				// A blank or whitespace CertificatePath selects the in-memory CertificateBytes.
				// Any other path is passed to the signer as a file path together with the
				// password.
				SignatureSettings signatureSettings = new SignatureSettings(string.IsNullOrWhiteSpace(pdfDigitalSignatureDetails.CertificatePath)
					? new SignerBase(new X509Certificate2(pdfDigitalSignatureDetails.CertificateBytes,
						pdfDigitalSignatureDetails.CertificatePassword))
					: new SignerBase(pdfDigitalSignatureDetails.CertificatePath,
						pdfDigitalSignatureDetails.CertificatePassword));
				signatureSettings.SetReason(pdfDigitalSignatureDetails.Reason);
				signatureSettings.SetLocation(pdfDigitalSignatureDetails.Location);
				signatureSettings.SetContactInfo(pdfDigitalSignatureDetails.ContactInfo);
				signatureField.SetSignature(signatureSettings);
			}
			WriteOptions writeOptions = new WriteOptions();
			writeOptions.SetFacturXml(this.SaveOptions().FacturXXML);
			writeOptions.SetCompliance(new LineUnit?((LineUnit)this.SaveOptions().Compliance));
			writeOptions.SetIncremental(false);
			writeOptions.SetLinearized(false);
			// Encryption is set up only when at least one password is non-empty. Each password is
			// applied only if it is itself non-empty.
			if (!string.IsNullOrEmpty(this.SaveOptions().EncryptionDetails.OwnerPassword)
				|| !string.IsNullOrEmpty(this.SaveOptions().EncryptionDetails.UserPassword))
			{
				EncryptionSettings encryption = writeOptions.GetEncryption();
				PdfEncryptionDetails encryptionDetails
					= this.SaveOptions().EncryptionDetails;
				if (!string.IsNullOrEmpty(encryptionDetails.UserPassword))
				{
					encryption.SetUserPassword(encryptionDetails.UserPassword);
				}
				if (!string.IsNullOrEmpty(encryptionDetails.OwnerPassword))
				{
					encryption.SetOwnerPassword(encryptionDetails.OwnerPassword);
				}
				encryption.SetPermissions((PermissionFlags)encryptionDetails.Permissions);
				// An EncryptionAlgorithm of 0 selects a 40-bit RC4 key, and any other value
				// selects a 128-bit RC4 key.
				encryption.SetCipher((encryptionDetails.EncryptionAlgorithm == 0)
					? new CipherSpec(CipherKind.RC4, 40)
					: new CipherSpec(CipherKind.RC4, 128));
			}
			// When the license source is not registered, a notice is added to the model. Its third
			// argument is true only for compliance values from 9 through 18 inclusive.
			if (CorePropertiesSource.GetStatus(DocumentCore.LicenseSource)
				!= SourceStatus.Registered)
			{
				string text = StringTable.Get(-1806945161)
					+ typeof(DocumentCore).Assembly.GetName().Name
					+ StringTable.Get(-1806945198);
				model.AddNotice(text, StringTable.Get(-1806944330),
					(int)this.SaveOptions().Compliance >= 9
					&& (int)this.SaveOptions().Compliance <= 18);
			}
			// Each built-in property is copied into the PDF info only when it is non-empty, so
			// blank values leave the model's defaults untouched.
			if (!string.IsNullOrEmpty(documentCore.Properties.BuiltIn[BuiltInDocumentProperty.Title]))
			{
				model.GetInfo().SetTitle(documentCore.Properties.BuiltIn[BuiltInDocumentProperty.Title]);
			}
			if (!string.IsNullOrEmpty(documentCore.Properties.BuiltIn[BuiltInDocumentProperty.Subject]))
			{
				model.GetInfo().SetSubject(documentCore.Properties.BuiltIn[BuiltInDocumentProperty.Subject]);
			}
			if (!string.IsNullOrEmpty(documentCore.Properties.BuiltIn[BuiltInDocumentProperty.Author]))
			{
				model.GetInfo().SetAuthor(documentCore.Properties.BuiltIn[BuiltInDocumentProperty.Author]);
			}
			if (!string.IsNullOrEmpty(documentCore.Properties.BuiltIn[BuiltInDocumentProperty.Producer]))
			{
				model.GetInfo().SetProducer(documentCore.Properties.BuiltIn[BuiltInDocumentProperty.Producer]);
			}
			if (!string.IsNullOrEmpty(documentCore.Properties.BuiltIn[BuiltInDocumentProperty.Creator]))
			{
				model.GetInfo().SetCreator(documentCore.Properties.BuiltIn[BuiltInDocumentProperty.Creator]);
			}
			if (!string.IsNullOrEmpty(documentCore.Properties.BuiltIn[BuiltInDocumentProperty.Keywords]))
			{
				model.GetInfo().SetKeywords(documentCore.Properties.BuiltIn[BuiltInDocumentProperty.Keywords]);
			}
			DateTime dateTime;
			// Dates are parsed with a fresh DateTimeFormatInfo and adjusted to UTC. A value that
			// fails to parse leaves the date unset rather than throwing.
			if (DateTime.TryParse(
				documentCore.Properties.BuiltIn[BuiltInDocumentProperty.DateContentCreated],
				new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out dateTime))
			{
				model.GetInfo().SetCreationDate(new DateTimeOffset(dateTime));
			}
			if (DateTime.TryParse(
				documentCore.Properties.BuiltIn[BuiltInDocumentProperty.DateLastSaved],
				new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out dateTime))
			{
				model.GetInfo().SetModificationDate(new DateTimeOffset(dateTime));
			}
			model.Save(stream, writeOptions);
		}
	}

	/// <summary>
	/// Paginates the document and renders either a contiguous range or an explicit set of pages. It
	/// then binds the collected destinations, applies the same signature, encryption and metadata
	/// steps as SavePage, and writes the result.
	/// </summary>
	public void SaveDocument(DocumentCore document, Stream stream, SaveOptions options)
	{
		this.SetSaveOptions((PdfSaveOptions)options);
		int num;
		int num2;
		// With no selected pages, the range is PageIndex up to, but not including, PageIndex +
		// PageCount. Otherwise it spans the smallest to the largest selected index, for example
		// {2, 5} gives 2 to 6.
		if (this.SaveOptions().SelectedPages.Length == 0)
		{
			num = this.SaveOptions().PageIndex;
			num2 = this.SaveOptions().PageIndex + this.SaveOptions().PageCount;
		}
		else
		{
			num = this.SaveOptions().SelectedPages.Min();
			num2 = this.SaveOptions().SelectedPages.Max() + 1;
		}
		// Both collections are cleared so that pages and destinations from an earlier save on this
		// instance cannot be bound into this document.
		this.pagesByNumber.Clear();
		this.GetPageDestinations().Clear();
		using (DocumentModel model = new DocumentModel())
		{
			// The exclusive end index num2 is passed to the paginator. The loop bound, however, is
			// the paginator's actual page count.
			DocumentPaginator documentPaginator
				= new DocumentPaginator(document, this.SaveOptions().PaginatorOptions, num2);
			for (int pageIndex = num; pageIndex < documentPaginator.Pages.Count; pageIndex++)
			{
				// Within the range, only listed indices are rendered when a selection exists. For
				// {2, 5}, indices 3 and 4 are skipped.
				if (this.SaveOptions().SelectedPages.Length == 0
					|| System.Linq.Enumerable.Any(this.SaveOptions().SelectedPages, (int selected) => selected == pageIndex))
				{
					PageLayout layout = documentPaginator.Pages[pageIndex].GetLayout();
					RenderOptions renderOptions = new RenderOptions
					{
						PaginatorOptions = new PaginatorOptions
						{
							UpdateFields = true
						},
						Document = layout.GetPadding() as DocumentCore,
						Layout = layout
					};
					PdfPage pdfPage = model.GetPages().Add();
					Rectangle rect = layout.Bounds();
					pdfPage.SetSize(rect.Width, rect.Height);
					// Registered under a 1-based number, because destinations record 1-based page
					// numbers.
					pagesByNumber[pageIndex + 1] = pdfPage;
					OutputWriter writer = pdfPage.GetContentWriter();
					writer.Begin();
					DocumentPainter painter = new DocumentPainter(this, writer);
					rect = layout.Bounds();
					layout.Render(painter, renderOptions,
						new Matrix(1.0, 0.0, 0.0, -1.0, 0.0, rect.Height));
					painter.FlushPendingRun();
					writer.End(false);
				}
			}
			// Any destination whose page number was not rendered in this save keeps no target.
			foreach ((PageDestination destination, int pageNumber) in GetPageDestinations())
			{
				PdfPage pdfPage;
				if (pagesByNumber.TryGetValue(pageNumber, out pdfPage))
				{
					// Each bound destination uses FitPage zoom with no extra coordinates.
					destination.SetTarget(pdfPage, ZoomMode.FitPage, Array.Empty<double?>());
				}
			}
			if (this.SaveOptions().DigitalSignature.IsConfigured()
			    && !System.Linq.Enumerable.Any(model.GetForm().GetFields(), (FormField field) => field is SignatureField))
			{
				SignatureField signatureField = model.GetForm().GetFields().AddSignature();
				PdfDigitalSignatureDetails pdfDigitalSignatureDetails
					= this.SaveOptions().DigitalSignature;
				SignatureSettings signatureSettings = new SignatureSettings(string.IsNullOrWhiteSpace(pdfDigitalSignatureDetails.CertificatePath)
					? new SignerBase(new X509Certificate2(pdfDigitalSignatureDetails.CertificateBytes,
						pdfDigitalSignatureDetails.CertificatePassword))
					: new SignerBase(pdfDigitalSignatureDetails.CertificatePath,
						pdfDigitalSignatureDetails.CertificatePassword));
				signatureSettings.SetReason(pdfDigitalSignatureDetails.Reason);
				signatureSettings.SetLocation(pdfDigitalSignatureDetails.Location);
				signatureSettings.SetContactInfo(pdfDigitalSignatureDetails.ContactInfo);
				signatureField.SetSignature(signatureSettings);
			}
			WriteOptions writeOptions = new WriteOptions();
			writeOptions.SetFacturXml(this.SaveOptions().FacturXXML);
			writeOptions.SetCompliance(new LineUnit?((LineUnit)this.SaveOptions().Compliance));
			writeOptions.SetIncremental(false);
			writeOptions.SetLinearized(false);
			if (!string.IsNullOrEmpty(this.SaveOptions().EncryptionDetails.OwnerPassword)
				|| !string.IsNullOrEmpty(this.SaveOptions().EncryptionDetails.UserPassword))
			{
				EncryptionSettings encryption = writeOptions.GetEncryption();
				PdfEncryptionDetails encryptionDetails
					= this.SaveOptions().EncryptionDetails;
				if (!string.IsNullOrEmpty(encryptionDetails.UserPassword))
				{
					encryption.SetUserPassword(encryptionDetails.UserPassword);
				}
				if (!string.IsNullOrEmpty(encryptionDetails.OwnerPassword))
				{
					encryption.SetOwnerPassword(encryptionDetails.OwnerPassword);
				}
				encryption.SetPermissions((PermissionFlags)encryptionDetails.Permissions);
				encryption.SetCipher((encryptionDetails.EncryptionAlgorithm == 0)
					? new CipherSpec(CipherKind.RC4, 40)
					: new CipherSpec(CipherKind.RC4, 128));
			}
			// The metadata comes from the source document itself here, not from a page's padding
			// object as in SavePage.
			if (!string.IsNullOrEmpty(document.Properties.BuiltIn[BuiltInDocumentProperty.Title]))
			{
				model.GetInfo().SetTitle(document.Properties.BuiltIn[BuiltInDocumentProperty.Title]);
			}
			if (!string.IsNullOrEmpty(document.Properties.BuiltIn[BuiltInDocumentProperty.Subject]))
			{
				model.GetInfo().SetSubject(document.Properties.BuiltIn[BuiltInDocumentProperty.Subject]);
			}
			if (!string.IsNullOrEmpty(document.Properties.BuiltIn[BuiltInDocumentProperty.Author]))
			{
				model.GetInfo().SetAuthor(document.Properties.BuiltIn[BuiltInDocumentProperty.Author]);
			}
			if (!string.IsNullOrEmpty(document.Properties.BuiltIn[BuiltInDocumentProperty.Producer]))
			{
				model.GetInfo().SetProducer(document.Properties.BuiltIn[BuiltInDocumentProperty.Producer]);
			}
			if (!string.IsNullOrEmpty(document.Properties.BuiltIn[BuiltInDocumentProperty.Creator]))
			{
				model.GetInfo().SetCreator(document.Properties.BuiltIn[BuiltInDocumentProperty.Creator]);
			}
			if (!string.IsNullOrEmpty(document.Properties.BuiltIn[BuiltInDocumentProperty.Keywords]))
			{
				model.GetInfo().SetKeywords(document.Properties.BuiltIn[BuiltInDocumentProperty.Keywords]);
			}
			DateTime dateTime;
			if (DateTime.TryParse(
				document.Properties.BuiltIn[BuiltInDocumentProperty.DateContentCreated],
				new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out dateTime))
			{
				model.GetInfo().SetCreationDate(new DateTimeOffset(dateTime));
			}
			if (DateTime.TryParse(
				document.Properties.BuiltIn[BuiltInDocumentProperty.DateLastSaved],
				new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out dateTime))
			{
				model.GetInfo().SetModificationDate(new DateTimeOffset(dateTime));
			}
			// The model is written while still inside the using block, since disposal at the end
			// of the block would come too late for Save.
			model.Save(stream, writeOptions);
		}
	}
}
