namespace PrivovanSoft.Document
{
    /// <summary>
    /// Editing restriction of a protected document.
    /// </summary>
    internal enum EditingRestrictionType
    {
        None,
        NoChanges,
        Comments,
        TrackedChanges,
        FillingForms,
        NoRestrictions = None,
        NoRestriction = None
    }
}
