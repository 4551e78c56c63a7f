/*
 * Holds print settings: a 16-bit options word whose masked flags are read and changed through
 * sG.Z, numbers for paper, scale, fitting and quality, margins, and four plain booleans. Several
 * setters also pass options through sG.Z with mask 4 and false. SetScale clears hasCustomScale,
 * while SetFitWidth and SetFitHeight set it. Equals and GetHashCode cover the same fields.
 */
using PrivovanSoft.Excel;
using System;

internal sealed class PageSetup
{
	/// <summary>
	/// Each flag accessor uses its own mask with sG.Z: 1 for draft, 2 for fit to page, 8 for
	/// formulas, 16 for color, 32 for headings and grid, 128 for a different first page and 512 for
	/// black-and-white comments.
	/// </summary>
	internal SetupOptions options;

	internal ushort paperKind;

	internal int scale;

	internal ushort firstPage;

	internal ushort fitWidth;

	internal ushort fitHeight;

	internal ushort printQuality;

	internal ushort printAreaRows;

	internal ushort fitToPages;

	internal bool hasCustomScale;

	/// <summary>
	/// Margins is a public field, so it can be replaced without going through any setter.
	/// </summary>
	public UX margins;

	private bool showHeaders;

	private bool printGridlines;

	private bool printHeadings;

	private bool printComments;

	/// <summary>
	/// The defaults are portrait, scale 100, first page 1 and fitToPages 1, with the other numbers
	/// at 0 and all four booleans false. Margins receives 1.9, 1.9, 1.8, 1.8, 0.5 and 0.5 through
	/// six UX methods.
	/// </summary>
	internal PageSetup()
	{
		options = SetupOptions.Portrait;
		scale = 100;
		firstPage = 1;
		fitToPages = 1;
		UX paperMargins = default(UX);
		paperMargins.Z(1.9);
		paperMargins.u(1.9);
		paperMargins.C(1.8);
		paperMargins.y(1.8);
		paperMargins.U(0.5);
		paperMargins.b(0.5);
		margins = paperMargins;
	}

	/// <summary>
	/// Starts from the same defaults as the parameterless constructor, then overwrites every field
	/// from other. Other must not be null, because its fields are read directly.
	/// </summary>
	internal PageSetup(PageSetup other)
	{
		options = SetupOptions.Portrait;
		scale = 100;
		firstPage = 1;
		fitToPages = 1;
		UX paperMargins = default(UX);
		paperMargins.Z(1.9);
		paperMargins.u(1.9);
		paperMargins.C(1.8);
		paperMargins.y(1.8);
		paperMargins.U(0.5);
		paperMargins.b(0.5);
		margins = paperMargins;
		options = other.options;
		paperKind = other.paperKind;
		scale = other.scale;
		firstPage = other.firstPage;
		fitWidth = other.fitWidth;
		fitHeight = other.fitHeight;
		printQuality = other.printQuality;
		printAreaRows = other.printAreaRows;
		fitToPages = other.fitToPages;
		hasCustomScale = other.hasCustomScale;
		margins = other.margins;
		SetPrintComments(other.GetPrintComments());
		SetPrintHeadings(other.GetPrintHeadings());
		SetShowHeaders(other.GetShowHeaders());
		SetPrintGridlines(other.GetPrintGridlines());
	}

	public bool GetShowHeaders()
	{
		return showHeaders;
	}

	public void SetShowHeaders(bool value)
	{
		showHeaders = value;
	}

	public bool GetPrintGridlines()
	{
		return printGridlines;
	}

	public void SetPrintGridlines(bool value)
	{
		printGridlines = value;
	}

	public bool GetPrintHeadings()
	{
		return printHeadings;
	}

	public void SetPrintHeadings(bool value)
	{
		printHeadings = value;
	}

	public bool GetPrintComments()
	{
		return printComments;
	}

	public void SetPrintComments(bool value)
	{
		printComments = value;
	}

	public int GetScale()
	{
		return scale;
	}

	public void SetScale(int value)
	{
		// Accepts values from 10 to 400 inclusive. For example, 10 and 400 pass, while 9 and 401
		// throw ArgumentOutOfRangeException before anything changes.
		if (value < 10 || value > 400)
		{
			throw new ArgumentOutOfRangeException(StringDecoder.Z(-1320918000), value, StringDecoder.Z(-1320917971));
		}
		scale = value;
		// This is the same options call made by SetPaperKind, SetPrintQuality, SetFitToPages and
		// SetUseFitToPage.
		options = (SetupOptions)sG.Z((ushort)options, (ushort)4, false);
		SetHasCustomScale(false);
	}

	public bool GetHasCustomScale()
	{
		return hasCustomScale;
	}

	public void SetHasCustomScale(bool value)
	{
		hasCustomScale = value;
	}

	public LX GetPaperKind()
	{
		return (LX)paperKind;
	}

	public void SetPaperKind(LX value)
	{
		paperKind = (ushort)value;
		options = (SetupOptions)sG.Z((ushort)options, (ushort)4, false);
	}

	public int GetFirstPage()
	{
		return firstPage;
	}

