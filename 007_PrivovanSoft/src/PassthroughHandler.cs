/// <summary>
/// Renderer subclass whose access check defers unchanged to SheetRenderer's CanAccess.
/// </summary>
internal sealed class PassthroughHandler : SheetRenderer
{
	public PassthroughHandler()
	{
	}

	public override bool CanAccess(Workbook workbook, DocumentModel document, PageSetup2 setup)
	{
		return base.CanAccess(workbook, document, setup);
	}
}
