/*
 * Mutable holder that bundles a workbook, a source document model, a page setup target and a
 * dictionary of options keyed by string. Each getter returns exactly what its setter stored, and
 * only the dictionary starts out non-null.
 */
using System.Collections.Generic;

internal sealed class ExportContext
{
	private Workbook options;
	private DocumentModel source;
	private PageSetup2 target;
	private Dictionary<string, Options> entries;

	public ExportContext()
	{
		SetEntries(new Dictionary<string, Options>());
	}

	public void SetOptions(Workbook options)
	{
		this.options = options;
	}

	public Workbook GetOptions()
	{
		return options;
	}

	public void SetSource(DocumentModel source)
	{
		this.source = source;
	}

	public DocumentModel GetSource()
	{
		return source;
	}

	public PageSetup2 GetTarget()
	{
		return target;
	}

	public void SetTarget(PageSetup2 target)
	{
		this.target = target;
	}

	public Dictionary<string, Options> GetEntries()
	{
		return entries;
	}

	public void SetEntries(Dictionary<string, Options> entries)
	{
		this.entries = entries;
	}
}