	public void SetFirstPage(int value)
	{
		// The value is stored as a ushort, so only 0 to 65535 read back unchanged. In the default
		// unchecked context, 70000 reads back as 4464.
		firstPage = (ushort)value;
	}

	public int GetFitWidth()
	{
		return fitWidth;
	}

	public void SetFitWidth(int value)
	{
		fitWidth = (ushort)value;
		SetHasCustomScale(true);
	}

	public int GetFitHeight()
	{
		return fitHeight;
	}

	public void SetFitHeight(int value)
	{
		fitHeight = (ushort)value;
		SetHasCustomScale(true);
	}

	public bool GetDraftMode()
	{
		return sG.Z((ushort)options, (ushort)1);
	}

	public void SetDraftMode(bool value)
	{
		options = (SetupOptions)sG.Z((ushort)options, (ushort)1, value);
	}

	public bool GetUseFitToPage()
	{
		return sG.Z((ushort)options, (ushort)2);
	}

	public void SetUseFitToPage(bool value)
	{
		// Three options calls run in order: the requested value under mask 2, then false under
		// mask 4 and under mask 64.
		options = (SetupOptions)sG.Z((ushort)options, (ushort)2, value);
		options = (SetupOptions)sG.Z((ushort)options, (ushort)4, false);
		options = (SetupOptions)sG.Z((ushort)options, (ushort)64, false);
	}

	public bool GetShowFormulas()
	{
		return sG.Z((ushort)options, (ushort)8);
	}

	public void SetShowFormulas(bool value)
	{
		options = (SetupOptions)sG.Z((ushort)options, (ushort)8, value);
	}

	public bool GetPrintInColor()
	{
		return sG.Z((ushort)options, (ushort)16);
	}

	public void SetPrintInColor(bool value)
	{
		options = (SetupOptions)sG.Z((ushort)options, (ushort)16, value);
	}

	public bool GetPrintHeadingsAndGrid()
	{
		return sG.Z((ushort)options, (ushort)32);
	}

	public void SetPrintHeadingsAndGrid(bool value)
	{
		options = (SetupOptions)sG.Z((ushort)options, (ushort)32, value);
	}

	internal bool GetDifferentFirstPage()
	{
		return sG.Z((ushort)options, (ushort)128);
	}

	internal void SetDifferentFirstPage(bool value)
	{
		options = (SetupOptions)sG.Z((ushort)options, (ushort)128, value);
	}

	public bool GetBlackAndWhiteComments()
	{
		return sG.Z((ushort)options, (ushort)512);
	}

	public void SetBlackAndWhiteComments(bool value)
	{
		options = (SetupOptions)sG.Z((ushort)options, (ushort)512, value);
	}

	public int GetPrintQuality()
	{
		return printQuality;
	}

	public void SetPrintQuality(int value)
	{
		printQuality = (ushort)value;
		options = (SetupOptions)sG.Z((ushort)options, (ushort)4, false);
	}

	internal int GetPrintAreaRows()
	{
		return printAreaRows;
	}

	internal void SetPrintAreaRows(int value)
	{
		printAreaRows = (ushort)value;
	}

	internal int GetFitToPages()
	{
		return fitToPages;
	}

	internal void SetFitToPages(int value)
	{
		fitToPages = (ushort)value;
		options = (SetupOptions)sG.Z((ushort)options, (ushort)4, false);
	}

	public override int GetHashCode()
	{
		// Combines, by XOR, the same twenty values that Equals compares. Scale is an int, so it is
		// used directly, without GetHashCode.
		return margins.u().GetHashCode() ^ hasCustomScale.GetHashCode() ^ fitHeight.GetHashCode() ^ fitWidth.GetHashCode() ^ margins.U().GetHashCode() ^ margins.b().GetHashCode() ^ margins.C().GetHashCode() ^ fitToPages.GetHashCode() ^ paperKind.GetHashCode() ^ printQuality.GetHashCode() ^ margins.y().GetHashCode() ^ scale ^ options.GetHashCode() ^ firstPage.GetHashCode() ^ margins.Z().GetHashCode() ^ printAreaRows.GetHashCode() ^ GetPrintComments().GetHashCode() ^ GetPrintHeadings().GetHashCode() ^ GetShowHeaders().GetHashCode() ^ GetPrintGridlines().GetHashCode();
	}

	public override bool Equals(object obj)
	{
		// A null or non-PageSetup argument returns false. Margins are compared through the results
		// of their six UX methods.
		if (obj is PageSetup other && margins.u() == other.margins.u() && hasCustomScale == other.hasCustomScale && fitHeight == other.fitHeight && fitWidth == other.fitWidth && margins.U() == other.margins.U() && margins.b() == other.margins.b() && margins.C() == other.margins.C() && fitToPages == other.fitToPages && paperKind == other.paperKind && printQuality == other.printQuality && margins.y() == other.margins.y() && scale == other.scale && options == other.options && firstPage == other.firstPage && margins.Z() == other.margins.Z() && printAreaRows == other.printAreaRows && GetPrintComments() == other.GetPrintComments() && GetPrintHeadings() == other.GetPrintHeadings() && GetShowHeaders() == other.GetShowHeaders())
		{
			return GetPrintGridlines() == other.GetPrintGridlines();
		}
		return false;
	}
}
