/// <summary>
/// Renderer that adds nothing: CanAccess returns whatever SheetRenderer.CanAccess returns.
/// </summary>
internal sealed class PassThroughFilter : SheetRenderer
{
    public PassThroughFilter()
    {
    }

    public override bool CanAccess(Workbook workbook, DocumentModel document, PageSetup2 pageSetup)
    {
        return base.CanAccess(workbook, document, pageSetup);
    }
}
