/*
 * Keeps one PageSetup2 and forwards the setting accessors to it, then uses that setup to serialize
 * and deserialize documents through a checker obtained from RenderHelper. SerializeDocument runs
 * the checker, optionally replaces each page's matching header or footer group, and saves to a
 * rewound MemoryStream. DeserializeDocument runs the checker over a new DocumentModel. Setters
 * must be called before these operations to affect them.
 */
using System.Drawing;
using System.Collections.Generic;

sealed class DocumentSerializerFacade
{
	/// <summary>
	/// Shared by every accessor and by both document operations for the life of this facade.
	/// </summary>
	private PageSetup2 pageSetup;
	private bool enabled;

	internal DocumentSerializerFacade()
	{
		pageSetup = new PageSetup2();
		enabled = true;
	}

	internal bool GetEnabled()
	{
		return enabled;
	}

	internal void SetEnabled(bool value)
	{
		enabled = value;
	}

	internal string GetVersion()
	{
		return PlatformLabels.GetDefaultLabel();
	}

	internal int GetLevel()
	{
		return pageSetup.GetLimit();
	}

	internal void SetLevel(int value)
	{
		pageSetup.SetLimit(value);
	}

	/// <summary>
	/// Facade names differ from PageSetup2's: Style maps to Mode, Palette to Style, PageSize to
	/// ViewSize, Border to Layout, SelectedIndices to Columns and Overrides to Regions.
	/// </summary>
	internal void SetStyle(OutputFormat2 value)
	{
		pageSetup.SetMode(value);
	}

	internal OutputFormat2 GetStyle()
	{
		return pageSetup.GetMode();
	}

	internal void SetPalette(PaperSize value)
	{
		pageSetup.SetStyle(value);
	}

	internal PaperSize GetPalette()
	{
		return pageSetup.GetStyle();
	}

	internal void SetScale(double value)
	{
		pageSetup.SetScale(value);
	}

	internal double GetScale()
	{
		return pageSetup.GetScale();
	}

	internal void SetOffsetX(double value)
	{
		pageSetup.SetOffsetX(value);
	}

	internal double GetOffsetX()
	{
		return pageSetup.GetOffsetX();
	}

	internal void SetOffsetY(double value)
	{
		pageSetup.SetOffsetY(value);
	}

	internal double GetOffsetY()
	{
		return pageSetup.GetOffsetY();
	}

	internal void SetPageSize(Size value)
	{
		pageSetup.SetViewSize(value);
	}

	internal Size GetPageSize()
	{
		return pageSetup.GetViewSize();
	}

	internal void SetMargins(bQ value)
	{
		pageSetup.SetMargins(value);
	}

	internal bQ GetMargins()
	{
		return pageSetup.GetMargins();
	}

	internal void SetBorder(CqFlag value)
	{
		pageSetup.SetLayout(value);
	}

	internal CqFlag GetBorder()
	{
		return pageSetup.GetLayout();
	}

	internal List<int> GetSelectedIndices()
	{
		return pageSetup.GetColumns();
	}

	internal void SetSelectedIndices(List<int> value)
	{
		pageSetup.SetColumns(value);
	}

	internal System.Globalization.CultureInfo GetCulture()
	{
		return System.Globalization.CultureInfo.CurrentCulture;
	}

	/// <summary>
	/// Culture is not kept in pageSetup; this sets CultureInfo.CurrentCulture, which changes the
	/// calling thread's culture.
	/// </summary>
	internal void SetCulture(System.Globalization.CultureInfo value)
	{
		System.Globalization.CultureInfo.CurrentCulture = value;
	}

	internal Dictionary<int, PageSetup2.CellBounds> GetOverrides()
	{
		return pageSetup.Regions;
	}

	internal void SetOverrides(Dictionary<int, PageSetup2.CellBounds> value)
	{
		pageSetup.Regions = value;
	}

	internal System.IO.MemoryStream SerializeDocument(Workbook workbook, DocumentModel document, FileHandler handler, ItemGroup2 headerFooter)
	{
		pageSetup.SetLimit(GetLevel());
		RenderHelper outputDocFactory = new RenderHelper(workbook, document, pageSetup);
		IAccessChecker outputDoc = outputDocFactory.Z();
		try {
			outputDoc.CanAccess(workbook, document, pageSetup);
			if (headerFooter != null) {
				// For each page, only the first group whose Mode equals the given group's Mode is
				// removed, and headerFooter.Ancestors(true) is added even when no match was found.
				foreach (RootGroup page in document.Context2()) {
					ItemGroup2 pageHeaderFooter = null;
					foreach (ItemGroup2 hf in page.Groups()) {
						if (hf.Mode() == headerFooter.Mode()) {
							pageHeaderFooter = hf;
							break;
						}
					}

					if (pageHeaderFooter != null) {
						page.Groups().Remove(pageHeaderFooter);
					}
					page.Groups().Add(headerFooter.Ancestors(true));
				}
			}
		} catch (System.Exception ex) {
			// Any failure in the checker or the page loop is rethrown as a plain Exception
			// carrying only the message, so the original type and inner exception are lost.
			throw new System.Exception(ex.Message);
		}

		System.IO.MemoryStream outputStream = new System.IO.MemoryStream();
		document.Save(outputStream, handler);
		// Rewound so the caller reads the saved bytes from the start.
		outputStream.Position = 0;

		return outputStream;
	}

	internal DocumentModel DeserializeDocument(Workbook workbook)
	{
		DocumentModel inputDoc = new DocumentModel();
		pageSetup.SetLimit(GetLevel());
		RenderHelper inputDocFactory = new RenderHelper(workbook, inputDoc, pageSetup);
		IAccessChecker inputDocPrc = inputDocFactory.Z();
		try {
			inputDocPrc.CanAccess(workbook, inputDoc, pageSetup);
		} catch (System.Exception ex) {
			throw new System.Exception(ex.Message);
		}

		return inputDoc;
	}
}
