namespace PrivovanSoft.Document
{
    /// <summary>
    /// Line style of a border, in the order of the DOCX border values (w:val of w:top, w:left, ...).
    /// </summary>
    internal enum BorderStyle
    {
        None,
        Nil,
        Single,
        Thick,
        Double,
        Dotted,
        Dashed,
        DotDash,
        DotDotDash,
        Triple,
        ThinThickSmallGap,
        ThickThinSmallGap,
        ThinThickThinSmallGap,
        ThinThickMediumGap,
        ThickThinMediumGap,
        ThinThickThinMediumGap,
        ThinThickLargeGap,
        ThickThinLargeGap,
        ThinThickThinLargeGap,
        Wave,
        DoubleWave,
        DashSmallGap,
        DashDotStroked,
        Emboss3D,
        Engrave3D,
        Outset,
        Inset
    }
}
