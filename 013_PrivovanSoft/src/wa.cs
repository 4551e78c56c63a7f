/// <summary>
/// Licence level of a key, as ExcelDocument uses it, worked out by LicenseValidator (007).
/// </summary>
internal sealed class wa
{
    /// <summary>
    /// Licence levels.
    /// </summary>
    internal enum C
    {
        UnLicensed,
        Trial,
        ActiveValid,
        ExpiredTrial,
        Invalid
    }

    /// <summary>
    /// Owners whose keys need no notice.
    /// </summary>
    internal enum u
    {
        None,
        PrivovanSoft,
        DorraRen,
        Mimetor,
        Privovan,
        FensaTia
    }

    /// <summary>
    /// A valid time-limited key is a trial, any other valid key an active licence; an expired key
    /// is an expired trial and every other key is invalid.
    /// </summary>
    internal static C Z(string key)
    {
        switch (LicenseValidator.ValidateKey(key))
        {
            case LicenseValidator.LicenseState.Valid:
                return LicenseValidator.ParseLicenseType(key) == LicenseValidator.LicenseKind.TimeLimited ? C.Trial : C.ActiveValid;
            case LicenseValidator.LicenseState.Expired:
                return C.ExpiredTrial;
            default:
                return C.Invalid;
        }
    }

    /// <summary>
    /// The owner named in a key. Owners are not read from keys in this build, so it is None.
    /// </summary>
    internal static u mfo(string key)
    {
        return u.None;
    }
}
