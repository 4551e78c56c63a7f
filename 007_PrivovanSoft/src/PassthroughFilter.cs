/// <summary>
/// Renderer whose access check only defers to SheetRenderer's result.
/// </summary>
internal sealed class PassthroughFilter : SheetRenderer
{
	public override bool CanAccess(Workbook workbook, DocumentModel document, PageSetup2 setup)
	{
		return base.CanAccess(workbook, document, setup);
	}
}
