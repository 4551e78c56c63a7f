/*
 * CanAccess stores the workbook, document and setup in protected fields for subclasses, then
 * returns true; overrides can decide differently.
 */
using System.Runtime.CompilerServices;
internal abstract class ContextualBase : IAccessChecker
{
    protected DocumentModel context;
    protected PageSetup2 source;
    protected Workbook target;
    internal ContextualBase()
    {
    }

    public virtual bool CanAccess(Workbook workbook, DocumentModel document, PageSetup2 setup)
    {
        this.context = document;
        this.source = setup;
        this.target = workbook;
        return true;
    }
}
