/*
 * Holds per-section layout state: a page setup, a header/footer collection bound to a document,
 * and footnote and endnote settings obtained from that document's settings through jhf.
 */
using PrivovanSoft.Document;

internal sealed partial class AltNodeResult
{
	private PageSetup pageSetup;

	private NoteSettings footnoteSettings;

	private NoteSettings endnoteSettings;

	public AltNodeResult(DocumentCore document)
	{
		this.pageSetup = new PageSetup();
		this.erk = new HeaderFooterCollection(document);
		this.footnoteSettings = document.Settings.Footnote.jhf();
		this.endnoteSettings = document.Settings.Endnote.jhf();
	}

	public PageSetup GetPageSetup()
	{
		return this.pageSetup;
	}

	public HeaderFooterCollection GetHeaderFooters()
	{
		return this.erk;
	}

	public NoteSettings GetFootnoteSettings()
	{
		return this.footnoteSettings;
	}

	public NoteSettings GetEndnoteSettings()
	{
		return this.endnoteSettings;
	}

	/// <summary>
	/// Builds the new instance from the collection's document, then replaces the page setup and
	/// note settings with values cloned or derived through jhf from this instance.
	/// </summary>
	public AltNodeResult Clone()
	{
		AltNodeResult clone = new AltNodeResult(this.erk.Z())
		{
			pageSetup = this.pageSetup.Clone(),
			footnoteSettings = this.footnoteSettings.jhf(),
			endnoteSettings = this.endnoteSettings.jhf()
		};
		// Items are added one by one with Clone(true) because the constructor gives the new
		// instance its own new collection.
		foreach (HeaderFooter item in this.erk)
		{
			clone.erk.Add(item.Clone(true));
		}
		return clone;
	}
}
