/*
 * Export settings for a file handler that reports "PDF" and returns a new PdfExporter on each
 * GetFormatInfo call. The constructor applies its defaults through the setters, so their clamping
 * and side effects apply from the start. The page-range setters clamp their input and reset the
 * selected pages to an empty array. The editing and printing restrictions are stored as the
 * IsHidden and IsPinned flags of a FlagSet, and replacing that FlagSet carries the current flags
 * over.
 */
using System;

internal sealed class PdfSaveOptions : FileHandler
{
    private string sourcePath;

    private ResourceInfo imageOptions;

	private EncryptionSettings textOptions;

	private PdfVersion pdfVersion;

	private bool preserveLayout;

	private bool includeHidden;

	private bool embedImages;

	private bool linkAnnotations;

	private bool optimizeSize;

	private int firstPage;

	private int lastPage;

	private int[] selectedPages;

	private FlagSet security;

    public PdfSaveOptions()
    {
        imageOptions = new ResourceInfo();
        textOptions = new EncryptionSettings();
        sourcePath = string.Empty;
        // After construction selectedPages is an empty array, because each page-range setter
        // resets it.
        SetPreserveLayout(false);
		SetPdfVersion(PdfVersion.PDF_15);
		SetIncludeHidden(true);
		SetEmbedImages(true);
		SetLinkAnnotations(true);
		SetOptimizeSize(false);
		SetFirstPage(0);
		SetLastPage(int.MaxValue);
		// Must come before the two restriction setters, which read through GetSecurity().
		security = new FlagSet();
		SetRestrictEditing(true);
		SetRestrictPrinting(true);
	}

	internal override IStreamSerializer GetFormatInfo()
	{
		return new PdfExporter();
	}

	public string GetSourcePath()
	{
		return sourcePath;
	}

	/// <summary>
	/// Only stores the path.
	/// </summary>
	public void CreateForPath(string value)
	{
		sourcePath = value;
	}

	public override string GetFormatName()
	{
		return "PDF";
	}

	public ResourceInfo GetImageOptions()
	{
		return imageOptions;
	}

	public EncryptionSettings GetTextOptions()
	{
		return textOptions;
	}

    /// <summary>
    /// Gets value that determines the version of PDF document format.
    /// The default value is <see cref="PdfVersion.PDF_15"/>
    /// </summary>
    public PdfVersion GetPdfVersion()
	{
		return pdfVersion;
	}

	/// <summary>
	/// Sets value that determines the version of PDF document format.
	/// The default value is <see cref="PdfVersion.PDF_15"/>
	/// </summary>
	public void SetPdfVersion(PdfVersion value)
	{
		pdfVersion = value;
	}

	public bool GetPreserveLayout()
	{
		return preserveLayout;
	}

	public void SetPreserveLayout(bool value)
	{
		preserveLayout = value;
	}

	public bool GetIncludeHidden()
	{
		return includeHidden;
	}

	public void SetIncludeHidden(bool value)
	{
		includeHidden = value;
	}

	public bool GetEmbedImages()
	{
		return embedImages;
	}

	public void SetEmbedImages(bool value)
	{
		embedImages = value;
	}

	public bool GetLinkAnnotations()
	{
		return linkAnnotations;
	}

	public void SetLinkAnnotations(bool value)
	{
		linkAnnotations = value;
	}

	public bool GetOptimizeSize()
	{
		return optimizeSize;
	}

	public void SetOptimizeSize(bool value)
	{
		optimizeSize = value;
	}

	public int GetFirstPage()
	{
		return firstPage;
	}

	public void SetFirstPage(int value)
	{
		// Negative values become 0, for example -5 gives 0; any explicit page selection is
		// cleared.
		firstPage = value < 0 ? 0 : value;
		SetSelectedPages((int[])null);
	}

	public int GetLastPage()
	{
		return lastPage;
	}

	public void SetLastPage(int value)
	{
		// Values below 1 become 1, for example 0 gives 1; the value is not checked against the
		// first page.
		lastPage = value >= 1 ? value : 1;
		SetSelectedPages((int[])null);
	}

	public int[] GetSelectedPages()
	{
		return selectedPages;
	}

	public void SetSelectedPages(int[] value)
	{
		if (value == null)
		{
			// Null is stored as an empty array, so GetSelectedPages does not return null.
			value = new int[0];
		}
		for (int i = 0; i < value.Length; i++)
		{
			// Any negative page throws before the field changes; the caller's array is then stored
			// as is.
			if (value[i] < 0)
			{
				throw new IndexOutOfRangeException();
			}
		}
		selectedPages = value;
	}

	public FlagSet GetSecurity()
	{
		return security;
	}

    public void SetSecurity(FlagSet value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("TextFocusSettings cannot be NULL");
        }
        // The incoming FlagSet's IsHidden and IsPinned are overwritten with the current ones, so
        // swapping it keeps both restrictions.
        value.IsHidden(security.IsHidden());
        value.IsPinned(security.IsPinned());
        security = value;
    }

    public bool GetRestrictEditing()
	{
		// Restricting editing is the IsHidden flag; restricting printing is the IsPinned flag.
		return GetSecurity().IsHidden();
	}

	public void SetRestrictEditing(bool value)
	{
		GetSecurity().IsHidden(value);
	}

    public bool GetRestrictPrinting()
	{
		return GetSecurity().IsPinned();
	}

	public void SetRestrictPrinting(bool value)
	{
		GetSecurity().IsPinned(value);
	}
}
