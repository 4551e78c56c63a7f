internal sealed partial class StyleContext
{
	private PageSetup pageSetup;

	private StrokeStyle2 primaryFormat;

	private StrokeStyle2 secondaryFormat;

	public StyleContext(DocumentModel document)
	{
		pageSetup = new PageSetup();
		jaj = new KeyedItemList(document);
		// Both StrokeStyle2 values are copies, so edits made here leave the ones from the
		// document's GetNumbering() untouched.
		primaryFormat = document.GetNumbering().kqc().Clone();
		secondaryFormat = document.GetNumbering().kpx().Clone();
	}

	public PageSetup Data()
	{
		return pageSetup;
	}

	public KeyedItemList GetItems()
	{
		return jaj;
	}

	public StrokeStyle2 PrimaryFormat()
	{
		return primaryFormat;
	}

	public StrokeStyle2 SecondaryFormat()
	{
		return secondaryFormat;
	}

	public StyleContext Clone()
	{
		// The constructor's clones are replaced with copies of this context's own settings. Each
		// item is then added as its Ancestors(true) result.
		StyleContext clone = new StyleContext((DocumentModel)jaj.Z());
		clone.pageSetup = pageSetup.Clone();
		clone.primaryFormat = primaryFormat.Clone();
		clone.secondaryFormat = secondaryFormat.Clone();
		foreach (ItemGroup2 item in jaj)
		{
			clone.jaj.Add(item.Ancestors(true));
		}
		return clone;
	}
}
