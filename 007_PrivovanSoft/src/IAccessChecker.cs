/// <summary>
/// Decides whether access is allowed for a given workbook, document model and page setup.
/// </summary>
internal interface IAccessChecker {
 bool CanAccess(Workbook workbook, DocumentModel document, PageSetup2 pageSetup);
}
